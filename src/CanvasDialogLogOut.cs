/*
 * Logout dialog; its close button plays the shared click sound before destroying the dialog
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasDialogLogOut : DornelorDialog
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
