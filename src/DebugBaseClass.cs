/*
 * Destroys its own GameObject in Awake unless StatusManager.IsDebug is true.
 */
using UnityEngine;

public class DebugBaseClass : MonoBehaviour {

    private void Awake() {
		if (!StatusManager.IsDebug) {
			Destroy(this.gameObject);
		}
    }
}
