using UnityEngine;

/// <summary>
/// Skin elements of one category, one entry per MonsterSkin.eSkinType.
/// </summary>
[System.Serializable]
public class SkinCategoryData
{
    public SkinTypeData[] TypeElement;
}

/// <summary>
/// Skin elements of one type, per body part; each array needs FORM_COUNT_ELEMENTS_IN_TYPE elements.
/// </summary>
[System.Serializable]
public class SkinTypeData
{
    public MonsterSkinElement[] Body;
    public MonsterSkinElement[] ForeLimbs;
    public MonsterSkinElement[] HindLimbs;
    public MonsterSkinElement[] Misc;
}

/// <summary>
/// Scene table of every skin element: Skin[category].TypeElement[type].Part[index]. Remote settings
/// overwrite the impacts and costs.
/// </summary>
public class PrefabsMonsterSkin : MonoBehaviour
{
    public static PrefabsMonsterSkin Link { get; private set; }

    /// <summary>
    /// One entry per MonsterSkin.eSkinCategory.
    /// </summary>
    public SkinCategoryData[] Skin;

    /// <summary>
    /// Each element learns its place in the table, which the store and the saved keys use.
    /// </summary>
    private void Awake()
    {
        Link = this;

        for (int category = 0; category < Skin.Length; category++)
        {
            for (int type = 0; type < Skin[category].TypeElement.Length; type++)
            {
                for (int part = 0; part < Helper.EnumUtil.GetCountEnumElements<MonsterSkin.eSkinElement>(); part++)
                {
                    MonsterSkinElement[] elements = GetElements((MonsterSkin.eSkinElement)part, (MonsterSkin.eSkinCategory)category, (MonsterSkin.eSkinType)type);
                    for (int index = 0; index < elements.Length; index++)
                    {
                        elements[index].Category = (MonsterSkin.eSkinCategory)category;
                        elements[index].Type = (MonsterSkin.eSkinType)type;
                        elements[index].PartType = (MonsterSkin.eSkinElement)part;
                        elements[index].Identifier = index;
                    }
                }
            }
        }
    }

    internal MonsterSkinElement[] GetElements(MonsterSkin.eSkinElement part, MonsterSkin.eSkinCategory category, MonsterSkin.eSkinType type)
    {
        SkinTypeData data = Skin[(int)category].TypeElement[(int)type];

        switch (part)
        {
            case MonsterSkin.eSkinElement.Body:
                return data.Body;
            case MonsterSkin.eSkinElement.ForeLimbs:
                return data.ForeLimbs;
            case MonsterSkin.eSkinElement.HindLimbs:
                return data.HindLimbs;
            default:
                return data.Misc;
        }
    }
}
