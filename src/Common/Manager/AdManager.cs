/*
 * Keeps a single AdManager alive across scenes and drives one AdMob interstitial ad. Start
 * initialises the SDK, requests the first ad and raises IsInited straight after the request,
 * before the ad has finished loading. Each time an ad is closed, a new one is requested, so a
 * later ShowInterstitialAdFunc call usually finds an ad ready.
 */
using GoogleMobileAds.Api;
using UnityEngine;

namespace Common.Manager
{
    /// <summary>
    /// インタースティシャル広告を扱うシングルトン
    /// AdMovieManagerはIsInitedになるまで待つ
    /// </summary>
    public class AdManager : MonoBehaviour
    {
        public static AdManager Instance;

        public bool IsInited = false;

        private string _interstitialAdUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";

        private InterstitialAd _interstitialAd;

        private void Awake()
        {
            // The count runs before Instance is set. A copy that comes with a later scene
            // therefore destroys itself, and the first object, kept alive by DontDestroyOnLoad,
            // stays Instance.
            if (FindObjectsOfType(typeof(AdManager)).Length > 1)
            {
                DestroyImmediate(gameObject);
                // Returning here keeps the dying copy from overwriting Instance or surviving scene
                // loads.
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            MobileAds.Initialize(_interstitialAdUnitId);
            RequestInterstitialFunc();
            // IsInited means only that the first load was requested, which is why
            // ShowInterstitialAdFunc still checks IsLoaded.
            IsInited = true;
        }

        private void RequestInterstitialFunc()
        {
            _interstitialAd = new InterstitialAd(_interstitialAdUnitId);
            // 閉じたら次の広告を読み込んでおく
            _interstitialAd.OnAdClosed += (sender, args) => RequestInterstitialFunc();
            _interstitialAd.LoadAd(new AdRequest.Builder().Build());
        }

        /// <summary>
        /// インタースティシャル広告を表示する。読み込み前なら何もしない
        /// </summary>
        public void ShowInterstitialAdFunc()
        {
            if (_interstitialAd != null && _interstitialAd.IsLoaded())
            {
                _interstitialAd.Show();
            }
        }
    }
}
