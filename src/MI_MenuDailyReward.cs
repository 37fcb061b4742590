using UnityEngine;
using TMPro;

/// <summary>
/// Daily reward panel (this object): pays the reward in DNA and shows it.
/// </summary>
public class MI_MenuDailyReward : MonoBehaviour
{
    public TextMeshProUGUI txtReward;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Reward(int reward)
    {
        MI_Menu.Link.player.PlayerData.AddPlayerDNA(reward);
        txtReward.text = "+" + reward + " <sprite name=DNAIcon>";
    }

    /// <summary>
    /// Close button: back to the main menu's monster.
    /// </summary>
    public void OnClickClose()
    {
        gameObject.SetActive(false);

        foreach (GameObject obj in MI_Menu.Link.Main.PlayerMenuCamera)
        {
            obj.SetActive(true);
        }
    }
}
