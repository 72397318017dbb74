/*
 * A debug button shows a loading overlay, then walks every picture in
 * StatusManager.NurieAllDataClassArr. The number comes from its QId, so "id7" gives 7. Stored
 * block colours are uploaded for cleared pictures, and Premium gallery entries query their gacha
 * unlock panels.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugAllSaveDataForServer : MonoBehaviour {

	void Start () {
        GetComponent<Button>().onClick.AddListener(() => {
            AllSaveDataForServerFunc();
        });
    }

    void AllSaveDataForServerFunc() {
        Debug.Log("AllSaveDataForServerFunc");
        GameObject gObj = Instantiate(Resources.Load<GameObject>("Prefabs/Common/CanvasNowLoading"));
        gObj.name = "CanvasNowLoading";
        gObj.SetActive(true);

        for (int i = 0; i < StatusManager.NurieAllDataClassArr.Length;i++) {
            Debug.Log("StatusManager.NurieAllDataClassArr[" + i + "] : " + StatusManager.NurieAllDataClassArr[i].QId);
            int nurieNum = System.Convert.ToInt32(StatusManager.NurieAllDataClassArr[i].QId.Replace("id", ""));

            if (DataManager.Instance.GetIsStageClearFunc(nurieNum)) {
                int[] blockColorArr = DataManager.Instance.GetStageClearBlockPartsColorFunc(nurieNum);
                // Uploads run as coroutines on the manager, so they continue after this handler
                // returns.
                DornelorNCMBManager.Instance.StartCoroutine(DornelorNCMBManager.Instance.SaveNurieDataToServerFunc(nurieNum, blockColorArr));
            }

            if(StatusManager.NurieAllDataClassArr[i].QGalleryTypeNum == (int)StatusManager.GalleryNameEnum.Premium) {
                DataManager.Instance.GetGachaUnlockPanelNumArrByNurieFunc(nurieNum);
            }
        }
    }

}
