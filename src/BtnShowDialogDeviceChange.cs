/*
 * Button that opens the device-change dialog from a Resources prefab and destroys the assigned
 * target object; it stays visible only if StatusManager.IsShowDeviceChangeBtn is true at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnShowDialogDeviceChange : MonoBehaviour {

    [SerializeField] private GameObject _targetGo;
    // Use this for initialization
    void Start () {
        this.GetComponent<Button>().onClick.RemoveAllListeners();
        this.GetComponent<Button>().onClick.AddListener(() =>
        {
            var go = Instantiate(Resources.Load<GameObject>("Prefabs/Dialog/CanvasDialogDeviceChange"));
            go.SetActive(true);
            // Replaces the "(Clone)" suffix that Instantiate adds, so the dialog gets a fixed
            // name.
            go.name = "CanvasDialogDeviceChange";

            Destroy(_targetGo);
        });

        this.gameObject.SetActive(StatusManager.IsShowDeviceChangeBtn);
    }

}
