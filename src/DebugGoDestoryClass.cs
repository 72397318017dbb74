/*
 * Removes its GameObject in Awake unless StatusManager.IsDebug is set.
 */
using UnityEngine;

public class DebugGoDestoryClass : MonoBehaviour {
    // Use this for initialization

    void Awake () {
        if (!StatusManager.IsDebug) {
            DestroyImmediate (this.gameObject);
        }
	}

}
