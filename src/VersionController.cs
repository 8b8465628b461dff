/*
 * Checks for a forced app update when the object starts and whenever the app resumes, and shows a
 * single update dialog whose button calls ShowUpdatePage.
 */
using UnityEngine;

public class VersionController : Singleton<VersionController>
{
	static object _lock = new object();

	public void Init()
	{
	}
    /// <summary>
    /// Set while the update dialog is up, so resume checks do not open a second one; ShowUpdatePage
    /// clears it.
    /// </summary>
    bool forceUpdateDialogShowing;
	// Use this for initialization  
	void Start() {
		DontDestroyOnLoad(gameObject);
        CheckNewUpdate();
	}

    void OnApplicationPause(bool pauseStatus) {
        // Runs only when the app returns from pause, not when it is paused.
        if (pauseStatus == false) {
            CheckNewUpdate();
        }
    }

	public bool CheckNewUpdate() {

		lock (_lock) {

            if (Util.GameUrl().Equals(string.Empty)) {
                return false;
            }

            // All three must hold: the setting demands an update, no dialog is already open, and a
            // newer version is available.
            if ((bool)Settings.ForceAppUpdate.Value &&!forceUpdateDialogShowing && Util.NewUpdateAvailable()) {

                forceUpdateDialogShowing = true;

                // Game settings are synced again before the dialog appears.
                Singleton<SettingSynchronizer>.Instance.SyncGameSettings(); 

                Debug.Log("CheckNewUpdate = true");
                NativeUtil.ShowDialog("Update is available!", "A new version of the game is available.", "Update", "ShowUpdatePage", name);
                return true;
            }

			Debug.Log("CheckNewUpdate = false");
			return false;
		}
	}

    public void ShowUpdatePage()
    {
        // Clearing the flag lets the next resume show the dialog again if the update is still
        // pending.
        forceUpdateDialogShowing = false;
        Util.ShowUpdate();
    }
}
