/*
 * Compares the app's version with a version string received through UpdateVersionDataFunc. When
 * the app is older, it shows a single update dialog that forces the update only on a major or
 * minor difference. StatusManager calls InitFunc and then polls IsInit.
 */
using System;
using System.Collections;
using UnityEngine;

public class VersionCheckManager : MonoBehaviour
{
  //Json項目とクラスの変数名は合わせる
  [Serializable]
  public class VersionJson
  {
    public string version;
  }

  public static VersionCheckManager Instance;

  private string _serverURL = "http://203.0.113.10/game/unity/nurieApp/";

  /// <summary>
  /// Holds the server version text set by UpdateVersionDataFunc and is expected to be in
  /// "major.minor.patch" form.
  /// </summary>
  public static string VersionNumStr;

  public bool IsInit = false;


  private void Awake()
  {
    if (FindObjectsOfType(typeof(VersionCheckManager)).Length > 1)
    {
      DestroyImmediate(gameObject);
      return;
    }

    Instance = this;

    DontDestroyOnLoad(gameObject);
  }

  /// <summary>
  /// Resets IsInit and restarts the check, so a repeat call does not leave two checks running.
  /// </summary>
  public void InitFunc()
  {
    IsInit = false;
    StopAllCoroutines();
    StartCoroutine(CheckVersionFunc());
  }


  private IEnumerator CheckVersionFunc()
  {
     Debug.Log("VersionCheckManager CheckVersionFunc");

    yield return new WaitForEndOfFrame();

    if (!StatusManager.Instance)
    {
      yield break;
    }

    // プレイヤーにダイアログを何度も表示してしまわない用に、ダイアログを表示されていたら処理を通さない
    if (GameObject.Find("CanvasDialogCheckVersion"))
    {
      // Stops if a version dialog is already open, so it is not shown twice.
      yield break;
    }

    // サーバーのデータ取得が完了する前に、データを比較すると、変数がヌル扱いの為　エラーが出るので
    // ヌルの時は、処理を中断
    if(string.IsNullOrEmpty(VersionNumStr))
    {
      // Stops when no server version has arrived yet.
      Debug.Log("FB ヴァージョン情報取得できず CheckVersionFunc break");
      yield break;
    }

    string localVersionStr = Application.version;

    Debug.LogWarning("CheckVersionFunc verStr : " + localVersionStr);
    // Expects at least three numeric parts; fewer parts or non-numeric text throws.
    string[] localVerStrArr = localVersionStr.Split('.');
    int localVersion1 = Convert.ToInt32(localVerStrArr[0]);
    int localVersion2 = Convert.ToInt32(localVerStrArr[1]);
    int localVersion3 = Convert.ToInt32(localVerStrArr[2]);

    Debug.Log("VersionNumStr : " + VersionNumStr);

    string[] semanticsVerStrArr = VersionNumStr.Split('.');
    int semanticsVersion1 = Convert.ToInt32(semanticsVerStrArr[0]);
    int semanticsVersion2 = Convert.ToInt32(semanticsVerStrArr[1]);
    int semanticsVersion3 = Convert.ToInt32(semanticsVerStrArr[2]);

    // Compares part by part from major to patch. For example, 1.2.3 is older than 1.3.0 and 1.2.5,
    // but not older than 1.2.3 or 1.1.9.
    bool isLocalOlder = localVersion1 != semanticsVersion1 ? localVersion1 < semanticsVersion1
      : localVersion2 != semanticsVersion2 ? localVersion2 < semanticsVersion2
      : localVersion3 < semanticsVersion3;

    if (isLocalOlder)
    {
      // ローカルとサーバーの差がマイナーバージョンだけのものがある
      bool isForceUpdate = false;
      // Reached only when the app is older. For example, 1.2.3 against 1.3.0 forces the update,
      // while 1.2.3 against 1.2.5 only suggests it.
      if (localVersion1 < semanticsVersion1 || localVersion2 < semanticsVersion2)
      {
        isForceUpdate = true;
      }
      else
      {
        isForceUpdate = false;
      }

      GameObject dialogGo = Instantiate(Resources.Load<GameObject>("Prefabs/Dialog/CanvasDialogCheckVersion"));
      dialogGo.SetActive(true);
      dialogGo.name = "CanvasDialogCheckVersion";

      string msgStr = "新しいバージョンがリリースされました。\nバージョンアップしてください。";
      dialogGo.GetComponent<CanvasDialogCheckVersion>().InitFunc(isForceUpdate, msgStr);

    }

    Debug.Log("ヴァージョンアップ無しでOK");

    // Set even after the dialog is shown, so StatusManager's init continues behind it.
    IsInit = true;
  }

  /// <summary>
  /// Only stores the string. The comparison happens on the next InitFunc call.
  /// </summary>
  public void UpdateVersionDataFunc(string versionNumStr)
  {
    VersionNumStr = versionNumStr;

  }

}
