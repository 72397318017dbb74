using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only the password-reset button is wired here, to the typed email; the other buttons do nothing
/// from this class.
/// </summary>
public class CanvasDialogEmailLogin : DornelorDialog
{
    [SerializeField] private InputField _inputFieldLoginEmail;
    [SerializeField] private InputField _inputFieldLoginPw;
    [SerializeField] private Button _btnClose;
    [SerializeField] private Button _btnLogin;
    [SerializeField] private Button _btnResetPassword;
    [SerializeField] private Text _textStatus;

    void Start()
    {
        _btnResetPassword.onClick.AddListener(() => DornelorNCMBManager.Instance.ResetPasswordFunc(_inputFieldLoginEmail.text, null));
    }
}
