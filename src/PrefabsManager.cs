using UnityEngine;

/// <summary>
/// Scene singleton holding the prefabs that monsters create for themselves.
/// </summary>
public class PrefabsManager : MonoBehaviour
{
    public static PrefabsManager Link { get; private set; }

    /// <summary>
    /// Health bar shown over every monster; carries MonsterStatusBar.
    /// </summary>
    public GameObject StatusBar;

    private void Awake()
    {
        Link = this;
    }
}
