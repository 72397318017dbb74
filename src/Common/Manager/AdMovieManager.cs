/*
 * Shows rewarded video ads through Unity Ads, with a Google Mobile Ads rewarded video as the
 * fallback, and grants the reward once a view completes. One persistent instance waits for
 * AdManager to finish, then starts both networks. It keeps a Google ad loaded by requesting a new
 * one after every close or failed load. ShowAdMovieFunc stores a reward callback before showing,
 * and whichever network reports a completed view runs it through ResultAdMovieFunc. For ink
 * rewards the callback adds ink, raises a stored view count and opens a result dialog;
 * TimeCheckManager reads that count back for its daily limit.
 */
using System;
using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

namespace Common.Manager
{
    public class AdMovieManager : MonoBehaviour
    {
        public static AdMovieManager Instance;
        public enum AdMovieType
        {
            AddInk,
            UnlockQ,
        }
        
        public int MaxShowAdMovieCnt = 3;
        public bool IsInit = false;

        public bool IsAdMovieInited = false;

        Text _debugText;
        private readonly string _unityAdsID_Android = "YOUR_UNITY_ADS_GAME_ID_ANDROID";
        private string _unityAdsID_IOS = "YOUR_UNITY_ADS_GAME_ID_IOS";
        string _adUnitId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";

        private string _serverTimeUrl;

        [SerializeField]
        private int _canAdMovieCnt;

        /// <summary>
        /// Reward callback shared by both ad networks. ShowAdMovieFunc sets it, and every new
        /// Google ad request clears it, so a reward must arrive before the ad reloads or it is
        /// lost.
        /// </summary>
        Action _afterRewardAction;

        public RewardBasedVideoAd RewardBasedVideo;

        private InkManager _inkManager;
        /// <summary>
        /// Keeps one instance across scenes: a second copy destroys itself at once, before it can
        /// overwrite Instance.
        /// </summary>
        private void Awake()
        {
            if (FindObjectsOfType(typeof(AdMovieManager)).Length > 1)
            {
                DestroyImmediate(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            _canAdMovieCnt = 0;

            StopAllCoroutines();
            StartCoroutine(AdMovieInitFunc());
        }

        public IEnumerator AdMovieInitFunc()
        {
            Debug.Log("AdMovieInitFunc");
            // The flag is set only on the Unity Ads path below, so this early return applies only
            // where Unity Ads is supported.
            if (IsAdMovieInited)
            {
                yield break;
            }
            IsAdMovieInited = false;
            
            // Both waits poll once per frame with no timeout; nothing below runs until AdManager
            // exists and reports IsInited.
            while (!AdManager.Instance)
            {
                yield return null;
            }

            while (!AdManager.Instance.IsInited)
            {
                yield return null;
            }
            Debug.Log("AdMovieInitFunc IsAdMovieInited : " + IsAdMovieInited);
            
            if (Advertisement.isSupported)
            {
                // Uses the Android game ID with test mode off, then waits each frame until Unity
                // Ads reports that it is initialized.
                Advertisement.Initialize(_unityAdsID_Android, false);
                
                while (!Advertisement.isInitialized)
                {
                    yield return null;
                }
                
                IsAdMovieInited = Advertisement.isInitialized;

            }

            // Handlers are attached before the first LoadAd, so the result of that load reaches
            // them.
            RewardBasedVideo = RewardBasedVideoAd.Instance;
            RewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            RewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            RewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
            RewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
            RewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            RewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
            RewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
            RequestRewardBasedVideo();
            
            Debug.Log("AdMovieInitFunc IsAdMovieInited : " + IsAdMovieInited);
            IsInit = true;
        }
        
        /// <summary>
        /// Each request starts with no pending reward, so a reward callback has to be set after
        /// this runs, as ShowAdMovieFunc does.
        /// </summary>
        void RequestRewardBasedVideo() {
            _afterRewardAction = null;
            AdRequest request = new AdRequest.Builder().Build();
            RewardBasedVideo.LoadAd(request, _adUnitId);
        }

        void HandleRewardBasedVideoLeftApplication(object sender, EventArgs e) {
        }
        void HandleRewardBasedVideoClosed(object sender, EventArgs e) {
            RequestRewardBasedVideo();
        }
        void HandleRewardBasedVideoRewarded(object sender, Reward e) {
            
            ResultAdMovieFunc();
        }
        void HandleRewardBasedVideoStarted(object sender, EventArgs e) {
        }
        void HandleRewardBasedVideoOpened(object sender, EventArgs e) {
        }
        void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs e) {
            RequestRewardBasedVideo();
        }
        void HandleRewardBasedVideoLoaded(object sender, EventArgs e) {
        }


        /// <summary>
        /// Builds the reward callback first. It then shows Unity Ads if an ad is ready, or
        /// otherwise the Google ad if one is loaded. When neither is available nothing is shown,
        /// and the callback just waits in _afterRewardAction. For UnlockQ the caller's action is
        /// used as it is, so a null action means no reward at all.
        /// </summary>
        public void ShowAdMovieFunc(AdMovieType rewardType, int addNum, Action action = null)
        {
            Debug.Log("ShowAdMovieFunc rewardType : " + rewardType);
            _afterRewardAction = null;

            // Looked up here, before any reward fires, because the AddInk callback uses
            // _inkManager without checking it.
            if (!_inkManager)
            {
                _inkManager = FindObjectOfType<InkManager>();
            }
            
            if (rewardType == AdMovieType.AddInk)
            {
                _rewardTypeStr = "ink";
                _afterRewardAction = RewardAddCoinFunc(addNum, action);
            }
            else if (rewardType == AdMovieType.UnlockQ)
            {
                _rewardTypeStr = "unlockQ";
                if (action != null)
                {
                    _afterRewardAction = action;
                }
            }
            
            if (Advertisement.IsReady()) {
                StatusManager.IsRewardMovieBack = true;
                ShowUnityAdsRewardFunc();
                return;
            }
            else if(RewardBasedVideo.IsLoaded())
            {
                StatusManager.IsRewardMovieBack = true;
                RewardBasedVideo.Show();
            }
        }

        void ShowUnityAdsRewardFunc()
        {
            Debug.Log("Show UnityAds");
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;


            Advertisement.Show("rewardedVideo", options);
        }

        void HandleShowResult(ShowResult result)
        {
            // Only a finished view grants the reward; skipped and failed results only log.
            if (result == ShowResult.Finished) {
                Debug.Log("Video completed - Offer a reward to the player");
                ResultAdMovieFunc();
            }
            else if (result == ShowResult.Skipped) {
                Debug.LogWarning("Video was skipped - Do NOT reward the player");
            }
            else if (result == ShowResult.Failed) {
                Debug.LogError("Video failed to show");
            }
        }

        /// <summary>
        /// Runs the stored callback without clearing it, so it stays set until the next
        /// ShowAdMovieFunc or ad request.
        /// </summary>
        void ResultAdMovieFunc()
        {
            Debug.Log("ResultAdMovieFunc");
            
            Debug.Log("_afterRewardAction : " + _afterRewardAction);
            if (_afterRewardAction != null) {
                _afterRewardAction();
            }
        }


        private string _rewardTypeStr;
        
        /// <summary>
        /// Returns a closure that captures addNum and action; nothing happens until a reward event
        /// invokes it.
        /// </summary>
        private System.Action RewardAddCoinFunc(int addNum, Action action = null)
        {
            return () =>
            {
                // An open result dialog, found by the exact name that ShowDialogRewardFunc gives
                // it, turns the whole reward into a no-op. A second reward event while the dialog
                // is up therefore adds nothing.
                if (GameObject.Find("CanvasDialogResultReward"))
                {
                    return;
                }
                
                Screen.orientation = ScreenOrientation.Portrait;
                _inkManager.AddInkFunc(addNum);
                
                // The stored count rises by one per granted reward, e.g. from 0 to 1, which is the
                // value TimeCheckManager compares against its per-day limit.
                var cntShowedAdMovie = GetCntShowedRewordAdMovieFunc(AdMovieManager.AdMovieType.AddInk);
                SetCntShowedRewordAdMovieFunc(AdMovieType.AddInk, cntShowedAdMovie += 1);
                
                ShowDialogRewardFunc(addNum);
                
                if (action != null)
                {
                    action();
                }
            };
        }


        private void ShowDialogRewardFunc(int addNum)
        {
            GameObject goPrefab = Resources.Load<GameObject>("Prefabs/Dialog/CanvasDialogResultReward");
            var go = Instantiate(goPrefab);
            go.name = "CanvasDialogResultReward";
            go.transform.localPosition = Vector3.zero;
            go.SetActive(true);
            var get = go.GetComponent<Common.Dialog.CanvasDialogGetRewardItem>();
            get.InitFunc(_rewardTypeStr, addNum);
        }

        /// <summary>
        /// These strings are the keys DataManager uses for the last-view date; any other type gives
        /// an empty string.
        /// </summary>
        public string ConvertAdMovieTypeToStrFunc(AdMovieType adMovieType)
        {
            if (adMovieType == AdMovieType.AddInk)
            {
                return "ink";
            }
            else if (adMovieType == AdMovieType.UnlockQ)
            {
                return "unlockQ";
            }
            
            return "";
        }
        
        /// <summary>
        /// Only AddInk has a stored counter; other types return without writing anything. The count
        /// is written at once. The date is written later, and only if the server time call
        /// succeeds; it is cut to midnight so that later checks compare whole days. Needs a
        /// GameObject named TimeCheckManager.
        /// </summary>
        public void SetCntShowedRewordAdMovieFunc(AdMovieType adMovieType, int num)
        {
            string keyName = "";
            if(adMovieType == AdMovieType.AddInk)
            {
                keyName = "CntRewordAdMovieInk";
            }
            
            if (keyName == "")
            {
                return;
            }

            var timeCheck = GameObject.Find("TimeCheckManager").GetComponent<TimeCheckManager>();
            StartCoroutine(timeCheck.GetNowTimeFunc((DateTime nowTime) =>
            {
                if (nowTime != DateTime.MinValue)
                {
                    DateTime nowDate = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day, 0, 0, 0);
                    DataManager.Instance.SetLastShowRewordAdMovieDateFunc(ConvertAdMovieTypeToStrFunc(adMovieType), nowDate);
                }
            }));
            
            DataManager.Instance.SetCntNumFunc(keyName, num);
            
        }

        /// <summary>
        /// Mirrors the setter: UnlockQ reads as 0.
        /// </summary>
        public int GetCntShowedRewordAdMovieFunc(AdMovieType adMovieType)
        {
            string keyName = "";
            if(adMovieType == AdMovieType.AddInk)
            {
                keyName = "CntRewordAdMovieInk";
            }
            
            if (keyName == "")
            {
                return 0;
            }
            
            Debug.LogWarning("DataManager.Instance.GetCntNumFunc("+keyName+") : " + DataManager.Instance.GetCntNumFunc(keyName));
            return DataManager.Instance.GetCntNumFunc(keyName);
        }
        
        /// <summary>
        /// Also stops pending server-time requests started by SetCntShowedRewordAdMovieFunc, since
        /// those run on this component.
        /// </summary>
        private void OnDisable()
        {
            StopAllCoroutines();
        }
    }
}
