using UnityEngine;

public class GUIManager : MonoBehaviour
{
    public static GUIManager instance;

    public GameObject storeGUI;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Turns the store screen off and on again, so that the store lists below it rebuild in
    /// OnEnable.
    /// </summary>
    public void loadStoreGUI()
    {
        storeGUI.SetActive(false);
        storeGUI.SetActive(true);
    }
}
