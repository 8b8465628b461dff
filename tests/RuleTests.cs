/*
 * Checks single game rules one at a time: update prompts from version settings, text and colour
 * helpers, promotion windows, mapping between store keys and purchase ids, receipt parsing, data
 * field storage and a server call that gets no answer. Each test runs in a fresh World. The class
 * is also the DataAPI listener, and its callback records the status and body for the last test.
 */
using System;
using System.Collections;
using UnityEngine;
using Xunit;

public class RuleTests : World, DataAPI.DataListener
{
    [Theory]
    [InlineData("1.2.9", "1.3", "", true)]
    [InlineData("1.2", "1.2.1", "", false)]
    [InlineData("1.3", "1.2", "", false)]
    [InlineData("1.x", "1.5", "", false)]
    [InlineData("1.2", "", "1.1,1.2", true)]
    [InlineData(null, "", "", false)]
    public void AnUpdateIsDueBelowTheMinimumOrOnAWrongVersion(string current, string min, string wrong, bool due)
    {
        // Each row sets the running version, a minimum and a comma list of wrong versions. 1.2.9
        // is below 1.3 and 1.2 is listed as wrong, so both are due; the unparsable 1.x and a null
        // version are not.
        Environment.SetEnvironmentVariable("APP_VERSION", current);
        // A null version also makes UniRatePlugin fail. World.Dispose sets this back to false and
        // clears APP_VERSION, so one row does not leak into the next.
        UniRatePlugin.fails = current == null;
        Settings.MinVersion.Value = min;
        Settings.WrongVersions.Value = wrong;
        Assert.Equal(due, Util.NewUpdateAvailable());
    }

    [Fact]
    public void TextAndColourHelpers()
    {
        Assert.Equal("Tieng Viet Dep", Util.ConvertToUnSign("Tiếng Việt Đẹp"));
        Assert.Equal("a b\tc", Util.CheckValidWhiteSpace("  a     b\tc "));
        // The alpha byte 7 is dropped. Only red, green and blue appear, as two upper-case hex
        // digits each.
        Assert.Equal("FF8000", Util.ColorToHex(new Color32(255, 128, 0, 7)));
        Assert.Equal("FF8000", Util.ColorToHex(Util.HexToColor("FF8000")));
    }

    [Fact]
    public void APromotionRunsOnlyWithinItsWindow()
    {
        // Item always sets promo_status to true, so only the dates decide. Yesterday to tomorrow
        // counts as running; a window that starts tomorrow or ended yesterday does not.
        Assert.True(IAPUtil.CheckPromoting(Item(DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1))));
        Assert.False(IAPUtil.CheckPromoting(Item(DateTime.Now.AddDays(1), DateTime.Now.AddDays(2))));
        Assert.False(IAPUtil.CheckPromoting(Item(DateTime.Now.AddDays(-2), DateTime.Now.AddDays(-1))));
    }

    [Fact]
    public void StoreKeysAndPurchaseIdsMapBothWays()
    {
        Assert.Equal("com.brimenex.horseadventure.coin_pack_1", IAPUtil.GetPurchaseItemIdByKey("coin_pack_1"));
        Assert.Equal("coin_pack_1", IAPUtil.GetStoreItemKeyByPurchaseId("com.brimenex.horseadventure.coin_pack_1"));
        // A null key or id maps to an empty string rather than throwing.
        Assert.Equal(string.Empty, IAPUtil.GetPurchaseItemIdByKey(null));
        Assert.Equal(string.Empty, IAPUtil.GetStoreItemKeyByPurchaseId(null));
    }

    [Fact]
    public void AReceiptWithoutATransactionIdGivesNone()
    {
        PurchaseLogger logger = new GameObject("PurchaseLogger").AddComponent<PurchaseLogger>();
        // The purchase-info value is base64 JSON with no transaction field, and the second receipt
        // has no purchase-info at all, so both must yield null.
        string info = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("{\"order\": 1}"));
        Assert.Null(logger.GetTransactionId("{\"purchase-info\": \"" + info + "\"}"));
        Assert.Null(logger.GetTransactionId("{\"signature\": \"x\"}"));
    }

    [Fact]
    public void DataFieldsStoreTheirValuesByKind()
    {
        // The third argument keeps the value in memory only, so nothing reaches PlayerPrefs.
        // Below, a bool is stored as the int 1, and a string that does not parse as a number
        // leaves the number at 3.
        DataField memory = new DataField("test_memory", 1, true);
        memory.Value = 5;
        Assert.Equal(5, memory.Value);
        Assert.False(PlayerPrefs.HasKey("test_memory"));

        DataField flag = new DataField("test_flag", false);
        flag.Value = true;
        Assert.Equal(1, PlayerPrefs.GetInt("test_flag"));
        flag.Value = "0";
        Assert.Equal(true, flag.Value);

        DataField number = new DataField("test_number", 3);
        number.Value = "abc";
        Assert.Equal(3, number.Value);
    }

    int status;
    /// <summary>
    /// Starts as a non-null marker, so the null check after the request proves the callback ran.
    /// </summary>
    string answer = "unset";

    [Fact]
    public void AServerThatDoesNotAnswerGives500()
    {
        Settings.PrivateDomain.Value = "http://127.0.0.1:9";
        DataAPI.GetSettings(this, "uuid");
        // Nothing answers at that loopback address. The assertions right after the call expect
        // OnDataReceive to have run already, with status 500 and no body.
        Assert.Equal(500, status);
        Assert.Null(answer);
    }

    /// <summary>
    /// DataAPI callback; it stores the status and body for the test that made the request.
    /// </summary>
    public void OnDataReceive(DataAPI.ActionType action, int status, string data)
    {
        this.status = status;
        answer = data;
    }

    static StoreItem Item(DateTime from, DateTime to)
    {
        // Builds the hashtable a store item is read from, with the promotion window written in the
        // sortable "s" date format.
        return new StoreItem(new Hashtable { { "key", "coin_pack_1" }, { "promo_status", true }, { "promo_from", from.ToString("s") }, { "promo_to", to.ToString("s") } });
    }
}
