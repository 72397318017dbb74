/*
 * Drives the background-music toggle button. A click flips the BGM flag through SoundManager and
 * swaps the button between its on and off sprites. Each time the button is enabled, OnEnable sets
 * the sprite from the flag that DataManager has saved.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnSettingBgm : MonoBehaviour
{
    [SerializeField]
    private Sprite _spOn;
    [SerializeField]
    private Sprite _spOff;
    [SerializeField]
    private Image _image;

    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClickFunc);
    }

    void OnClickFunc()
    {
        SoundManager.Instance.SetIsBgmFunc();

        // The current state is read from the sprite name. Any name containing the substring "on"
        // counts as on, so the off sprite's name must not contain it.
        if (_image.sprite.name.IndexOf("on") != -1)
        {
            _image.sprite = _spOff;
            _image.SetNativeSize();
        }
        else
        {
            // フラグがfalseの時　は、なっていないので　on側でSEなる
            SoundManager.Instance.PlayClickSeBirdFunc();
            _image.sprite = _spOn;
            _image.SetNativeSize();
        }
    }

    private void OnEnable()
    {
        if (DataManager.Instance.GetIsPlayBgmFunc())
        {
            _image.sprite = _spOn;
            _image.SetNativeSize();
        }
        else
        {
            _image.sprite = _spOff;
            _image.SetNativeSize();
        }
    }
}
