/*
 * Tests the premium gacha draw. Start makes a new device whose appc.json already holds a chosen
 * ink amount; Draw goes from the title to the premium gallery's block tab and presses play, and
 * Open steps through the result dialog with dumps. The asserts read the panel array saved for
 * picture 30002, the ink left in appc.json and the backend records.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[Collection("host")]
public class GachaTests
{
    readonly ServerFixture _server;
    public GachaTests(ServerFixture server) { _server = server; }

    /// <summary>
    /// Panel flags of picture 30002, one entry per panel, 1 for an opened panel.
    /// </summary>
    const string Panels = "gameDataRoot/gacha/gachaUnlockNumArrByNurieFileName30002";
    // The first start's stamp adds 1 ink; the last premium card (30002) is the one tapped.
    const string Draw = "wait 4\nclick btnClose\nclick _btnStartPremium\nwait 3\nclick tabBlock\nwait 1\nshow\nclick _btnPlayGacha\nwait 1\n";
    const string Open = "click _btnNextStep\nwait 1\nshow\nclick _btnClose\nwait 2\nshow\n";

    static Device Start(ServerFixture server, int ink)
    {
        var d = new Device(server);
        // Writes appc.json through BonusTests.Save with the ink as hamnurieCoin under Items,
        // before the device first runs.
        BonusTests.Save(d, "appc.json", "InquiryKey", "\"K\", \"DeviceId\": \"D\", \"Items\": {\"hamnurieCoin\": " + ink + "}");
        return d;
    }

    [Fact]
    public void AnInkDrawOpensOneRandomPanelSavedLocallyAndOnTheBackend()
    {
        var device = Start(_server, 6);
        string output = device.Run(Draw + Open);
        Assert.Contains("== CanvasDialogGachaGetPanel(Clone)", output);
        // The file exists only after a draw, and exactly one "1" means one panel was opened.
        Assert.Single(Regex.Matches(device.File(Panels), "1"));
        Assert.Contains("\"nurieNum\": 30002", device.Backend("GachaNurieData"));
        // 6 ink plus 1 from the first start's stamp is 7, and 2 left means the draw took 5.
        Assert.Contains("\"hamnurieCoin\":2", device.File("appc.json"));
    }

    [Fact]
    public void ATicketIsSpentBeforeInkAndTheLastPanelUnlocksThePicture()
    {
        var device = Start(_server, 6);
        // One ticket is on hand and 24 of 25 panels are already open, so this draw can only open
        // panel 25.
        BonusTests.Save(device, "gameDataRoot/totalTicketNum", "gameDataRoot/totalTicketNumKey", "1");
        BonusTests.Save(device, Panels, "gachaUnlockNumArrByNurieKey", "[" + string.Join(",", Enumerable.Repeat(1, 24)) + ",0]");
        string output = device.Run(Draw + Open);
        Assert.Contains("GetPanel(Clone)\n  [button] _btnClose\n    \"25\"", output);
        // Ink stays at 6 + 1 = 7, since the ticket paid.
        Assert.Contains("\"hamnurieCoin\":7", device.File("appc.json"));
        Assert.Contains("\"gachaTicketNum\": 0", device.Backend("UserData"));
        // Opening the last panel unlocks picture 30002 locally and on the backend.
        Assert.NotNull(device.File("gameDataRoot/game/isUnlockSpNurieNum30002"));
        Assert.Contains("\"nurieNum\": 30002", device.Backend("NurieData"));
        Assert.Single(Regex.Matches(output.Substring(output.LastIndexOf("== CanvasNurie")), "tabBlock"));
    }

    [Fact]
    public void TooLittleInkOpensTheShortageDialogWhoseButtonOpensTheItemStore()
    {
        var device = new Device(_server);
        string output = device.Run(Draw + "show\nclick _btnPurcaseInk\nwait 1\n");
        Assert.Contains("== CanvasDialogShortageInkNum", output);
        Assert.Contains("[AppC] item store opened", output);
        // A new device has only the stamp's 1 ink, which stays unspent.
        Assert.Contains("\"hamnurieCoin\":1", device.File("appc.json"));
        // No draw happened, so the panel file was never written.
        Assert.Null(device.File(Panels));
    }
}
