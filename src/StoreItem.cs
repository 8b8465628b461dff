/*
 * Describes one catalogue entry as sixteen DataFields named after the JSON keys of the stored
 * catalogue. Values come in only through the constructors, since every property setter except
 * Type's is empty; getters cast the stored values to their types, and PromoFrom and PromoTo are
 * parsed from text. Equality and hashing use only Key, and PromotingValidated combines PromoStatus
 * with IAPUtil.CheckPromoting.
 */
using System;
using System.Collections;

public class StoreItem
{

    #region Predefined structure keys

    private DataField _IncludeRemoveAds = new DataField("include_remove_ads", false, true); 
    private DataField _IsActive = new DataField("is_active", true, true); 
    private DataField _IsTop = new DataField("is_top", false, true); 
    private DataField _Key = new DataField("key", string.Empty, true); 
    private DataField _Name = new DataField("name", string.Empty, true); 
    private DataField _Price = new DataField("price", 0.0f, true); 
    private DataField _PromoKey = new DataField("promo_key", string.Empty, true); 
    private DataField _PromoPrice = new DataField("promo_price", 0.0f, true); 
    private DataField _PromoQuantity = new DataField("promo_quantity", 0, true); 
    private DataField _PromoStatus = new DataField("promo_status", false, true); 
    private DataField _PromoFrom = new DataField("promo_from", string.Empty, true); 
    private DataField _PromoTo = new DataField("promo_to", string.Empty, true); 
    private DataField _Quantity = new DataField("quantity", 0, true); 
    private DataField _ResourceURI = new DataField("resource_uri", string.Empty, true); 
    private DataField _Unit = new DataField("unit", string.Empty, true);
    private DataField _Consumable = new DataField("is_consumable", true, true);

    #endregion

    #region Constructors

    /// <summary>
    /// Sets only name, type, price and consumable; every other field keeps its declared default.
    /// </summary>
    public StoreItem (string name, StoreItemType type, float price, bool consumable = false)
    {
        Type = type;
        _Price.Value = price;
        _Name.Value = name;
        _Consumable.Value = consumable;
    }

    public StoreItem (string key, string name, float price, float promoPrice, int quantity, int proQuantity, 
        bool isTop, bool consumable, StoreItemType _Type = StoreItemType.PurchaseItem)
    {

        _IncludeRemoveAds.Value = false;
        _IsActive.Value = true;
        _IsTop.Value = isTop;
        _Key.Value = key; 
        _Name.Value = name;
        _Price.Value = price;
        _PromoKey.Value = string.Empty;
        _PromoPrice.Value = promoPrice;
        _PromoQuantity.Value = proQuantity;
        _PromoStatus.Value = true;
        // PromoFrom keeps its empty default, so that getter yields DateTime.MinValue for items
        // built here.
        _PromoTo.Value = DateTime.MinValue;
        _Quantity.Value = quantity;
        _ResourceURI.Value = string.Empty;
        _Unit.Value = string.Empty;
        _Consumable.Value = consumable;

        Type = _Type;
    }

    /// <summary>
    /// Copies each known key present in the table with a non-null value into its field; keys absent
    /// from the table keep their defaults. An exception is only logged, leaving the fields copied
    /// so far in place.
    /// </summary>
    public StoreItem(Hashtable data, StoreItemType _Type = StoreItemType.PurchaseItem) {

        if (data == null || data.Count == 0) {
            return;
        }

        try {
            Type = _Type;
            for (int i = 0; i < _DataFields.Length; i++) {
                DataField field = _DataFields[i];
                if (data.ContainsKey(field.Key)) {
                    object value = data[field.Key];
                    if (value != null) {
                        field.Value = data[field.Key];
                    }
                }
            }
        } catch (Exception ex) {
            UnityEngine.Debug.Log("StoreItem constructor-err:" + ex.Message);
        }

    }

    #endregion

    #region Getters

    public bool IncludeRemoveAds { 
        set {
        }
        get {
            return (bool)_IncludeRemoveAds.Value;
        }
    }

    public bool IsActive { 
        set {
        }
        get {
            return (bool)_IsActive.Value;
        }
    }

    public bool IsTop { 
        set {
        }
        get {
            return (bool)_IsTop.Value;
        }
    }

    public string Key { 
        set {
        }
        get {
            return (string)_Key.Value;
        }
    }

    public string Name { 
        set {
        }
        get {
            return (string)_Name.Value;
        }
    }

    public float Price { 
        set {
        }
        get {
            return (float)_Price.Value;
        }
    }

    public string PromoKey { 
        set {
        }
        get {
            return (string)_PromoKey.Value;
        }
    }

    public float PromoPrice { 
        set {
        }
        get {
            return (float)_PromoPrice.Value;
        }
    }

    public int PromoQuantity { 
        set {
        }
        get {
            return (int)_PromoQuantity.Value;
        }
    }

    public bool PromoStatus { 
        set {
        }
        get {
            return (bool)_PromoStatus.Value;
        }
    }

    public bool Consumable { 
        set {
        }
        get {
            return (bool)_Consumable.Value;
        }
    }

    public DateTime PromoFrom { 
        set {
        }
        get {
            // Text that does not parse as a date gives DateTime.MinValue.
            string value = _PromoFrom.Value.ToString();
            DateTime date = DateTime.MinValue;
            DateTime.TryParse(value, out date);
            return date;
        }
    }

    public DateTime PromoTo { 
        set {
        }
        get {
            string value = _PromoTo.Value.ToString();
            DateTime date = DateTime.MinValue;
            DateTime.TryParse(value, out date);
            return date;
        }
    }

    public int Quantity { 
        set {
        }
        get {
            return (int)_Quantity.Value;
        }
    }

    public string ResourceURI { 
        set {
        }
        get {
            return (string)_ResourceURI.Value;
        }
    }

    public string Unit { 
        set {
        }
        get {
            return (string)_Unit.Value;
        }
    }

    /// <summary>
    /// The only property whose setter stores a value.
    /// </summary>
    public StoreItemType Type { get; set; }

    public bool PromotingValidated { 
        set {
         
        }
        get {
            // A disabled promotion is never valid, whatever its dates.
            if (!PromoStatus) {
                return false;
            } 
            return IAPUtil.CheckPromoting(this);
        }

    }

    #endregion

    #region Override methods

    public override string ToString() {
        return string.Format(
            "[StoreItem: IncludeRemoveAds={0}, IsActive={1}, IsTop={2}, Key={3}, Name={4}, Price={5}, PromoKey={6}, PromoPrice={7}, PromoQuantity={8}, PromoStatus={9}, Consumable={10}, PromoFrom={11}, PromoTo={12}, Quantity={13}, ResourceURI={14}, Unit={15}, Type={16}, PromotingValidated={17}]", 
            IncludeRemoveAds, 
            IsActive, 
            IsTop, 
            Key, 
            Name, 
            Price, 
            PromoKey, 
            PromoPrice, 
            PromoQuantity, 
            PromoStatus, 
            Consumable, 
            PromoFrom, 
            PromoTo, 
            Quantity, 
            ResourceURI, 
            Unit, 
            Type, 
            PromotingValidated
        );
    }

    public override int GetHashCode ()
    {
        int prime = 31;
        int result = 1;
        // Hashes only Key, consistent with Equals; a null key gives 31 * 1 + 0 = 31.
        result = prime * result + ((Key == null) ? 0 : Key.GetHashCode());
        return result;
    }

    public override bool Equals (object obj)
    {
        // Two items are equal when both keys are null or the keys are equal strings; no other
        // field is compared.
        if (this == obj) {
            return true;
        }
        if (obj == null) {
            return false;
        }
        StoreItem other = (StoreItem)obj;
        if (Key == null) {
            if (other.Key != null) {
                return false;
            }
        } else if (!Key.Equals(other.Key)) {
            return false;
        }
        return true;
    }

    #endregion

    #region Local functions

    /// <summary>
    /// Lists the same sixteen fields in a fixed order for the Hashtable constructor to iterate; a
    /// new array is built on every access.
    /// </summary>
    DataField[] _DataFields {
        get {
            return new DataField[] {
                _IncludeRemoveAds, 
                _IsActive, 
                _IsTop, 
                _Key, 
                _Name, 
                _Price, 
                _PromoKey, 
                _PromoPrice, 
                _PromoQuantity, 
                _PromoStatus,
                _PromoFrom,
                _PromoTo, 
                _Quantity, 
                _ResourceURI, 
                _Unit,
                _Consumable
            };
        } 
        set {
        }
    }

    #endregion

}
