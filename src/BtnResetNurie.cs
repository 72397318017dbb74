/*
 * Each click plays the click sound and instantiates the reset dialog prefab from Resources,
 * renamed so it lacks Unity's "(Clone)" suffix.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnResetNurie : MonoBehaviour
{

    void Start ()
    {
        Button btnResetNurie = GetComponent<Button> ();
        btnResetNurie.onClick.AddListener (() => {
            SoundManager.Instance.PlayClickSeFunc ();
            GameObject goDialogResetNurie = Instantiate (Resources.Load<GameObject> ("Prefabs/Dialog/CanvasDialogResetNurie"));
            goDialogResetNurie.name = "CanvasDialogResetNurie";
            goDialogResetNurie.SetActive (true);
        });
    }

}
