/*
 * Runs the quest game mode as a chain of platforms the player eats, with progress kept in the
 * QuestStage preference. A new game, or the end of the delay after a finished quest, calls
 * SpawnQuestPoint(0), which shows three starting platforms. Eating a platform raises the stage and
 * shows the next quest platform, and reaching stage 5 pays the reward and starts the delay. While
 * the stage is above zero, Update turns PlayerArrow toward the platform for that stage.
 */
using UnityEngine;

public class PlayerQuest : WorldObjectSpawner
{
    public GameObject PlayerArrow;

    public GameObject[] PoolFirstPlatforms;
    public GameObject[] PoolQuestPlatforms;

    Player _player;

    /// <summary>
    /// Seconds left before the quest restarts after completion: a positive value counts down, a
    /// negative one triggers a restart, and zero means idle.
    /// </summary>
    private float _DelayQuestRepeat;

    public static PlayerQuest Link
    {
        get;
        private set;
    }

    // Use this for initialization
    void Awake()
    {
        DelegatesManager.OnNewGameStarted += OnNewGameStarted;
        Link = this;
    }

    void OnDestroy()
    {
        DelegatesManager.OnNewGameStarted -= OnNewGameStarted;
    }

    void Start()
    {
        _player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
    }

    // Update is called once per frame
    void Update()
    {
        if (_DelayQuestRepeat > 0)
            _DelayQuestRepeat -= Time.deltaTime;
        else if(_DelayQuestRepeat < 0)
        {
            // The countdown drops below zero on the frame it runs out, which restarts the chain
            // from the starting platforms.
            SpawnQuestPoint(0);
            _DelayQuestRepeat = 0;
        }

        

        if (PlayerPrefs.GetInt("QuestStage") > 0)
        {
            Vector3 PlayerPos = _player.bodyTransform.position;
            // At stage n the visible platform is PoolQuestPlatforms[n - 1], the one
            // SpawnQuestPoint(n) activated, so the arrow points at the next target.
            Vector3 TargetFinishQuestPos = PoolQuestPlatforms[PlayerPrefs.GetInt("QuestStage") - 1].transform.position;

            Vector3 dir = (TargetFinishQuestPos - PlayerPos).normalized;
            // Negating atan2(z, x) turns the flat direction into a Y rotation, for example 0 for
            // +X and -90 for +Z before Helper.NormalizeAngle.
            float angle = Helper.NormalizeAngle(Mathf.Atan2(dir.z, dir.x) * Mathf.Rad2Deg*-1);

            
            PlayerArrow.transform.eulerAngles = new Vector3(0, angle, 0);
            PlayerArrow.transform.position = PlayerPos;
        }
    }

    void OnNewGameStarted()
    {
        _DelayQuestRepeat = 0;
        SpawnQuestPoint(0);
    }

    public void OnPlayerEatQuestPlatform(Player player, GameObject trigger)
    {
        AudioManager.Link.playTakeQuestPlatform();
        PlayerPrefs.SetInt("QuestStage", PlayerPrefs.GetInt("QuestStage") + 1); // Каждый раз прибавляем +1


        // Stages 1 to 4 come from the intermediate platforms; eating one at stage 4 makes it 5 and
        // completes the quest, so PoolQuestPlatforms needs at least four entries.
        if (PlayerPrefs.GetInt("QuestStage") >= 5) //Если мы дошли до 5 этапа, то отдаем награду
        {
            AudioManager.Link.playQuestCompleted();
            
            if(DelegatesManager.OnEnemyFreeze != null)
                DelegatesManager.OnEnemyFreeze.Invoke();
            
            _DelayQuestRepeat = GameConstants.DelayPlayerQuest;
                
            // The reward goes both into the accumulated-DNA preference and into the player's DNA,
            // plus one level point.
            PlayerPrefs.SetInt("Data_AccumDNAforLevel", PlayerPrefs.GetInt("Data_AccumDNAforLevel") + GameConstants.RewardForFinishQuest);
            player.PlayerData.AddPlayerDNA(GameConstants.RewardForFinishQuest);

            player.PlayerData.AddLVLPoints(1);
            player.PlayerData.AddReceiveLVLPoints(1);
            player.PopUpCurrency.Show(true, Currency.eCurrency.LVL, player.bodyTransform.position);
            
            PlayerArrow.SetActive(false);
            
            // Once the key is deleted, later reads return 0, which stops the arrow updates in
            // Update until a new chain starts.
            PlayerPrefs.DeleteKey("QuestStage");
            DelegatesManager.OnPlayerCompletedQuest.Invoke();
        }

        else
        {
            PlayerArrow.SetActive(true);
            SpawnQuestPoint(PlayerPrefs.GetInt("QuestStage"));
            
            player.PlayerData.AddPlayerDNA(GameConstants.AddMoneyForQuest);
            PlayerPrefs.SetInt("Data_AccumDNAforLevel", PlayerPrefs.GetInt("Data_AccumDNAforLevel") + GameConstants.AddMoneyForQuest);
        }
        
        trigger.SetActive(false);
    }

    /// <summary>
    /// Spawn point - from next quest
    /// </summary>
    /// <param name="pointID">Getting next point quest for spawning</param>
    public void SpawnQuestPoint(int pointID)
    {
        if (pointID < 0) return;

        // Platforms are cleared before the mode check, so in other modes a call still removes any
        // leftover quest platforms.
        DisableAllQuestPoint();
        
        if (GameMode.Link.GetGameMode() != GameMode.eGameMode.Quest) return;


        if (pointID == 0)
        {
            PlayerPrefs.SetInt("QuestStage", 0);
            PlayerArrow.SetActive(false);

            for (int i = 0; i < 3; i++)
            {
                PoolFirstPlatforms[i].transform.gameObject.SetActive(true);
                SpawnObject(PoolFirstPlatforms[i], GetObjectRadius(PoolFirstPlatforms[i]));
            }
        }
        else
        {
            PoolQuestPlatforms[pointID-1].transform.gameObject.SetActive(true);
            SpawnObject(PoolQuestPlatforms[pointID-1], GetObjectRadius(PoolQuestPlatforms[pointID-1]));
        }
    }

    /// <summary>
    /// Clear map from quest point
    /// </summary>
    private void DisableAllQuestPoint()
    {
        for (int i = 0; i < PoolQuestPlatforms.Length; i++)
        {
            PoolQuestPlatforms[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < PoolFirstPlatforms.Length; i++)
        {
            PoolFirstPlatforms[i].gameObject.SetActive(false);
        }
    }

    public bool IsQuestActive()
    {
        if (PlayerPrefs.GetInt("QuestStage") > 0)
            return true;
        
        return false;
    }
}
