/// <summary>
/// Store item kinds; PurchaseItem is the only one.
/// </summary>
public enum StoreItemType
{
    PurchaseItem
}
