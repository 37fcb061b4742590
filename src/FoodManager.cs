/*
 * Builds and hands out the food pools. Awake publishes the instance through Link; Start reads pool
 * sizes from RemoteSettings, instantiates standard food and inactive cemetery food into poolFood,
 * creates the per-type lists, spawns every standard item and hides monster remains. The Get
 * methods fill their per-type list from poolFood on first use, and the Spawn methods reuse
 * inactive entries from those lists instead of creating objects.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class FoodManager : MonoBehaviour
{
    public static FoodManager Link { get; private set; }
    
    // Pool
    public List<Food> poolFood;
    public MeshFilter[] poolMeshStandartFood;

    [System.NonSerialized]
    internal List<GameObject> PoolStandartFood;
    [System.NonSerialized]
    internal List<GameObject> PoolMonsterRemains;
    [System.NonSerialized]
    internal List<GameObject> PoolCemeteryFood;

    /// <summary>
    /// These initial values are overwritten in Start by RemoteSettings, whose defaults there are 90
    /// and 10.
    /// </summary>
    private int _countFood = 250;
    private int _countCemeteryFood = 10;

    // Prefab
    public GameObject FoodPrefab;

    public enum fType
    {
        Standart,
        MonsterRemains,
        Cemetery
    }

    private void Awake()
    {
        Link = this;
    }

    // Use this for initialization
    void Start()
    {
        _countFood = RemoteSettings.GetInt("AmountOfFood", 90);
        _countCemeteryFood = RemoteSettings.GetInt("AmountOfCemeteryFoodOnOneCem", 10);

        if (poolFood == null)
        {
            poolFood = new List<Food>();
        }

        // The per-type lists are created only after both Create calls, and until then
        // GetStandartFood and GetCemeteryFood return null.
        CreateFood();
        CreateCemeteryFood();

        PoolStandartFood = new List<GameObject>();
        PoolMonsterRemains = new List<GameObject>();
        PoolCemeteryFood = new List<GameObject>();
        spawnAllStandartFood();
        hideAllMonsterRemains();
    }

    void CreateFood()
    {
        Transform foodContainer = GameObject.FindGameObjectWithTag("FoodContainer").transform;
        for (int i = 0; i < _countFood; i++)
        {
            GameObject newObject = Instantiate(FoodPrefab, new Vector3(-100, 0f, 0f), new Quaternion(0f, 0f, 0f, 0f));
            newObject.transform.SetParent(foodContainer);
            poolFood.Add(newObject.GetComponent<Food>());
        }
    }

    void CreateCemeteryFood()
    {
        Transform foodContainer = GameObject.FindGameObjectWithTag("CemeteryFoodContainer").transform;
        // One batch is made per damage trap: with 10 per cemetery and 3 traps, 30 items are made.
        // TrapsManager.Link and its PoolDebuffDamage must already be set when Start runs.
        for (int i = 0; i < _countCemeteryFood*TrapsManager.Link.PoolDebuffDamage.Count; i++)
        {
            GameObject newObject = Instantiate(FoodPrefab, new Vector3(-100, 0f, 0f), new Quaternion(0f, 0f, 0f, 0f));
            newObject.transform.SetParent(foodContainer);
            Food cemeteryFood = newObject.GetComponent<Food>();
            cemeteryFood.FoodType = fType.Cemetery;
            poolFood.Add(cemeteryFood);
            cemeteryFood.SetRandomMesh();
            newObject.SetActive(false);
        }
    }

    void spawnAllStandartFood()
    {
        if (poolFood.Count < 1) return;
        foreach (Food item in poolFood)
        {
            if (item == null) continue;
            if (item.FoodType != fType.Standart) continue;

            item.Spawn();
        }
    }

    void hideAllMonsterRemains()
    {
        foreach (GameObject objFood in GetMonsterRemainsFood())
        {
            objFood.SetActive(false);
        }
    }

    internal List<GameObject> GetStandartFood()
    {
        if (PoolStandartFood == null) return null;
        // A non-empty list is returned as cached and never rescanned, so food added to poolFood
        // later is not picked up; an empty list is rebuilt on every call.
        if (PoolStandartFood != null && PoolStandartFood.Count > 0) return PoolStandartFood;

        foreach (Food item in poolFood)
        {
            if (item.FoodType != fType.Standart) continue;

            PoolStandartFood.Add(item.gameObject);

        }

        return PoolStandartFood;
    }

    internal List<GameObject> GetCemeteryFood()
    {
        if (PoolCemeteryFood == null) return null;
        if (PoolCemeteryFood != null && PoolCemeteryFood.Count > 0) return PoolCemeteryFood;

        foreach (Food item in poolFood)
        {
            if (item.FoodType != fType.Cemetery) continue;

            PoolCemeteryFood.Add(item.gameObject);

        }

        return PoolCemeteryFood;
    }

    internal List<GameObject> GetMonsterRemainsFood()
    {
        // Monster remains come only from entries already in poolFood with that type, since neither
        // Create method makes any.
        if (PoolMonsterRemains != null && PoolMonsterRemains.Count > 0) return PoolMonsterRemains;

        foreach (Food item in poolFood)
        {
            if (item.FoodType != fType.MonsterRemains) continue;

            PoolMonsterRemains.Add(item.gameObject);

        }

        return PoolMonsterRemains;
    }

    internal void SpawnStandartFood(GameObject objFood)
    {
        Food food = objFood.GetComponent<Food>();
        if (food == null) return;
        food.Spawn();
    }

    internal void SpawnCemeteryFood(TrapDebuffDamage cemetery)
    {
        foreach (GameObject objFood in GetCemeteryFood())
        {
            if (objFood.activeSelf) continue;

            // Filling stops once the cemetery holds _countCemeteryFood items, so repeated calls
            // only top it up.
            if (cemetery.FoodInZone.Count >= _countCemeteryFood) break;

            // Items land in a square around the cemetery centre: with ColliderRadius.x 6 the range
            // is 4, so each offset lies between -4 and 4 on x and z, and the height is kept.
            float range = cemetery.ColliderRadius.x-2;
            objFood.transform.position = new Vector3(
                cemetery.transform.position.x + Random.Range(-range,range),
                objFood.transform.position.y,
                cemetery.transform.position.z + Random.Range(-range,range));
            objFood.SetActive(true);
            cemetery.FoodInZone.Add(objFood.GetComponent<Food>());
        }
    }

    internal void SpawnMonsterRemains(Vector3 position, int monsterLevel, bool isAnimate = false)
    {
        foreach (GameObject objFood in GetMonsterRemainsFood())
        {
            if (objFood.activeSelf) continue;

            Food food = objFood.GetComponent<Food>();
            // Spawn runs first so its random rotation and timer setup apply, and the position set
            // below then overrides its placement.
            food.Spawn();
            objFood.SetActive(true);
            objFood.transform.position = position;
            // Add HP and DNA
        
        food.AddsHP = 10 + monsterLevel;
        // Both values scale with the monster: level 5 gives 15 HP and 15 DNA.
        food.AddsDNA = 10 + monsterLevel;

        if (isAnimate)
        objFood.GetComponent<MoveObjectOnArc>().Move();
            // Only the first inactive item is used per call; if every item is active, nothing
            // spawns.
            break;
        }
    }
}
