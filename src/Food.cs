/*
 * Handles one edible pickup: placing it, optionally hiding it after a timeout, and resolving what
 * happens when something touches it. Spawn places the object through the inherited spawner, turns
 * it randomly and restarts the hide timer, which Update counts down each frame. OnTriggerEnter
 * credits a player or an enemy, then respawns standard food or deactivates other kinds and raises
 * the goal-destroyed and monster-ate-food delegates. It also exposes its position and GameObject
 * through IGoalObject.
 */
using UnityEngine;

public class Food : WorldObjectSpawner, IGoalObject
{
    public FoodManager.fType FoodType;
    public int AddsDNA;
    public int AddsHP;
    private float hideTimer;
    /// <summary>
    /// -1 means the food never hides on its own; any other value is the number of seconds it stays
    /// active after Spawn.
    /// </summary>
    public int HideTime = -1;

    public void Spawn()
    {
        SpawnObject(gameObject, GetObjectRadius(gameObject), 1f, 1f);
        // The integer overload of Random.Range excludes its upper bound, so the yaw is a whole
        // number from 0 to 358.
        gameObject.transform.eulerAngles = new Vector3(0f, Random.Range(0, 359), 0f);
        SetRandomMesh();

        if (HideTime != -1)
        {
            hideTimer = HideTime;
        }
    }

    public void SetRandomMesh()
    {
        // Only standard food swaps meshes; other types keep whatever mesh they already have.
        if (FoodType != FoodManager.fType.Standart) return;

        MeshFilter[] meshes = FoodManager.Link.poolMeshStandartFood;
        gameObject.GetComponent<MeshFilter>().mesh = meshes[Random.Range(0, meshes.Length)].sharedMesh;
    }

    void Update()
    {
        if (HideTime == -1) return;
        if (!gameObject.activeSelf) return;

        if (hideTimer > 0f)
        {
            hideTimer -= Time.deltaTime;
        }
        else
        {
            hideTimer = 0f;
            gameObject.SetActive(false);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (col == null) return;

        if (col.tag == "Player")
        {
            Player player = col.GetComponent<Player>();

            // MulDNA gives x2 and Double_DNA gives x2; with both active the result is 2 + 2 = 4,
            // not 2 * 2.
            int multiplier = 1;
            if (player.Buffs.IsBuffActive(Buffs.BuffsTypes.MulDNA))
            {
                multiplier = 2;
            }

            if (player.Abilities.IsNowUsedAbility(Abilities.eType.Double_DNA))
            {
                if (multiplier > 1)
                {
                    multiplier += 2;
                }
                else
                {
                    multiplier = 2;
                }
            }

            if (GameMode.Link.GetGameMode() == GameMode.eGameMode.Classic)
            {
                // Classic mode alone credits the player's data directly and skips the OnDNAUpdated
                // notification.
                player.PlayerData.AddPlayerDNA(AddsDNA * multiplier);
                PlayerPrefs.SetInt("Data_GotDNAperRound", PlayerPrefs.GetInt("Data_GotDNAperRound") + AddsDNA * multiplier);
                PlayerPrefs.SetInt("Data_AccumDNAforLevel", PlayerPrefs.GetInt("Data_AccumDNAforLevel") + AddsDNA * multiplier);
            }
            else if (GameMode.Link.GetGameMode() == GameMode.eGameMode.Scavenger)
            {
                int divider = 1;
                if (FoodType == FoodManager.fType.MonsterRemains)
                {
                    divider = 2;
                }

                // Multiplication happens before the integer division, so 15 DNA with multiplier 2
                // and divider 2 gives 30 / 2 = 15, while multiplier 1 gives 15 / 2 = 7.
                PlayerPrefs.SetInt("Data_GotDNAperRound", PlayerPrefs.GetInt("Data_GotDNAperRound") + AddsDNA * multiplier / divider);
                PlayerPrefs.SetInt("Data_AccumDNAforLevel", PlayerPrefs.GetInt("Data_AccumDNAforLevel") + AddsDNA * multiplier / divider);
                GameInterfaceDelegates.OnDNAUpdated.Invoke();
            }
            else
            {
                PlayerPrefs.SetInt("Data_GotDNAperRound", PlayerPrefs.GetInt("Data_GotDNAperRound") + AddsDNA * multiplier);
                PlayerPrefs.SetInt("Data_AccumDNAforLevel", PlayerPrefs.GetInt("Data_AccumDNAforLevel") + AddsDNA * multiplier);
                GameInterfaceDelegates.OnDNAUpdated.Invoke();
            }

            // The check reads the round total after this pickup has been added, so the pickup that
            // reaches the target is the one that triggers the win.
            if (GameMode.Link.GetGameMode() == GameMode.eGameMode.Scavenger
                && PlayerPrefs.GetInt("Data_GotDNAperRound") >= GameModeManager.Link.ActualNeedMoneyForWinScavengerMode())
            {
                GameModeManager.Link.OnPlayerWin("You win! You get " + PlayerPrefs.GetInt("Data_GotDNAperRound") * 2 + " DNA");
            }

            player.AddHealth(AddsHP);
            AudioManager.Link.playEatSound();

            ParticleSystem eatEffect = EffectsManager.Link.GetEatFoodEffect();
            eatEffect.transform.localPosition = new Vector3(transform.localPosition.x, 0.09f, transform.localPosition.z);
            eatEffect.Play();

            if (FoodType == FoodManager.fType.Standart)
            {
                DelegatesManager.OnPlayerEatFood.Invoke();
            }
        }
        else if (col.tag == "Enemy")
        {
            Enemy enemy = col.GetComponent<Enemy>();
            // A dead enemy returns here, so the food is neither consumed nor respawned.
            if (enemy.MonsterStatus == Monster.eMonsterStatus.Death) return;

            enemy.AddHealth(AddsHP);
            enemy.OnEatFood(col.gameObject);
        }
        else if (col.tag != "Slider")
        {
            // Any tag other than Player, Enemy or Slider leaves the food untouched; a Slider
            // contact consumes it without crediting anyone.
            return;
        }

        RespawnOrHideFood();
        // These notifications fire after the respawn or hide, so listeners see the food already
        // moved or inactive.
        SporeAI.Delegates.OnGoalWasDestroyed.Invoke(this, null);
        DelegatesManager.OnMonsterEatFood.Invoke(this);
    }

    void RespawnOrHideFood()
    {
        if (FoodType == FoodManager.fType.Standart)
        {
            Spawn();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public Vector3 GetPosition()
    {
        return transform.position;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }
}
