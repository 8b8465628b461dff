public static class AdsUtil
{
    /// <summary>
    /// No ads once remove-ads is owned; otherwise an ad every ShowVideoadsInterval plays, counted
    /// as the rate prompt counts.
    /// </summary>
    public static bool IsShowGameAds()
    {
        if ((bool)UserData.HasRemoveAds.Value)
        {
            return false;
        }
        int playCount = (int)UserData.PlayTimeCount.Value;
        int interval = (int)Settings.ShowVideoadsInterval.Value;
        return playCount > 0 && playCount % interval == 0;
    }
}
