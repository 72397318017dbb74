/*
 * Drives a simulated device through the settings screen with scripted commands, then checks the
 * printed screen tree, the save files on the device and the backend records. Each test builds its
 * own Device on the shared ServerFixture of the "host" collection and runs one script. The
 * assertions then read the returned output text and the files that the run left behind.
 */
using System.IO;
using System.Linq;
using Xunit;

[Collection("host")]
public class SettingsTests
{
    readonly ServerFixture _server;
    public SettingsTests(ServerFixture server) { _server = server; }

    [Fact]
    public void SettingsShowTheInquiryIdAndTurnBgmSeAndPushOffAndOn()
    {
        var d = new Device(_server);
        string o = d.Run("wait 5\nclick _btnSetting\nshow\nclick BtnSettingBgm\nclick BtnSettingSe\nclick BtnSettingPushNotification\nwait 1\nclick BtnSettingBgm\nclick _btnClose\nshow\n");
        // Splitting appc.json on quote marks puts the first quoted value at index 3: for {"k":"v"}
        // the pieces are {, k, :, v, so the shown inquiry ID must equal v.
        Assert.Contains("\"お問い合わせID : " + d.File("appc.json").Split('"')[3] + "\"", o);
        // Later checks look only at output from the first settings display onward, so sounds
        // played during startup do not count.
        string after = o.Substring(o.IndexOf("お問い合わせID"));
        // BGM off stops its bus, on plays the title track again; with SE off no click sounds.
        Assert.Contains("[Sound] stop bus Bgm\n[Sound] stop bus SE\n[Sound] stop bus Bgm\n[Sound] stop bus Bgm\n[Sound] play _titleBgm\n", after);
        Assert.DoesNotContain("play _click", after);
        // Once the title track plays again, the close click has already removed the settings
        // dialog, so the final show must not list it.
        Assert.DoesNotContain("CanvasDialogSetting", after.Substring(after.IndexOf("play _titleBgm")));
        // End state: BGM was toggled twice and so is on again, SE once and so stays off, and push
        // once and so is on; the push flag must also reach the backend UserData record.
        Assert.Contains("true", d.File("gameDataRoot/common/isPlayBGM"));
        Assert.Contains("false", d.File("gameDataRoot/common/isPlaySe"));
        Assert.Contains("true", d.File("gameDataRoot/common/usePushNotification"));
        Assert.Contains("\"usePush\": true", d.Backend("UserData"));
    }

    [Fact]
    public void CacheClearEmptiesTheCacheFolderAndReturnsToTitle()
    {
        var d = new Device(_server);
        string o = d.Run("wait 5\nclick _btnSetting\nclick BtnCacheClear\nclick _btnYes\nshow\nclick _btnClose\nwait 1\nshow\n");
        Assert.Contains("== CanvasDialogCacheClearAfter\n  [button] _btnClose", o);
        // The confirmed clear removes the whole cache folder, not just its contents.
        Assert.False(Directory.Exists(Path.Combine(d.DeviceDir, "gameDataRoot", "cache")));
        // Title was built again: its canvas now follows the managers kept across scenes.
        string last = o.Split("== DornelorNCMBManager").Last();
        Assert.Contains("== CanvasTitle", last);
        Assert.DoesNotContain("CacheClear", last);
    }

    [Fact]
    public void AccountDialogsOpenAndCloseAResetReportsItsResultAndLogOutLogsOut()
    {
        var d = new Device(_server);
        string o = d.Run("wait 5\nclick _btnSetting\nclick BtnLogin\nclick _btnSignUp\nshow\nclick _btnClose\nclick _btnLogin\n"
            + "type _inputFieldLoginEmail a@b.c\nclick _btnResetPassword\nwait 0.2\nshow\nclick _btnClose\nclick _btnClose\nclick _btnClose\nshow\nclick BtnLogout\nwait 0.2\n");
        // Splitting on the auth button gives two pieces only if it appears exactly once, that is,
        // only in the sign-up dialog's show.
        Assert.Equal(2, o.Split("[button] _btnAuth").Length);
        string reset = o.Substring(o.IndexOf("== CanvasDialogLoginError"));
        // The doubled backslash matches a literal backslash-n inside the printed dialog text,
        // between the reset failure message and the backend's reason.
        Assert.Contains("リセット出来ませんでした。\\nmailAddress is not registered.", reset);
        // Removing the settings dialog name first lets the check prove that no other dialog is
        // left open once the title is shown.
        Assert.DoesNotContain("CanvasDialog", reset.Substring(reset.IndexOf("== CanvasTitle")).Replace("CanvasDialogSetting", ""));
        // Logging out must delete the stored current-user file.
        Assert.Null(d.File("ncmb_current_user.json"));
    }
}
