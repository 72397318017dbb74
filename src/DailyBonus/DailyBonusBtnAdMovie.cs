/*
 * Drives a reward-video button that adds ink. The button stays hidden until the status and ad
 * managers are ready, then shows only while today's count of watched videos is below the limit.
 * Start builds an optional debug label, hides the button and runs SetAdMovieBtnFunc, which waits
 * for the managers, resets a count left from an earlier day and wires the click handler. Each
 * finished video reruns that coroutine through a callback, so the button re-checks the count.
 * OnDisable stops the coroutine and OnEnable starts it again.
 */
using System;
using System.Collections;
using Common.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace DailyBonus
{
    public class DailyBonusBtnAdMovie : MonoBehaviour
    {
		private GameObject _blackBggo;
		private Image _image;
		private Button _btnAdMovie;
		private float _deltaTime;
		private string _serverTimeUrl;
		private DateTime _nowTime;
		private Text _debugText;
		private DataManager _dataManager;
		private void Start()
        {
			if(StatusManager.IsDebug)
			{
				GameObject myText = new GameObject("DebugText");
				myText.transform.SetParent(this.transform);
				myText.transform.localScale=Vector3.one;
				myText.transform.localPosition = new Vector3(100, 0, 0);
				_debugText = myText.AddComponent<Text>();
				_debugText.text = "";
				_debugText.rectTransform.sizeDelta = new Vector2(640, 640);
				_debugText.font = Font.CreateDynamicFontFromOSFont("tmp", 24);
				_debugText.raycastTarget =false;

			}

			_image = gameObject.GetComponent<Image>();
			_btnAdMovie=gameObject.GetComponent<Button>();

			// This handler is removed by RemoveAllListeners in SetAdMovieBtnFunc before the button
			// is ever enabled.
			_btnAdMovie.onClick.AddListener(() =>
            {
				SoundManager.Instance.PlayClickSeFunc();
				ShowRewardedAd();
            });


			_image = gameObject.GetComponent<Image>();
			_deltaTime=0;
			_serverTimeUrl = "https://server.example/appli/api/release/time.php";
			if(StatusManager.IsDebug)
			{
				_serverTimeUrl = "https://server.example/appli/api/dev/time.php";
			}

			_image.enabled=false;
			_btnAdMovie.enabled=false;
			// Keeps a single SetAdMovieBtnFunc running on this object.
			StopAllCoroutines();
			StartCoroutine(SetAdMovieBtnFunc());
        }

        private IEnumerator SetAdMovieBtnFunc()
        {
			_image.enabled=false;
			_btnAdMovie.enabled=false;

			Debug.Log("1 BtnClearStatusAndAdMovie");
			while(!StatusManager.IsInit)
			{
				yield return null;
			}

			Debug.Log("2 BtnClearStatusAndAdMovie");
			while(!AdMovieManager.Instance)
			{
				yield return null;
			}
			Debug.Log("3 BtnClearStatusAndAdMovie");
			while(!AdMovieManager.Instance.IsInit)
			{
				yield return null;
			}
			Debug.Log("4 BtnClearStatusAndAdMovie");

			string keyStr="CntRewordAdMovieInk";
			int showAdMovieCnt = AdMovieManager.Instance.GetCntShowedRewordAdMovieFunc(AdMovieManager.AdMovieType.AddInk);
			Debug.Log("1 showAdMovieCnt : " + showAdMovieCnt);

			// Comparing with Max-1 means reaching the limit counts: with a limit of 3, a count of
			// 3 enters here and a count of 2 does not.
			if(showAdMovieCnt > AdMovieManager.Instance.MaxShowAdMovieCnt-1)//上限回数を超えてたら
			{
				DateTime lastPlayAdMovieDateTime=DataManager.Instance.GetLastShowRewordAdMovieDateFunc(
				AdMovieManager.Instance.ConvertAdMovieTypeToStrFunc(AdMovieManager.AdMovieType.AddInk));
				// Waits for the time, so the check below sees a reset count.
				yield return StartCoroutine(TimeCheckManager.Instance.GetNowTimeFunc(new Action<DateTime>((DateTime nowTime) =>
				{
					
					// If midnight of the current day is later than the last video's time, that
					// video was on an earlier day. For example, a last video at 22:00 the day
					// before and a current time of 09:00 give today 00:00 > the day before 22:00,
					// so the local count and its stored value go back to 0.
					if(new DateTime(nowTime.Year,nowTime.Month,nowTime.Day,0,0,0)>lastPlayAdMovieDateTime)
					{
						showAdMovieCnt=0;
						DataManager.Instance.SetCntNumFunc(keyStr,0);
					}
				})));
			}
			
			Debug.Log("2 showAdMovieCnt : " + showAdMovieCnt);

			// Clears the Start handler and any handler added by an earlier run, so one click never
			// starts two videos.
			_btnAdMovie.onClick.RemoveAllListeners();

			if(showAdMovieCnt < AdMovieManager.Instance.MaxShowAdMovieCnt){//上限回数未満なら
				_image.enabled=true;
				_btnAdMovie.enabled=true;
				_btnAdMovie.onClick.AddListener(() =>
				{
					Debug.Log("_btnAdMovie");
					SoundManager.Instance.PlayClickSeFunc();

					// When the video ends, the callback reruns this coroutine, which re-reads the
					// count and leaves the button hidden once the limit is reached.
					AdMovieManager.Instance.ShowAdMovieFunc(AdMovieManager.AdMovieType.AddInk,1,new Action(()=>{
							StartCoroutine(SetAdMovieBtnFunc());
					}));
				});
			}

        }
        private void ShowRewardedAd()
        {
            AdMovieManager.Instance.ShowAdMovieFunc(AdMovieManager.AdMovieType.AddInk,1, new Action(() =>
            {
				StartCoroutine(SetAdMovieBtnFunc());
            }));
        }


        private void OnEnable()
        {
			// Start runs once, so a re-enable sets up again what OnDisable stopped; the first
			// enable, before Start, is left to Start.
			if(_btnAdMovie)
			{
				StartCoroutine(SetAdMovieBtnFunc());
			}
		}

        private void OnDisable()
        {
			StopAllCoroutines();

		}
    }
}
