using UnityEngine;

/// <summary>
/// Main menu: the objects that show the player's monster and the daily reward panel.
/// </summary>
public class MI_MenuMain : MonoBehaviour
{
    public GameObject[] PlayerMenuCamera;
    public MI_MenuDailyReward DailyRewardMenu;
}
