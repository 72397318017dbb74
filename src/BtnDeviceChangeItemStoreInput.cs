/*
 * On click, finds the scene's PurchaseManager and asks it to show the device-change item-store
 * input dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnDeviceChangeItemStoreInput : MonoBehaviour
{
    void Start()
    {
        this.GetComponent<Button>().onClick.AddListener(() =>
        {
            Debug.Log("BtnChangeDeviceItemStoreInput");

            Common.Manager.PurchaseManager purchaseManager = FindObjectOfType<Common.Manager.PurchaseManager>();
            purchaseManager.ShowDialogChangeDeviceItemStoreInputFunc();
        });
    }
}
