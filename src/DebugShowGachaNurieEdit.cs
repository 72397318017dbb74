using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Debug toggle: the target object is hidden in Awake, which runs before Start, and then shown when
/// the button is tapped.
/// </summary>
public class DebugShowGachaNurieEdit : MonoBehaviour
{
    [SerializeField]
    private Button _btnShow;
    [SerializeField]
    private GameObject _targetShowGo;

    private void Awake()
    {
        _targetShowGo.SetActive(false);
    }

    void Start()
    {
        _btnShow.onClick.AddListener(() =>
        {
            _targetShowGo.SetActive(true);
        });
    }
}
