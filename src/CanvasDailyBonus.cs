/*
 * Shows a seven-day stamp sheet for the daily bonus and, on an updating visit, grants that day's
 * reward and moves the stamp count on. InitFunc picks the sheet as stampTotal / 7 and the day as
 * stampTotal % 7. It fills each day box with a reward icon, and a "nurie" reward starts an
 * asset-bundle download for the last-day picture. On the update path it grants the reward, plays
 * the new stamp and saves the incremented total. After the seventh stamp, NextSheetFunc slides the
 * panel away and hands over to DailyBonusManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using DailyBonus;
using BestHTTP;

public class CanvasDailyBonus : MonoBehaviour {
	[SerializeField] private Canvas _canvas;
	[SerializeField] private Camera _camera;

	[SerializeField] private GameObject _animeRootGo;
	[SerializeField] private GameObject[] _imageFlowerGoArr;

	[SerializeField] private Image _imageLastDayNurie;

	[SerializeField] private GameObject[] _dayGoArr;
	/// <summary>
	/// One stamp mark per entry in _dayGoArr, looked up by name in InitFunc; it must be filled
	/// before the stamp loop reads it.
	/// </summary>
	private GameObject[] _getMarkGoArr;

	[SerializeField] private GameObject[] _itemPrefabGoArr;
	[SerializeField] private GameObject _itemGachaTicketGo;

	// Use this for initialization
	void Start () {
		// These fallbacks cover fields left empty in the inspector, found by child name or on this
		// object.
		if(!_animeRootGo) {
			_animeRootGo = transform.Find("AnimeRootGo").gameObject;
		}
		if(!_canvas) {
			_canvas = GetComponent<Canvas>();
		}
		if (_canvas) {
			StatusManager.Instance.SetCanvasAcceptValFunc(_canvas, _camera);
		}
	}

	/// <summary>
	/// When isUpdateSheet is true, this visit records the play date, grants today's reward and adds
	/// a stamp; when false it only shows the current state.
	/// </summary>
	public IEnumerator InitFunc(System.DateTime nowTime, bool isUpdateSheet) {
		if (isUpdateSheet) {
			if (!DataManager.Instance.GetIsFirstDailyBonusCheckFunc()) {
				DataManager.Instance.SetIsFirstDailyBonusCheckFunc(true);
			}
			// The time of day is dropped, so 15:30 becomes 00:00 of the same day, tagged as UTC.
			System.DateTime lastPlayAppDate = new System.DateTime(nowTime.Year, nowTime.Month, nowTime.Day, 0, 0, 0, System.DateTimeKind.Utc);
			DataManager.Instance.SetLastPlayAppDateFunc(lastPlayAppDate);
		}

		for (int i = 0; i < _imageFlowerGoArr.Length; i++) {
			_imageFlowerGoArr[i].transform.localScale = Vector3.zero;
		}
		// The panel starts 1000 units below and, after 0.5 s, rises to y 235 over 0.6 s; the
		// flowers pop only once that move completes.
		_animeRootGo.transform.localPosition = Vector3.down * 1000;
		_animeRootGo.transform.DOLocalMoveY(235f, 0.6f).SetDelay(0.5f).SetEase(Ease.OutQuad).OnComplete(SetFlowerAnimationFunc);

		_getMarkGoArr = new GameObject[_dayGoArr.Length];
		for (int i = 0; i < _dayGoArr.Length; i++) {
			_getMarkGoArr[i] = transform.Find("AnimeRootGo/GetMarkRootGo/getMark" + (i + 1)).gameObject;
			_getMarkGoArr[i].SetActive(false);
		}

		Transform btnCloseT = transform.Find("AnimeRootGo/BtnRootGo/btnClose");
		Debug.LogWarning("btnClose : " + btnCloseT);
		if(btnCloseT) {
			// Closing destroys the whole canvas, so any pending stamp effects never run.
			btnCloseT.GetComponent<Button>().onClick.AddListener(() => {
				SoundManager.Instance.PlayClickSeFunc();
				Destroy(this.gameObject);
				StopAllCoroutines();
			});
		}

		int stampTotalNum = DataManager.Instance.GetDailyBonusStampTotalNumFunc();

		// For example, stampTotalNum 15 gives 15 / 7 = 2.14, floored to 2: the third sheet,
		// labelled "3枚目!", with nowStampNum 15 % 7 = 1, the second day.
		int sheetNum = (int)Mathf.Floor(stampTotalNum / 7f);
		DailyBonusManager.DailyBonusSheetClass[][] dailyBonusSheetClassArr = DailyBonusManager.Instance.DailyBonusSheetClassArr;

		DailyBonusManager.DailyBonusSheetClass[] sheetData;
		// Past the last configured sheet, the overflow sheet is reused each time and the
		// sheet-number label is hidden.
		if (sheetNum > dailyBonusSheetClassArr.Length - 1) {
			sheetData = DailyBonusManager.Instance.OverSheetNumDailyBonusSheetClassArr;
			transform.Find("AnimeRootGo/SheetNumRootGo").gameObject.SetActive(false);
			for (int i = 0; i < sheetData.Length; i++) {
				Debug.LogWarning("sheetData[" + i + "].ItemVal : " + sheetData[i].ItemVal);
			}
		} else {
			sheetData = dailyBonusSheetClassArr[sheetNum];
			transform.Find("AnimeRootGo/SheetNumRootGo/textSheetNum").GetComponent<Text>().text = (sheetNum + 1) + "枚目!";
		}

		int nowStampNum = stampTotalNum % 7;
		if (btnCloseT) {
			// On the seventh day there is no close button, because the panel leaves by itself
			// through NextSheetFunc.
			btnCloseT.gameObject.SetActive(!(nowStampNum == 6));
		}

		for (int i = 0; i < sheetData.Length; i++) {
			// Days after today are greyed; today and earlier days keep their colour.
			if (i > nowStampNum) {
				transform.Find("AnimeRootGo/IconBoxRootGo/iconBox" + (i + 1) + "/bg").GetComponent<Image>().color = Color.gray;
			}

			if (sheetData[i].RewardItem == "ink") {
				// ItemVal is a 1-based prefab index here, so ItemVal 2 uses element 1; the same
				// ItemVal is later granted as the ink amount.
				GameObject itemGo = Instantiate(_itemPrefabGoArr[sheetData[i].ItemVal - 1]);
				Transform parT = transform.Find("AnimeRootGo/IconBoxRootGo/iconBox" + (i + 1));
				itemGo.transform.SetParent(parT);
				itemGo.transform.localPosition = Vector3.zero;
				itemGo.transform.localScale = Vector3.one;
				itemGo.SetActive(true);
				itemGo.name = "itemGo";
				if (i == 6 && transform.Find("AnimeRootGo/IconBoxRootGo/iconBox" + (i + 1) + "/imageIconNurie")) {
					transform.Find("AnimeRootGo/IconBoxRootGo/iconBox" + (i + 1) + "/imageIconNurie").gameObject.SetActive(false);
				}
			} else if (sheetData[i].RewardItem.Contains("nurie")) {
				// For example, "nurie12" gives 12; the remainder must parse as an integer. Each
				// nurie entry restarts the download, so only the last one stays loaded.
				_nurieNum = System.Convert.ToInt32(sheetData[i].RewardItem.Replace("nurie", ""));
				LoadAssetBundleFunc(_nurieNum);
			} else if (sheetData[i].RewardItem.Contains("gachaTicket")) {
				Transform t = transform.Find("AnimeRootGo/IconBoxRootGo/iconBox" + (i + 1));
				GameObject itemGo = Instantiate(_itemGachaTicketGo, t);
				itemGo.transform.localPosition = Vector3.zero;
				itemGo.transform.localScale = Vector3.one;
				itemGo.SetActive(true);
				itemGo.name = "itemGo";
			}
		}
		// The last-day picture stays in colour only on the day it is won.
		if (nowStampNum != 6) {
			_imageLastDayNurie.color = Color.gray;
		}

		// Only the run that grants the seventh stamp (isUpdateSheet) unlocks the picture.
		if(nowStampNum == 6 && isUpdateSheet) {
			DataManager.Instance.SetUnlockNurieNumFunc(_nurieNum, true);
			DornelorNCMBManager.Instance.StartCoroutine(DornelorNCMBManager.Instance.SaveIsUnlockNurieToServerFunc(_nurieNum, true));
		}

		if (isUpdateSheet) {
			Debug.Log("sheetData[nowStampNum] : " + sheetData[nowStampNum]);
			//アイテムを付加
			if (sheetData[nowStampNum].RewardItem.Contains("ink")) {
				//インクを付加
				int inkNum = sheetData[nowStampNum].ItemVal;
				DataManager.Instance.AddTotalInkNumFunc(inkNum);

				// The on-screen counter is refreshed only if one exists in the scene.
				InkManager inkM = FindObjectOfType<InkManager>();
				if (inkM) {
					inkM.UpdateInkNumFunc();
				}
			} else if (sheetData[nowStampNum].RewardItem.Contains("gachaTicket")) {
				int ticketNum = sheetData[nowStampNum].ItemVal;
				DataManager.Instance.AddTotalTicketNumFunc(ticketNum);

				DornelorNCMBManager.Instance.SaveTotalTicketNumFunc();
				TicketManager ticketM = FindObjectOfType<TicketManager>();
				if (ticketM) {
					ticketM.UpdateTicketNumFunc();
				}
			}

			// For example, with baseTime 2 the new mark scales in from 3.5 s to 4.5 s, the
			// particle fires at 4.5 s, and on day seven the next sheet starts at 5.75 s.
			float baseTime = 2.0f;
            for (int i = 0; i < _getMarkGoArr.Length;i++) {
                GameObject getMark = _getMarkGoArr[i];
                // Marks up to and including today are shown; later ones stay hidden.
                if (i <= nowStampNum) {
                    getMark.SetActive(true);
                    if(i == nowStampNum) {
						// The "stampParticle" template is cloned under the new mark and kept
						// inactive until the delayed play.
						GameObject particleGo = Instantiate(transform.Find("stampParticle").gameObject, getMark.transform);

						particleGo.SetActive(false);
						particleGo.transform.localScale = Vector3.one;
						particleGo.transform.localPosition = Vector3.zero;

						particleGo.transform.localPosition = Vector3.forward * -50f;

						ParticleSystem ps = particleGo.GetComponent<ParticleSystem>();
						ParticleSystem.MainModule mm = particleGo.GetComponent<ParticleSystem>().main;

						mm.playOnAwake = true;

						yield return new WaitForEndOfFrame();

                        StartCoroutine(DelayMethod(2.5f + baseTime, () => {
							particleGo.transform.localPosition = Vector3.forward * -50f;
							if (ps) {
								particleGo.SetActive(true);
								// Looping is turned off, so the burst plays once.
								mm.loop = false;
								ps.Play();
							}

							if (nowStampNum == 6) {
								StartCoroutine(DelayMethod(1.25f, () => {
                                    NextSheetFunc(nowTime);
								}));
							}
						}));

						getMark.transform.localScale = Vector3.zero;
						getMark.transform.DOScale(1f, 1f).SetDelay(1.5f + baseTime).SetEase(Ease.InOutBounce);
					}
				} else {
					getMark.SetActive(false);
				}
			}

			// The next visit reads this count, so 6 becomes 7, which gives sheet 1, day 0.
			stampTotalNum++;
			DataManager.Instance.SetDailyBonusStampTotalNumFunc(stampTotalNum);
            DornelorNCMBManager.Instance.SaveTotalStampNumFunc();
		}
	}

	/// <summary>
	/// Each flower scales from zero with a random duration of 0.5–1.0 s and a random delay of 0–0.5
	/// s.
	/// </summary>
	private void SetFlowerAnimationFunc() {
		for (int i = 0; i < _imageFlowerGoArr.Length; i++) {
			_imageFlowerGoArr[i].transform.localScale = Vector3.zero;
			_imageFlowerGoArr[i].transform.DOScale(1f, 0.5f + Random.Range(0f, 0.5f)).SetDelay(Random.Range(0f, 0.5f)).SetEase(Ease.OutBounce);
		}
	}


	/// <summary>
	/// The picture number last parsed from the sheet; it names the downloaded sprite and is the
	/// number unlocked on day seven.
	/// </summary>
	private int _nurieNum;

	private System.Uri URI;
	private bool _downloading;
	/// <summary>
	/// This text grows by a dot every 0.1 s while the request is pending.
	/// </summary>
	private string _status;
	private AssetBundle _loadedAssetBundleData;
	private Coroutine _loadCoroutine;

	/// <summary>
	/// Any running load is stopped and the previous bundle unloaded with its assets, so only one
	/// bundle is held at a time.
	/// </summary>
	private void LoadAssetBundleFunc(int nurieNum) {
		string url = "";
		url = StatusManager.ServerBaseNurieURL + StatusManager.ServerDir + "/Android";

		URI = new System.Uri(url + "/icon/nuriewaku136x136/nurie" + nurieNum + "_waku136x136");
		Debug.Log("URI : " + URI);

		if(_loadCoroutine != null) {
			StopCoroutine(_loadCoroutine);
		}

		if (_loadedAssetBundleData) {
			_loadedAssetBundleData.Unload(true);
		}
		_loadedAssetBundleData = null;

		_loadCoroutine = StartCoroutine(DownloadAssetBundle());
	}

	private IEnumerator DownloadAssetBundle(int retryCnt = 0) {
		_downloading = true;

		var request = new HTTPRequest(URI).Send();

		_status = "Download started";
		// This loop polls every 0.1 s until the request state reaches Finished or a later state.
		while (request.State < HTTPRequestStates.Finished) {
			yield return new WaitForSeconds(0.1f);
			_status += ".";
		}

		switch (request.State) {
			case HTTPRequestStates.Finished:
				if (request.Response.IsSuccess) {
					_status = string.Format("AssetBundle downloaded! Loaded from local cache: {0}", request.Response.IsFromCache.ToString());
					var cor = AssetBundle.LoadFromMemoryAsync(request.Response.Data);
					yield return cor;

					_loadedAssetBundleData = cor.assetBundle;

					// The sprite must be named nurie{N}_waku136x136 inside the bundle to be found.
					_imageLastDayNurie.sprite = _loadedAssetBundleData.LoadAsset<Sprite>("nurie" + _nurieNum + "_waku136x136");

					Debug.Log("_loadedAssetBundleData.Contains(nurie" + _nurieNum + "_waku136x136 : " + _loadedAssetBundleData.Contains("nurie" + _nurieNum + "_waku136x136"));

				} else {
					_status = string.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}", request.Response.StatusCode, request.Response.Message, request.Response.DataAsText);
					Debug.LogWarning("request.Uri" + request.Uri);
					Debug.LogWarning(_status);

					// A non-success response starts another download after a second, at most 3
					// times.
					if (retryCnt < 3) {
						yield return new WaitForSeconds(1f);
						StartCoroutine(DownloadAssetBundle(retryCnt + 1));
					}
				}
				break;

			// The request finished with an unexpected error. The request's Exception property may contain more info about the error.
			case HTTPRequestStates.Error:
				_status = "Request Finished with Error! " + (request.Exception != null ? (request.Exception.Message + "\n" + request.Exception.StackTrace) : "No Exception");
				Debug.LogError(_status);
				break;

			// The request aborted, initiated by the user.
			case HTTPRequestStates.Aborted:
				_status = "Request Aborted!";
				Debug.LogWarning(_status);
				break;

			// Ceonnecting to the server is timed out.
			case HTTPRequestStates.ConnectionTimedOut:
				_status = "Connection Timed Out!";
				Debug.LogError(_status);
				break;

			// The request didn't finished in the given time.
			case HTTPRequestStates.TimedOut:
				_status = "Processing the request Timed Out!";
				Debug.LogError(_status);
				break;
		}

		_downloading = false;
	}

	/// <summary>
	/// The panel slides 1300 units left over 1 s; halfway through, the manager advances the sheet
	/// and this object is destroyed at once.
	/// </summary>
	private void NextSheetFunc(System.DateTime nowTime) {
		_animeRootGo.transform.DOLocalMoveX(-1300f, 1f);

		StartCoroutine(DelayMethod(0.5f, () => {
			DailyBonusManager.Instance.NextSheetFunc(nowTime);
			DestroyImmediate(this.gameObject);
		}));
	}

	/// <summary>
	/// This helper waits waitTime scaled seconds, then runs the action; it never runs if coroutines
	/// are stopped first.
	/// </summary>
	private IEnumerator DelayMethod(float waitTime, System.Action action) {
		yield return new WaitForSeconds(waitTime);
		action();
	}

	/// <summary>
	/// Disabling cancels every pending delay and download, including a scheduled next-sheet switch.
	/// </summary>
	private void OnDisable() {
		StopAllCoroutines();
	}
	void OnDestroy() {
		// Unload(true) also destroys assets loaded from the bundle, such as the last-day sprite.
		if (_loadedAssetBundleData) {
			_loadedAssetBundleData.Unload(true);
			_loadedAssetBundleData = null;
		}
	}
}
