/*
 * Sign-up dialog with ID and password fields and a decide button; only the close button is wired,
 * and it plays a click sound and destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasDialogSignUp : DornelorDialog
{
    [SerializeField] private InputField _inputFieldSignUpId;
    [SerializeField] private InputField _inputFieldSignUpPw;
    [SerializeField] private Button _btnDecide;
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
}
