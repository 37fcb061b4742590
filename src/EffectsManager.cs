using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton with pools of particle effects; each pool is used round-robin so overlapping
/// effects of one type can play at once.
/// </summary>
public class EffectsManager : MonoBehaviour
{
    public enum eType
    {
        Death,
        MonsterDamage,
        GrenadeExplosion
    }

    public static EffectsManager Link { get; private set; }

    #region Prefabs
    /// <summary>
    /// Effect prefabs carrying a ParticleSystem, indexed by eType.
    /// </summary>
    public GameObject[] EffectPrefabs;
    public GameObject EatFoodEffectPrefab;
    /// <summary>
    /// Copies of each effect.
    /// </summary>
    public int PoolSize = 5;
    #endregion

    private List<ParticleSystem>[] _poolEffects;
    private int[] _nextEffect;
    private List<ParticleSystem> _poolEatFoodEffects;
    private int _nextEatFoodEffect;

    private void Awake()
    {
        Link = this;

        _poolEffects = new List<ParticleSystem>[EffectPrefabs.Length];
        _nextEffect = new int[EffectPrefabs.Length];
        for (int i = 0; i < EffectPrefabs.Length; i++)
        {
            _poolEffects[i] = CreatePool(EffectPrefabs[i]);
        }

        _poolEatFoodEffects = CreatePool(EatFoodEffectPrefab);
    }

    /// <summary>
    /// Effects are scene roots, so their local position is the world position.
    /// </summary>
    List<ParticleSystem> CreatePool(GameObject prefab)
    {
        List<ParticleSystem> pool = new List<ParticleSystem>();
        for (int i = 0; i < PoolSize; i++)
        {
            GameObject effect = Instantiate(prefab, new Vector3(-100, 0f, 0f), new Quaternion(0f, 0f, 0f, 0f));
            pool.Add(effect.GetComponent<ParticleSystem>());
        }
        return pool;
    }

    public void SpawnEffect(eType type, Vector3 position)
    {
        List<ParticleSystem> pool = _poolEffects[(int)type];
        ParticleSystem effect = pool[_nextEffect[(int)type]];
        _nextEffect[(int)type] = (_nextEffect[(int)type] + 1) % pool.Count;

        effect.transform.position = position;
        effect.Play();
    }

    /// <summary>
    /// The caller places and plays the effect.
    /// </summary>
    public ParticleSystem GetEatFoodEffect()
    {
        ParticleSystem effect = _poolEatFoodEffects[_nextEatFoodEffect];
        _nextEatFoodEffect = (_nextEatFoodEffect + 1) % _poolEatFoodEffects.Count;
        return effect;
    }
}
