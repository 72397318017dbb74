using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

[Collection("host")]
public class BonusTests
{
    readonly ServerFixture _server;
    public BonusTests(ServerFixture server) { _server = server; }

    const string Stamps = "gameDataRoot/common/dailyBonusStampTotalNum", LastPlay = "gameDataRoot/common/lastPlayAppDate";

    // Sets a saved value in the device folder (an ES3 JSON file), as the debug tools do.
    internal static void Save(Device d, string file, string key, string json)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(d.DeviceDir, file)));
        File.WriteAllText(Path.Combine(d.DeviceDir, file), "{\"" + key + "\":" + json + "}");
    }

    // The 3 ads of a day, the last watched at lastShown.
    internal static void SaveThreeAds(Device d, DateTime lastShown)
    {
        Save(d, "gameDataRoot/setCntNumCntRewordAdMovieInk", "setCntNum", "3");
        Save(d, "gameDataRoot/cache/lastShowRewordAdMovieDateTimeink", "lastShowRewordAdMovieDateTime", "\"" + lastShown.ToString("s") + "\"");
    }

    static string Sheet(string output) { int i = output.LastIndexOf("== CanvasDailyBonus"); return i < 0 ? "" : output.Substring(i); }

    [Fact]
    public void TheFirstStartOfADayStampsTheSheetAndTheLastPlayDateBringsItBack()
    {
        var device = new Device(_server);
        Assert.Contains("\"1枚目!\"\n    [button] btnInk\n        \"001\"", Sheet(device.Run("wait 4\nshow\n")));
        Assert.Contains("\"dailyBonusStampNum\": 1", device.Backend("UserData"));
        Assert.Equal("", Sheet(device.Run("wait 4\nshow\n")));

        // Back two days, as the debug "last play date" tool does; the third stamp is a ticket.
        Save(device, LastPlay, "lastPlayAppDate", "\"" + DateTime.Now.AddDays(-2).ToString("s") + "\"");
        Save(device, Stamps, "dailyBonusStampTotalNum", "2");
        Assert.Contains("\"001\"\n        \"001\"", Sheet(device.Run("wait 4\nshow\n")));
        Assert.Contains("\"gachaTicketNum\": 1", device.Backend("UserData"));
    }

    // 7th stamp: the sheet's picture.
    [Theory]
    [InlineData(6, 2, "\"2枚目!\"")]
    public void TheSeventhStampUnlocksTheSheetsPictureAndOpensTheNextSheet(int stamps, int picture, string next)
    {
        var device = new Device(_server);
        Save(device, Stamps, "dailyBonusStampTotalNum", stamps.ToString());
        Assert.Contains(next, Sheet(device.Run("wait 9\nshow\n")));
        Assert.Equal(picture > 0, device.File("gameDataRoot/game/isUnlockSpNurieNum" + picture) != null);
        Assert.Equal(picture > 0, device.Backend("NurieData").Contains("\"nurieNum\": " + picture));
    }

    // Yesterday's 3 ads leave today's first try open; a second ad while the reward dialog is open gives nothing.
    [Fact]
    public void TheBonusScreensAdButtonGivesOneInkAndTheRewardDialog()
    {
        var device = new Device(_server);
        SaveThreeAds(device, DateTime.Now.AddDays(-2));
        string output = device.Run("wait 5\nclick btnAdMovie\nwait 2\nclick btnAdMovie\nwait 2\nshow\n");
        Assert.Contains("[Ads] rewarded video shown", output);
        Assert.Single(Regex.Matches(output, "== CanvasDialogResultReward\n    \"x1\""));
        Assert.Contains("\"002\"", Sheet(output));
    }

    // Files the server lacks: the sheet picture's icon is asked for 4 times; the sheet too, and then the bonus error dialog shows.
    [Fact]
    public void ASheetIconOrASheetTheServerLacksIsAskedForFourTimes()
    {
        using var own = ServerFixture.OwnFiles(out string release);
        File.Delete(release + "Android/icon/nuriewaku136x136/nurie2_waku136x136");
        Assert.Contains("\"1枚目!\"", Sheet(new Device(_server).Run("wait 6\nshow\n", serverUrl: own.Url)));
        Assert.Equal(4, own.Requests("nurie2_waku136x136"));
        File.Delete(release + "json/dailyBonusSheet_json.txt");
        int sheets = own.Requests("dailyBonusSheet_json");
        Assert.Contains("ログインボーナス通信エラー", new Device(_server).Run("wait 5\nshow\n", serverUrl: own.Url));
        Assert.Equal(sheets + 4, own.Requests("dailyBonusSheet_json"));
    }

    [Fact]
    public void TheInkCounterOpensTheItemStoreWhichClosesWithNoPurchase()
    {
        var device = new Device(_server);
        Directory.CreateDirectory(device.DeviceDir);
        string output = device.Run("wait 4\nclick btnInk\nwait 1\nshow\n", debug: true);
        Assert.Contains("[AppC] item store opened", output);
        Assert.Contains("ClosedItemstoreView", File.ReadAllText(Path.Combine(device.DeviceDir, "..", "unity.log")));
        Assert.Contains("\"001\"", Sheet(output));
    }

    // In-process (the host's own command loop): the hour since the last check is its date moved back.
    [Fact]
    public void AResumeAnHourAfterTheLastCheckReRunsTheChecksAndTheOverlayGoes()
    {
        var device = new Device(_server);
        Environment.SetEnvironmentVariable("NURIE_SERVER", _server.Url);
        Environment.SetEnvironmentVariable("NURIE_DEVICE_DIR", device.DeviceDir);
        Environment.SetEnvironmentVariable("NURIE_BACKEND_DIR", device.BackendDir);
        Directory.SetCurrentDirectory(ServerFixture.Root);
        var host = new GameHost(false);
        host.Start();
        string Run(string script) { foreach (string l in script.Split('\n')) host.Run(l); return host.Show(); }
        Run("wait 4\nclick btnClose\npause\nresume\nwait 2\nclick _btnStartNormal\nwait 4");
        Save(device, LastPlay, "lastPlayAppDate", "\"2000-01-01T00:00:00\"");
        Assert.Equal("", Sheet(Run("pause\nresume\nwait 2")));

        // Gallery 1's cards are loaded and the cached catalogue has an older picture 10003: its bundles go.
        string cache = Path.Combine(device.DeviceDir, "gameDataRoot/cache/localNurieJsonData");
        string waku = Path.Combine(device.DeviceDir, "gameDataRoot/cache/assetBundleFileName/Android/selectstage/wakuimage/nurie1000");
        File.WriteAllText(cache, Regex.Replace(File.ReadAllText(cache), "(\"QId\":\"id10003\".*?\"QVersion\":\")1", "${1}0"));
        typeof(ResumeManager).GetField("_resumeCheckDate", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ResumeManager.Instance, DateTime.Now.AddHours(-1));
        string shown = Run("pause\nresume\nwait 3");
        Assert.Contains("\"1枚目!\"", Sheet(shown));
        Assert.DoesNotContain("CanvasNowLoading", shown);
        Assert.Contains("通常ぬりえ 1枚", shown);
        Assert.Equal((false, true), (File.Exists(waku + "3_waku"), File.Exists(waku + "4_waku")));
    }
}
