/*
 * On click, opens the settings dialog prefab only when no object named CanvasDialogSetting exists.
 * Giving the new instance that exact name is what stops repeated clicks from opening a second
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnSetting : MonoBehaviour
{
    void Start()
    {
        this.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (!GameObject.Find("CanvasDialogSetting"))
            {
                SoundManager.Instance.PlayClickSeFunc();

                GameObject settingObj = Instantiate(Resources.Load<GameObject>("prefabs/Dialog/CanvasDialogSetting"));
                settingObj.name = "CanvasDialogSetting";
                settingObj.SetActive(true);
            }
        });
    }
}
