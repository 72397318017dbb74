/*
 * Shows a caution dialog whose only button plays a click sound and destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasDialogCautionDeviceChangeInput : DornelorDialog
{
    [SerializeField]
    private Button _btnClose;
    private void Start()
    {
        _btnClose.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickSeFunc();
            Destroy(gameObject);
        });
    }
}
