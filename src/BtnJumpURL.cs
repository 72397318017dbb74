using UnityEngine;
using UnityEngine.UI;

public class BtnJumpURL : MonoBehaviour
{
	[SerializeField]
	private string _urlAndroid = null;
	[SerializeField]
	private string _urlIOS = null;

	void Start()
	{
		this.GetComponent<Button>().onClick.AddListener(() =>
		{
			SoundManager.Instance.PlayClickSeFunc();
			// Only the Android address is opened, whatever the platform; the iOS field is not read
			// here.
			Application.OpenURL(_urlAndroid);
		});
	}
}
