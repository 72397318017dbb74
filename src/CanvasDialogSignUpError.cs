/*
 * Sign-up error dialog: SignUpErrorFunc sets the shown message, and the close button plays a click
 * sound and destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasDialogSignUpError : DornelorDialog
{
    [SerializeField] private Text _text;
    [SerializeField] private Button _btnClose;
    // Use this for initialization
    void Start()
    {
        _btnClose.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickSeFunc();
            Destroy(this.gameObject);
        });
    }
    public void SignUpErrorFunc(string msg)
    {
        _text.text = msg;
    }
}
