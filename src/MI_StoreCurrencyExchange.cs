/*
 * Runs the panel that trades LVL points for DNA and DNA for LVL points. The pending amount and
 * direction live in the PlayerPrefs keys "Exchange_Point" and "Exchange_Type". Opening the panel
 * deletes both keys. Each +/- button rewrites the direction, steps the amount and redraws the
 * panel. Accept checks the balance, moves the currencies and closes the panel, and Cancel closes
 * it and clears both keys again. Both directions share one amount key, so switching direction
 * keeps the current amount.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class MI_StoreCurrencyExchange : MonoBehaviour
{
    /// <summary>
    /// Cached in Start from the store. Accept dereferences it, so the store's player must exist
    /// before this object starts.
    /// </summary>
    Player player;
    public TextMeshProUGUI txtCosts;
    /// <summary>
    /// Shown by index only: updateExchMenuContent turns on index 1 for LVL-to-DNA and index 0 for
    /// DNA-to-LVL, and turns both off while the amount is zero.
    /// </summary>
    public GameObject[] ObjInActive;
    /// <summary>
    /// Index 0 shows the LVL-to-DNA amount and index 1 the DNA-to-LVL amount.
    /// </summary>
    public Text[] TxtCount;
    void Start()
    {
        player = MI_Menu.Link.Store.Player;
        if (player == null)
        {
            Debug.LogError("Player not found!");
        }
    }
    /// <summary>
    /// Steps the amount of DNA to receive by 1000. A sign of 0 subtracts and any other value adds.
    /// </summary>
    public void exchangeLVLToDNA(int sign)
    {
        PlayerPrefs.SetInt("Exchange_Type", (int)eExchCurr.LvlToDNA);

        if (sign == 0) PlayerPrefs.SetInt("Exchange_Point", PlayerPrefs.GetInt("Exchange_Point") - 1000); else PlayerPrefs.SetInt("Exchange_Point", PlayerPrefs.GetInt("Exchange_Point") + 1000);

        // Clamps at zero. An amount of 3 left over from the other direction becomes -997 on a
        // minus press, then 0.
        if (PlayerPrefs.GetInt("Exchange_Point") < 0) PlayerPrefs.SetInt("Exchange_Point", 0);
        updateExchMenuContent();
    }

    /// <summary>
    /// Steps the amount of LVL points to receive by 1. A sign of 0 subtracts and any other value
    /// adds.
    /// </summary>
    public void exchangeDNAToLVL(int sign)
    {
        PlayerPrefs.SetInt("Exchange_Type", (int)eExchCurr.DNAToLvl);

        if (sign == 0) PlayerPrefs.SetInt("Exchange_Point", PlayerPrefs.GetInt("Exchange_Point") - 1); else PlayerPrefs.SetInt("Exchange_Point", PlayerPrefs.GetInt("Exchange_Point") + 1);

        if (PlayerPrefs.GetInt("Exchange_Point") < 0) PlayerPrefs.SetInt("Exchange_Point", 0);
        updateExchMenuContent();
    }

    /// <summary>
    /// Returns the price, in the currency being spent, of receiving count units. LVL-to-DNA divides
    /// by its constant with integer truncation: with a divisor of 100, 1000 DNA costs 10 LVL and
    /// 1050 would also cost 10. DNA-to-LVL multiplies by its constant. Any other type costs 0.
    /// </summary>
    int getCostExch(int type, int count)
    {
        if (type == (int)eExchCurr.LvlToDNA)
        {
            return count / GameConstants.CurrencyExchangeLVLToDNA;
        }
        else if (type == (int)eExchCurr.DNAToLvl)
        {
            return (GameConstants.CurrencyExchangeDNAToLVL * count);
        }
        return 0;
    }

    /// <summary>
    /// Hides the store monster, shows the panel and starts from cleared keys, so the panel opens in
    /// its reset state.
    /// </summary>
    public void openExchangeMenu()
    {
        MI_Menu.Link.Store.HideStoreMonster();
        gameObject.SetActive(true);

        PlayerPrefs.DeleteKey("Exchange_Point");
        PlayerPrefs.DeleteKey("Exchange_Type");
        updateExchMenuContent();
    }

    /// <summary>
    /// The buy check and the deduction each recompute the cost from the stored amount, so both see
    /// the same price.
    /// </summary>
    public void exchangeMenuAccept()
    {
        if (PlayerPrefs.GetInt("Exchange_Type") == (int)eExchCurr.LvlToDNA)
        {
            if (player.PlayerData.GetPlayerLVLPoints() >= getCostExch((int)eExchCurr.LvlToDNA, PlayerPrefs.GetInt("Exchange_Point")))
            {
                player.PlayerData.SetPlayerLVLPoints(player.PlayerData.GetPlayerLVLPoints() - getCostExch((int)eExchCurr.LvlToDNA, PlayerPrefs.GetInt("Exchange_Point")));
                player.PlayerData.AddPlayerDNA(PlayerPrefs.GetInt("Exchange_Point"));
                // The event always gets the DNA figure first and the LVL figure second. Here that
                // is the DNA received and the LVL spent, and in the other branch the DNA spent and
                // the LVL received.
                DelegatesManager.OnPlayerExchangeCurrency.Invoke(PlayerPrefs.GetInt("Exchange_Point"), getCostExch((int)eExchCurr.LvlToDNA, PlayerPrefs.GetInt("Exchange_Point")));
            }
            else
            {
                // On a short balance the panel stays open with its pending amount, and the
                // not-enough menu gets the price and the currency lacking.
                MI_Menu.Link.Store.ShowNoEnoughMenu(getCostExch((int)eExchCurr.LvlToDNA, PlayerPrefs.GetInt("Exchange_Point")), (int)Currency.eCurrency.LVL);
                return;
            }
        }
        else if (PlayerPrefs.GetInt("Exchange_Type") == (int)eExchCurr.DNAToLvl)
        {
            if (player.PlayerData.GetPlayerDNA() >= getCostExch((int)eExchCurr.DNAToLvl, PlayerPrefs.GetInt("Exchange_Point")))
            {
                player.PlayerData.SetPlayerDNA(player.PlayerData.GetPlayerDNA() - getCostExch((int)eExchCurr.DNAToLvl, PlayerPrefs.GetInt("Exchange_Point")));
                player.PlayerData.AddLVLPoints(PlayerPrefs.GetInt("Exchange_Point"));
                DelegatesManager.OnPlayerExchangeCurrency.Invoke(getCostExch((int)eExchCurr.DNAToLvl, PlayerPrefs.GetInt("Exchange_Point")), PlayerPrefs.GetInt("Exchange_Point"));
            }
            else
            {
                // Only the DNA shortfall writes "Shop_BuyType" before opening the not-enough menu.
                PlayerPrefs.SetInt("Shop_BuyType", 3);
                MI_Menu.Link.Store.ShowNoEnoughMenu(getCostExch((int)eExchCurr.DNAToLvl, PlayerPrefs.GetInt("Exchange_Point")), (int)Currency.eCurrency.DNA);
                return;
            }
        }

        // Also reached when no direction is stored, so accepting with nothing chosen just closes
        // the panel.
        exchangeMenuCancel();
    }

    /// <summary>
    /// Shows the store monster again and deletes both keys, so the next opening starts from zero.
    /// </summary>
    public void exchangeMenuCancel()
    {
        MI_Menu.Link.Store.ShowStoreMonster();
        gameObject.SetActive(false);

        PlayerPrefs.DeleteKey("Exchange_Point");
        PlayerPrefs.DeleteKey("Exchange_Type");
    }

    /// <summary>
    /// Rebuilds the cost line and the counters from the two PlayerPrefs keys alone, so it can run
    /// after any change to them.
    /// </summary>
    public void updateExchMenuContent()
    {
        string currencyIcon = "";

        // The icon names the currency spent: LVL when receiving DNA, DNA otherwise.
        if (PlayerPrefs.GetInt("Exchange_Type") == (int)eExchCurr.LvlToDNA) currencyIcon = "LVLIcon"; else currencyIcon = "DNAIcon";
        // The text uses TextMeshPro rich text, and the sprite tag draws the icon from the current
        // sprite asset.
        txtCosts.text = "It costs: " + getCostExch(PlayerPrefs.GetInt("Exchange_Type"), PlayerPrefs.GetInt("Exchange_Point")) + " <sprite name=" + currencyIcon + ">";
        if (PlayerPrefs.GetInt("Exchange_Type") == (int)eExchCurr.LvlToDNA)
        {
            TxtCount[0].text = "" + PlayerPrefs.GetInt("Exchange_Point");
            ObjInActive[1].SetActive(true);
        }
        else if (PlayerPrefs.GetInt("Exchange_Type") == (int)eExchCurr.DNAToLvl)
        {
            TxtCount[1].text = "" + PlayerPrefs.GetInt("Exchange_Point");
            ObjInActive[0].SetActive(true);
        }
        else //Reset
        {
            TxtCount[0].text = "0";
            TxtCount[1].text = "0";
            ObjInActive[0].SetActive(false);
            ObjInActive[1].SetActive(false);
        }

        // Runs after the branch above, so a zero amount hides both objects even when a direction
        // is set.
        if(PlayerPrefs.GetInt("Exchange_Point") == 0)
        {
            ObjInActive[0].SetActive(false);
            ObjInActive[1].SetActive(false);
        }
    }
}
