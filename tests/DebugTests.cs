/*
 * Drives the debug edit window under DEBUG_ROOT_GO through scripted device runs and checks the
 * effect in three places: the text the run prints, the files saved on the device and the records
 * on the backend. Each test makes a new Device on the shared ServerFixture, runs one
 * newline-separated script of wait, click, type, tap, toggle and show steps with debug on, and
 * then asserts on what came back. Set builds the type-and-decide pair that every numeric editor
 * takes. One test runs a device without debug, then a second one on the first device's backend
 * folder.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Classes in the "host" collection share one ServerFixture, and xUnit runs the tests of one
/// collection one after another.
/// </summary>
[Collection("host")]
public class DebugTests
{
    /// <summary>
    /// Each editor's controls sit under this prefix plus the editor's name.
    /// </summary>
    const string Window = "DEBUG_ROOT_GO/EditWindow/";
    readonly ServerFixture _server;
    public DebugTests(ServerFixture server) { _server = server; }

    /// <summary>
    /// Set("Ink", 20) gives a type step for Ink/_inputField with 20 and a click on Ink/_btnDecide,
    /// each ending in a newline so calls chain into one script.
    /// </summary>
    static string Set(string editor, int n) { return "type " + Window + editor + "/_inputField " + n + "\nclick " + Window + editor + "/_btnDecide\n"; }

    [Fact]
    public void EditorsSetInkTicketsAndTheStampSheetAndTheLastPlayDateBringsTheBonusBack()
    {
        var device = new Device(_server);
        // Ink is set to 50 and then 20, so only the later value should stick; the two shows
        // capture the counters before and after the gacha ticket change, and the last click moves
        // the last play date one day back.
        string first = device.Run("wait 5\nclick BtnOpenEditWindow\n" + Set("Ink", 50) + Set("Ink", 20) + Set("Ticket", 7)
            + "show\n" + Set("GachaTicket", 9) + "show\nclick _btnSheetNumNext\nclick " + Window + "DailySheet/_btnDecide\nclick BtnLastPlayDay1DayAgo\n", debug: true);
        // This first launch's stamp screen shows the first stamp; counters are drawn as
        // three-digit zero-padded text, so 20 ink reads "020".
        Assert.Contains("\"1枚目!\"", first);
        Assert.Contains("\"020\"", first);
        Assert.Contains("\"007\"", first);
        Assert.Contains("\"009\"", first);
        // The 9 from the GachaTicket editor lands in totalTicketNum, not the 7 from the Ticket
        // editor.
        Assert.Contains(":9}", device.File("gameDataRoot/totalTicketNum"));
        // appc.json keeps ink as hamnurieCoin; 20 proves the second Set overwrote the first 50.
        Assert.Contains("\"hamnurieCoin\":20", device.File("appc.json"));

        // A second run of the same device now falls on a new day, so the stamp screen moves on to
        // the second stamp.
        Assert.Contains("\"2枚目!\"", device.Run("wait 5\nshow\n", debug: true));
    }

    [Fact]
    public void NormalPictureAndGachaEditorsSaveLocallyAndOnTheBackend()
    {
        var device = new Device(_server);
        // Marks 10002 cleared in the NormalNurie editor, locks all normal pictures, then in the
        // gacha editor locks all panels, taps panel3 and dumps, unlocks all and dumps, and pages
        // once with _btnNext.
        string output = device.Run("wait 5\nclick BtnOpenEditWindow\ntype " + Window + "NormalNurie/_inputFieldNurieNum 10002\n"
            + "toggle _toggleIsClear\nclick _btnDeciedNurieNum\nwait 1\nclick _btnNurieAlllock\nwait 1\n"
            + "click BtnShowGachaNurieEdit\nwait 2\nclick _btnAllLock\nclick panel3\nwait 1\nshow\nclick _btnAllUnlock\nwait 1\nshow\n"
            + "click _btnNext\nwait 1\nshow\n", debug: true);
        Assert.Contains("true", device.File("gameDataRoot/game/nurie10002/isStageClear1St10002"));
        Assert.Contains("false", device.File("gameDataRoot/game/isUnlockSpNurieNum10002"));
        Assert.DoesNotContain("\"canPlay\": true", device.Backend("NurieData"));
        // After the lock-all, every NurieData record on the backend is locked: none has canPlay
        // true and exactly 15 have canPlay false.
        Assert.Equal(15, Regex.Matches(device.Backend("NurieData"), "\"canPlay\": false").Count);

        Assert.Contains("\"24 / 25\"", output);
        Assert.Contains("\"全解禁ずみです。\"", output);
        // One flag per panel: the all-unlock sets all 25 of picture 30001 to 1.
        Assert.Contains("[1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1]", device.File("gameDataRoot/gacha/gachaUnlockNumArrByNurieFileName30001"));
        // The [^}]* keeps the match inside the one record whose nurieNum is 30001, and its
        // unlockNumArr must begin with 1.
        Assert.Matches("\"nurieNum\": 30001,[^}]*\"unlockNumArr\": \\[\\s*1,", device.Backend("GachaNurieData"));
        // Paging stops at the last picture of the first premium gallery, though the second has more.
        Assert.StartsWith("nurie asset num : 30002", output.Substring(output.LastIndexOf("nurie asset num")));
        // Only the dump after the final click is searched; the trailing newline keeps a longer
        // name starting with _btnNext from counting.
        Assert.DoesNotContain("[button] _btnNext\n", output.Substring(output.LastIndexOf("== DEBUG_ROOT_GO")));
    }

    [Fact]
    public void ServerPanelUploadsExportsAndRestores()
    {
        var device = new Device(_server);
        // Uploads all local data, exports for a device change and restores it, wipes everything
        // and dumps, then restores from the server and dumps the reopened edit window.
        string output = device.Run("wait 5\nclick BtnOpenEditWindow\nclick BtnShowServerSaveEdit\nclick _btnAllLocalDataForServer\nwait 2\n"
            + "click _btnChangeDevice\nwait 2\nclick _btnChangeDeviceRestore\nwait 2\nclick _btnAllReset\nshow\nclick _btnRestoreFromServer\nwait 2\n"
            + "click BtnOpenEditWindow\nclick BtnOpenEditWindow\nshow\n", debug: true);
        // The backend keeps the one daily stamp a new device gets on its first launch.
        Assert.Contains("\"dailyBonusStampNum\": 1", device.Backend("UserData"));
        Assert.Contains("\"nurieNum\": 30002", device.Backend("GachaNurieData"));
        Assert.Contains("[AppC] transfer code: ", output);
        Assert.Contains("\"他端末のデータをこの端末に引き継ぎました。\"", output);
        // reset is the first dump showing stamp 0, after the wipe; restored is the last dump
        // showing stamp 1.
        int reset = output.IndexOf("_inputFieldStampNum = \"0\""), restored = output.LastIndexOf("_inputFieldStampNum = \"1\"");
        // Fails if either text is missing (index -1) or if the 0 comes after the final 1, so the
        // stamp must go from 0 back to 1 in that order.
        Assert.InRange(reset, 0, restored);
    }

    [Fact]
    public void WithoutDebugNoToolsAndWithItLogInAsAnIdTestTheBackendResendClearsAndLogOut()
    {
        var first = new Device(_server);
        // A release run: close the first dialog, open the normal gallery, open its last card and
        // dump both screens.
        string release = first.Run("wait 5\nshow\nclick btnClose\nclick _btnStartNormal\nwait 4\nshow\nclick _btnNurieImage\nwait 4\nshow\n");
        Assert.Contains("[button] btnNurieColor0", release);
        Assert.DoesNotContain("DEBUG_ROOT_GO", release);
        Assert.DoesNotContain("_imageNurie", release);
        Assert.DoesNotContain("[Exception]", first.LastErrors);
        // The first device's backend user name becomes the login id typed on the second device.
        string id = Regex.Match(first.Backend("user"), "\"userName\": \"(\\w+)\"").Groups[1].Value;

        // Built on the first device's backend folder, so that id exists for the second device.
        var second = new Device(_server, first.BackendDir);
        // Presses _btnChangeUser once with an empty field and once with the copied id, runs the
        // backend test, save and get buttons, clears every normal picture and uploads, then logs
        // out.
        string output = second.Run("wait 5\nclick BtnOpenEditWindow\nclick BtnShowServerSaveEdit\nclick _btnChangeUser\nshow\n"
            + "type _inputFieldUserId " + id + "\nclick _btnChangeUser\nwait 2\nshow\nclick BtnNiftyTest\nclick BtnSaveData\nwait 1\nclick BtnGetData\n"
            + "click _btnNurieAllClear\nclick BtnAllSaveDataForServer\nwait 2\n"
            + "click BtnLogOut\nwait 1\nshow\n", debug: true);
        Assert.Contains("\"id を入力してください。\"", output);
        Assert.Contains("\"ログイン成功。\"", output);
        Assert.Contains("保存に成功しました。", output);
        Assert.Contains("Hello, NCMB!", second.Backend("TestClass"));
        Assert.Contains("\"nurie_num\": 1", second.Backend("aclTest2"));
        // The get step logs one found object into unity.log, one folder above the device folder.
        Assert.Contains("objList.Count:1", File.ReadAllText(Path.Combine(second.DeviceDir, "..", "unity.log")));
        // After the clear-all and the full upload, 15 NurieData records carry isClear true.
        Assert.Equal(15, Regex.Matches(second.Backend("NurieData"), "\"isClear\": true").Count);
        Assert.Contains("== CanvasDialogLogOut", output);
        Assert.Null(second.File("ncmb_current_user.json"));
    }

    [Fact]
    public void InGameTheSolverPaintsAClearTheNumbersToggleAndTheEditWindowSetsInk()
    {
        var device = new Device(_server);
        // Opens the last normal card, shows part numbers, sets ink to 20, lets BtnAutoClear solve,
        // then paints part 1 in colour 2; after OK it switches tab, opens that gallery's last card
        // and solves it too.
        string output = device.Run("wait 5\nclick _btnStartNormal\nwait 4\nclick _btnNurieImage\nwait 5\nshow\nclick BtnShowBlockPartsNum\n"
            + "click BtnOpenEditWindow\n" + Set("Ink", 20) + "click BtnAutoClear\nwait 1\nclick btnNurieColor2\ntap blockParts1\nwait 4\nshow\n"
            + "click btnOk\nwait 4\nclick BtnSelectGallery\nwait 2\nclick _btnNurieImage\nwait 5\nclick BtnAutoClear\nwait 6\n", debug: true);
        // Each of 10004's six parts gets its number label, so "6" appears exactly once.
        Assert.Single(Regex.Matches(output, "\"6\""));
        Assert.Contains("\"020\"", output);
        Assert.Contains("[button] btnOk", output);
        // One colour per part; the first is 2, the colour tapped onto part 1 after the solver ran.
        Assert.Contains("[2,0,1,0,1,0]", device.File("gameDataRoot/game/nurie10004/clearBlockPartsColorNum10004"));
        // The solver also colours the 100-part picture 10006, whose search the stall watch follows.
        Assert.Equal(2, Regex.Matches(File.ReadAllText(Path.Combine(device.DeviceDir, "..", "unity.log")), "CheckCorrectFunc 完了").Count);
    }
}
