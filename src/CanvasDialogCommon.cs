using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a general message dialog. SetMsgFunc sets the text, and in error mode it replaces the
/// close button with one that quits the app. The close listener added in Start destroys the dialog.
/// </summary>
public class CanvasDialogCommon : DornelorDialog
{
    [SerializeField]
    private Button _btnClose;
    [SerializeField]
    private Button _btnAppQuit;
    [SerializeField]
    private Text _textMsg;
    [SerializeField]
    private Camera _camera;

    private void Start()
    {
        _btnClose.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickSeFunc();
            Destroy(gameObject);
        });
    }

    public void SetMsgFunc(string msg, bool isError = false)
    {
        _textMsg.text = msg;
        // The quit button is hidden on every call, so a non-error message shows only the close
        // button.
        _btnAppQuit.gameObject.SetActive(false);
        if (isError)
        {
            // Error text is cut to fit. For example, a 200-character message keeps its first 159
            // characters.
            if (msg.Length > 160)
            {
                _textMsg.text = msg.Substring(0, 159);
            }



            // The close button's listeners are removed and the button is hidden, so an error can
            // only end with quitting the app.
            _btnClose.onClick.RemoveAllListeners();
            _btnClose.gameObject.SetActive(false);

            _btnAppQuit.gameObject.SetActive(true);
            _btnAppQuit.onClick.RemoveAllListeners();
            _btnAppQuit.onClick.AddListener(() =>
            {
                Application.Quit();
            });
        }
    }
}
