/*
 * Plays normal pictures by script and checks the hint text, the per-picture files under
 * gameDataRoot/game, the backend NurieData and the saved clear images. Open goes from the title to
 * the first card, Clear paints that picture in a valid colouring, and Hint opens the hint dialog,
 * dumps it and closes it. Saved reads a file of picture 10001 by its base name, appending the
 * picture number. Other tests use a server of their own with files deleted, the colour editor,
 * sharing from a cleared picture, and the rebuilding of a deleted clear image from the backend.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

[Collection("host")]
public class GameTests
{
    readonly ServerFixture _server;
    public GameTests(ServerFixture server) { _server = server; }

    // Title -> Normal -> the first card: nurie10001, regions 1 2 / 3 4, a palette of 4 colours.
    const string Card = "click CanvasNurie/GridNurie/Content/CellNurie(Clone)/_btnNurieName\nwait 4\n";
    const string Open = "wait 5\nclick _btnStartNormal\nwait 3\n" + Card;
    // 1 and 4 in colour 0, the touching 2 and 3 in colour 1.
    const string Clear = "click btnNurieColor0\ntap blockParts1\nclick btnNurieColor1\ntap blockParts2\ntap blockParts3\nclick btnNurieColor0\ntap blockParts4\nwait 4\n";
    /// <summary>
    /// The show between opening and closing is what puts the hint text into the output.
    /// </summary>
    const string Hint = "click btnHint\nshow\nclick btnHintClose\n";

    /// <summary>
    /// Saved(d, "allBlockPartsColor") reads gameDataRoot/game/nurie10001/allBlockPartsColor10001.
    /// </summary>
    static string Saved(Device d, string name) { return d.File("gameDataRoot/game/nurie10001/" + name + "10001"); }

    [Fact]
    public void ACardLoadsThePictureWithItsSavedColours()
    {
        var device = new Device(_server);
        // The last card, nurie10004, has a palette ending with a newline and contact rows without one.
        string output = device.Run(Open + "click btnNurieColor2\ntap blockParts1\nclick btnBack\nwait 3\n" + Card + Hint
            + "click btnBack\nwait 3\nclick _btnNurieImage\nwait 4\n" + Hint);
        // 3 of 4 regions left shows the colour painted before leaving was reloaded.
        Assert.Contains("塗り残しが3個あります", output);
        // The dump shows the dialog's line break escaped as backslash-n; all six parts of 10004
        // are unpainted.
        Assert.Contains("同じ色が0箇所隣合っています\\n塗り残しが6個あります", output);
        Assert.DoesNotContain("[Exception]", device.LastErrors);
    }

    // Files the server lacks: the title-name bundle is asked for 4 times, the contact rows show the quit-only error dialog.
    [Fact]
    public void PictureFilesTheServerLacks()
    {
        // A server with its own copy of the release files, so files deleted below go missing only
        // for runs given own.Url.
        using var own = ServerFixture.OwnFiles(out string release);
        File.Delete(release + "Android/game/gamenuriename/jp/textgamenuriename10001_jp");
        var device = new Device(_server);   // today's 3 ads are watched, so the ad button shows the title name
        BonusTests.SaveThreeAds(device, System.DateTime.UtcNow.AddHours(9));
        // The extra wait lets the requests for the missing bundle be made before they are counted.
        device.Run(Open + "wait 2\n", serverUrl: own.Url);
        Assert.Equal(4, own.Requests("textgamenuriename10001_jp"));
        File.Delete(release + "json/game/nurie/nurieBlockPartsInfo10001.txt");
        string output = new Device(_server).Run(Open + "show\n", serverUrl: own.Url);
        Assert.Contains("[button] _btnAppQuit\n    \"nurieBlockParts json load error.\\n\"", output);
    }

    [Fact]
    public void TapsPaintCycleTheSameColourAndSaveProgress()
    {
        var device = new Device(_server);
        // Colour 3 is the last of four, and the expected array has parts 1 and 2 at 0, so the
        // repeat tap on part 1 wrapped it from 3 to 0 and part 2 took 0 too; -1 marks an unpainted
        // part.
        device.Run(Open + "click btnNurieColor3\ntap blockParts1\ntap blockParts1\ntap blockParts2\nwait 6\n");
        Assert.Equal("{\"allBlockPartsColor\":[0,0,-1,-1]}", Saved(device, "allBlockPartsColor"));
        Assert.Equal("{\"isNuriePlayingStatus\":1}", Saved(device, "isNuriePlayingStatus"));
        Assert.NotNull(Saved(device, "isStagePlayTime"));
    }

    [Fact]
    public void PaintingItRightClearsSavesAndOkReturnsWithTheImage()
    {
        var device = new Device(_server);
        // The first dump is the clear screen, the second the gallery after OK.
        string output = device.Run(Open + Clear + "show\nclick btnOk\nwait 2\nshow\n");
        // Only the text before the first card button, the clear screen's dump, is searched.
        Assert.Contains("[button] btnShareTwitter", output.Substring(0, output.IndexOf("_btnNurieName")));
        Assert.Contains("true", Saved(device, "isStageClear1St"));
        // One colour per part as Clear painted them: parts 1 and 4 in 0, parts 2 and 3 in 1.
        Assert.Equal("{\"clearBlockPartsColorNum\":[0,1,1,0]}", Saved(device, "clearBlockPartsColorNum"));
        Assert.NotNull(Saved(device, "stageClearBestTime"));
        Assert.Contains("\"isClear\": true", device.Backend("NurieData"));
        Assert.True(File.Exists(Path.Combine(device.DeviceDir, "nurieClearImg10001.png")));
    }

    [Fact]
    public void HintCountsTouchingSameColoursAndSuchAPictureDoesNotClear()
    {
        var device = new Device(_server);
        // Parts 1 and 4 don't touch, so both in 0 gives 0 touching pairs with 2 left; then 2 and 3
        // also in 0 make all four touching pairs (1-2, 1-3, 2-4, 3-4) match with none left.
        string output = device.Run(Open + "click btnNurieColor0\ntap blockParts1\ntap blockParts4\n" + Hint
            + "tap blockParts2\ntap blockParts3\nwait 4\n" + Hint);
        Assert.Contains("同じ色が0箇所隣合っています\\n塗り残しが2個あります", output);
        Assert.Contains("同じ色が4箇所隣合っています\\n塗り残しが0個あります", output);
        // A full picture with touching same colours does not clear, so no OK button appears.
        Assert.DoesNotContain("btnOk", output);
    }

    [Fact]
    public void TheResetDialogEmptiesThePicture()
    {
        var device = new Device(_server);
        string output = device.Run(Open + "click btnNurieColor0\ntap blockParts1\nclick btnResetNurie\nwait 1\nclick _btnReset\nwait 1\n" + Hint);
        // After the reset all 4 regions are unpainted, each -1 in the saved array.
        Assert.Contains("塗り残しが4個あります", output);
        Assert.Equal("{\"allBlockPartsColor\":[-1,-1,-1,-1]}", Saved(device, "allBlockPartsColor"));
    }

    [Fact]
    public void AClearedPictureBrowsesSharesForInkOnceAndSavesToTheCameraRoll()
    {
        var device = new Device(_server);
        // Clears 10001, reopens it, shares twice with a close in between, then saves to the camera
        // roll.
        string output = device.Run(Open + Clear + "click btnOk\nwait 3\n" + Card + "show\nclick _btnBrowse\nwait 1\nclick btnBrowseTwitter\nwait 2\n"
            + "click _btnClose\nclick btnBrowseTwitter\nwait 3\nclick btnBrowseCameraRoll\nwait 1\nshow\n");
        Assert.Contains("== CanvasDialogCleared", output);
        Assert.Equal(2, Regex.Matches(output, @"\[Share\] Twitter").Count);
        // Ink count in the first dump, on reopening, and in the last, after both shares.
        MatchCollection ink = Regex.Matches(output, "InkRootGo\n *\"(\\d+)\"");
        // Two shares gave exactly 1 ink, so the reward is paid once.
        Assert.Equal(int.Parse(ink[0].Groups[1].Value) + 1, int.Parse(ink[1].Groups[1].Value));
        // The camera roll button writes one file into the device's Gallery folder.
        Assert.Single(Directory.GetFiles(Path.Combine(device.DeviceDir, "Gallery")));
    }

    [Fact]
    public void ColourEditChangesAndKeepsAPaletteColourAndTheBackground()
    {
        var device = new Device(_server);
        const string Pen = "CanvasGame/ColorEditModeRoot/btnEditColor";
        // Unlocks colour edit from the gallery, opens 10001 in colour edit mode, edits palette
        // colour 1, picks the default palette, clicks the markers of pens 1 and 3 and the picker,
        // sets the background and decides.
        string output = device.Run("wait 5\nclick _btnStartNormal\nwait 3\nclick CanvasNurie/GridNurie/Content/CellNurie(Clone)/_btnColorEdit\nwait 1\nclick _btnUse\nwait 1\nclick _btnClose\n"
            + Card + "click btnColorEdit\nwait 1\nclick btnEditColor1\nclick btnDefColor\nclick " + Pen + "1/imageSelectPen\nclick " + Pen + "3/imageSelectPen\n"
            + "tap ColorPicker\nclick btnBgColor\nclick btnDecide\nwait 1\n");
        // The default palette keeps the selection marker on the selected slot.
        Assert.Contains(Pen + "1/imageSelectPen is not a button", output);
        // Pen 3's marker is not active, so the click finds no object.
        Assert.Contains("no active object named " + Pen + "3/imageSelectPen", output);
        // The edited colour is saved for the picture as r, g, b, a values.
        Assert.Contains("{\"r\":0,\"g\":0.5,\"b\":0.5,\"a\":1}", Saved(device, "colorByEditModeColor"));
        Assert.Contains(":1}", Saved(device, "colorByEditModeColorBgNum"));
    }

    [Fact]
    public void AMissingClearImageIsRebuiltFromTheBackend()
    {
        var device = new Device(_server);
        // A first clear leaves the image and the colours both locally and on the backend.
        device.Run(Open + Clear + "click btnOk\nwait 2\n");
        File.Delete(Path.Combine(device.DeviceDir, "nurieClearImg10001.png"));
        File.Delete(Path.Combine(device.DeviceDir, "gameDataRoot/game/nurie10001/allBlockPartsColor10001"));
        // With both local files gone, reopening takes the colours from the backend and draws the
        // image again.
        device.Run(Open + "wait 3\n");
        Assert.True(File.Exists(Path.Combine(device.DeviceDir, "nurieClearImg10001.png")));
        Assert.Equal("{\"allBlockPartsColor\":[0,1,1,0]}", Saved(device, "allBlockPartsColor"));

        // A colour list an older version stored as a joined string ("" when empty) gives no colours, and no exception.
        string backend = Path.Combine(device.BackendDir, "NurieData.json");
        // Replaces the whole clearBlockPartsArr array in the backend file with an empty string.
        File.WriteAllText(backend, Regex.Replace(File.ReadAllText(backend), @"""clearBlockPartsArr"": \[[^\]]*\]", "\"clearBlockPartsArr\": \"\""));
        File.Delete(Path.Combine(device.DeviceDir, "nurieClearImg10001.png"));
        device.Run(Open + "wait 3\n");
        Assert.DoesNotContain("[Exception]", device.LastErrors);
        Assert.True(File.Exists(Path.Combine(device.DeviceDir, "nurieClearImg10001.png")));
    }
}
