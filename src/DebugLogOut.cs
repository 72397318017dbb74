/*
 * On click, logs the NCMB user out; on success it shows the logout dialog from Resources,
 * otherwise it logs a warning with the error message.
 */
using UnityEngine;

	public class DebugLogOut : MonoBehaviour {
		// Use this for initialization
		void Start () {
		this.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
			NCMB.NCMBUser.LogOutAsync((error) => {
				if (error == null) {
					var go = Instantiate (Resources.Load<GameObject>("DornelorNifty/Dialog/CanvasDialogLogOut"));
					go.SetActive (true);
				} else {
					Debug.LogWarning("Logout Error : " + error.ErrorMessage);
				}
			});
		});
	}
}
