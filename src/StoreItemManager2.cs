/*
 * Lays out store panels that already exist in the scene (goStoreItems) under labelItem instead of
 * cloning templates. When UserData.HasRemoveAds is set, the goRemoveAds panel is left out of the
 * list and destroyed. As in StoreItemManager, the first OnEnable only sets positions, and later
 * enables rebuild the layout.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreItemManager2 : Singleton<StoreItemManager2> {
	public GameObject[] goStoreItems;

	public GameObject labelItem;
	public GameObject goRemoveAds;
	dfLabel dfLabelItem;
	bool onStart = true;

	void Start() {
	}

	void OnEnable () {
		GetComponent<dfScrollPanel>().RelativePosition = new Vector2(50, 75);
		transform.parent.Find("VertScrollbar").GetComponent<dfScrollbar>().RelativePosition = new Vector2(960, 75);
		if (onStart) {
			onStart = false;
			return;
		}
		Debug.Log("OnEnable");


		// This must be set before LoadListStoreItem, because both it and AddComponent use
		// dfLabelItem.
		dfLabelItem = labelItem.GetComponent<dfLabel>();
		LoadListStoreItem () ;
	}

	public void LoadListStoreItem() {
		List<GameObject> lstItem = new List<GameObject>(goStoreItems);
		bool hasRemoveAds = (bool) UserData.HasRemoveAds.Value;

		if (hasRemoveAds && lstItem.Contains(goRemoveAds)) {
			lstItem.Remove(goRemoveAds);
			Destroy(goRemoveAds);
		}

		dfLabelItem.Size = new Vector2(0, 0);

		int index = 0;

		for (int i = 0; i < lstItem.Count; i++) {
			GameObject item = lstItem[i];  

			// Null entries are skipped without using up an index, so the panels stay packed
			// together.
			if (item != null) {
				AddComponent(item, index);
				index++;
			}
		}

		dfLabelItem.Size = new Vector2(0, dfLabelItem.Size.y + 60);
	}

	void AddComponent(GameObject obj, int index) {
		Vector3 v = new Vector3(0, 0, 0);

		Util.EnableDisableObject(obj, true);
		obj.transform.parent = labelItem.transform;

		dfPanel panel = obj.GetComponent<dfPanel>();
		// Each panel is placed one panel height plus 20 below the previous one.
		v.y = index * (panel.Height + 20);

		dfLabelItem.AddControl(panel);
		panel.RelativePosition = v;

		obj.transform.parent = labelItem.transform;
		dfLabelItem.Size += new Vector2(0, panel.Size.y + 20);
	}
}
