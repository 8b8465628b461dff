/*
 * Builds the game's scene the way the player would load it. The four manager objects are created
 * active, so each component wakes as soon as it is added. The GUI tree is built under an inactive
 * root, so the store lists, rows and buttons get their fields set before anything in it wakes.
 * Turning the root on at the end then sends them Awake and OnEnable in one pass. Make, MakeList
 * and MakeRow only create and parent GameObjects and add the controls that the store scripts look
 * up by name.
 */
using UnityEngine;

/// <summary>
/// The game's scene, built as Unity would load it: the GameObjects with the game's components,
/// their fields set before they wake.
/// </summary>
public static class Scene
{
    static readonly string[] fixedRows = { "RemoveAds", "StarLife", "Shield", "MysteryChest", "Explosion", "IncreaseSpeed", "X2Coin", "CoinMagnet" };

    public static void Build()
    {
        new GameObject("InitServer").AddComponent<InitServer>();
        new GameObject("GameInit").AddComponent<GameInit>();
        new GameObject("IAPManager").AddComponent<IAPManager>();
        new GameObject("GameManager").AddComponent<GameManager>();

        GameObject gui = new GameObject("GUIManager");
        // This must come before the children are added, because AddComponent wakes a component at
        // once only when its object is active in the hierarchy.
        gui.SetActive(false);
        GameObject store = Make("Store", gui);
        gui.AddComponent<GUIManager>().storeGUI = store;

        StoreItemManager coinPacks = MakeList("CoinPacks", store).AddComponent<StoreItemManager>();
        coinPacks.labelItem = Make("Items", coinPacks.gameObject);
        coinPacks.labelItem.AddComponent<dfLabel>();
        // string.Empty still gives the row a LabelKey label, whereas null gives it none.
        coinPacks.goStoreItem = MakeRow("goStoreItem", coinPacks.gameObject, string.Empty);
        foreach (string label in new[] { "LabelName", "Label1", "Label2" })
            Make(label, coinPacks.goStoreItem).AddComponent<dfLabel>();
        // Label1 was added on the line above, and Transform.Find looks only at direct children, so
        // the name must be that of a child of goStoreItem.
        Make("Line", coinPacks.goStoreItem.transform.Find("Label1").gameObject).AddComponent<dfSprite>();
        Make("LabelPrice", Make("Buy", coinPacks.goStoreItem)).AddComponent<dfLabel>();
        coinPacks.WatchVideoItem = MakeRow("WatchVideoItem", coinPacks.gameObject, "ItemWatchVideo");
        Make("Label2", coinPacks.WatchVideoItem).AddComponent<dfLabel>();

        StoreItemManager2 fixedList = MakeList("FixedItems", store).AddComponent<StoreItemManager2>();
        fixedList.labelItem = Make("Items", fixedList.gameObject);
        fixedList.labelItem.AddComponent<dfLabel>();
        // There is one slot more than there are names, for the Restore row: eight names give nine
        // slots, with Restore at index 8.
        fixedList.goStoreItems = new GameObject[fixedRows.Length + 1];
        for (int i = 0; i < fixedRows.Length; i++)
            fixedList.goStoreItems[i] = MakeRow(fixedRows[i], fixedList.labelItem, null);
        fixedList.goStoreItems[fixedRows.Length] = MakeRow("Restore", fixedList.labelItem, "RestoreItem");
        fixedList.goRemoveAds = fixedList.goStoreItems[0];

        foreach (string button in new[] { "Facebook", "PlayCenter", "MoreGame" })
        {
            GameObject go = Make(button, gui);
            go.AddComponent<dfPanel>();
            go.AddComponent<InputManager>();
        }
        gui.SetActive(true);
    }

    static GameObject Make(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    // A store list: the scroll panel, with its scrollbar beside it.
    static GameObject MakeList(string name, GameObject store)
    {
        GameObject frame = Make(name, store);
        Make("VertScrollbar", frame).AddComponent<dfScrollbar>();
        GameObject panel = Make("ScrollPanel", frame);
        panel.AddComponent<dfScrollPanel>();
        return panel;
    }

    // A store row: a panel that listens for taps, with a LabelKey where the row is chosen by key.
    static GameObject MakeRow(string name, GameObject parent, string key)
    {
        GameObject row = Make(name, parent);
        row.AddComponent<dfPanel>().Size = new Vector2(900, 100);
        row.AddComponent<StoreItemListener>();
        if (key != null)
            Make("LabelKey", row).AddComponent<dfLabel>().Text = key;
        return row;
    }
}
