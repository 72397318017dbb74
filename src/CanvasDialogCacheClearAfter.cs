/*
 * Shows a dialog after the cache clear whose close button plays a click, switches to the Title
 * scene and destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasDialogCacheClearAfter : DornelorDialog
{
    [SerializeField]
    private Button _btnClose;
    private void Start()
    {
        _btnClose.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickSeFunc();
            StatusManager.Instance.ChangeSceneFunc(StatusManager.SceneNameEnum.Title);
            Destroy(gameObject);
        });
    }
}
