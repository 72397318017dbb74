/*
 * Hides the debug data edit window at start and makes the button toggle it, playing the click
 * sound on each press.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugBtnOpenEditWindow : MonoBehaviour
{
    [SerializeField]
    Button _btnOpenWindow;

    [SerializeField]
    GameObject _debugDataEditWindowGo;

    // Start is called before the first frame update
    void Start()
    {
        _debugDataEditWindowGo.SetActive(false);
        _btnOpenWindow.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickSeFunc();

            _debugDataEditWindowGo.SetActive(!_debugDataEditWindowGo.activeSelf);
        });
    }
}
