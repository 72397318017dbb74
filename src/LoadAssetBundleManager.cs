using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// ぬりえ画面で使う、選択中のぬりえのアセットバンドルを読み込むクラス。
/// URL : StatusManager.ServerBaseNurieURL + StatusManager.ServerDir + "/Android/game/nurie{N}"
/// (N = StatusManager.SelectNurieAssetNum1St)。中身は GameObject "nurie{N}Go"。
/// 取得とキャッシュは AssetBundleDownloadManager.DownloadAssetBundle に任せる（DataManager のキャッシュを先に見る）。
/// </summary>
public class LoadAssetBundleManager : MonoBehaviour {
	/// <summary>
	/// 読み込んだアセットバンドル。読み込み前は null。
	/// </summary>
	public AssetBundle LoadedAssetBundleData;

	public IEnumerator InitFunc(){
		LoadedAssetBundleData = null;
		Uri uri = new Uri (StatusManager.ServerBaseNurieURL + StatusManager.ServerDir + "/Android/game/nurie" + StatusManager.SelectNurieAssetNum1St);
		Debug.Log ("LoadAssetBundleManager uri : " + uri);
		yield return StartCoroutine (AssetBundleDownloadManager.Instance.DownloadAssetBundle (uri, (AssetBundle assetBundle) => {
			LoadedAssetBundleData = assetBundle;
		}));
	}

	/// <summary>
	/// 同じアセットバンドルを次回また読み込めるように、シーン破棄時に解放する（生成済みのオブジェクトは残す）。
	/// </summary>
	void OnDestroy(){
		if (LoadedAssetBundleData) {
			LoadedAssetBundleData.Unload (false);
		}
	}
}
