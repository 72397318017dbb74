/*
 * Sets up the title screen. Canvases get the scene camera, the BGM starts, and each start button
 * stores its gallery type before moving to the stage-select scene. The collaboration button stays
 * hidden until InitFunc sees StatusManager ready with collaboration data. InitFunc then requests
 * Android external storage write permission if it has not been granted.
 */
using Common.Manager;
using System.Collections;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.UI;

public class TitleManager : MonoBehaviour
{
    [SerializeField]
    private Camera _camera;

    [SerializeField]
    private Button _btnStartNormal;
    [SerializeField]
    private Button _btnStartSpecial;
    [SerializeField]
    private Button _btnStartPremium;
    [SerializeField]
    private Button _btnStartCollaboration;
    [SerializeField]
    private Button _btnTutorial;
    [SerializeField]
    private Button _btnSetting;

    void Start()
    {
        Canvas[] canvases = FindObjectsOfType<Canvas>();

        for (int i = 0; i < canvases.Length; i++)
        {
            Debug.Log("canvas : " + canvases[i]);
            // Canvases whose names contain "Setting" are left out of the camera setup.
            if (!canvases[i].name.Contains("Setting")) StatusManager.Instance.SetCanvasAcceptValFunc(canvases[i], _camera);
        }

        SoundManager.Instance.ChangeBgmFunc();

        _btnStartNormal.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickTitleBtnSeFunc();
            // The gallery type must be set before the scene change, because SelectStageManager
            // reads StatusManager.SelectGalleryTypeName when it loads.
            StatusManager.SelectGalleryTypeName = StatusManager.GalleryNameEnum.Normal;
            StatusManager.Instance.ChangeSceneFunc(StatusManager.SceneNameEnum.SelectStage);
        });

        _btnStartSpecial.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickTitleBtnSeFunc();
            StatusManager.SelectGalleryTypeName = StatusManager.GalleryNameEnum.Special;
            StatusManager.Instance.ChangeSceneFunc(StatusManager.SceneNameEnum.SelectStage);
        });

        _btnStartPremium.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickTitleBtnSeFunc();
            StatusManager.SelectGalleryTypeName = StatusManager.GalleryNameEnum.Premium;
            StatusManager.Instance.ChangeSceneFunc(StatusManager.SceneNameEnum.SelectStage);
        });

        _btnStartCollaboration.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickTitleBtnSeFunc();
            StatusManager.SelectGalleryTypeName = StatusManager.GalleryNameEnum.Collaboration;
            StatusManager.Instance.ChangeSceneFunc(StatusManager.SceneNameEnum.SelectStage);
        });

        // Hidden at start. InitFunc shows it again only when the collaboration gallery list is
        // non-empty.
        _btnStartCollaboration.gameObject.SetActive(false);

        // The tutorial and setting buttons only play a click sound here.
        _btnTutorial.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickSeFunc();
        });

        _btnSetting.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickSeFunc();
        });

        StartCoroutine(InitFunc());
    }

    IEnumerator InitFunc()
    {
        // Waits, one frame at a time, until StatusManager has loaded its data, because the
        // collaboration list is read right after.
        while (!StatusManager.IsInit)
        {
            yield return null;
        }

        if (StatusManager.ReOrderCollaborationGalleryDataArr.Length != 0)
        {
            _btnStartCollaboration.gameObject.SetActive(true);
        }

        Debug.Log("Permission.HasUserAuthorizedPermission(Permission.ExternalStorageWrite) : " +
            Permission.HasUserAuthorizedPermission("android.permission.WRITE_EXTERNAL_STORAGE")
             );

        // The request is made only when the permission is missing. RequestUserPermission shows the
        // system permission dialog.
        if (!Permission.HasUserAuthorizedPermission("android.permission.WRITE_EXTERNAL_STORAGE"))
        {
            Permission.RequestUserPermission("android.permission.WRITE_EXTERNAL_STORAGE");
        }
    }
    private void OnDisable()
    {
        // Stops InitFunc if the title screen is disabled before StatusManager finishes.
        this.StopAllCoroutines();
    }
}
