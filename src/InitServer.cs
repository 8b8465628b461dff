/*
 * Makes sure one InitServer stays in the scene and, on Start, initialises the setting, version,
 * IAP data, user data and referral singletons in that fixed order.
 */
using UnityEngine;

public class InitServer : MonoBehaviour
{

    void Awake() {
        // The count includes this object, so a second copy sees two and destroys itself.
        if (FindObjectsOfType(typeof(InitServer)).Length > 1) {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        Singleton<SettingSynchronizer>.Instance.Init();
        Singleton<VersionController>.Instance.Init();
        Singleton<IAPDataSynchronizer>.Instance.Init();
        Singleton<UserDataSynchronizer>.Instance.Init(); 
        Singleton<ReferralController>.Instance.Init();
    }
}
