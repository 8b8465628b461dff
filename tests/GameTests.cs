/*
 * Drives the game end to end through the World base class. A test may first queue a server reply
 * with Answer, keyed by method and path with no separator. It then calls Start and acts by sending
 * messages, tapping named rows, pressing dialog buttons or advancing the Engine. Results are
 * checked through UserData and Settings values, the Output log and Requests. Requests returns
 * recorded calls as tab-separated strings, with the method at index 0, the path at index 1 and the
 * body at index 3. Calling NewRun before a second Start lets a test check a later launch against
 * state left by the first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : World
{
    /// <summary>
    /// These are the five singleton services that the start-up test expects to find exactly once
    /// each after a frame.
    /// </summary>
    static readonly Type[] services = { typeof(SettingSynchronizer), typeof(VersionController), typeof(IAPDataSynchronizer), typeof(UserDataSynchronizer), typeof(ReferralController) };

    [Fact]
    public void StartUpBringsUpEachServiceOnceAndDestroysASecondInitServer()
    {
        // Start has already created one InitServer. The extra one added here must be removed by
        // the next Engine.Frame for the single-instance check to pass.
        Start();
        new GameObject("InitServer").AddComponent<InitServer>();
        Engine.Frame();

        Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(InitServer)));
        Assert.All(services, s => Assert.Single(UnityEngine.Object.FindObjectsOfType(s)));
    }

    [Fact]
    public void SettingsAreStoredFromTheServerAndNotAskedForAgainWithinTheInterval()
    {
        // The value "lots" is not a number. The test below expects it to read as 0, while the
        // numeric explosion_cost of 150 is stored as given.
        Answer("GET/v1/horse-adv/settings", "{\"objects\": [{\"shield_cost\": \"lots\", \"explosion_cost\": 150}]}");
        Start();

        Assert.Equal("http://127.0.0.1:8643", Settings.PrivateDomain.Value);
        Assert.Equal(150, Settings.ExplosionCost.Value);
        Assert.Equal(0, Settings.ShieldCost.Value);
        // Requests matches by prefix, so the trailing slash in the recorded path is part of the
        // match.
        Assert.Single(Requests("GET\t/v1/horse-adv/settings/"));

        // The second launch makes exactly one HorseAdv class request. The settings request count
        // stays at one, so the stored settings are reused instead of being fetched again.
        NewRun();
        Start();
        Assert.Single(Requests("GET\t/1/classes/HorseAdv/"));
        Assert.Single(Requests("GET\t/v1/horse-adv/settings/"));
    }

    [Fact]
    public void AnOldVersionShowsTheUpdateDialogWhoseButtonOpensTheStorePage()
    {
        // This process-wide variable makes the running version 0.9, which is older than whatever
        // the version check accepts.
        Environment.SetEnvironmentVariable("APP_VERSION", "0.9");
        Start();
        Assert.Contains("[Dialog] Update is available!", Output);

        // Button 1 of the update dialog is expected to open the store page through the rate
        // helper.
        Press(1);
        Assert.Contains("[UniRate] Opening page: market://details?id=com.example.game", Output);
    }

    [Fact]
    public void StoreListsCoinPacksTopAndPromotedFirstThenTheVideo()
    {
        Start();
        Send("GUIManager", "loadStoreGUI");

        // There are four rows: three coin packs followed by the video row.
        Assert.Equal(new[] { "store item 0", "store item 1", "store item 2", "store item 3" }, Rows("CoinPacks"));
        // The expected order is pack 2, then the promoted pack 3, then pack 1, which is not the
        // numeric order of the keys.
        Assert.Equal(new[] { "coin_pack_2", "coin_pack_3_promo", "coin_pack_1" }, new[] { 0, 1, 2 }.Select(i => Label("store item " + i, "LabelKey")));
        Assert.Equal("20000", Label("store item 1", "Label2"));
        // The first row shows no second label. Row 1, by contrast, shows its amount of 20000.
        Assert.False(GameObject.Find("store item 0").transform.Find("Label2").GetComponent<dfLabel>().IsVisible);
        Assert.Equal("ItemWatchVideo", Label("store item 3", "LabelKey"));
        Assert.Equal("50 COINS", Label("store item 3", "Label2"));
    }

    [Fact]
    public void RemoveAdsLeavesTheFixedListOnceOwned()
    {
        Start();
        Send("GUIManager", "loadStoreGUI");
        Assert.Contains("RemoveAds", Rows("FixedItems"));

        // The store is reloaded after this flag is set, and the owned RemoveAds row must then
        // leave the fixed list, leaving eight rows.
        UserData.HasRemoveAds.Value = true;
        Send("GUIManager", "loadStoreGUI");
        Assert.DoesNotContain("RemoveAds", Rows("FixedItems"));
        Assert.Equal(8, Rows("FixedItems").Length);
    }

    [Fact]
    public void StoreTapsBuyCoinPacksRestoreAndPayForTheVideo()
    {
        Start();
        Send("GUIManager", "loadStoreGUI");
        int coins = (int)UserData.Coins.Value;

        // No payment is armed here, so the tap logs an unpaid purchase and the coin count must not
        // change.
        Tap("store item 0");
        Assert.Contains("[Unibill] Purchase of com.brimenex.horseadventure.coin_pack_2 not paid.", Output);
        Assert.Equal(coins, UserData.Coins.Value);

        Tap("Restore");
        Assert.Contains("[Dialog] Restore\nNothing restored.", Output);

        // Unlike the coin packs, the video row credits its 50 coins directly on tap.
        Tap("store item 3");
        Assert.Equal(coins + 50, UserData.Coins.Value);
    }

    [Fact]
    public void SkillsAndUpgradesTakeTheirCostAndAddToTheStock()
    {
        Start();
        Send("GUIManager", "loadStoreGUI");
        UserData.Coins.Value = 2000;

        // Each of the six rows is tapped once, in this order, with 2000 coins available.
        foreach (string row in new[] { "Shield", "Explosion", "MysteryChest", "IncreaseSpeed", "X2Coin", "CoinMagnet" })
            Tap(row);

        // The costs are 100 for Shield, 150 for Explosion, 200 for MysteryChest and 300 for each
        // of the three upgrades, so 2000 - 1350 leaves 650.
        Assert.Equal(2000 - 100 - 150 - 200 - 3 * 300, UserData.Coins.Value);
        // After the taps, the two skill stocks together must total nine.
        Assert.Equal(3 + 3 + 3, (int)UserData.ShieldSkills.Value + (int)UserData.ExplosionSkills.Value);
        // The values are boxed objects, so the comparison is made against boxed ints in the order
        // speed, double coin, magnet.
        Assert.Equal(new object[] { 2, 1, 1 }, new[] { UserData.SpeedIncreaseLevel.Value, UserData.DoubleCoinLevel.Value, UserData.CoinMagnetLevel.Value });
    }

    [Fact]
    public void WithoutEnoughCoinsOrAtLevelFiveNothingChanges()
    {
        Start();
        Send("GUIManager", "loadStoreGUI");
        // Holding 99 coins is one short of the Shield cost of 100, so the tap must only show the
        // dialog.
        UserData.Coins.Value = 99;
        Tap("Shield");
        Assert.Equal(99, UserData.Coins.Value);
        Assert.Equal(3, UserData.ShieldSkills.Value);
        Assert.Contains("[Dialog] Not enough coins", Output);

        UserData.Coins.Value = 1000;
        // Level 5 is the cap, so this upgrade tap is refused even though there are enough coins.
        UserData.SpeedIncreaseLevel.Value = 5;
        Tap("IncreaseSpeed");
        Assert.Equal(1000, UserData.Coins.Value);
        Assert.Equal(5, UserData.SpeedIncreaseLevel.Value);
    }

    [Fact]
    public void APaidPurchaseCreditsThePackAndIsLogged()
    {
        Start();
        Send("GUIManager", "loadStoreGUI");
        int coins = (int)UserData.Coins.Value;

        // Arming a payment here lets this tap complete, unlike the unpaid tap in the earlier store
        // test.
        Unibiller.PayNextPurchase();
        Tap("store item 1");
        // Pack 2 adds 20000 coins, records 9.99 as spent and counts one purchase.
        Assert.Equal(coins + 20000, UserData.Coins.Value);
        Assert.Equal(9.99f, UserData.SpentIAP.Value);
        Assert.Equal(1, UserData.CountIAP.Value);
        // The purchase id in the path is "android-" followed by 32 lowercase hex digits.
        Assert.Matches("^PUT\t/v1/horse-adv/purchases/android-[0-9a-f]{32}/\t", Assert.Single(Requests("PUT\t/v1/horse-adv/purchases/")));

        Unibiller.PayNextPurchase();
        Tap("RemoveAds");
        Assert.True((bool)UserData.HasRemoveAds.Value);

        Tap("Restore");
        Assert.Contains("Transactions restored success.", Output);
    }

    [Fact]
    public void TheUserIsPushedSignedAndMarkedSynced()
    {
        Start();

        // The body sits at index 3 of the tab-split request.
        string[] put = Assert.Single(Requests("PUT\t/v1/horse-adv/stat/")).Split('\t');
        Hashtable body = Decode(put[3]);
        string uuid = DataUtil.GetUUID();
        Assert.Equal("/v1/horse-adv/stat/" + uuid + "/", put[1]);
        // The signature covers user_uuid, level and coins in this order. The coins value is taken
        // back from the sent body, so the check holds whatever the coin count is.
        List<KeyValuePair<string, object>> signed = new List<KeyValuePair<string, object>> {
            new KeyValuePair<string, object>("user_uuid", uuid), new KeyValuePair<string, object>("level", 0), new KeyValuePair<string, object>("coins", body["coins"]) };
        // The test recomputes the signature with the same salt and requires it to match the one in
        // the body.
        Assert.Equal(DataUtil.GenSignature(signed, "YOUR_SIGNATURE_SALT"), body["signature"]);
        Assert.True((bool)UserData.Sync.Value);
    }

    [Theory]
    [InlineData(2)]
    [InlineData(7)]
    public void OtherAcceptedCasesMarkTheUserSynced(int userCase)
    {
        // The same stat reply key is used for any user path. Here it answers with case 2 or case
        // 7, and both must still set Sync.
        Answer("PUT/v1/horse-adv/stat/_", "{\"case\": " + userCase + "}");
        Start();
        Assert.True((bool)UserData.Sync.Value);
    }

    [Theory]
    [InlineData(3)]
    [InlineData(5)]
    public void LinkCasesStoreTheSignedInId(int userCase)
    {
        // Signing in first gives cases 3 and 5 an id to store as AndroidGamerId.
        Social.localUser.SignIn("g-1", "Ann");
        Answer("PUT/v1/horse-adv/stat/_", "{\"case\": " + userCase + "}");
        Start();
        Assert.Equal("g-1", UserData.AndroidGamerId.Value);
    }

    const string ServerUser = "\"user_uuid\": \"server-uuid\", \"nickname\": \"Bob\", \"level\": 7, \"coins\": 500, \"android_gamer_id\": \"g-9\"";

    [Fact]
    public void Case4AsksWhichDataToKeep()
    {
        Answer("PUT/v1/horse-adv/stat/_", "{\"case\": 4, " + ServerUser + "}");
        Start();
        // Case 4 shows a choice dialog that names the server save's nickname and level.
        Assert.Contains("This account already has a saved game (nickname Bob, level 7)", Output);

        // This reply is queued before Press(1). The resend that choosing the server account
        // triggers then gets case 1. That resend must target the server's uuid and adopt its gamer
        // id g-9.
        Answer("PUT/v1/horse-adv/stat/_", "{\"case\": 1}");
        Press(1);
        Assert.Single(Requests("PUT\t/v1/horse-adv/stat/server-uuid/"));
        Assert.Equal("g-9", UserData.AndroidGamerId.Value);

        Answer("PUT/v1/horse-adv/stat/_", "{\"case\": 4, " + ServerUser + "}");
        NewRun();
        Start();
        // The InitServer object is captured so the test can detect that choosing button 2 replaced
        // it.
        GameObject scene = GameObject.Find("InitServer");
        Press(2);
        Assert.Equal(500, UserData.Coins.Value);
        Assert.NotSame(scene, GameObject.Find("InitServer"));
    }

    [Fact]
    public void Case4WithTheForceFlagTakesTheServerDataAtOnce()
    {
        // With force_update set, no choice dialog appears and the server coins of 500 are taken at
        // once.
        Answer("PUT/v1/horse-adv/stat/_", "{\"case\": 4, \"force_update\": true, " + ServerUser + "}");
        Start();
        Assert.DoesNotContain("saved game", Output);
        Assert.Equal(500, UserData.Coins.Value);
    }

    [Fact]
    public void Case6ResetWipesThePrefsButKeepsTheForceFlag()
    {
        Answer("PUT/v1/horse-adv/stat/_", "{\"case\": 6}");
        Start();
        UserData.Coins.Value = 42;
        GameObject scene = GameObject.Find("InitServer");

        // Pressing button 2 on case 6 clears stored prefs such as coins, keeps force_update_data
        // set to 1 and replaces the InitServer object.
        Press(2);
        Assert.False(PlayerPrefs.HasKey("coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("force_update_data"));
        Assert.NotSame(scene, GameObject.Find("InitServer"));
    }

    [Fact]
    public void Case8OkStoresTheServerData()
    {
        Answer("PUT/v1/horse-adv/stat/_", "{\"case\": 8, " + ServerUser + "}");
        Start();
        Press(2);
        Assert.Equal(500, UserData.Coins.Value);
        Assert.Equal(7, UserData.Level.Value);
    }

    [Fact]
    public void AVersionWithNoDataSyncSendsNothing()
    {
        Environment.SetEnvironmentVariable("APP_VERSION", "0.9");
        // Version 0.9 is in the comma-separated no-sync list, so no stat PUT may be sent at all.
        Answer("GET/v1/horse-adv/settings", "{\"objects\": [{\"no_data_sync_versions\": \"0.8,0.9\"}]}");
        Start();
        Assert.Empty(Requests("PUT\t/v1/horse-adv/stat/"));
    }

    [Fact]
    public void AnotherSignedInAccountShowsTheToastAtMostOnceAMinute()
    {
        UserData.AndroidGamerId.Value = "g-old";
        Social.localUser.SignIn("g-new", "Ann");
        // Setting the last check 61 seconds back puts it just past the one-minute gap. The check
        // at start and the one on resume then together must produce only one toast.
        PlayerPrefs.SetInt("last_check_account_time", Util.GetCurrentSecondTime() - 61);
        Start();
        Engine.SendPause(false);

        Assert.Single(Output.Split('\n').Where(l => l.StartsWith("[Toast] Sign-In failed!")));
    }

    [Fact]
    public void ReferralsPayTheirBonusAndTheLinkIsCopiedAndShared()
    {
        Answer("GET/v1/horse-adv/referral/producer", "{\"status\": \"success\", \"count\": 3}");
        Answer("GET/v1/horse-adv/referral/consumer", "{\"status\": \"success\"}");
        Start();
        // Three friends at 100 coins each give 300, and the welcome bonus adds 100, for 400 in
        // total.
        Assert.Contains("You got 300 coins for 3 friends who joined.", Output);
        Assert.Contains("[Dialog] Welcome bonus\nYou got 100 coins for joining through a friend.", Output);
        Assert.Equal(400, UserData.Coins.Value);

        NewRun();
        Start();
        // A second launch, even after running one more second, must not call the consumer endpoint
        // again or pay the bonus twice.
        Engine.Run(1);
        Assert.Single(Requests("GET\t/v1/horse-adv/referral/consumer/"));
        Assert.Equal(400, UserData.Coins.Value);

        // The share link is the private domain followed by the first eight characters of the
        // user's UUID.
        string link = "http://127.0.0.1:8643/horse-adv/?r=" + DataUtil.GetUUID().Substring(0, 8);
        Send("ReferralController", "SendReferral");
        Assert.Contains("get 100 coins.\n" + link, Output);
        // In the share dialog, button 2 copies the link to the clipboard and button 3 posts it
        // with the invite text.
        Press(2);
        Assert.Equal(link, NativeUtil.Clipboard);
        Send("ReferralController", "SendReferral");
        Press(3);
        Assert.Contains("[Facebook] Play with me and we both get 100 coins! " + link, Output);
    }

    [Fact]
    public void EachStartCountsAPlayAndShowsTheRatePromptOrAnAdWhenDue()
    {
        Settings.AndroidUrl.Value = "market://details?id=com.example.game";
        // Starting from 7, the launch raises the count to 8, a value at which the rate prompt is
        // shown.
        UserData.PlayTimeCount.Value = 7;
        Start();
        Assert.Equal(8, UserData.PlayTimeCount.Value);
        Assert.Contains("[Dialog] Rate the game", Output);

        Press(1);
        Assert.Contains("[UniRate] Opening page: market://details?id=com.example.game", Output);
        Assert.True(UniRate.Instance.ratedThisVersion);

        // Starting the next launch from 9 shows an ad instead.
        UserData.PlayTimeCount.Value = 9;
        NewRun();
        Start();
        Assert.Contains("AdsManager: ad shown", Output);
    }

    [Fact]
    public void ButtonsShareAScreenshotShowTheLeaderboardAndOpenMoreGames()
    {
        Start();
        Tap("Facebook");
        string image = Output.Split('\n').Single(l => l.StartsWith("[Facebook] image: ")).Substring(18);
        // The screenshot file named in the log must begin with the expected four header bytes.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(image).Take(4));
        Assert.Contains("http://127.0.0.1:8643/share\n[Facebook] image: ", Output);

        Tap("PlayCenter");
        Assert.Contains("[Social] The leaderboard would show now.", Output);
        Tap("MoreGame");
        Assert.Contains("[UniRate] Opening page: market://search?q=pub:Example", Output);
    }

    [Fact]
    public void AProjectileFliesHitsAndPausesWithTheGame()
    {
        Start();
        GameObject go = new GameObject("Projectile");
        // The renderer is disabled and the particle systems are attached before init, so the
        // projectile has the parts it uses when it hits.
        go.AddComponent<Renderer>().enabled = false;
        ProjectileObject projectile = go.AddComponent<ProjectileObject>();
        projectile.Distruction = new GameObject("Distruction").AddComponent<ParticleSystem>();
        projectile.GroundDistruction = new GameObject("GroundDistruction").AddComponent<ParticleSystem>();
        projectile.init();

        Vector3 velocity = projectile.throwExplosion(new Vector3(10, 0, 0), 45);
        // The bounds bracket 9.905, the speed a 45-degree launch needs to cover 10 units under
        // gravity 9.81.
        Assert.InRange(velocity.magnitude, 9.85f, 9.95f);
        // Pausing must disable the projectile component, and resuming re-enables it for the hits
        // below.
        Engine.SendPause(true);
        Assert.False(projectile.enabled);
        Engine.SendPause(false);

        GameObject obstacle = new GameObject("Rock");
        obstacle.AddComponent<ObstacleObject>().isDestructible = true;
        // A destructible obstacle plays the Distruction effect and is deactivated.
        projectile.OnTriggerEnter(obstacle.AddComponent<Collider>());
        Assert.True(projectile.Distruction.isPlaying);
        Assert.False(obstacle.activeInHierarchy);

        GameObject floor = new GameObject("Floor");
        floor.layer = LayerMask.NameToLayer("Floor");
        // A collider on the Floor layer plays the ground effect instead.
        projectile.OnTriggerEnter(floor.AddComponent<Collider>());
        Assert.True(projectile.GroundDistruction.isPlaying);

        // After 1.1 seconds the projectile must report itself inactive.
        Engine.Run(1.1f);
        Assert.False(projectile.isActive());
    }

    [Fact]
    public void StringsReadTheirTextAndAMissingKeyReadsEmpty()
    {
        Assert.Equal("OK", Strings.Get(Strings.Key.BUTTON_OK));
        // An unknown key returns an empty string instead of throwing.
        Assert.Equal(string.Empty, Strings.Get("no_such_key"));
    }

    static Hashtable Decode(string json)
    {
        // The success flag is not checked. Callers rely on the cast, which throws if the decoded
        // value is not a Hashtable.
        bool success = false;
        return (Hashtable)JSON.JsonDecode(json, ref success);
    }
}
