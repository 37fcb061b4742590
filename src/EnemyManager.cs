/*
 * Keeps a scene-wide enemy pool and the bot nicknames. Awake publishes the instance through Link;
 * Start then loads nicknames from an XML resource, gathers every object tagged Enemy into
 * PoolEnemy and spawns as many of them as the current game mode's bot count allows, deactivating
 * the rest.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    public static EnemyManager Link { get; private set; }

    internal GameObject[] PoolEnemy;
    internal List<string> EnemyNames;

    private void Awake()
    {
        Link = this;
    }

    // Use this for initialization
    void Start()
    {
        LoadEnemyNames();

        PoolEnemy = GameObject.FindGameObjectsWithTag("Enemy");
        SpawnAllEnemy();
    }

    public void SpawnAllEnemy()
    {
        var player = GameObject.FindGameObjectWithTag("Player");

        if (player != null)
        {
            player.GetComponent<Player>().GetPlayerLevel();
        }

        int countBot = GameConstants.GameMode_CountBot(GameMode.Link.GetGameMode());

        for (int i = 0; i < PoolEnemy.Length; i++)
        {

            // countBot enemies spawn; with countBot 5 and a pool of 10, indices 0 to 4 spawn and 5
            // to 9 are deactivated.
            if (i < countBot)
            {
                Enemy enemy = PoolEnemy[i].GetComponent<Enemy>();
                // Each spawned enemy learns its slot in PoolEnemy before Spawn runs.
                enemy.EnemyIndexNumber = i;
                enemy.Spawn();
            }
            else
            {
                PoolEnemy[i].SetActive(false);
            }
        }
    }


    void LoadEnemyNames()
    {
        EnemyNames = new List<string>();

        var textAsset = (TextAsset)Resources.Load("BotNickNames");
        var reader = new System.IO.StringReader(textAsset.text);

        var xmlDocument = new XmlDocument();
        // With no resolver, the parser does not fetch external DTDs or entities the resource might
        // reference.
        xmlDocument.XmlResolver = null;
        try
        {
            xmlDocument.Load(reader);

            var xmlNodeList = xmlDocument.GetElementsByTagName("Nickname");

            foreach (XmlNode xmlelement in xmlNodeList)
            {
                EnemyNames.Add(xmlelement.InnerText);
            }
        }
        catch (System.Exception ex)
        {
            // If Load fails, no names are added, so EnemyNames stays empty and the error is only
            // logged.
            Debug.LogException(ex);
        }
        finally
        {
            reader.Close();
            reader.Dispose();
        }

    }
}
