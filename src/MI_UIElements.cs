/*
 * Opens the daily reward menu with an amount, hiding the main menu's camera objects first.
 */
using UnityEngine;
using UnityEngine.UI;

public class MI_UIElements : MonoBehaviour
{
    public Text txtDailyRewardText;

    public Button btnDailyReward;
    // Update is called once per frame

    void Update()
    {

    }

    public void ShowRewardUI(int reward)
    {
        //Hide camera
        foreach (GameObject obj in MI_Menu.Link.Main.PlayerMenuCamera)
        {
            obj.SetActive(false);
        }

        // The menu is shown before the reward amount is applied to it.
        MI_Menu.Link.Main.DailyRewardMenu.Show();
        MI_Menu.Link.Main.DailyRewardMenu.Reward(reward);
    }
}
