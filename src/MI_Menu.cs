using UnityEngine;

/// <summary>
/// Root of the menus: the main menu and the store, and the player they show.
/// </summary>
public class MI_Menu : MonoBehaviour
{
    public static MI_Menu Link { get; private set; }

    public Player player;
    public MI_MenuMain Main;
    public MI_MenuStore Store;

    private void Awake()
    {
        Link = this;
    }
}
