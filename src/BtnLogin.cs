using UnityEngine;

/// <summary>
/// Start is empty, so this script gives the button no action.
/// </summary>
public class BtnLogin : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
}
