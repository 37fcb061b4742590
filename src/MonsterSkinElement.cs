using UnityEngine;

/// <summary>
/// One skin element of the PrefabsMonsterSkin table, as the store drums show it.
/// </summary>
[System.Serializable]
public class MonsterSkinElement : IDrumElement
{
    /// <summary>
    /// Place in the table; PrefabsMonsterSkin fills these in Awake.
    /// </summary>
    [HideInInspector]
    public MonsterSkin.eSkinCategory Category;
    [HideInInspector]
    public MonsterSkin.eSkinType Type;
    [HideInInspector]
    public int Identifier;
    [HideInInspector]
    public MonsterSkin.eSkinElement PartType;

    public Mesh Mesh;

    public int DamageImpact;
    public int MaxHealthImpact;
    public int SpeedImpact;
    public int CostDNA;
}
