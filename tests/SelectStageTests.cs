/*
 * Drives the normal gallery screen: tabs, cards, ink and ad unlocks, the clear-time dialog,
 * interstitials and the review prompt. Open reaches the gallery from the title, and Again leaves
 * it and comes back, which counts as another visit. Cards cuts the output into one gallery section
 * per show, so asserts can count the cards each dump held. Tests preset ink, dates, ads and clears
 * with BonusTests.Save and SaveThreeAds, then check dumps, appc.json and backend records.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Normal gallery 1: 10001, 10002 (3 ink), 10003 (ad), 10004; gallery 2: 10005, 10006. A new device has
// 1 ink (the first daily stamp). `click` takes the last card or tab of that name.
[Collection("host")]
public class SelectStageTests
{
    readonly ServerFixture _server;
    public SelectStageTests(ServerFixture server) { _server = server; }

    const string Open = "wait 4\nclick _btnStartNormal\nwait 4\n", Again = "click BtnBack\nwait 2\nclick _btnStartNormal\nwait 4\n";
    /// <summary>
    /// G is the save root, Game the per-picture prefix and Visits the gallery visit counter.
    /// </summary>
    const string G = "gameDataRoot/", Game = G + "game/nurie", Visits = G + "common/transitionSelectStageSceneCnt";

    /// <summary>
    /// Escapes the text so brackets such as those in "[button]" match literally.
    /// </summary>
    static int Count(string s, string what) { return Regex.Matches(s, Regex.Escape(what)).Count; }
    // The cards of each show.
    static string[] Cards(string output) { return output.Split("== CanvasNurie").Skip(1).Select(s => s.Substring(0, s.IndexOf("== CanvasGallery"))).ToArray(); }

    [Fact]
    public void TabsSwitchTheGalleryAndACardOpensTheGameWhoseGalleryOpensNextTime()
    {
        var device = new Device(_server);
        // Dumps gallery 1, switches to gallery 2 and dumps, opens its last card, returns, and
        // dumps the gallery that reopens.
        string output = device.Run(Open + "show\nclick BtnSelectGallery\nwait 2\nshow\nclick _btnNurieImage\nwait 4\nclick btnBack\nwait 4\nshow\n");
        string[] cards = Cards(output);
        // Gallery 1 has four cards, gallery 2 two, and after returning gallery 2 is shown again.
        Assert.Equal(new[] { 4, 2, 2 }, cards.Select(c => Count(c, "[button] _btnNurieImage")));
        // 10002 carries an ink unlock at its price of 3, and 10003 an ad unlock.
        Assert.Contains("[button] _btnUnlockNurieInk\n            \"x3\"", cards[0]);
        Assert.Contains("[button] _btnUnlockNurieAdMovie", cards[0]);
        Assert.Contains("\"どうぶつ\"\n            \" #1\"\n        [button] BtnSelectGallery\n          \"おはな\"", output);
        Assert.NotNull(device.File(G + "cache/assetBundleFileName/Android/selectstage/nuriename/jp/textnuriename10004"));
        // Gallery number 1, the second tab, is saved as the last played.
        Assert.Contains(":1}", device.File(G + "selectStage/lastPlayGalleryNum0St0"));
        // The last card of gallery 2 is 10006.
        Assert.Contains("10006", device.File(G + "selectStage/lastPlayNurieNumNormal/galleryNum1"));
        Assert.DoesNotContain("[Exception]", device.LastErrors);
    }

    // Today's stamp is taken (no bonus screen), the 3 ads of an earlier day count no more; a double tap unlocks once.
    [Fact]
    public void APictureBundleTheServerLacksLeavesTheOtherCardsShown()
    {
        using var own = ServerFixture.OwnFiles(out string release);
        // Deletes 10002's frame bundle from this server only.
        System.IO.File.Delete(release + "Android/selectstage/wakuimage/nurie10002_waku");
        string output = new Device(_server).Run(Open + "wait 4\nshow\n", serverUrl: own.Url);
        // The first dump still holds all four cards.
        Assert.Equal(4, Count(Cards(output)[0], "[button] _btnNurieImage"));
    }

    [Fact]
    public void ThreeAdsGiveAnInkEachAndAnInkUnlockSpendsThePrice()
    {
        var device = new Device(_server);
        BonusTests.SaveThreeAds(device, DateTime.Now.AddDays(-2));
        // Last play is set to now in UTC+9 in the sortable "s" format, so no stamp ink is added at
        // start.
        BonusTests.Save(device, G + "common/lastPlayAppDate", "lastPlayAppDate", "\"" + DateTime.UtcNow.AddHours(9).ToString("s") + "\"");
        string ad = "click BtnClearStatusAndAdMovie\nwait 1\n";
        // Four ad presses, the first three followed by closing the reward dialog, then an ink
        // unlock confirmed with two quick _btnCYes clicks.
        string output = device.Run(Open + ad + "show\nclick _btnClose\n" + ad + "click _btnClose\n" + ad + "click _btnClose\n" + ad
            + "show\nclick _btnUnlockNurieInk\nwait 1\nclick _btnCYes\nclick _btnCYes\nwait 2\nshow\n");
        // The fourth press shows no video.
        Assert.Equal(3, Count(output, "[Ads] rewarded video shown"));
        Assert.Contains("== CanvasDialogResultReward\n    \"x1\"", output);
        Assert.Contains("BtnClearStatusAndAdMovie is not a button that can be clicked", output);
        // 0 ink plus 3 ads shows "003" before the unlock; the clear count reads 0 of 4.
        Assert.Contains("\"003\"\n      \"000\"\n  [button] BtnClearStatusAndAdMovie\n      \"0/4まいクリア\"", output);
        Assert.Contains("== CanvasDialogUnlockNurieConsumeInk", output);
        // 3 − 3 for unlocking 10002 leaves 0, not −3, so the second confirm spent nothing.
        Assert.Contains("\"hamnurieCoin\":0", device.File("appc.json"));
        Assert.NotNull(device.File(G + "game/isUnlockSpNurieNum10002"));
        // One backend record for 10002 despite the double confirm.
        Assert.Single(Regex.Matches(device.Backend("NurieData"), "\"nurieNum\": 10002"));
    }

    [Fact]
    public void TooLittleInkOpensTheStoreAnAdUnlocksAndColourEditCostsOneInk()
    {
        var device = new Device(_server);
        // With 1 ink the ink unlock of 10002 (price 3) opens the store; after closing it, 10003 is
        // unlocked by an ad, and colour edit is unlocked on the last card, 10004.
        string output = device.Run(Open + "click _btnUnlockNurieInk\nwait 1\nclick _btnPurcaseInk\nclick _btnClose\nclick _btnUnlockNurieAdMovie\nwait 1\n"
            + "click _btnYes\nwait 2\nshow\nclick _btnClose\nclick _btnColorEdit\nwait 1\nclick _btnUse\nwait 1\nshow\n");
        Assert.Contains("[AppC] item store opened", output);
        Assert.Contains("[Ads] rewarded video shown", output);
        // The ad unlock button is gone from the gallery after the ad.
        Assert.DoesNotContain("_btnUnlockNurieAdMovie", Cards(output)[0]);
        Assert.Contains("\"nurieNum\": 10003", device.Backend("NurieData"));
        Assert.Contains("== CanvasDialogUnLockColorEditEnd", output);
        // 1 ink − 1 for colour edit leaves 0.
        Assert.Contains("\"hamnurieCoin\":0", device.File("appc.json"));
        Assert.Contains("true", device.File(Game + "10004/unlockColorEditByNurieNum10004"));
    }

    [Fact]
    public void ReturningFromAClearShowsTheClearTimeDialogAndAnInterstitial()
    {
        var device = new Device(_server);
        // Clears 10004 with parts 1 and 5 in colour 0, 2 and 6 in 1, 3 and 4 in 2, then presses OK
        // and dumps the gallery.
        string output = device.Run(Open + "click _btnNurieImage\nwait 4\nclick btnNurieColor0\ntap blockParts1\ntap blockParts5\nclick btnNurieColor1\n"
            + "tap blockParts2\ntap blockParts6\nclick btnNurieColor2\ntap blockParts3\ntap blockParts4\nwait 5\nclick btnOk\nwait 4\nshow\n");
        // The time must read 00:00:dd, a clear under a minute.
        Assert.Matches("== CanvasDialogNurieClearTime\n  \\[button\\] _btnClose\n    \"00:00:\\d\\d\"\n    \"--:--:--\"", output);
        Assert.Contains("[Ads] interstitial shown", output);
        Assert.Contains("false", device.File(Game + "10004/isSetIsPlayClearEffect10004"));
    }

    // The 7th visit shows an interstitial; more than 10 clears ask for a review, once.
    [Fact]
    public void TheSeventhVisitShowsAnInterstitialAndElevenClearsTheReviewOnce()
    {
        var device = new Device(_server);
        // 6 stored visits make this Open the 7th.
        BonusTests.Save(device, Visits, "transitionSelectStageSceneCnt", "6");
        // Eleven pictures across the galleries marked cleared, more than 10.
        foreach (int n in new[] { 10001, 10002, 10003, 10004, 10005, 10006, 1, 2, 30001, 30002, 40001 })
            BonusTests.Save(device, Game + n + "/isStageClear1St" + n, "isStageClear1St", "true");
        // Answers the review prompt, closes it, then visits again; the final dump checks the
        // prompt stays away.
        string output = device.Run(Open + "click _btnReview\nclick _btnClose\n" + Again + "show\n");
        Assert.Equal(1, Count(output, "[Ads] interstitial shown"));
        // The review button opened the store page once.
        Assert.Equal(1, Count(output, "[OpenURL] https://play.google.com/store/apps/details?id="));
        Assert.DoesNotContain("CanvasDialogReview", output);
        // Without a restart the count would be 8; 1 means it restarted after the interstitial and
        // Again added one.
        Assert.Contains(":1}", device.File(Visits));
    }
}
