/*
 * Builds weighted tables of skin-part chances and draws random monster skin parts from them
 * according to a monster's level. Start fills one table each for body, forelimbs and hind limbs,
 * where every row holds twice the weights of the row below. Start also subscribes to remote
 * updates of how many levels make one category. GetRandomFormPart turns a level into a category,
 * collects the weights of that row and its neighbours, normalizes them and draws a cell. It then
 * decodes the cell's row into a skin category and index, and its column into a skin type. The
 * static tables are empty until Start has run.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a chance weight with the table row and column it came from, so a drawn entry can be
/// decoded back to its table cell.
/// </summary>
public class TableValue
{
    public double value;
    public int globalRow;
    public int globalCol;

    public TableValue(int value, int row, int col)
    {
        this.value = value;
        this.globalRow = row;
        this.globalCol = col;
    }
}

public class EnemyForms : MonoBehaviour
{
    public static EnemyForms Link { get; private set; }

    public static int[,] TableBody;
    public static int[,] TableForeLimbs;
    public static int[,] TableHindLimbs;

    public static int[] TableStartValueBody = { 6,5,4 };
    public static int[] TableStartValueForeLimbs = { 6,5,4 };
    public static int[] TableStartValueHindLimbs = { 6,5,4 };

    /// <summary>
    /// Levels per category. It is overridden from remote settings, with the current value as the
    /// fallback.
    /// </summary>
    int _LevelToCategory = 10;

    void Awake() {
        Link = this;
    }
    void Start()
    {
        // получаем количество категорий игровых объектов
        int colls = GameConstants.FORM_COUNT_TYPES_IN_CATEGORY;
        // One column per type in a category. The rows cover the types plus the elements in a type.
        int rows = GameConstants.FORM_COUNT_TYPES_IN_CATEGORY + GameConstants.FORM_COUNT_ELEMENTS_IN_TYPE;
        TableBody = new int[rows, colls];
        TableForeLimbs = new int[rows, colls];
        TableHindLimbs = new int[rows, colls];

        // заполняем массивы значениями
        FillTableArray(ref TableBody, ref TableStartValueBody, rows, colls);
        FillTableArray(ref TableForeLimbs, ref TableStartValueForeLimbs, rows, colls);
        FillTableArray(ref TableHindLimbs, ref TableStartValueHindLimbs, rows, colls);

        HandleRemoteUpdate();
        RemoteSettings.Updated += HandleRemoteUpdate;
    }

    void OnDestroy()
    {
        RemoteSettings.Updated -= HandleRemoteUpdate;
    }

    private void HandleRemoteUpdate()
    {
        _LevelToCategory = RemoteSettings.GetInt("Enemy_LevelsToOneCategory", _LevelToCategory);
    }

    // метод заполнения массива tableData значением startValue
    public void FillTableArray(ref int[,] dataTable,
        ref int[] startValueArray, int countRows, int countColls)
    {
        // цикл строк
        for (int i = countRows - 1; i >= 0; i--)
        {
            // Filled from the last row upward: the last row copies the start values, and each row
            // above doubles the one below. Example with start values 6, 5, 4 and four rows: from
            // the top, the rows are 48 40 32, 24 20 16, 12 10 8, and 6 5 4. The start array needs
            // at least countColls entries.
            for (int j = countColls - 1; j >= 0; j--)
            {
                if ((i + 1) < countRows)
                {
                    dataTable[i, j] = dataTable[i + 1, j] * 2;
                }
                else
                {
                    dataTable[i, j] = startValueArray[j];
                }
            }
        }
    }

    // получаем категорию по уровню объекта
    public int GetMonsterCategoryFromLevel(int levelID)
    {
        // Both operands are int, so the division already truncates before FloorToInt. Example:
        // level 25 with 10 levels per category gives category 2. A remote value of zero makes this
        // divide by zero.
        return Mathf.FloorToInt(levelID / _LevelToCategory);
    }

    public ActiveMonsterSkinElement GetRandomFormPart(MonsterSkin.eSkinElement elementType ,int monsterLevel, bool onlyNotBuy = false)
    {
        ActiveMonsterSkinElement element = new ActiveMonsterSkinElement();

        List<TableValue> vers;
        switch (elementType)
        {
            case MonsterSkin.eSkinElement.ForeLimbs:
                // нормализуем значения вероятностей для русской рулетки
                vers = Helper.RandomDistrib.NormalizeChanceValue(
                    GetAllChanceValues(GetMonsterCategoryFromLevel(monsterLevel), TableForeLimbs));
                break;
            case MonsterSkin.eSkinElement.Body:
                // нормализуем значения вероятностей для русской рулетки
                vers = Helper.RandomDistrib.NormalizeChanceValue(
                    GetAllChanceValues(GetMonsterCategoryFromLevel(monsterLevel), TableBody));
                break;
            case MonsterSkin.eSkinElement.HindLimbs:
                // нормализуем значения вероятностей для русской рулетки
                vers = Helper.RandomDistrib.NormalizeChanceValue(
                    GetAllChanceValues(GetMonsterCategoryFromLevel(monsterLevel), TableHindLimbs));
                break;
            // Any other element type draws from the body table.
            default:
                // нормализуем значения вероятностей для русской рулетки
                vers = Helper.RandomDistrib.NormalizeChanceValue(
                    GetAllChanceValues(GetMonsterCategoryFromLevel(monsterLevel), TableBody));
                break;
        }

        int rndCell;
        int globalCell = 0;
        int globalCol = 0;
        int globalRow = 0;

        // The not-bought path returns before any weighted draw. It picks among its candidates with
        // equal chance instead.
        if (onlyNotBuy)
        {
            return GetRandomNotBuySkinElement(elementType, vers);
        }

        // специальной функцией получаем случайный индекс
        rndCell = Helper.RandomDistrib.GetRNDIndex(vers);

        // получаем глобальный номер выпавшей ячейки
        globalCell = Mathf.FloorToInt(vers[rndCell].globalRow / GameConstants.FORM_COUNT_TYPES_IN_CATEGORY);

        // получаем глобальный номер выпавшей колонки
        globalCol = Mathf.FloorToInt(vers[rndCell].globalCol);

        // получаем глобальный номер выпавшей строки
        globalRow = Mathf.FloorToInt(vers[rndCell].globalRow - GameConstants.FORM_COUNT_TYPES_IN_CATEGORY * globalCell);
        
        // The drawn row splits into category and index by integer division. Example: with
        // FORM_COUNT_TYPES_IN_CATEGORY of 3, row 4 gives category 1 and index 1. The column
        // becomes the skin type.
        element.SkinCategory = (MonsterSkin.eSkinCategory)globalCell;
        element.SkinType = (MonsterSkin.eSkinType)globalCol;
        element.SkinIndex = globalRow;
        return element;
    }

    // получаем все значения вероятности для выбранной категории
    List<TableValue> GetAllChanceValues(int categoryID, int[,] tablePartArray)
    {
        // The category is validated against the table's row count and then used directly as a row
        // index.
        categoryID = Helper.Validation.ValidateValue(categoryID, tablePartArray.GetLength(0));

        // значения вероатности для Русской рулетки
        List<TableValue> vers = new List<TableValue>();

        // проверяем есть ли предыдущая категория
        for (int i = 0; i < GameConstants.FORM_COUNT_TYPES_IN_CATEGORY; i++)
        {
            // Skipped for category 0, which has no lower neighbour. The last row likewise gets no
            // following row. So edge categories yield two rows of entries, and the others yield
            // three.
            if ((categoryID - 1) >= 0)
            {
                vers.Add(new TableValue(tablePartArray[categoryID - 1, i], categoryID - 1, i));
            }
        }
        for (int i = 0; i < GameConstants.FORM_COUNT_TYPES_IN_CATEGORY; i++)
        {
            vers.Add(new TableValue(tablePartArray[categoryID, i], categoryID, i));
        }
        for (int i = 0; i < GameConstants.FORM_COUNT_TYPES_IN_CATEGORY; i++)
        {
            if ((categoryID + 1) < tablePartArray.GetLength(0))
            {
                vers.Add(new TableValue(tablePartArray[categoryID + 1, i], categoryID + 1, i));
            }
        }

        return vers;
    }

    ActiveMonsterSkinElement GetRandomNotBuySkinElement(MonsterSkin.eSkinElement elementType ,List<TableValue> vers)
    {
        // Returns null when MI_Menu.Link is unset. It also returns null when every candidate is
        // already bought or discounted by 10 or more.
        if (MI_Menu.Link == null)
        {
            return null;
        }

        List<ActiveMonsterSkinElement> _selectableSkins = new List<ActiveMonsterSkinElement>();
        MonsterSkin playerSkin = MI_Menu.Link.player.Skin;
        for (int i = 0; i < vers.Count; i++)
        {
            // Decodes each candidate cell the same way GetRandomFormPart does.
            int cat = Mathf.FloorToInt(vers[i].globalRow / GameConstants.FORM_COUNT_TYPES_IN_CATEGORY);
            int type = Mathf.FloorToInt(vers[i].globalCol);
            int index = Mathf.FloorToInt(vers[i].globalRow - GameConstants.FORM_COUNT_TYPES_IN_CATEGORY * cat);
            ActiveMonsterSkinElement tempElement = new ActiveMonsterSkinElement((MonsterSkin.eSkinCategory) cat, (MonsterSkin.eSkinType) type, index);

            if (!playerSkin.IsElementBought(elementType, (MonsterSkin.eSkinCategory) cat, (MonsterSkin.eSkinType) type, index)
                && MI_Menu.Link.player.LootboxData.GetSkinElementDiscount(elementType, tempElement) < 10)
            {
                _selectableSkins.Add(tempElement);
            }
        }

        if (_selectableSkins.Count < 1)
        {
            return null;
        }

        // Uniform pick among the remaining cells. The chance weights play no part here.
        int rnd = UnityEngine.Random.Range(0, _selectableSkins.Count);
        return _selectableSkins[rnd];
    }

}
