/*
 * Sets up a button that either plays a rewarded ink ad or, once today's ad limit is used up, shows
 * how many pictures in the selected gallery are cleared. InitFunc waits for the managers and
 * resets the count when the last ad was before today's midnight. It then sets the sprite, the text
 * and the click listener. After an ad finishes, the listener runs InitFunc again, so the button
 * redraws itself with the new count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Common.Manager;
using System;

public class BtnClearStatusAndAdMovie : MonoBehaviour {

	[SerializeField]
	private Sprite _spriteClearStateBg;

	[SerializeField]
	private Sprite _spriteBtnAdMovie;

	[SerializeField]
	private Image _imageBtnAdMovie;

	[SerializeField]
	private Button _btnAdMovie;

	[SerializeField]
	private Text _textClearStatus;

	// Use this for initialization
	void Start () {
		_textClearStatus.text = "";

		StartCoroutine(InitFunc(AdMovieManager.AdMovieType.AddInk));
	}

	private IEnumerator InitFunc(AdMovieManager.AdMovieType adMovieType){
        Debug.Log("1 BtnClearStatusAndAdMovie");
        // The three waits run in this order because the later steps read StatusManager and
        // AdMovieManager.Instance data; each loop yields one frame per check and has no timeout.
        while (StatusManager.IsInit == false){
			yield return null;
		}

        Debug.Log("2 BtnClearStatusAndAdMovie");
        while (!AdMovieManager.Instance){
			yield return null;
		}

        Debug.Log("3 BtnClearStatusAndAdMovie");
        while (AdMovieManager.Instance.IsInit == false){
			yield return null;
		}

        Debug.Log("4 BtnClearStatusAndAdMovie");
        string keyStr = "";

		if(adMovieType == AdMovieManager.AdMovieType.AddInk){
			keyStr = "CntRewordAdMovieInk";
		}

		int showAdMovieCnt = AdMovieManager.Instance.GetCntShowedRewordAdMovieFunc(AdMovieManager.AdMovieType.AddInk);

		Debug.Log("1 showAdMovieCnt : " + showAdMovieCnt);

		// Same as count >= max: with a max of 3, a count of 3 goes in and a count of 2 does not.
		if(showAdMovieCnt > AdMovieManager.Instance.MaxShowAdMovieCnt - 1){
			DateTime lastPlayAdMovieDateTime = DataManager.Instance.GetLastShowRewordAdMovieDateFunc(AdMovieManager.Instance.ConvertAdMovieTypeToStrFunc(adMovieType));

			// Waits for the time, so the check below sees a reset count.
			yield return StartCoroutine(TimeCheckManager.Instance.GetNowTimeFunc((DateTime nowTime) => {
				DateTime todayMidnight = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day, 0, 0, 0);

				// A last ad before today's 00:00 means a new day has begun, so both the local
				// count and the value stored under keyStr go back to 0.
				if(todayMidnight > lastPlayAdMovieDateTime){
					showAdMovieCnt = 0;
					DataManager.Instance.SetCntNumFunc(keyStr, 0);
				}
			}));
		}

		Debug.Log("2 showAdMovieCnt : " + showAdMovieCnt);

		// Listeners are cleared first because InitFunc runs again after each ad; without this,
		// every rerun would add one more listener.
		_btnAdMovie.onClick.RemoveAllListeners();

		if(showAdMovieCnt < AdMovieManager.Instance.MaxShowAdMovieCnt){
			_imageBtnAdMovie.sprite = _spriteBtnAdMovie;

			_textClearStatus.gameObject.SetActive(false);

			_btnAdMovie.enabled = true;
			_btnAdMovie.onClick.AddListener(() => {
				Debug.Log("_btnAdMovie");

				SoundManager.Instance.PlayClickSeFunc();

				AdMovieManager.Instance.ShowAdMovieFunc(AdMovieManager.AdMovieType.AddInk, 1, () => {
					StartCoroutine(InitFunc(adMovieType));
				});
			});
		}else{
			_imageBtnAdMovie.sprite = _spriteClearStateBg;

			int clearCnt = 0;

			int selectGalleryTypeNum = StatusManager.SelectNumInGalleryArr[StatusManager.SelectGalleryTypeName];

			StatusManager.NurieDataClass[] galleryArr = StatusManager.SelectTypeGalleryInNurieDataArr[selectGalleryTypeNum];

			for(int i = 0; i < galleryArr.Length; i++){
				// A QId of "id12" loses "id" and gives 12, the number passed to the clear check.
				int nurieNum = System.Convert.ToInt32(galleryArr[i].QId.Replace("id", ""));

				if(DataManager.Instance.GetIsStageClearFunc(nurieNum)){
					clearCnt++;
				}
			}

			_textClearStatus.gameObject.SetActive(true);
			_textClearStatus.text = clearCnt + "/" + galleryArr.Length + "まいクリア";
			_btnAdMovie.enabled = false;

			_btnAdMovie.onClick.RemoveAllListeners();
		}

		// Resizes the image to whichever sprite was set above.
		_imageBtnAdMovie.SetNativeSize();
	}
}
