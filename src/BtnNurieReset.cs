/*
 * Handles the reset confirmation: Start registers this object's Canvas with the dialog camera
 * through StatusManager, and a click resets the game through NurieManager, hides the parent and
 * destroys this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnNurieReset : MonoBehaviour
{
    [SerializeField] NurieManager _nurieManager;
    
    void Start ()
    {
        Canvas canvas = gameObject.GetComponent<Canvas>();
        Camera cameraDialog = GameObject.Find("Camera_Dialog").GetComponent<Camera>();
        StatusManager.Instance.SetCanvasAcceptValFunc(canvas, cameraDialog);

        gameObject.GetComponent<Button> ().onClick.AddListener (() => {
            Debug.Log ("BtnNurieReset");
            SoundManager.Instance.PlayClickSeFunc ();
            _nurieManager.ResetGameFunc();
   
            transform.parent.gameObject.SetActive (false);
            GameObject.Find ("SoundManager").GetComponent<SoundManager> ().PlayClickSeFunc ();
            Destroy(gameObject);
        });
    }

}
