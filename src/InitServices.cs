/*
 * Keeps one persistent services object that, each time LoadService runs, counts a play and then,
 * when online, shows an ad or offers a rate-the-game dialog.
 */
using UnityEngine;

public class InitServices : Singleton<InitServices>
{

	void Awake()
	{
        // The first instance survives scene loads; a later copy finds two instances and destroys
        // itself.
        if (FindObjectsOfType(typeof(InitServices)).Length > 1) {
            Destroy(gameObject);
        }
		DontDestroyOnLoad(gameObject);  
	}

    /// <summary>
    /// The play count is raised even offline or when startService is false. Ads take precedence:
    /// the rate prompt is considered only when game ads are off.
    /// </summary>
    public void LoadService(bool startService = true)
    {
        Util.IncreasePlayCountTimes();

        if (NativeUtil.IsNetworkAvaiable())
        {
            if (AdsUtil.IsShowGameAds()) {
                if (startService && AdsManager.Instance != null) {
                    AdsManager.Instance.Show(false, null);
                }

            } else if (startService && Util.IsShowRatePrompt()) {
                // Without a store URL there is nothing to rate, so no dialog is shown.
                if (Util.GameUrl().Equals(string.Empty)) {
                    return;
                }

                string title = Strings.Get("title_rate");
                string message = Strings.Get("msg_rate");
                // The dialog is given this object's name and the method names RateIt and Remind as
                // its button callbacks.
                NativeUtil.ShowDialog(title, message, "Rate it now", "Remind me later", "RateIt", "Remind", name);
                

            }
        }
    }

    #region NativeUtil callback methods

    public void RateIt() {
        Util.OpenGameOnStore();
        // Marks the current version as rated after opening the store page.
        UniRate.Instance.ratedThisVersion = true;
    }

    public void Remind() {
       
    }

    #endregion
}
