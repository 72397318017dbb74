using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.Text.RegularExpressions;
using Common;

#if NurieWebGL
using BestHTTP;
using BestHTTP.Caching;
#else
//android only
using BestHTTP;
using BestHTTP.Caching;
using BestHTTP.SignalR;
using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.Connections;
using BestHTTP.SignalR.Connections.TransportConnectionStates;
#endif

public class NurieJsonLoadManager : MonoBehaviour
{

    public static NurieJsonLoadManager Instance = null;

    private bool _isGalleryJsonLoaded = false;
    private bool _isNurieJsonLoaded = false;
    public bool IsInitGalleryDataArr = false;
    public bool IsInitGalleryInNurieDataArr = false;
    public bool IsInit = false;
    private string vbReadStateResult = string.Empty;
    public HTTPRequest _galleryRequest;
    public HTTPRequest _nurieRequest;

#if NurieWebGL
    //webGL only

#else
    //android only
    Connection signalRConnection = null;
    DemoHub demoHub = null;
    TypedDemoHub typedDemoHub = null;
    Hub vbDemoHub = null;
    Vector2 scrollPos;
#endif

    void Awake()
	{
		NurieJsonLoadManager[] instances = (NurieJsonLoadManager[])FindObjectsOfType (typeof(NurieJsonLoadManager));
		if (instances.Length > 1) {
			DestroyImmediate (this.gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad (this.gameObject);
	}

	// Use this for initialization
	void Start () {
        _isGalleryJsonLoaded = false;
        _isNurieJsonLoaded = false;
        StopAllCoroutines();
    }

    public  IEnumerator InitFunc()
    {
        Debug.Log("NurieJsonLoadManager InitFunc ");

        IsInit = false;
        _isGalleryJsonLoaded = false;
        _isNurieJsonLoaded = false;

        if (_galleryRequest!=null)
        {
            _galleryRequest.Abort();
            _galleryRequest.Clear();
            _galleryRequest = null;
        }
        if(_nurieRequest != null)
        {
            _nurieRequest.Abort();
            _nurieRequest.Clear();
            _nurieRequest = null;
        }

        //　gallery_jsonの読み込み
        DownloadJsonFunc("gallery_json");
        while (!_isGalleryJsonLoaded)
        {
            Debug.Log("_isGalleryJsonLoaded : " + _isGalleryJsonLoaded);
            yield return null;
        }
        DownloadJsonFunc("nurie_json");
        while (!_isNurieJsonLoaded)
        {
            Debug.Log("_isNurieJsonLoaded : " + _isNurieJsonLoaded);
            yield return null;
        }

        IsInit = true;
    }

    //jsonのダウンロードファンクション
    private void DownloadJsonFunc(string jsonFileName)
    {

        //DOwnload前にキャッシュの削除
        HTTPCacheService.BeginClear();

        //ポータル_タイトル_サーバーダウンロード_シーン1
        string url;
        url = StatusManager.ServerBaseNurieURL + StatusManager.ServerDir + "/json/" + jsonFileName + ".txt";

        if (jsonFileName.Contains("gallery"))
        {
            _galleryRequest = new HTTPRequest( new System.Uri(url), JsonDownloadedFunc );
            _galleryRequest.Tag = jsonFileName;
            _galleryRequest.Send();
        }
        else
        {
            _nurieRequest = new HTTPRequest(new System.Uri(url), JsonDownloadedFunc);
            _nurieRequest.Tag = jsonFileName;
            _nurieRequest.Send();
        }
    }

    void JsonDownloadedFunc(HTTPRequest req, HTTPResponse resp)
    {

       
        string goName = req.Tag == "gallery_json" ? "gallery" : "nurie";
        string textErr = "";
        switch (req.State)
        {
            // The request finished without any problem.
            case HTTPRequestStates.Finished:
                if (resp.IsSuccess)
                {
                    Debug.LogWarning("resp.Data.ToString() : " + resp.Data.ToString());

                    string t = resp.DataAsText;

                    string RemoveBOM = new Regex("\\uFEFF").Replace(t, "");
                    Debug.LogWarning("t : " + RemoveBOM);

                    JsonData jsonData;
                    try
                    {
                        jsonData = JsonMapper.ToObject(RemoveBOM);
                    }
                    catch (JsonException)
                    {
                        textErr = goName + " load error.\nデータエラー。";
                        StatusManager.Instance.ShowCommonDialogFunc(textErr, true);
                        break;
                    }

                    Debug.LogWarning("jsonData : " + jsonData["version"]);

                    if (req.Tag.Equals("gallery_json"))
                    {
                        Debug.Log("Success gallery data json load.");

                        StatusManager.JsonPlaneGalleryDataClassArr = GalleryJsonToGArrFunc(jsonData);
                        SetGalleryDataArrFunc();

                        //ジャケットの差分更新内容.

                        var _localJson = DataManager.Instance.GetLocalGalleryJsonFunc();
                        StatusManager.Instance.CompareGalleryJsonDataFunc(_localJson, StatusManager.JsonPlaneGalleryDataClassArr);

                        //ローカルにジャケットのjsonを保存.
                        DataManager.Instance.SetLocalGalleryJsonFunc(StatusManager.JsonPlaneGalleryDataClassArr);

                        _isGalleryJsonLoaded = true;
                    }
                    else if (req.Tag.Equals("nurie_json"))
                    {
                        Debug.Log("Success nurie data json load.");

                        //ローカルに現在のnurieのjsonを取得
                        StatusManager.NurieDataClass[] _localNurieJson = DataManager.Instance.GetLocalNurieJsonDataFunc();

                        StatusManager.NurieAllDataClassArr = QJsonToQArrFunc(jsonData);
                        SetGalleryInNurieDataArrFunc();


                        //nurieの差分更新状況
                        StatusManager.Instance.CompareNurieJsonDataFunc(_localNurieJson, StatusManager.NurieAllDataClassArr);

                        //ローカルにナンバーのjsonを保存.
                        DataManager.Instance.SetLocalNurieJsonDataFunc(StatusManager.NurieAllDataClassArr);

                        _isNurieJsonLoaded = true;


                    }


                    break;
                }

                textErr = goName + " load error.\nネットワークエラー" + resp.StatusCode + "。";
                StatusManager.Instance.ShowCommonDialogFunc(textErr, true);
                break;

            // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
            case HTTPRequestStates.Error:
                Debug.LogError("Request Finished with Error! " + (req.Exception != null ? req.Exception.Message + "\n" + req.Exception.StackTrace : "No Exception"));
                textErr = goName + " load error.\nネットワークエラー401。";
                StatusManager.Instance.ShowCommonDialogFunc(textErr, true);
                break;

            // The request aborted, initiated by the user.
            case HTTPRequestStates.Aborted:
                Debug.LogWarning("Request Aborted!");

                textErr = goName + " Request Aborted!";
                StatusManager.Instance.ShowCommonDialogFunc(textErr, true);
                break;

            // Ceonnecting to the server is timed out.
            case HTTPRequestStates.ConnectionTimedOut:
                Debug.LogError("Connection Timed Out!");

                textErr = goName + "Connection Timed Out!";
                StatusManager.Instance.ShowCommonDialogFunc(textErr, true);

                break;

            // The request didn't finished in the given time.
            case HTTPRequestStates.TimedOut:
                Debug.LogError("Processing the request Timed Out!");

                textErr = goName + "Processing the request Timed Out!";
                StatusManager.Instance.ShowCommonDialogFunc(textErr, true);

                break;
        }
    }

	//Main―＞＞（マスターメンテナンス調整）タグの中にある,
	StatusManager.GalleryDataClass[] GalleryJsonToGArrFunc(JsonData jsonData)
    {
		StatusManager.GalleryDataClass[] galleryDataClassArr = new StatusManager.GalleryDataClass[jsonData["gallery"].Count];
        for (int i = 0; i < jsonData["gallery"].Count; i++)
        {

            galleryDataClassArr[i] = new StatusManager.GalleryDataClass();
            JsonData _qJsonData = jsonData["gallery"][i];

            galleryDataClassArr[i].GId = (string)_qJsonData[0];
            galleryDataClassArr[i].GalleryTypeNum = System.Convert.ToInt32((string)_qJsonData[1]);

            galleryDataClassArr[i].GDspNum = System.Convert.ToInt32((string)_qJsonData[2]);
            galleryDataClassArr[i].GAssetName = (string)_qJsonData[3];

            galleryDataClassArr[i].GNameJp = (string)_qJsonData[4];
            galleryDataClassArr[i].GNameEn = (string)_qJsonData[5];
            galleryDataClassArr[i].GNameCh = (string)_qJsonData[6];

            galleryDataClassArr[i].GLv = System.Convert.ToInt32((string)_qJsonData[7]);
            galleryDataClassArr[i].GPrice = System.Convert.ToInt32((string)_qJsonData[8]);

            galleryDataClassArr[i].GVersion = (string)_qJsonData[13];

        }
        return (galleryDataClassArr);
    }

    //Main―＞＞（マスターメンテナンス調整）タグの中にある,
    StatusManager.NurieDataClass[] QJsonToQArrFunc(JsonData jsonData)
    {

        StatusManager.NurieDataClass[] q = new StatusManager.NurieDataClass[jsonData["question"].Count];

        for (int i = 0; i < jsonData["question"].Count; i++)
        {
            JsonData _qJsonData = jsonData["question"][i];
            q[i] = new StatusManager.NurieDataClass();
            q[i].QId = (string)_qJsonData[0];
            q[i].QAssetName = (string)_qJsonData[1];

            q[i].QGalleryTypeNum = System.Convert.ToInt32((string)_qJsonData[2]);
            q[i].QGalleryNum = System.Convert.ToInt32((string)_qJsonData[3]);
            q[i].QOrderNum = System.Convert.ToInt32((string)_qJsonData[4]);

            string[] BgColor1 = _qJsonData[5].ToString().Split(',');
            Color _BgColor1 = new Color(System.Convert.ToInt32(BgColor1[0]) / 255f, System.Convert.ToInt32(BgColor1[1]) / 255f, System.Convert.ToInt32(BgColor1[2]) / 255f, System.Convert.ToInt32(BgColor1[3]) / 255f);
            string[] BgColor2 = _qJsonData[6].ToString().Split(',');
            Color _BgColor2 = new Color(System.Convert.ToInt32(BgColor2[0]) / 255f, System.Convert.ToInt32(BgColor2[1]) / 255f, System.Convert.ToInt32(BgColor2[2]) / 255f, System.Convert.ToInt32(BgColor2[3]) / 255f);

            q[i].QBgColor1 = _BgColor1;
            q[i].QBgColor2 = _BgColor2;

            q[i].QNameJp = (string)_qJsonData[7];
            q[i].QNameEn = (string)_qJsonData[8];
            q[i].QNameCh = (string)_qJsonData[9];

            q[i].QLv = System.Convert.ToInt32((string)_qJsonData[10]);

            q[i].QCategoryNum1 = System.Convert.ToInt32((string)_qJsonData[11]);
            q[i].QCategoryNum2 = System.Convert.ToInt32((string)_qJsonData[12]);

            q[i].QRecommendNum = System.Convert.ToInt32((string)_qJsonData[13]);

            q[i].QPrice = System.Convert.ToInt32((string)_qJsonData[14]);
            q[i].QVersion = (string)_qJsonData[15];


        }
        return (q);
    }

	//メインギャラリーシーン呼び出し
	void SetGalleryDataArrFunc ()
	{
        StatusManager.GalleryDataClass[] tmpGalleryDataClassArr = new StatusManager.GalleryDataClass[StatusManager.JsonPlaneGalleryDataClassArr.Length];
        System.Array.Copy(StatusManager.JsonPlaneGalleryDataClassArr, tmpGalleryDataClassArr, StatusManager.JsonPlaneGalleryDataClassArr.Length);

        List<StatusManager.GalleryDataClass> _normalList = new List<StatusManager.GalleryDataClass>();
        List<StatusManager.GalleryDataClass> _specialList = new List<StatusManager.GalleryDataClass>();
        List<StatusManager.GalleryDataClass> _premiumList = new List<StatusManager.GalleryDataClass>();
        List<StatusManager.GalleryDataClass> _collaborationList = new List<StatusManager.GalleryDataClass>();

        //タイプ別に分ける
        for (int j = 0; j < tmpGalleryDataClassArr.Length; j++)
        {
            if (tmpGalleryDataClassArr[j].GalleryTypeNum == (int)StatusManager.GalleryNameEnum.Normal)
            {
                _normalList.Add(tmpGalleryDataClassArr[j]);

            }
            else if (tmpGalleryDataClassArr[j].GalleryTypeNum == (int)StatusManager.GalleryNameEnum.Special)
            {
                _specialList.Add(tmpGalleryDataClassArr[j]);
            }
            else if (tmpGalleryDataClassArr[j].GalleryTypeNum == (int)StatusManager.GalleryNameEnum.Premium)
            {
                _premiumList.Add(tmpGalleryDataClassArr[j]);
            }
            else if (tmpGalleryDataClassArr[j].GalleryTypeNum == (int)StatusManager.GalleryNameEnum.Collaboration)
            {
                _collaborationList.Add(tmpGalleryDataClassArr[j]);
            }
        }

        StatusManager.ReOrderNormalGalleryDataArr = new StatusManager.GalleryDataClass[_normalList.Count];
        StatusManager.ReOrderSpecialGalleryDataArr = new StatusManager.GalleryDataClass[_specialList.Count];
        StatusManager.ReOrderPremiumGalleryDataArr = new StatusManager.GalleryDataClass[_premiumList.Count];
        StatusManager.ReOrderCollaborationGalleryDataArr = new StatusManager.GalleryDataClass[_collaborationList.Count];

        System.Array.Copy(_normalList.ToArray(), StatusManager.ReOrderNormalGalleryDataArr, _normalList.Count);
        System.Array.Copy(_specialList.ToArray(), StatusManager.ReOrderSpecialGalleryDataArr, _specialList.Count);
        System.Array.Copy(_premiumList.ToArray(), StatusManager.ReOrderPremiumGalleryDataArr, _premiumList.Count);
        System.Array.Copy(_collaborationList.ToArray(), StatusManager.ReOrderCollaborationGalleryDataArr, _collaborationList.Count);

        System.Array.Sort(StatusManager.ReOrderNormalGalleryDataArr, delegate (StatusManager.GalleryDataClass x, StatusManager.GalleryDataClass y)
        {
            return x.GDspNum - y.GDspNum;
        });
        System.Array.Sort(StatusManager.ReOrderSpecialGalleryDataArr, delegate (StatusManager.GalleryDataClass x, StatusManager.GalleryDataClass y)
        {
            return x.GDspNum - y.GDspNum;
        });
        System.Array.Sort(StatusManager.ReOrderPremiumGalleryDataArr, delegate (StatusManager.GalleryDataClass x, StatusManager.GalleryDataClass y)
        {
            return x.GDspNum - y.GDspNum;
        });
        System.Array.Sort(StatusManager.ReOrderCollaborationGalleryDataArr, delegate (StatusManager.GalleryDataClass x, StatusManager.GalleryDataClass y)
        {
            return x.GDspNum - y.GDspNum;
        });

        IsInitGalleryDataArr = true;
    }

	//メインギャラリーシーン呼び出し
	public void SetGalleryInNurieDataArrFunc ()
	{

		Debug.Log ("SetGalleryInNurieDataFunc");

		//ナンバー画像全体Jsonデータ
		StatusManager.NurieDataClass[] _nurieAllDataClassArr = StatusManager.NurieAllDataClassArr;

		//全ギャラリー2次元配列を用意する.
		StatusManager.NurieDataClass[][] normalNurieAllDataClassArr = new StatusManager.NurieDataClass[StatusManager.ReOrderNormalGalleryDataArr.Length][]; //外側
		StatusManager.NurieDataClass[][] specialNurieAllDataClassArr = new StatusManager.NurieDataClass[StatusManager.ReOrderSpecialGalleryDataArr.Length][]; //外側
		StatusManager.NurieDataClass[][] premiumNurieAllDataClassArr = new StatusManager.NurieDataClass[StatusManager.ReOrderPremiumGalleryDataArr.Length][]; //外側
		StatusManager.NurieDataClass[][] collaNurieAllDataClassArr = new StatusManager.NurieDataClass[StatusManager.ReOrderCollaborationGalleryDataArr.Length][]; //外側

		//list
		List<StatusManager.NurieDataClass> normalNurieList = new List<StatusManager.NurieDataClass>();
		List<StatusManager.NurieDataClass> specialNurieList = new List<StatusManager.NurieDataClass>();
		List<StatusManager.NurieDataClass> premiumNurieList = new List<StatusManager.NurieDataClass>();
		List<StatusManager.NurieDataClass> collabNurieList = new List<StatusManager.NurieDataClass>();

		for (int m = 0; m < _nurieAllDataClassArr.Length; m++) {
			if (_nurieAllDataClassArr [m].QGalleryTypeNum == (int)StatusManager.GalleryNameEnum.Normal) {
				normalNurieList.Add (_nurieAllDataClassArr [m]);
			}
			if (_nurieAllDataClassArr [m].QGalleryTypeNum == (int)StatusManager.GalleryNameEnum.Special) {
				specialNurieList.Add (_nurieAllDataClassArr [m]);
			}
			if (_nurieAllDataClassArr [m].QGalleryTypeNum == (int)StatusManager.GalleryNameEnum.Premium) {
				premiumNurieList.Add (_nurieAllDataClassArr [m]);
			}
			if (_nurieAllDataClassArr [m].QGalleryTypeNum == (int)StatusManager.GalleryNameEnum.Collaboration) {
				collabNurieList.Add (_nurieAllDataClassArr [m]);
			}
		}

		//グループ別にNurieのデータを格納
		for (int n = 0; n < StatusManager.ReOrderNormalGalleryDataArr.Length; n++) {
			normalNurieAllDataClassArr [n] = new StatusManager.NurieDataClass[0];
			for (int o = 0; o < normalNurieList.Count; o++) {
				if (normalNurieList [o].QGalleryNum == n) {
					System.Array.Resize (ref normalNurieAllDataClassArr [n], normalNurieAllDataClassArr [n].Length + 1);
					normalNurieAllDataClassArr [n] [normalNurieAllDataClassArr [n].Length - 1] = normalNurieList [o];
				}
			}
			System.Array.Sort (normalNurieAllDataClassArr [n], delegate(StatusManager.NurieDataClass x, StatusManager.NurieDataClass y) {
				return x.QOrderNum - y.QOrderNum;
			});
		}

		for (int n = 0; n < StatusManager.ReOrderSpecialGalleryDataArr.Length; n++) {
			specialNurieAllDataClassArr [n] = new StatusManager.NurieDataClass[0];
			for (int o = 0; o < specialNurieList.Count; o++) {
				if (specialNurieList [o].QGalleryNum == n) {
					System.Array.Resize (ref specialNurieAllDataClassArr [n], specialNurieAllDataClassArr [n].Length + 1);
					specialNurieAllDataClassArr [n] [specialNurieAllDataClassArr [n].Length - 1] = specialNurieList [o];
				}
			}
			System.Array.Sort (specialNurieAllDataClassArr [n], delegate(StatusManager.NurieDataClass x, StatusManager.NurieDataClass y) {
				return x.QOrderNum - y.QOrderNum;
			});
		}

		Debug.Log ("StatusManager.ReOrderPremiumGalleryDataArr.Length : "+StatusManager.ReOrderPremiumGalleryDataArr.Length);

		for (int n = 0; n < StatusManager.ReOrderPremiumGalleryDataArr.Length; n++) {
			premiumNurieAllDataClassArr [n] = new StatusManager.NurieDataClass[0];
			for (int o = 0; o < premiumNurieList.Count; o++) {
				if (premiumNurieList [o].QGalleryNum == n) {
					System.Array.Resize (ref premiumNurieAllDataClassArr [n], premiumNurieAllDataClassArr [n].Length + 1);
					premiumNurieAllDataClassArr [n] [premiumNurieAllDataClassArr [n].Length - 1] = premiumNurieList [o];
				}
			}
			System.Array.Sort (premiumNurieAllDataClassArr [n], delegate(StatusManager.NurieDataClass x, StatusManager.NurieDataClass y) {
				return x.QOrderNum - y.QOrderNum;
			});
		}

		for (int n = 0; n < StatusManager.ReOrderCollaborationGalleryDataArr.Length; n++) {
			collaNurieAllDataClassArr [n] = new StatusManager.NurieDataClass[0];
			for (int o = 0; o < collabNurieList.Count; o++) {
				if (collabNurieList [o].QGalleryNum == n) {
					System.Array.Resize (ref collaNurieAllDataClassArr [n], collaNurieAllDataClassArr [n].Length + 1);
					collaNurieAllDataClassArr [n] [collaNurieAllDataClassArr [n].Length - 1] = collabNurieList [o];
				}
			}
			System.Array.Sort (collaNurieAllDataClassArr [n], delegate(StatusManager.NurieDataClass x, StatusManager.NurieDataClass y) {
				return x.QOrderNum - y.QOrderNum;
			});
		}

		StatusManager.NurieByNormalGalleryDataArr = normalNurieAllDataClassArr;
		StatusManager.NurieBySpecialGalleryDataArr = specialNurieAllDataClassArr;
		StatusManager.NurieByPremiumGalleryDataArr = premiumNurieAllDataClassArr;
		StatusManager.NurieByCollaborationGalleryDataArr = collaNurieAllDataClassArr;

        IsInitGalleryInNurieDataArr = true;
    }

    #region maintenanceEriaFunc

    void OnDisable()
    {
        StopAllCoroutines();
    }

    #endregion maintenanceEriaFunc

}
