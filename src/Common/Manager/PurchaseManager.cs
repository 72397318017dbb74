/*
 * Wraps the AppC item store for the ink currency. It opens the store and the recovery views,
 * handles their callbacks, and refreshes every InkManager when the item count changes. One
 * persistent instance waits for DataManager on start. Until AppC reports setup, it restarts the
 * AppC object every ten seconds; FinishedSetupAppC ends that retry. Opening the store records the
 * ink total, so that on close the gain can be matched to a purchase tier. The two recovery
 * callbacks share one flag, so only the first of them shows a message.
 */
using UnityEngine.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;
using Common.Dialog;
using UnityEngine;

namespace Common.Manager
{
    public class PurchaseManager : MonoBehaviour
    {
        public static PurchaseManager Instance;

        [SerializeField] private GameObject _tapBlockGo;
        
        [SerializeField] public bool IsPurchaseInited;
        [SerializeField] private GameObject _appCgo;
        private string _selectPurchaseId;

        private DataManager _dataManager;
        /// <summary>
        /// Ink total taken when the store opened; -1 means there is no snapshot, and the purchase
        /// calculation on close is skipped.
        /// </summary>
        private int _beforeOpenItemStoreHasCoin = -1;
        /// <summary>
        /// Seconds since the last AppC restart attempt; it counts only while IsPurchaseInited is
        /// false.
        /// </summary>
        private float _deltaTime;
        
        /// <summary>
        /// Keeps one instance across scenes; the duplicate is destroyed at the end of the frame
        /// rather than at once.
        /// </summary>
        private void Awake()
        {
            if (FindObjectsOfType(typeof(PurchaseManager)).Length > 1)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {
            StopAllCoroutines();
            StartCoroutine(InitStartFunc());
        }


        private void OnDisable()
        {
            StopAllCoroutines();
        }


        void Update()
        {
            if (!IsPurchaseInited)
            {
                _deltaTime += Time.deltaTime;
                // Each time more than ten seconds pass without setup, the timer resets and the
                // AppC object is cycled. StopAllCoroutines first cancels any cycle still running.
                if (_deltaTime > 10f)
                {
                    _deltaTime = 0;
                    StopAllCoroutines();
                    StartCoroutine(AppCInitFunc());
                }
            }
            
            
        }


        private IEnumerator AppCInitFunc()
        {
            if (IsPurchaseInited)
            {
                StopAllCoroutines();
                yield break;
            }
            
            // Switching the AppC object off for two seconds and back on is the retry itself; once
            // setup has finished, the coroutine stops instead.
            _appCgo.SetActive(false);
            yield return new WaitForSeconds(2f);
            _appCgo.SetActive(true);
        }

        public void TapBlockEnableFunc()
        {
            _tapBlockGo.SetActive(false);
        }
        
        public void TapBlockDisableFunc()
        {
            _tapBlockGo.SetActive(false);
        }
        /// <summary>
        /// AppCの初期化が完了した時に呼ばれるコールバック
        /// </summary>
        public void FinishedSetupAppC(bool b)
        {
            // A false argument leaves the flag off, so the ten-second retry in Update goes on. A
            // true argument stops it, refreshes the count, and starts sending the inquiry key on
            // the user-data manager's own coroutine runner.
            IsPurchaseInited = b;
            Debug.Log("FinishedSetupAppC IsPurchaseInited : " + IsPurchaseInited);
            if (IsPurchaseInited)
            {
                ReloadItemCount();
            
                //問い合わせキーを送る
                var ocSaveUser = FindObjectOfType<DrarozaNCMBSaveUserDataManager>();
                ocSaveUser.StartCoroutine(ocSaveUser.SaveInquiryKeyForServerFunc(0));
            }
        }
        #region InquiryKey
        
        /// <summary>
        /// 問い合わせキーを取得する
        /// </summary>
        public string GetInquiryKey()
        {
            return AppC.GetInquiryKey();
        }
        #endregion
        #region Consumable
        /// <summary>
        /// アプリのコイン数を最新の値にリロードする
        /// </summary>
        public int ReloadItemCount()
        {
            // The AppC count is only returned; the ink shown on screen comes from each
            // InkManager's UpdateInkNumFunc, which runs for every instance found.
            var num = AppC.ItemStore.GetItemCount(StatusManager.ConsumableId);

            var inkManager = FindObjectsOfType<InkManager>();
            // FindObjectsOfType returns an empty array, not null, when none exist, so the loop
            // then does nothing.
            if (inkManager != null)
            {
                for (int i = 0; i < inkManager.Length; i++)
                {
                    inkManager[i].UpdateInkNumFunc();
                }
            }
            
            return num;
        }

        /// <summary>
        /// AppCが終了した際に呼ばれるコールバック
        /// </summary>
        public void ClosedItemstoreView()
        {
            Debug.Log("ClosedItemstoreView");
            if (_beforeOpenItemStoreHasCoin != -1)
            {
                // The gain is the ink total now minus the snapshot. E.g. 150 before and 200 after
                // gives 50, which maps to 600 yen and tier 2. A gain that matches no tier, such as
                // two packs bought in one visit, gives 0 for both.
                int num = DataManager.Instance.GetTotalInkNumFunc() - _beforeOpenItemStoreHasCoin;
                if (num > 0)
                {
                    int jpy = ConvertCoinToPurchaseJPYFunc(num);
                    int purchaseId = ConvertCoinToPurchaseIDFunc(num);;
                    
                    Dictionary<String, String> param =
                        new Dictionary<String, String>();
                    param.Add("currency", "JPY");
                    param.Add("revenue", jpy.ToString());
                    param.Add("quantity", num.ToString());

                    Debug.Log("jpy : " + jpy);
                    
                }
            }
            
            ReloadItemCount();
        }

        /// <summary>
        /// Maps an exact pack size to its yen price; 10 gives 120 and 1250 gives 11800, and any
        /// other amount gives 0.
        /// </summary>
        private int ConvertCoinToPurchaseJPYFunc(int purchaseCoin)
        {
            if (purchaseCoin == 10)
            {
                return 120;
            }
            else if (purchaseCoin == 50)
            {
                return 600;
            }
            else if (purchaseCoin == 120)
            {
                return 1200;
            }
            else if (purchaseCoin == 220)
            {
                return 2400;
            }
            else if (purchaseCoin == 500)
            {
                return 4800;
            }
            else if (purchaseCoin == 1250)
            {
                return 11800;
            }
            
            return 0;

        }
        /// <summary>
        /// Maps the same pack sizes to tier numbers 1 to 6 in ascending order; other amounts give
        /// 0.
        /// </summary>
        private int ConvertCoinToPurchaseIDFunc(int purchaseCoin)
        {
            if (purchaseCoin == 10)
            {
                return 1;
            }
            else if (purchaseCoin == 50)
            {
                return 2;
            }
            else if (purchaseCoin == 120)
            {
                return 3;
            }
            else if (purchaseCoin == 220)
            {
                return 4;
            }
            else if (purchaseCoin == 500)
            {
                return 5;
            }
            else if (purchaseCoin == 1250)
            {
                return 6;
            }
            
            return 0;

        }
        /// <summary>
        /// アプリのコイン数を加算し、最新の値にリロードする
        /// </summary>
        public void AddItemCountFunc(int count)
        {
            // Reloading after the change passes the new count on to every InkManager.
            AppC.ItemStore.AddItemCount(StatusManager.ConsumableId, count);
            ReloadItemCount();
        }
        
        /// <summary>
        /// アプリのコイン数を設定し、最新の値にリロードする
        /// </summary>
        public void SetItemCountButton(int setItemCount)
        {
            AppC.ItemStore.SetItemCount(StatusManager.ConsumableId, setItemCount);
            ReloadItemCount();
        }
        /// <summary>
        /// アイテムストアを開く
        /// </summary>
        public void OpenItemstore()
        {
            Debug.Log("OpenItemstore-------------");
            _beforeOpenItemStoreHasCoin = -1;
            // The snapshot comes from DataManager's total and is taken just before the store
            // opens, so ClosedItemstoreView can work out what was bought.
            _beforeOpenItemStoreHasCoin = DataManager.Instance.GetTotalInkNumFunc();
            AppC.ItemStore.OpenItemStoreView();
        }

        #endregion
        
        private IEnumerator InitStartFunc()
        {
            _tapBlockGo.SetActive(false);
            
            // Polls once per frame until DataManager has set its instance.
            while (DataManager.Instance == null)
            {
                yield return null;
            }
            
                
        }

        public void ShowDialogPurchaseSuccessFunc(int purchaseCoinNum)
        {
            GameObject goPrefab = Resources.Load<GameObject>("Common/CanvasDialogPurchaseComplete");
            var go = Instantiate(goPrefab);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            
            CanvasDialogPurchaseComplete CommonDialog = go.GetComponent<CanvasDialogPurchaseComplete>();
            go.SetActive(true);
            CommonDialog.PurchaseComplete(purchaseCoinNum);
        }


        /// <summary>
        /// Shared by RecoverReset and RecoverRestored and never cleared, so only the first recovery
        /// message in this instance's lifetime is shown.
        /// </summary>
        private bool _isShowedRecoverDialog;
        
        public void RecoverReset()
        {
            if (_isShowedRecoverDialog)
            {
                return;
            }

            _isShowedRecoverDialog = true;
            
            
            Debug.Log("この端末のデータは他端末に移行済みです。");
            // The message says this device's data has already been moved to another device.
            string messageStr = "この端末のデータは他端末に移行済みです。";
            
            StatusManager.Instance.ShowCommonDialogFunc(messageStr, false);
        }
        
        public void RecoverRestored()
        {
            if (_isShowedRecoverDialog)
            {
                return;
            }
            _isShowedRecoverDialog = true;
            
            Debug.Log("他端末のデータをこの端末に引き継ぎました。");
            // The message says another device's data has been carried over to this one; the
            // device-change manager then continues on its own coroutine runner.
            string messageStr = "他端末のデータをこの端末に引き継ぎました。";
            StatusManager.Instance.ShowCommonDialogFunc(messageStr, false);
            
            var ncmbDeviceChangeManager = FindObjectOfType<DornelorNCMBDeviceChangeManager>();
            ncmbDeviceChangeManager.StartCoroutine(ncmbDeviceChangeManager.DeviceChangeAfterAppCItemStoreEndFunc());

        }
        // リストア、バックアップの処理を開始する
        public void ShowDialogChangeDeviceItemStoreOutputFunc()
        {
            AppC.OpenRecoverGenerateView();
        }

        public void ShowDialogChangeDeviceItemStoreInputFunc()
        {
            AppC.OpenRecoverRestoreView();
        }
    }
}
