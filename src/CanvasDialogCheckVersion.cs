/*
 * Shows a version-check dialog. The close button quits the app, and OK opens the store page.
 * InitFunc sets the message and chooses whether closing is allowed.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasDialogCheckVersion : DornelorDialog
{
    [SerializeField]
    private Button _btnClose;
    [SerializeField]
    private Button _btnOk;
    [SerializeField]
    private Text _textMsg;

    private void Start()
    {
        _btnClose.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickSeFunc();
            Application.Quit();
        });
    
        _btnOk.GetComponent<Button>().onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickSeFunc();
            Application.OpenURL("https://play.google.com/store/apps/details?id=jp.co.dornelor.game.nuriepuzzle.manabon");
        });
    }

    public void InitFunc(bool isForce, string msg)
    {
        // A forced update hides the close button, which leaves the store button as the only
        // action. For example, isForce true sets the close button inactive.
        _btnClose.gameObject.SetActive(!isForce);

        _textMsg.text = msg;
    }
}
