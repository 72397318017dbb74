/*
 * Email sign-up dialog: the status text starts hidden, the close button plays a click sound and
 * destroys the dialog, and the login button destroys it without a sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasDialogEmailSignUp : DornelorDialog
{
    [SerializeField] private InputField _inputFieldLoginEmail;
    [SerializeField] private Button _btnAuth;
    [SerializeField] private Button _btnLogin;
    [SerializeField] private Text _textStatus;
    [SerializeField] private Button _btnClose;
    
    // Use this for initialization
    void Start () {
        _textStatus.gameObject.SetActive(false);
        _btnClose.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickSeFunc();
            Destroy(this.gameObject);
        });
        _btnLogin.onClick.AddListener(() =>
        {
            Destroy(this.gameObject);
        });
    }

    /// <summary>
    /// Returns false for a null or empty email and for one without "@", and shows the same status
    /// message in both cases. Only the presence of "@" is checked, so "a@" passes.
    /// </summary>
    private bool IsCorrectEmailFunc(string email)
    {
        if (string.IsNullOrEmpty(email))
        {
            _textStatus.gameObject.SetActive(true);
            _textStatus.text = "emailアドレスを入力してください。";
            return false;
        }
        if (!email.Contains("@"))
        {
            _textStatus.gameObject.SetActive(true);
            _textStatus.text = "emailアドレスを入力してください。";
            return false;
        }
        return true;
    }
}
