/*
 * Keeps one manager alive across scene loads. When InitFunc runs as a coroutine, it adds a remote
 * config component and waits until that component's own init coroutine finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DornelorFirebaseManager : MonoBehaviour
{
    public static DornelorFirebaseManager Instance;
    private DornelorFirebaseRemoteConfigManager _firebaseRemoteConfigManager;

    void Awake()
    {
        // The count includes this object, so any later copy destroys itself at once and Instance
        // stays on the first.
        if (FindObjectsOfType(typeof(DornelorFirebaseManager)).Length > 1)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
        
    }
    private void Start()
    {
        
    }

    public IEnumerator InitFunc()
    {
        _firebaseRemoteConfigManager = gameObject.AddComponent<DornelorFirebaseRemoteConfigManager>();
        yield return _firebaseRemoteConfigManager.StartCoroutine(_firebaseRemoteConfigManager.InitFunc());
    }
}
