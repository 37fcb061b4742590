/*
 * Builds one weighted chance table for weapons, with a column per gun type and a row per mesh
 * variant, and draws random weapons for a monster level from it. Start reuses EnemyForms' table
 * filler and level-to-category rule, so it depends on EnemyForms.Link being set. A draw collects
 * the category's row and its neighbours, normalizes the weights, and turns the drawn cell into a
 * WeaponType. The cell's column gives the type and its row gives the view.
 */
using System.Collections.Generic;
using UnityEngine;
using Weapons;

public class EnemyWeapons : MonoBehaviour
{
    public static EnemyWeapons Link { get; private set; }

    public static int[,] TableWeapons;

    public static int[] TableStartValueWeapons = { 6,5,4 };

    void Awake()
    {
        Link = this;
    }

    // Use this for initialization
    void Start()
    {
        // получаем количество категорий игровых объектов
        int colls = Weapons.WeaponsManager.Link.Guns.Count;
        // The first gun's mesh count sets the row count for every gun, so at least one gun is
        // required. FillTableArray reads one start value per column, so the gun count must not
        // exceed the number of start values.
        int rows = Weapons.WeaponsManager.Link.Guns[0].Mesh.Length;
        TableWeapons = new int[rows, colls];

        // заполняем массивы значениями
        EnemyForms.Link.FillTableArray(ref TableWeapons, ref TableStartValueWeapons, rows, colls);
    }

    /// <summary>
    /// Gets the random weapon.
    /// </summary>
    /// <returns>The random weapon.</returns>
    /// <param name="monsterLevel">Monster level.</param>
    /// <param name="isOnlyNotBought">If set to <c>true</c> is only not bought.</param>
    public WeaponType GetRandomWeapon(int monsterLevel, bool isOnlyNotBought = false)
    {
       List<TableValue> vers = Helper.RandomDistrib.NormalizeChanceValue(
            GetAllChanceValues(EnemyForms.Link.GetMonsterCategoryFromLevel(monsterLevel), TableWeapons));

        int rndCell;
        rndCell = Helper.RandomDistrib.GetRNDIndex(vers);

        // This path picks uniformly among weapons that are not yet bought and have a discount
        // under 10. It can return null.
        if (isOnlyNotBought)
        {
            return GetRandomNotBuyWeapon(vers);
        }
        else
        {
            // Unlike skin parts, the row is used directly as the view index, without splitting it
            // into a category.
            return new WeaponType((WeaponsManager.eType)vers[rndCell].globalCol, vers[rndCell].globalRow);
        }

    }

    /// <summary>
    /// Gets all chance values.
    /// </summary>
    /// <returns>The all chance values.</returns>
    /// <param name="categoryID">Category I.</param>
    /// <param name="tablePartArray">Table part array.</param>
    List<TableValue> GetAllChanceValues(int categoryID, int[,] tablePartArray)
    {
        // Same neighbour-row collection as in EnemyForms, but across one column per gun type.
        int col = WeaponsManager.Link.Guns.Count;
        categoryID = Helper.Validation.ValidateValue(categoryID, tablePartArray.GetLength(0));

        // значения вероатности для Русской рулетки
        List<TableValue> vers = new List<TableValue>();

        // проверяем есть ли предыдущая категория
        for (int i = 0; i < col; i++)
        {
            if ((categoryID - 1) >= 0)
            {
                vers.Add(new TableValue(tablePartArray[categoryID - 1, i], categoryID - 1, i));
            }
        }
        for (int i = 0; i < col; i++)
        {
            vers.Add(new TableValue(tablePartArray[categoryID, i], categoryID, i));
        }
        for (int i = 0; i < col; i++)
        {
            if ((categoryID + 1) < tablePartArray.GetLength(0))
            {
                vers.Add(new TableValue(tablePartArray[categoryID + 1, i], categoryID + 1, i));
            }
        }

        return vers;
    }

    public WeaponType GetRandomNotBuyWeapon(List<TableValue> vers)
    {
        if (MI_Menu.Link == null)
        {
            return null;
        }

        List<WeaponType> _selectableWeapon = new List<WeaponType>();
        WeaponData playerWeapons = MI_Menu.Link.player.WeaponData;
        for (int i = 0; i < vers.Count; i++)
        {
            WeaponType weapon = new WeaponType((WeaponsManager.eType)vers[i].globalCol, vers[i].globalRow);

            // A candidate must be unbought and must carry a lootbox discount below 10.
            if (!playerWeapons.IsWeaponBought(weapon) && MI_Menu.Link.player.LootboxData.GetWeaponDiscount(weapon.Type, weapon.ViewID) < 10)
            {
                _selectableWeapon.Add(weapon);
            }
        }

        if (_selectableWeapon.Count < 1)
        {
            return null;
        }

        int rnd = UnityEngine.Random.Range(0, _selectableWeapon.Count);
        return _selectableWeapon[rnd];
    }
}
