/*
 * Plays a click sound and switches to the configured scene when the Button on this same object is
 * pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// ボタンタップした際にシーン遷移する
/// </summary>
public class BtnChangeScene : MonoBehaviour
{
  [SerializeField] StatusManager.SceneNameEnum _gotoScene;

  void Start()
  {
    Button btn = GetComponent<Button>();
    btn.onClick.AddListener(() =>
    {
      SoundManager.Instance.PlayClickSeFunc();
      StatusManager.Instance.ChangeSceneFunc(_gotoScene);
    });
  }

}
