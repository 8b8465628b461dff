using UnityEngine;

/// <summary>
/// The ad networks are not rebuilt here: an ad counts as watched once shown, and a bonus video
/// pays VideoAdsBonus coins.
/// </summary>
public class AdsManager : Singleton<AdsManager>
{
    public void Show(bool bonus, System.Action done)
    {
        Debug.Log("AdsManager: " + (bonus ? "bonus video" : "ad") + " shown");
        if (bonus)
        {
            Util.IncreaseCoins((int)Settings.VideoAdsBonus.Value);
        }
        if (done != null)
        {
            done();
        }
    }
}
