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
#if UNITY_IOS
			Application.OpenURL(_urlIOS);
#else
			Application.OpenURL(_urlAndroid);
#endif
		});
	}
}
