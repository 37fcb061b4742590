/*
 * Exposes the menu link via a static reference set in each instance's Awake.
 */
using UnityEngine;

public class MenuInterface : MonoBehaviour
{
    public MI_Menu MI_Menu;

    public static MenuInterface Link { get; private set; }

    private void Awake()
    {
        // Overwritten by every instance that awakes, so the last one awake is the one reachable.
        Link = this;
    }
}
