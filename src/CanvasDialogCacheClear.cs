/*
 * Shows a confirmation dialog for clearing caches. Yes plays a click, starts the BestHTTP cache
 * clear, and unloads every asset bundle and unused asset. It then deletes the app's cache
 * directory, clears Unity's cache, opens the follow-up dialog and destroys itself. No only closes
 * the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasDialogCacheClear : DornelorDialog
{
    [SerializeField]
    private Button _btnYes;
    [SerializeField]
    private Button _btnNo;

    private void Start()
    {
        _btnYes.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickSeFunc();

            // キャッシュのクリア
            BestHTTP.Caching.HTTPCacheService.BeginClear();

            // 使われていないメモリを破棄
            AssetBundle.UnloadAllAssetBundles(true);
            // UnloadAllAssetBundles(true) also unloads the objects loaded from those bundles,
            // which is why unused assets are released right after it.
            Resources.UnloadUnusedAssets();

            DataManager.Instance.DeleteCacheDirFunc();

            // Unity側のキャッシュをクリア
            Caching.ClearCache();

            GameObject go = Instantiate((GameObject)Resources.Load("Prefabs/Dialog/CanvasDialogCacheClearAfter"));
            go.name = "CanvasDialogCacheClearAfter";
            go.SetActive(true);

            // The follow-up dialog is created first. This object is then removed at once rather
            // than at the end of the frame.
            DestroyImmediate(gameObject);
        });
        _btnNo.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickSeFunc();
            Destroy(gameObject);
        });
    }
}
