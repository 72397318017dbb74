/*
 * On click, shows the device-change item-store output dialog through PurchaseManager. It then
 * starts, on this button, a coroutine from the device-change manager that saves the date the
 * output was opened.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnDeviceChangeItemStoreOutput : MonoBehaviour
{
    void Start()
    {
        this.GetComponent<Button>().onClick.AddListener(() =>
        {
            Debug.Log("BtnChangeDeviceItemStoreOutput");

            Common.Manager.PurchaseManager purchaseManager = FindObjectOfType<Common.Manager.PurchaseManager>();
            purchaseManager.ShowDialogChangeDeviceItemStoreOutputFunc();

            DornelorNCMBDeviceChangeManager dornelorNCMBDeviceChangeManager = FindObjectOfType<DornelorNCMBDeviceChangeManager>();
            StartCoroutine(dornelorNCMBDeviceChangeManager.SaveOpenItemStoreOutputDateForServer());
        });
    }

    /// <summary>
    /// The save coroutine runs on this component, so disabling the button stops it even if it has
    /// not finished.
    /// </summary>
    private void OnDisable()
    {
        StopAllCoroutines();
    }
}
