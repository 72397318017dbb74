/*
 * Button handler that plays a click sound, opens the cache-clear dialog prefab under a new name,
 * and then destroys the GameObject two levels above this button.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnCacheClear : MonoBehaviour
{
	void Start()
	{
		this.GetComponent<Button>().onClick.AddListener(() =>
		{
			SoundManager.Instance.PlayClickSeFunc();

			GameObject dialogObj = Instantiate(Resources.Load<GameObject>("Prefabs/Dialog/CanvasDialogCacheClear"));
			dialogObj.name = "CanvasDialogCacheClearAfter";
			dialogObj.SetActive(true);
			Destroy(this.transform.parent.parent.gameObject);
		});
	}
}
