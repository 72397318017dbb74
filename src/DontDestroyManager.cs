using UnityEngine;
using Common.Manager;
using DailyBonus;

public class DontDestroyManager : MonoBehaviour
{
	DontDestroyManager instance;

    //消耗品を扱うプレハブ
    [SerializeField]
    GameObject _purchaseManagerPrefab;


	void Awake ()
    {
        DontDestroyManager[] instances = (DontDestroyManager[])FindObjectsOfType(typeof(DontDestroyManager));
        if (instances.Length > 1)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);
	}
	void Start ()
    {

		GameObject goStatusManager = GetGoFunc("StatusManager");
		goStatusManager.AddComponent<StatusManager> ();

        GameObject goDataManager = GetGoFunc("DataManager");
        goDataManager.AddComponent<DataManager>();

		GameObject goNurieJsonLoadManager = GetGoFunc ("NurieJsonLoadManager");
		goNurieJsonLoadManager.AddComponent<NurieJsonLoadManager> ();

        GameObject goDornelorNCMBManager = GetGoFunc("DornelorNCMBManager");
        goDornelorNCMBManager.AddComponent<DornelorNCMBManager>();

        if (GameObject.Find("MasterAudio_Nurie") == false)
        {
            GameObject masterAudio = (GameObject)Instantiate(Resources.Load("Prefabs/Common/MasterAudio_Nurie"));
            masterAudio.name = "MasterAudio_Nurie";
            masterAudio.SetActive(true);
            DontDestroyOnLoad(masterAudio);
        }

        if (GameObject.Find("SoundManager") == false)
        {
            GameObject soundManager = (GameObject)Instantiate(Resources.Load("Prefabs/Common/SoundManager"));
            soundManager.name = "SoundManager";
            soundManager.SetActive(true);
            DontDestroyOnLoad(soundManager);
        }

        GameObject goAssetBundleManager = GetGoFunc("AssetBundleManager");
        goAssetBundleManager.AddComponent<AssetBundleDownloadManager>();
        goAssetBundleManager.name = "AssetBundleManager";
        goAssetBundleManager.SetActive(true);


        GameObject goVersionCheckManager = GetGoFunc("VersionCheckManager");
        goVersionCheckManager.AddComponent<VersionCheckManager>();
        goVersionCheckManager.name = "VersionCheckManager";
        goVersionCheckManager.SetActive(true);

        //web
#if NurieWebGL
        //Android
#else
        GameObject goAdManager = GetGoFunc("AdManager");
        goAdManager.AddComponent<AdManager>();
        goAdManager.name = "AdManager";
        goAdManager.SetActive(true);

        GameObject goAdMovieManager = GetGoFunc("AdMovieManager");
        goAdMovieManager.AddComponent<AdMovieManager>();
        goAdMovieManager.name = "AdMovieManager";
        goAdMovieManager.SetActive(true);
#endif

        GameObject goTimeCheckManager = GetGoFunc("TimeCheckManager");
        goTimeCheckManager.AddComponent<TimeCheckManager>();
        goTimeCheckManager.name = "TimeCheckManager";
        goTimeCheckManager.SetActive(true);

        GameObject goDailyBonusManager = GetGoFunc("DailyBonusManager");
        goDailyBonusManager.AddComponent<DailyBonusManager>();
        goDailyBonusManager.name = "DailyBonusManager";
        goDailyBonusManager.SetActive(true);

        GameObject goResumeManager = GetGoFunc("ResumeManager");
        goResumeManager.AddComponent<ResumeManager>();
        goResumeManager.name = "ResumeManager";
        goResumeManager.SetActive(true);

        GameObject goTwitterManager = GetGoFunc("TwitterManager");
        goTwitterManager.AddComponent<TwitterManager>();
        goTwitterManager.name = "TwitterManager";
        goTwitterManager.SetActive(true);

        GameObject goDornelorFirebaseManager = GetGoFunc("DornelorFirebaseManager");
        goDornelorFirebaseManager.AddComponent<DornelorFirebaseManager>();
        goDornelorFirebaseManager.name = "DornelorFirebaseManager";
        goDornelorFirebaseManager.SetActive(true);

        GameObject goGachaManager = GetGoFunc("GachaManager");
        goGachaManager.AddComponent<GachaManager>();
        goGachaManager.name = "GachaManager";
        goGachaManager.SetActive(true);

        //消耗品のプレハブを配置
        GameObject goPurchaseManager = Instantiate(_purchaseManagerPrefab);
        goPurchaseManager.name = "PurchaseManager";
        goPurchaseManager.SetActive(true);

        GameObject goDeviceChangeManager = GetGoFunc("DeviceChangeManager");
        goDeviceChangeManager.AddComponent<DeviceChangeManager>();
        goDeviceChangeManager.name = "DeviceChangeManager";
        goDeviceChangeManager.SetActive(true);
    }
    GameObject GetGoFunc(string goName)
    {
        GameObject obj = GameObject.Find(goName);
        if (obj == null)
        {
            obj = new GameObject(goName);
        }
        return obj;
    }

	// Update is called once per frame
	void Update () {

	}
}
