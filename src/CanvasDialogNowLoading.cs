using UnityEngine;

/// <summary>
/// Has no button and no code that destroys it, so it stays until another script removes it.
/// </summary>
public class CanvasDialogNowLoading : DornelorDialog {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
