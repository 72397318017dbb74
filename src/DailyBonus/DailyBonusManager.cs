/*
 * Opens the daily login-bonus dialog and holds the bonus sheet table it uses. Awake keeps a single
 * persistent instance. Start unlocks nurie entries from the stamp total, fills a seven-entry
 * placeholder sheet, downloads the sheet JSON and starts InitFunc. The download callback parses
 * the JSON into DailyBonusSheetClassArr. InitFunc waits for that array, for StatusManager and for
 * the auto-login manager. CheckDailyBonusFunc then compares the last play date with the current
 * time and creates the CanvasDailyBonus dialog when a day has passed. IsInit, IsShowDialog and
 * IsShowDialogEnd let other code see how far this process has got.
 */
using System;
using Common.Manager;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Text.RegularExpressions;
using BestHTTP.Caching;
using BestHTTP;
using LitJson;
using System.Collections.Generic;


namespace DailyBonus
{
    public class DailyBonusManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake by the surviving instance; other code reads the flags and the sheet table
        /// through it.
        /// </summary>
        public static DailyBonusManager Instance;

        public bool IsInit;
		public int WaitYieldNum;

        /// <summary>
        /// IsShowDialog turns true once the dialog has been created. Here IsShowDialogEnd is set
        /// when no dialog is needed or one already exists, and GetIsShowEndFunc reads it.
        /// </summary>
        public bool IsShowDialog;
        public bool IsShowDialogEnd;

        private GameObject _dailyBonusGo;
        private string[] _getBonusArr;
        private int _sheetRetryCnt;

        //表示中のスタンプステージ　（1-10：0、11-20,21-30,31-40)
        private int _nowStampNum;

		/// <summary>
		/// The outer index is a sheet and the inner index a row of that sheet, both in JSON order.
		/// The array stays null until the download is parsed, which is the condition InitFunc waits
		/// on.
		/// </summary>
		public DailyBonusSheetClass[][] DailyBonusSheetClassArr;
		public DailyBonusSheetClass[] OverSheetNumDailyBonusSheetClassArr;

		/// <summary>
		/// One row of a bonus sheet, filled from positions 0 to 7 of that row's JSON array.
		/// </summary>
		public class DailyBonusSheetClass
        {
			public string DailyId;
			public string RewardItem;
			public int SheetNum;
			public string DspNo;
			public int ItemVal;
			public string Other1;
			public string Other2;
			public string QVersion;
		}


		private void Awake()
        {
            // The count includes this object, so any later copy destroys itself before it can
            // replace Instance.
            if(FindObjectsOfType(typeof(DailyBonusManager)).Length > 1)
            {
                 DestroyImmediate(gameObject);
                 return;
            }
             Instance = this;
             DontDestroyOnLoad(gameObject);
        }

        // Use this for initialization
        private void Start()
        {
			CheckAndUpdateSpecialNurieUnlockFunc();
			SetOverSheetNumDailyBonusSheetClassFunc();
			

			DontDestroyOnLoad(this);

			DownloadDailyBonusJsonFunc();
			StartCoroutine(InitFunc());
        }

		private void CheckAndUpdateSpecialNurieUnlockFunc(){
			// Unlocks one entry per 7 stamps plus the first one. A total of 15 gives floor(15/7)+1
			// = 3, which unlocks entries 1 to 3; a total of 0 still unlocks entry 1.
			int maxClearArrNum=Mathf.FloorToInt(DataManager.Instance.GetDailyBonusStampTotalNumFunc()/7f)+1;
			for(int i=1;i<=maxClearArrNum;i++){
				DataManager.Instance.SetUnlockNurieNumFunc(i,true);
			}
		}

		//スタンプ画像ダウンロードしてない場合エラーが出るので、スタンプ画像読み込むまでダミーのOverSheetNumDailyBonusSheetClassを使う
		private void SetOverSheetNumDailyBonusSheetClassFunc()
        {
			// ItemVal values for the seven entries; every other field holds the 9999 value.
			int[] numArr=new []{1,3,1,1,2,3,6};
			OverSheetNumDailyBonusSheetClassArr=new DailyBonusSheetClass[7];
			for(int i=0;i<7;i++)
            {
				OverSheetNumDailyBonusSheetClassArr[i]=new DailyBonusSheetClass();
				OverSheetNumDailyBonusSheetClassArr[i].DailyId="id9999";
				OverSheetNumDailyBonusSheetClassArr[i].RewardItem="ink";
				OverSheetNumDailyBonusSheetClassArr[i].SheetNum=9999;
				OverSheetNumDailyBonusSheetClassArr[i].DspNo="No.9999";
				OverSheetNumDailyBonusSheetClassArr[i].ItemVal=numArr[i];
			}
		}



		private void DownloadDailyBonusJsonFunc()
		{
			
			BestHTTP.Caching.HTTPCacheService.BeginClear();

			string urlStr = StatusManager.ServerBaseNurieURL + StatusManager.ServerDir + "/json/dailyBonusSheet_json.txt";
            var sheetRequest = new HTTPRequest(new Uri(urlStr), JsonDownloadedFunc);
			Debug.LogWarning("urlStr : " + urlStr);
            // The error dialogs show this tag to identify which request failed.
            sheetRequest.Tag="dailyBonusSheet_json";
            sheetRequest.Send();
		}

        private void JsonDownloadedFunc(HTTPRequest req, HTTPResponse resp)
        {
			string errLog="";
			switch (req.State)
			{
				
				// The request finished without any problem.
				case HTTPRequestStates.Finished:
					if (resp.IsSuccess)
					// Should be an HTTP status code between [200..300) (HTTPResponse.IsSuccess is true,.
					{
						Debug.LogWarning("resp.Data.ToString() : " + resp.Data.ToString());
						string jsonText = resp.DataAsText;

						// Removes only a byte order mark before parsing; spaces inside string values stay.
						jsonText = new Regex(@"\uFEFF").Replace(jsonText,"");

							 // Expects a top-level object with "version" and "bonusSheet".
							 // Malformed text or a missing key throws here inside the callback,
							 // and DailyBonusSheetClassArr then stays as it was.
							 var jsonData = JsonMapper.ToObject(jsonText);

							 Debug.LogWarning("jsonData : " + jsonData["version"]);
							  JsonToDailyBonusSheetClassFunc(jsonData);
					}
					else if (_sheetRetryCnt < 3)
					{
						// A server error status retries at most 3 times, then shows the error dialog.
						_sheetRetryCnt++;
						//マスター更新
						DownloadDailyBonusJsonFunc();
					}
					else
					{
						errLog=req.Tag + " " + resp.StatusCode;
						StatusManager.Instance.ShowCommonDialogFunc("ログインボーナス通信エラー："+"\n"+errLog, true);
					}
					break;

				// The request finished with an unexpected error. The request's Exception property may refer to more
				//  information about the error.
				case HTTPRequestStates.Error:
					Debug.LogError("Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));

					string err = "Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception");
					errLog=req.Tag.ToString();
					StatusManager.Instance.ShowCommonDialogFunc("ログインボーナス通信エラー："+"\n"+errLog, true);
					break;

				// The request aborted, initiated by the user.
				case HTTPRequestStates.Aborted:
					// An abort only logs; it shows no dialog and makes no retry.
					Debug.LogWarning("Request Aborted!");
					errLog=req.Tag + " " + "Request Aborted!";
					break;

				// Connecting to the server is timed out.
				case HTTPRequestStates.ConnectionTimedOut:
					Debug.LogError("Connection Timed Out!");
					errLog=req.Tag + "Connection Timed Out!";
					StatusManager.Instance.ShowCommonDialogFunc("ログインボーナス通信エラー："+"\n"+errLog, true);
					break;

				// The request didn't finished in the given time.
				case HTTPRequestStates.TimedOut:
					Debug.LogError("Processing the request Timed Out!");
					errLog=req.Tag + "Processing the request Timed Out!";
					StatusManager.Instance.ShowCommonDialogFunc("ログインボーナス通信エラー："+"\n"+errLog, true);
					break;
			}
        }
                private void JsonToDailyBonusSheetClassFunc(JsonData jsonData)
        {
				// Each inner array is sized from its own JSON count, so sheets can have different
				// numbers of rows.
				DailyBonusSheetClassArr = new DailyBonusSheetClass [jsonData["bonusSheet"].Count][];
					for (int i = 0; i < jsonData["bonusSheet"].Count; i++) {
						
						DailyBonusSheetClassArr [i] = new DailyBonusSheetClass[jsonData["bonusSheet"] [i].Count];
						for (int j = 0; j < jsonData["bonusSheet"] [i].Count; j++) {
							var jsonVal = jsonData["bonusSheet"] [i] [j];
							//id	item	sheet	reward_no	value	other1	other2
							DailyBonusSheetClassArr [i] [j] = new DailyBonusSheetClass ();
							DailyBonusSheetClassArr [i] [j].DailyId = (string)jsonVal [0];
							DailyBonusSheetClassArr [i] [j].RewardItem = (string)jsonVal [1];
							// Every cell is cast to string, so each must be a JSON string. The
							// sheet number and value are then parsed by Convert.ToInt32, which
							// throws on non-numeric text.
							DailyBonusSheetClassArr [i] [j].SheetNum = Convert.ToInt32 ((string)jsonVal [2]);
							DailyBonusSheetClassArr [i] [j].DspNo = (string)jsonVal [3];
							DailyBonusSheetClassArr [i] [j].ItemVal = Convert.ToInt32 ((string)jsonVal [4]);
							DailyBonusSheetClassArr [i] [j].Other1 = (string)jsonVal [5];
							DailyBonusSheetClassArr [i] [j].Other2 = (string)jsonVal [6];
							DailyBonusSheetClassArr [i] [j].QVersion=(string)jsonVal [7];
						
					}
				

				}
		}
		private void SetSheetFunc()
        {
        }

        public bool GetIsShowFunc()
        {
            return IsShowDialog;
        }

        public bool GetIsShowEndFunc()
        {
            return IsShowDialogEnd;
        }

        private void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
        {
			StopAllCoroutines();
        }


		public IEnumerator InitFunc()
		{

			while(!StatusManager.IsInit)
			{
				yield return null;
			}

			while(DailyBonusSheetClassArr==null)
			{
				yield return null;
			}

			// A DrarozaNCMBAutoLoginManager must exist in the loaded scenes at this point, or
			// reading IsInit on the next line fails.
			DrarozaNCMBAutoLoginManager autoLoginManager =FindObjectOfType<DrarozaNCMBAutoLoginManager>();
			while(!autoLoginManager.IsInit)
			{
				yield return null;
			}
			// If a dialog already exists, this finishes as though the bonus had been handled and
			// opens no second one.
			if(GameObject.Find("CanvasDailyBonus"))
			{
				IsInit=true;
				IsShowDialogEnd=true;
				yield break;
			}
			IsInit=false;
			IsShowDialog= false;
			IsShowDialogEnd= false;

				// Passing isResume as true lets the check end without a dialog when the day has
				// not changed.
				StartCoroutine(CheckDailyBonusFunc(true));
			yield return null;
		}

		private IEnumerator CheckDailyBonusFunc(bool isResume)
		{
			Debug.Log("ログインボーナス（1日ごと）チェック");

			//解析終わるまで待機
			while(!StatusManager.IsInit)
			{
			    yield return null;
			}
			// With no network the check ends here and leaves IsInit and the dialog flags
			// unchanged.
			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				yield break;
			}

			// The dialog can be found by this name because creation below renames the clone to
			// CanvasDailyBonus.
			if(GameObject.Find("CanvasDailyBonus"))
			{
				IsInit=true;
				IsShowDialogEnd=true;
				yield break;
			}
			Debug.Log("1 CheckDailyBonusFunc");

			DateTime lastPlayDate = DataManager.Instance.GetLastPlayAppDateFunc();
			// Drops the time of day, so a last play at 14:30:15 becomes 00:00:00 of that day and
			// the day check starts from that midnight.
			lastPlayDate = lastPlayDate - new TimeSpan(lastPlayDate.Hour,lastPlayDate.Minute,lastPlayDate.Second);

			bool isUpdateSheet = false;
			DateTime nowTime=DateTime.MinValue;

			// Requires an object named TimeCheckManager in the scene.
			TimeCheckManager _timeCheckManager = GameObject.Find("TimeCheckManager").GetComponent<TimeCheckManager>();

			// The callback supplies the rollover flag, stored in isUpdateSheet, and the current
			// time; nowTime stays DateTime.MinValue if the callback never runs.
			yield return _timeCheckManager.StartCoroutine(_timeCheckManager.CheckDateDayOverFunc(lastPlayDate,1, new System.Action<bool,DateTime>((bool r,DateTime time) =>
			{
				isUpdateSheet = r;
				nowTime = time;
			})));
			Debug.Log("2 CheckDailyBonusFunc");
			// With isResume false the dialog opens even on the same day, with isUpdateSheet passed
			// as false.
			if(!isUpdateSheet)
			{
				if(isResume)
				{
					IsInit=true;
					IsShowDialogEnd=true;
					yield break;
				}
			}

			// The clone is renamed so that GameObject.Find("CanvasDailyBonus") detects it on later
			// checks.
			GameObject goDb = Instantiate(Resources.Load<GameObject>("Prefabs/Dialog/CanvasDailyBonus"));
            goDb.name = "CanvasDailyBonus";
            goDb.SetActive(true);
			var canvasDailyBonus =goDb.GetComponent<CanvasDailyBonus>();
			canvasDailyBonus.StartCoroutine(canvasDailyBonus.InitFunc(nowTime,isUpdateSheet));
			Debug.Log("3 CheckDailyBonusFunc");
			IsShowDialog = true;
			Debug.Log("4 CheckDailyBonusFunc");
			CheckAndUpdateSpecialNurieUnlockFunc();

			IsInit=true;
		}

		private void OnDisable()
		{
			StopAllCoroutines();
		}

        /// <summary>
        /// Opens a new dialog for the next sheet using the caller's time, with isUpdateSheet false.
        /// </summary>
        public void NextSheetFunc(DateTime nowTime)
        {
			GameObject goDb = Instantiate(Resources.Load<GameObject>("Prefabs/Dialog/CanvasDailyBonus"));
            goDb.name = "CanvasDailyBonus";
            goDb.SetActive(true);
			var canvasDailyBonus =goDb.GetComponent<CanvasDailyBonus>();
			canvasDailyBonus.StartCoroutine(canvasDailyBonus.InitFunc(nowTime,false));

        }
    }
}
