/// <summary>
/// Direction of a currency exchange, as stored in PlayerPrefs "Exchange_Type" (0 = none chosen).
/// </summary>
public enum eExchCurr
{
    LvlToDNA = 1,
    DNAToLvl = 2
}
