using UnityEngine;
using UnityEngine.UI;
using NCMB;

/// <summary>
/// Debug button that shows the target object when tapped.
/// </summary>
public class DebugShowServerSaveEdit : MonoBehaviour
{
    [SerializeField]
    private GameObject _targetShowGo;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            _targetShowGo.SetActive(true);
        });
    }
}
