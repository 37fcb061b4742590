using UnityEngine;

/// <summary>
/// Panel (this object) shown after a purchase that recommends going to play.
/// </summary>
public class MI_StoreSub_RecommendationGame : MonoBehaviour
{
    public void ShowRecommendedMenu()
    {
        gameObject.SetActive(true);
    }
}
