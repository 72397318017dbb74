using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
#if NurieEast || NurieEastMulti
using DG.Tweening;
#endif

public class DeviceChangeManager : MonoBehaviour
{
    public DeviceChangeManager Instance;
    DornelorNCMBDeviceChangeManager _dornelorNcmbDeviceChangeManager;


	void Awake ()
    {
        DeviceChangeManager[] instances = (DeviceChangeManager[])FindObjectsOfType(typeof(DeviceChangeManager));
        if (instances.Length > 1)
        {
            DestroyImmediate(this.gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(this.gameObject);
	}

    void Start()
    {
        StartCoroutine(InitFunc());
    }

    IEnumerator InitFunc()
    {
        while (!StatusManager.IsInit)
        {
            yield return null;
        }


        _dornelorNcmbDeviceChangeManager = FindObjectOfType<DornelorNCMBDeviceChangeManager>();
    }
}
