/*
 * Drives the push-notification toggle button. The current state is read from the sprite name,
 * which is flipped on click, and each sprite is placed at its own offset. The new value is stored
 * in DataManager and sent to the server through DornelorNCMBManager. OnEnable restores the sprite
 * from the stored flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnSettingPushNotification : MonoBehaviour
{
    [SerializeField]
    private Sprite _spOn;
    [SerializeField]
    private Sprite _spOff;
    [SerializeField]
    private Image _image;

    private void Start()
    {
        SoundManager.Instance.PlayClickSeFunc();

        GetComponent<Button>().onClick.AddListener(OnClickFunc);
    }

    void OnClickFunc()
    {
        SoundManager.Instance.PlayClickSeFunc();

        bool isOn = false;
        // Any sprite name containing "on" is read as the on state, so tapping moves to the
        // opposite state and isOn records the new one.
        if (_image.sprite.name.IndexOf("on") != -1)
        {
            _image.sprite = _spOff;
            _image.SetNativeSize();
            // SetNativeSize can change the image's size, so each sprite gets its own fixed local
            // position after it is resized.
            _image.transform.localPosition = new Vector3(22f, -9f, 0f);
            isOn = false;
        }
        else
        {
            _image.sprite = _spOn;
            _image.SetNativeSize();
            _image.transform.localPosition = new Vector3(-25f, 11f, 0f);
            isOn = true;
        }

        // ノーティフィケーションのフラグ反映　Datamanagerとnotificationとserverに対応する。
        DataManager.Instance.SetUsePushNotificationFunc(isOn);

        // The coroutine runs on the manager's object, so the server update keeps going even if
        // this button's object is deactivated.
        DornelorNCMBManager.Instance.StartCoroutine(DornelorNCMBManager.Instance.SetUsePushFunc(isOn));
    }

    private void OnEnable()
    {
        if (DataManager.Instance.GetUsePushNotificationFunc())
        {
            _image.sprite = _spOn;
            _image.SetNativeSize();
            _image.transform.localPosition = new Vector3(-25f, -9f, 0f);
        }
        else
        {
            _image.sprite = _spOff;
            _image.SetNativeSize();
            _image.transform.localPosition = new Vector3(22f, 11f, 0f);
        }
    }
}
