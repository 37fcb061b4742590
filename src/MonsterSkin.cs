/*
 * Holds plain data for skin parts. ActiveMonsterSkinElement names a part by category, type and
 * index and is serializable so Unity can store it. GeneratedSkinElement pairs such an element with
 * the body part it fills. The default constructor picks Organic, Type1 and index 0.
 */
using UnityEngine;
using System;

public class GeneratedSkinElement
{
    public ActiveMonsterSkinElement element;
    public MonsterSkin.eSkinElement partType;
}

[System.Serializable]
//Класс для описания деталей, для селектора скинов
public class ActiveMonsterSkinElement
{
    public MonsterSkin.eSkinCategory SkinCategory;
    public MonsterSkin.eSkinType     SkinType;
    public int SkinIndex;

    public ActiveMonsterSkinElement()
    {
        SkinCategory = MonsterSkin.eSkinCategory.Organic;
        SkinType = MonsterSkin.eSkinType.Type1;
        SkinIndex = 0;
    }

    public ActiveMonsterSkinElement(MonsterSkin.eSkinCategory category, MonsterSkin.eSkinType type, int index)
    {
        this.SkinCategory = category;
        this.SkinType = type;
        this.SkinIndex = index;
    }
}
