using UnityEngine;
using UnityEngine.UI;

public class CanvasDialogSelectLogin : DornelorDialog
{
    [SerializeField] private Button _btnSignUp;
    [SerializeField] private Button _btnLogin;
    [SerializeField] private Button _btnClose;

    // Use this for initialization
    void Start()
    {
        // Only close is wired here. The sign-up and login buttons get no listener from this class.
        _btnClose.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickSeFunc();
            Destroy(this.gameObject);
        });
    }

    // Update is called once per frame
    void Update () {

    }
}
