/*
 * Login success dialog; closing plays the shared click sound and destroys the whole dialog
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasDialogLoginSuccess : DornelorDialog
{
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
