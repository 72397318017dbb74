using UnityEngine;
using UnityEngine.UI;

public class BtnLogout : DebugBaseClass {

    /// <summary>
    /// Debug-only copies, named with "DEBUG", are removed outside debug builds.
    /// </summary>
    private void Awake()
    {
        if (!StatusManager.IsDebug && this.gameObject.name.Contains("DEBUG"))
        {
            Destroy(this.gameObject);
        }
    }

    // Use this for initialization
    void Start () {
        this.GetComponent<Button>().onClick.AddListener(() =>
        {
            // DornelorNCMBManager.Instance must exist by the time of the click.
            DornelorNCMBManager.Instance.LogOutFunc();
        });
    }
}
