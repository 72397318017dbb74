/*
 * Covers what startup shows in normal runs, when the server or its catalogue fails, when the
 * remote version is newer, and when the catalogue carries a newer picture than the cache. Most
 * tests run the shared server. Tests that need broken or changed files use ServerFixture.OwnFiles,
 * whose release path is edited before a fresh Device is pointed at its Url. The disposal of own at
 * the end of each test is left to the using declaration.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

[Collection("host")]
public class StartupTests
{
    readonly ServerFixture _server;
    public StartupTests(ServerFixture server) { _server = server; }

    [Fact]
    public void FirstStartCreatesAnAccountAndTheNextLogsIntoIt()
    {
        var device = new Device(_server);
        string first = device.Run("wait 5\nshow\n");
        Assert.Contains("[button] _btnStartNormal", first);
        Assert.DoesNotContain("CanvasNowLoading", first);
        Assert.DoesNotContain("[Exception]", device.LastErrors);
        // Exactly one userName in the backend user store means the first run created one account.
        Assert.Single(Regex.Matches(device.Backend("user"), "\"userName\""));

        string second = device.Run("wait 5\nshow\n");
        Assert.Contains("[button] _btnStartNormal", second);
        // The count stays at one, so the second run logged into the saved account instead of
        // creating another.
        Assert.Single(Regex.Matches(device.Backend("user"), "\"userName\""));
    }

    [Fact]
    public void SpecialAndCollaborationOpenTheStageSelectOnTheirOwnGalleries()
    {
        var device = new Device(_server);
        string output = device.Run("wait 5\nclick btnClose\nclick _btnStartSpecial\nwait 4\nshow\nclick BtnBack\nwait 2\nclick _btnStartCollaboration\nwait 4\nshow\n");
        // Both runs print a CanvasNurie screen, so the last one marks where the collaboration
        // run's output starts and the earlier text belongs to the special run.
        int collaboration = output.LastIndexOf("== CanvasNurie");
        Assert.Contains("[button] BtnSelectGallery\n          \"デイリー ボーナス\"", output.Substring(0, collaboration));
        Assert.Contains("[button] BtnSelectGallery\n          \"コラボ\"", output.Substring(collaboration));
    }

    [Fact]
    public void WithTheServerDownOrABadCatalogueStartUpShowsTheQuitOnlyErrorDialog()
    {
        var device = new Device(_server);
        // This serverUrl points the device at an address with no server, so every startup request
        // fails.
        string output = device.Run("wait 4\nshow\nclick _btnAppQuit\nshow\n", serverUrl: "http://127.0.0.1:9");
        Assert.Contains("== CanvasDialogCommon", output);
        Assert.Contains("[button] _btnAppQuit", output);
        // The dialog offers only quit, with no close button to carry on past the error.
        Assert.DoesNotContain("[button] _btnClose", output);
        Assert.Contains("[Quit]", output);

        // A catalogue file the server lacks, then one it serves cut short.
        using var own = ServerFixture.OwnFiles(out string release);
        string json = release + "json/";
        // A missing file yields a network-error 404 message.
        File.Delete(json + "nurie_json.txt");
        Assert.Contains("nurie load error.\\nネットワークエラー404。", new Device(_server).Run("wait 4\nshow\n", serverUrl: own.Url));
        // Cutting the JSON off after its first key turns the result into a data error instead.
        File.WriteAllText(json + "gallery_json.txt", "{\"version\": ");
        Assert.Contains("gallery load error.\\nデータエラー。", new Device(_server).Run("wait 4\nshow\n", serverUrl: own.Url));
    }

    [Fact]
    public void ANewerRemoteVersionShowsTheVersionDialog()
    {
        var device = new Device(_server);
        // The remote config sits beside the device folder; creating DeviceDir also creates that
        // parent folder, so the write below can succeed.
        string config = Path.Combine(device.DeviceDir, "..", "remote_config.json");
        Directory.CreateDirectory(device.DeviceDir);
        File.WriteAllText(config, "{\"version\": \"1.0.1\", \"isShowDeviceChangeBtn\": true}");
        // _btnOk must open the store page, and _btnClose must quit.
        string output = device.Run("wait 5\nshow\nclick _btnOk\nclick _btnClose\n", remoteConfig: config);
        Assert.Contains("== CanvasDialogCheckVersion", output);
        Assert.Contains("[OpenURL] https://play.google.com/store/apps/details?id=", output);
        Assert.Contains("[Quit]", output);
    }

    [Fact]
    public void ACatalogueWithANewerPictureThanTheCachedOneShowsTheUpdateNotice()
    {
        using var own = ServerFixture.OwnFiles(out string release);
        File.Delete(release + "Android/icon/nuriewaku136x136/nurie40002_waku136x136");
        var device = new Device(_server);
        // The first run has no cached catalogue to compare against, so no notice appears; it
        // writes localNurieJsonData.
        Assert.DoesNotContain("CanvasDialogUpdateNurie", device.Run("wait 5\nshow\n", serverUrl: own.Url));
        string cache = Path.Combine(device.DeviceDir, "gameDataRoot/cache/localNurieJsonData");
        // The lazy match stays within the id40002 entry and turns the first digit of its QVersion
        // from 1 to 0, so the server's entry now looks newer than the cache.
        File.WriteAllText(cache, Regex.Replace(File.ReadAllText(cache), "(\"QId\":\"id40002\".*?\"QVersion\":\")1", "${1}0"));
        string output = device.Run("wait 5\nshow\nclick _btnClose\nshow\n", serverUrl: own.Url);
        Assert.Contains("== CanvasDialogUpdateNurie", output);
        // Only that one collaboration picture is counted as updated.
        Assert.Contains("コラボぬりえ 1枚", output);
        Assert.Equal(4, own.Requests("nurie40002_waku136x136"));   // the icon the server lacks: a try and 3 retries
    }
}
