using UnityEngine;

/// <summary>
/// Sends the game's events to the analytics service.
/// </summary>
public class Analytics : MonoBehaviour
{
    public static Analytics Link { get; private set; }

    private void Awake()
    {
        Link = this;
    }

    /// <summary>
    /// A store item was bought.
    /// </summary>
    public void MadeSkinElementPurchases()
    {
        UnityEngine.Analytics.Analytics.CustomEvent("MadeSkinElementPurchases");
    }
}
