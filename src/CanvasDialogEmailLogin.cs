using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds field references only. No listeners are added, so its buttons do nothing from this class.
/// </summary>
public class CanvasDialogEmailLogin : DornelorDialog
{
    [SerializeField] private InputField _inputFieldLoginEmail;
    [SerializeField] private InputField _inputFieldLoginPw;
    [SerializeField] private Button _btnClose;
    [SerializeField] private Button _btnLogin;
    [SerializeField] private Button _btnResetPassword;
    [SerializeField] private Text _textStatus;
}
