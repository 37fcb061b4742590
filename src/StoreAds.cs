using UnityEngine.Advertisements;

/// <summary>
/// Ads of the store. The premium edition shows none.
/// </summary>
public class StoreAds
{
    /// <summary>
    /// An ad after every purchase in the free edition.
    /// </summary>
    public void ShowAdsEveryBought()
    {
        if (VersionControl.Version == VersionControl.eVersion.F2P)
        {
            Advertisement.Show();
        }
    }
}
