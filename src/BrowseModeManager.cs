/*
 * Wires the share and camera-roll buttons of the browse view once the coloring scene is ready. A
 * coroutine waits for NurieManager's init flag, hides both reward badges and routes the buttons to
 * GameClearManager, passing the matching badge before each share. It then shows a badge with its
 * reward count for each service whose share is not yet recorded for the current picture.
 */
using Common.Manager;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BrowseModeManager : MonoBehaviour
{
  [SerializeField] GameClearManager _gameClearManager;
  [SerializeField] Button _btnCameraRoll;
  [SerializeField] Button _btnTwitter;
  [SerializeField] Button _btnInsta;

  [SerializeField] GameObject _imageTwitterRewardGo;
  [SerializeField] GameObject _imageInstagramRewardGo;
  [SerializeField] Text _textTwitterReward;
  [SerializeField] Text _textInstagramReward;


  // Start is called before the first frame update
  void Start()
  {
    StartCoroutine(InitFunc());
  }

  /// <summary>
  /// FindObjectOfType runs once, before the wait, so a NurieManager must already exist when Start
  /// runs.
  /// </summary>
  IEnumerator InitFunc()
  {
    NurieManager nurieManager = FindObjectOfType<NurieManager>();
    while (!nurieManager.IsInit)
    {
      yield return null;
    }

    _imageTwitterRewardGo.SetActive(false);
    _imageInstagramRewardGo.SetActive(false);


    _btnCameraRoll.onClick.AddListener(() =>
    {
      _gameClearManager.OnClickCameraRollFunc();
    });

    // Existing listeners on the share buttons are cleared before adding, so each button holds only
    // this handler.
    _btnTwitter.onClick.RemoveAllListeners();
    _btnTwitter.onClick.AddListener(() =>
    {
      Debug.Log("_btnTwitter");
      _gameClearManager.SetRewardGoInBrowserModeFunc(_imageTwitterRewardGo);
      _gameClearManager.OnClickBtnShareFunc(GameClearManager.ShareType.Twitter);
    });

    _btnInsta.onClick.RemoveAllListeners();
    _btnInsta.onClick.AddListener(() =>
    {
      Debug.Log("_btnInsta");
      _gameClearManager.SetRewardGoInBrowserModeFunc(_imageInstagramRewardGo);
      _gameClearManager.OnClickBtnShareFunc(GameClearManager.ShareType.Instagram);
    });

    if (!DataManager.Instance.GetIsTweetCompleteQuestionFunc(StatusManager.SelectNurieAssetNum1St))
    {
      _imageTwitterRewardGo.SetActive(true);
      _textTwitterReward.text = "x" + TwitterManager.Instance.RewardTweetNum;
    }

    if (!DataManager.Instance.GetIsInstagramCompleteQuestionFunc(StatusManager.SelectNurieAssetNum1St))
    {
      _imageInstagramRewardGo.SetActive(true);
      _textInstagramReward.text = "x" + TwitterManager.Instance.RewardInstagramNum;
    }
  }

  /// <summary>
  /// Sets each badge from the saved completion flag, showing the count when the share is incomplete
  /// and hiding the badge otherwise.
  /// </summary>
  void UpdateShareBtn()
  {
    if (!DataManager.Instance.GetIsTweetCompleteQuestionFunc(StatusManager.SelectNurieAssetNum1St))
    {
      _imageTwitterRewardGo.SetActive(true);
      _textTwitterReward.text = "x" + TwitterManager.Instance.RewardTweetNum;
    }
    else
    {
      _imageTwitterRewardGo.SetActive(false);
    }

    if (!DataManager.Instance.GetIsInstagramCompleteQuestionFunc(StatusManager.SelectNurieAssetNum1St))
    {
      _imageInstagramRewardGo.SetActive(true);
      _textInstagramReward.text = "x" + TwitterManager.Instance.RewardInstagramNum;
    }
    else
    {
      _imageInstagramRewardGo.SetActive(false);
    }
  }

  /// <summary>
  /// Stops the init coroutine if the object is disabled while it is still waiting.
  /// </summary>
  void OnDisable()
  {
      StopAllCoroutines();
  }


}
