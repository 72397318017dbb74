/*
 * Checks that save data travels through the backend, both from one device to another by transfer
 * code and back onto a device after its local save folder is wiped. Seed writes save files before
 * a run, and G reads them back. The two script constants chain the upload steps and the
 * device-change dialog steps into Run scripts. The runs that use the edit-window buttons pass
 * debug: true.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

[Collection("host")]
public class SyncTests
{
    readonly ServerFixture _server;
    public SyncTests(ServerFixture server) { _server = server; }

    // Writes save files (path under gameDataRoot, JSON) before a run.
    static void Seed(Device d, params string[] fileJson)
    {
        // Arguments come in path/JSON pairs, so an odd count runs past the end of the array.
        for (int i = 0; i < fileJson.Length; i += 2)
        {
            string p = Path.Combine(d.DeviceDir, "gameDataRoot", fileJson[i]);
            // Nested save paths need their folders made before writing.
            Directory.CreateDirectory(Path.GetDirectoryName(p));
            File.WriteAllText(p, fileJson[i + 1]);
        }
    }

    static string G(Device d, string file) { return d.File("gameDataRoot/" + file); }

    /// <summary>
    /// Opens the edit window and bulk-uploads all local save data, waiting for the upload to
    /// finish.
    /// </summary>
    const string Upload = "click BtnOpenEditWindow\nclick BtnShowServerSaveEdit\nclick _btnAllLocalDataForServer\nwait 2\n";
    /// <summary>
    /// Opens the device-change dialog from the settings screen.
    /// </summary>
    const string DeviceChange = "click _btnSetting\nclick BtnShowDialogDeviceChange\nwait 1\n";

    [Fact]
    public void ATransferCodeFromDeviceAMovesItsAccountAndDataToDeviceB()
    {
        var a = new Device(_server);
        Seed(a, "game/nurie10002/isStageClear1St10002", "{\"isStageClear1St\":true}", "game/isUnlockSpNurieNum10002", "{\"isUnlockSpNurieNum\":true}",
            "totalTicketNum", "{\"gameDataRoot/totalTicketNumKey\":7}", "common/dailyBonusStampTotalNum", "{\"dailyBonusStampTotalNum\":5}");
        // The script uploads first, issues a code with _btnOutput, then reopens the dialog to see
        // the refusal of a second code.
        string outA = a.Run("wait 5\n" + Upload + DeviceChange + "click _btnOutput\nwait 1\nclick _btnClose\n" + DeviceChange + "show\n", debug: true);
        // The transfer code is read from a debug line in the output.
        string code = Regex.Match(outA, @"transfer code: (\w+)").Groups[1].Value;
        Assert.Contains("\"7 日後に可能です。\"", outA);   // the 7-day rule on a second try

        // Sharing a's backend folder lets b find the account and data that a uploaded.
        var b = new Device(_server, backendDir: a.BackendDir);
        string outB = b.Run("wait 5\n" + DeviceChange + "click _btnInput\nclick BtnDeviceChangeItemStoreInput\ntype InputTransferCode " + code + "\nclick BtnRestore\nwait 3\nshow\n");
        Assert.Contains("他端末のデータをこの端末に引き継ぎました。", outB);
        // B logs in as A's user and takes A's clear, unlock, tickets and stamps.
        foreach (string f in new[] { "loginIdFileName", "game/nurie10002/isStageClear1St10002", "game/isUnlockSpNurieNum10002", "totalTicketNum", "common/dailyBonusStampTotalNum" })
            Assert.Equal(G(a, f), G(b, f));

        // On a's next start, a reports that its data has moved to another device.
        Assert.Contains("この端末のデータは他端末に移行済みです。", a.Run("wait 5\nshow\n"));
    }

    [Fact]
    public void ClearsUnlocksAndGachaPanelsReachTheBackendAndComeBackAfterAWipe()
    {
        var d = new Device(_server);
        Seed(d, "game/nurie10001/isStageClear1St10001", "{\"isStageClear1St\":true}", "game/nurie10001/clearBlockPartsColorNum10001", "{\"clearBlockPartsColorNum\":[3,1,0,2]}");
        // The clear save (re-send clears), a gacha save (all panels of 30001), then the bulk upload.
        d.Run("wait 5\nclick BtnOpenEditWindow\nclick BtnAllSaveDataForServer\nclick BtnShowGachaNurieEdit\nwait 1\nclick _btnAllUnlock\nwait 1\n" + Upload, debug: true);
        // The gacha unlock must reach the backend as a GachaNurieData record.
        Assert.Contains("\"galleryTypeNum\"", d.Backend("GachaNurieData"));

        Directory.Delete(Path.Combine(d.DeviceDir, "gameDataRoot"), true);   // the store SDK's key file stays
        // This run has only the backend to restore from.
        d.Run("wait 5\n");
        Assert.Contains("true", G(d, "game/nurie10001/isStageClear1St10001"));
        // The clear's colour numbers come back under the allBlockPartsColor file name.
        Assert.Contains("[3,1,0,2]", G(d, "game/nurie10001/allBlockPartsColor10001"));
        Assert.Contains("true", G(d, "game/isUnlockSpNurieNum30001"));
        // The pattern requires 25 ones, 24 of them followed by commas, so every panel of 30001 is
        // unlocked.
        Assert.Matches(@"\[(1,){24}1\]", G(d, "gacha/gachaUnlockNumArrByNurieFileName30001"));
    }
}
