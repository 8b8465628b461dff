/*
 * Handles press and release on a store entry panel. A press shrinks the panel slightly and greys
 * it. A release restores it and, if the panel moved vertically no more than a small threshold,
 * treats it as a tap. A tap is routed by the text of a child "LabelKey" label to a video ad,
 * purchase restore or coin-pack purchase; otherwise it goes by the object's name in
 * PurchaseItemSelected. isMouseDown links the two handlers, so a release acts only after a press
 * seen here.
 */
using UnityEngine;

public class StoreItemListener : MonoBehaviour
{
    private bool canClick = true;
    private Vector3 originPos;
    private dfPanel thisPanel;

    public bool isMouseDown;

    void Start()
    {
        thisPanel = GetComponent<dfPanel>();
    }

    /// <summary>
    /// Gaining or losing app focus resets the pressed look and state, so a press cut off by leaving
    /// the app does not leave the panel shrunk or grey.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        transform.localScale = new Vector3(1, 1, 1);
        isMouseDown = false;
        canClick = true;
        if (thisPanel != null)
        {
            thisPanel.BackgroundColor = Color.white;
        }
    }

    public void OnMouseDown(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (!canClick)
            return;
        // The starting position is kept so OnMouseUp can tell a tap from a scrolling drag.
        originPos = transform.position;
        isMouseDown = true;
        // Resetting to unit scale first keeps repeated presses from compounding the 0.98 shrink.
        transform.localScale = new Vector3(1, 1, 1);
        Vector3 temp = transform.localScale;
        transform.localScale = temp * 0.98f;
        thisPanel.BackgroundColor = new Color32(130, 130, 130, 255);
    }

    public void OnMouseUp(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (!isMouseDown)
            return;
        isMouseDown = false;
        transform.localScale = new Vector3(1, 1, 1);
        thisPanel.BackgroundColor = Color.white;
        Vector3 newPos = transform.position;
        // Only vertical movement counts: a drag from y 1.000 to 1.004 gives 0.004, still a tap,
        // while 1.010 gives 0.010 and nothing happens.
        float deltaY = Mathf.Abs(newPos.y - originPos.y);
        float deltaMove = 0.005f;

        if (deltaY <= deltaMove)
        {
            Transform labelTransform = transform.Find("LabelKey");
            GameObject labelGo = labelTransform != null ? labelTransform.gameObject : null;
            // Entries without a LabelKey child fall back to handling by object name.
            if (labelGo == null)
            {
                PurchaseItemSelected(transform);
                return;
            }
            dfLabel label = labelGo.GetComponent<dfLabel>();
            if (label == null)
                return;
            string key = label.Text.Trim();
            Debug.Log("------- Key: " + key);
            switch (key)
            {
                case "ItemWatchVideo":
                    Debug.Log("------- Watch video ");
                    if (NativeUtil.IsNetworkAvaiable())
                    {
                        AdsManager.Instance.Show(true, null);
                    }
                    break;
                case "RestoreItem":
                    IAPManager.Instance.Restore();
                    break;
                default:
                    // Keys containing "coin_pack_" are mapped to a store product id before the
                    // purchase call.
                    if (key.Contains("coin_pack_"))
                    {
                        string purchaseId = IAPUtil.GetPurchaseItemIdByKey(key);
                        IAPManager.Instance.Purchase(purchaseId);
                    }
                    else
                    {
                        PurchaseItemSelected(transform);
                    }
                    break;
            }
        }
    }

    public void PurchaseItemSelected(Transform go)
    {
        string productId = string.Empty;
        switch (go.name)
        {
            case "RemoveAds":
                productId = IAPUtil.Constants.REMOVE_ADS_PURCHASE_ID;
                IAPManager.Instance.Purchase(productId);
                break;
            case "StarLife":
                productId = IAPUtil.Constants.STAR_LIFE;
                IAPManager.Instance.Purchase(productId);
                break;
            case "Shield":
            case "MysteryChest":
            case "Explosion":
                GameManager.instance.purchaseItemSkill(go.name);
                break;
            case "IncreaseSpeed":
                // Upgrades stop at level 5; at or above it the method returns before reloading the
                // store GUI.
                if ((int)UserData.SpeedIncreaseLevel.Value >= 5)
                    return;
                GameManager.instance.upgradePowerUp(PowerUpTypes.SpeedIncrease);
                break;
            case "X2Coin":
                if ((int)UserData.DoubleCoinLevel.Value >= 5)
                    return;
                GameManager.instance.upgradePowerUp(PowerUpTypes.DoubleCoin);
                break;
            case "CoinMagnet":
                if ((int)UserData.CoinMagnetLevel.Value >= 5)
                    return;
                GameManager.instance.upgradePowerUp(PowerUpTypes.CoinMagnet);
                break;
        }
        // Rebuilds the store screen after purchases and upgrades, and also for names that match no
        // case.
        GUIManager.instance.loadStoreGUI();
    }
}
