/*
 * General message dialog: SetMsgFunc replaces the shown text, and the close button plays a click
 * sound and destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasDialogMsg : DornelorDialog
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

    public void SetMsgFunc(string msg)
    {
        _text.text = msg;
    }
}
