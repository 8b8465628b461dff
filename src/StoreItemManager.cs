/*
 * Builds a scrollable store list from IAPUtil.GetStoreItems, cloning the goStoreItem template once
 * per coin-pack item, filling its labels and appending one watch-video entry at the end. OnEnable
 * pins the scroll panel and scrollbar positions and rebuilds the list on every enable except the
 * first, then starts IeUpdateGUI, which re-pins those positions for about two seconds.
 * AddComponent stacks each clone vertically under labelItem and grows the container label's
 * height, so it needs dfLabelItem to be set by InitListStoreItem first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class StoreItemManager : Singleton<StoreItemManager> {
    public GameObject goStoreItem;
    public GameObject WatchVideoItem;

    public GameObject labelItem;
    dfLabel dfLabelItem;
    /// <summary>
    /// The first OnEnable sets positions only and skips building the list.
    /// </summary>
    bool onStart = true;

    void Awake() {
		// Hiding the templates means only the enabled clones appear in the list.
		Util.EnableDisableObject(WatchVideoItem, false);
		Util.EnableDisableObject(goStoreItem, false);
    }

	void OnEnable () {
		GetComponent<dfScrollPanel>().RelativePosition = new Vector2(50, 75);
		transform.parent.Find("VertScrollbar").GetComponent<dfScrollbar>().RelativePosition = new Vector2(960, 75);
		Debug.Log("OnEnable");
	
		if (onStart) {
			onStart = false;
			return;
		}

		InitListStoreItem () ;
		StartCoroutine("IeUpdateGUI");
	}

    public IEnumerator IeUpdateGUI () {
        var scroll = GetComponent<dfScrollPanel>();	
        var vertScrollbar =  transform.parent.Find("VertScrollbar").GetComponent<dfScrollbar>();	     
		float spent = 0;
		// spent grows by 0.35 per pass (0, 0.35 … 1.75, then 2.1 fails the test), so the positions
		// are re-pinned six times over about 2.1 seconds.
		while(spent < 2) {
			scroll.RelativePosition = new Vector2(50, 75);
			vertScrollbar.RelativePosition = new Vector2(960, 75);
			spent += 0.35f;
			yield return new WaitForSeconds(0.35f);
		}
    }

    public void InitListStoreItem() {
        var lstItem = IAPUtil.GetStoreItems();
        if (lstItem == null) {
            return;
        }

        lstItem = lstItem.OrderBy(o =>((o.PromotingValidated) ? 0 : 1)).ToList ();
        // LINQ OrderBy is stable, so this second sort puts IsTop items first and keeps promoted
        // items ahead inside each group.
        lstItem = lstItem.OrderBy(o =>((o.IsTop) ? 0 : 1)).ToList ();

        // destroy all child
        Util.DestroyAllTransformChildren(labelItem.transform);

        dfLabelItem = labelItem.GetComponent<dfLabel>();
        // The height starts at zero because AddComponent adds to it for each panel.
        dfLabelItem.Size = new Vector2(0, 0);

        // index counts only the items that are shown, so skipped items leave no gaps in the
        // layout.
        int index = 0;

        for (int i = 0; i < lstItem.Count; i++) {
            StoreItem item = lstItem[i];  
            // Only items whose Key contains "coin_pack" are listed.
            if (item == null || item.Key.Contains("coin_pack") == false) {
                continue;
            }

            GameObject obj = Instantiate(goStoreItem) as GameObject;
            AddComponent(obj, index);

            dfLabel name = obj.transform.Find("LabelName").GetComponent<dfLabel>();
            dfLabel key = obj.transform.Find("LabelKey").GetComponent<dfLabel>();
            dfLabel quantity = obj.transform.Find("Label1").GetComponent<dfLabel>();
            dfLabel promo = obj.transform.Find("Label2").GetComponent<dfLabel>();
            dfLabel price = obj.transform.Find("Buy").Find("LabelPrice").GetComponent<dfLabel>();
            dfSprite gray = obj.transform.Find("Label1").Find("Line").GetComponent<dfSprite>();

            if (item.PromotingValidated) {
                name.Text = item.Name;
                quantity.Text = item.Quantity.ToString();

                promo.Text = item.PromoQuantity.ToString();
                price.Text = item.Price.ToString();
                // The line is as wide as the quantity label and 2 high, drawn over the old
                // quantity.
                gray.Size = new Vector2 (quantity.Size.x, 2);

                key.Text = item.PromoKey;
            } else {
                name.Text = item.Name;
                quantity.Text = item.Quantity.ToString();              
                price.Text = item.Price.ToString();

                promo.IsVisible = false;
                gray.IsVisible = false;

                key.Text = item.Key;
            }          
            index++;
        }

        // The video entry takes the next free index, below the last coin pack.
        GameObject objVideo = Instantiate(WatchVideoItem) as GameObject;
        AddComponent(objVideo, index);

        int valueBonus = (int) (Settings.VideoAdsBonus.Value);
        dfLabel promoVideo = objVideo.transform.Find("Label2").GetComponent<dfLabel>();
        promoVideo.Text = valueBonus + " COINS";  
        // Adds 60 units of padding below the last entry.
        dfLabelItem.Size = new Vector2(0, dfLabelItem.Size.y + 60);
    }

    void AddComponent(GameObject obj, int index) {
        Vector3 v = new Vector3(0, 0, 0);

        Util.EnableDisableObject(obj, true);
        obj.name = "store item " + index;
        obj.transform.parent = labelItem.transform;

        dfPanel panel = obj.GetComponent<dfPanel>();
        // With a panel height of 100, index 2 gives y = 2 * 120 = 240.
        v.y = index * (panel.Height + 20);

        dfLabelItem.AddControl(panel);
        panel.RelativePosition = v;

        obj.transform.parent = labelItem.transform;
        dfLabelItem.Size += new Vector2(0, panel.Size.y + 20);
    }
}
