/*
 * Gacha start dialog that lets the player pay with a ticket or with ink. InitFunc runs once from
 * Start and picks the mode: ticket mode if any ticket remains, otherwise ink mode with the price
 * and a purchase button. It then wires the play button to the matching path. Both play paths
 * deduct the cost, refresh every on-screen counter and ask GachaManager to start the animation.
 * They destroy the dialog unless debug auto-play is on. Update cycles the character sprites. In
 * debug builds an extra button starts a loop that keeps drawing until the current page has no
 * locked panel or payment fails.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class CanvasDialogPlayGacha : DornelorDialog
{
    [SerializeField] private Button _btnClose;

    [SerializeField] private Image _imageChara;
    /// <summary>
    /// Frames cycled by Update; the array needs at least one sprite.
    /// </summary>
    [SerializeField] private Sprite[] _spCharaArr;

    [SerializeField] private Sprite[] _spExplainArr;

    /// <summary>
    /// Index 0 is the ink-mode sprite and index 1 the ticket-mode sprite, the same as in
    /// _spExplainArr.
    /// </summary>
    [SerializeField] private Sprite[] _spBtnPlayGachaArr;

    [SerializeField] private Image _imageExplainText;

    [SerializeField] private Button _btnPlayGacha;

    [SerializeField] private Button _btnPurchaseInk;
    [SerializeField] private Button _debug_BtnPlayGacha;
    [SerializeField] private Text _textGachaPlayInkNum;

    [SerializeField] private GameObject inkManagerGo;
    [SerializeField] private GameObject ticketManagerGo;

    /// <summary>
    /// Seconds between character frames.
    /// </summary>
    [SerializeField] private float updateTime = 0.15f;
    private int _spArrNum;
    private float _deltaTime;

    /// <summary>
    /// In debug builds this is filled with every direct child of the dialog, so auto-play can hide
    /// them while the object keeps running.
    /// </summary>
    [SerializeField] private List<GameObject> _debugGachaPlayGoList;

    private void Start()
    {
        _spArrNum = 0;
        _btnClose.onClick.AddListener(() => {
            Destroy(this.gameObject);
        });
        InitFunc();
    }

    private void InitFunc()
    {
        int gachaPlayInkNum = GachaManager.GachaPlayInkNum;

        // Cleared first so the play button only ever calls the path chosen below.
        _btnPlayGacha.onClick.RemoveAllListeners();

        // All mode-specific elements are hidden here, and then only the chosen mode's elements are
        // shown again.
        _textGachaPlayInkNum.gameObject.SetActive(false);
        _btnPurchaseInk.gameObject.SetActive(false);
        inkManagerGo.SetActive(false);
        ticketManagerGo.SetActive(false);

        if (DataManager.Instance.GetTotalTicketNumFunc() > 0)
        {
            ticketManagerGo.SetActive(true);
            _btnPlayGacha.GetComponent<Image>().sprite = _spBtnPlayGachaArr[1];
            _btnPlayGacha.onClick.AddListener(() => {
                PlayGachaByGachaTicketFunc();
            });
            _imageExplainText.sprite = _spExplainArr[1];
        }
        else
        {
            inkManagerGo.SetActive(true);
            _textGachaPlayInkNum.gameObject.SetActive(true);
            _textGachaPlayInkNum.text = gachaPlayInkNum + "個";

            _btnPurchaseInk.gameObject.SetActive(true);
            Vector3 purchaseInkPos = _btnPurchaseInk.transform.localPosition;
            // Mirrors the play button across x from the purchase button: purchase at (200, -300)
            // puts play at (-200, -300). Ticket mode leaves the play button where it is.
            _btnPlayGacha.transform.localPosition = new Vector3(-purchaseInkPos.x, purchaseInkPos.y, purchaseInkPos.z);

            _btnPurchaseInk.onClick.RemoveAllListeners();
            _btnPurchaseInk.onClick.AddListener(() => {
                FindObjectOfType<Common.Manager.PurchaseManager>().OpenItemstore();
            });

            
            _btnPlayGacha.GetComponent<Image>().sprite = _spBtnPlayGachaArr[0];
            _btnPlayGacha.onClick.AddListener(() => {
                PlayGachaByInkFunc();
            });
            _imageExplainText.sprite = _spExplainArr[0];


        }

        // The two mode sprites can differ in size, so the images are resized to their sprites.
        _btnPlayGacha.GetComponent<Image>().SetNativeSize();
        _imageExplainText.SetNativeSize();

        _debug_BtnPlayGacha.gameObject.SetActive(false);

        if(StatusManager.IsDebug)
        {
            _debug_BtnPlayGacha.gameObject.SetActive(true);

            _debugGachaPlayGoList = new List<GameObject>();
            // Collected after the debug button is shown, so the debug button is among the objects
            // hidden during auto-play.
            for(int i = 0; i < this.transform.childCount; i ++)
            {
                _debugGachaPlayGoList.Add(this.transform.GetChild(i).gameObject);
            }

            DEBUG_SetBtnPlayGachaFunc();
        }
    }

    private void Update()
    {
        _deltaTime += Time.deltaTime;

        // The counter resets to zero instead of subtracting, so leftover time is dropped. At 60
        // fps a 0.15 s interval changes the frame about every tenth frame.
        if(_deltaTime > updateTime)
        {
            _deltaTime = 0.0f;
            // Shows the current frame and then advances, wrapping to 0 after the last sprite.
            _imageChara.sprite = _spCharaArr[_spArrNum];
            _spArrNum ++;

            if(_spArrNum >= _spCharaArr.Length)
            {
                _spArrNum = 0;
            }
        }
    }

    private void PlayGachaByGachaTicketFunc()
    {
        Debug.Log("チケットを使用し　ガチャプレイ");

        // No count check here; this path is only wired when the ticket total was above zero in
        // InitFunc. The new total is then saved through DornelorNCMBManager.
        DataManager.Instance.ConsumeTicketNumFunc(1);
        DornelorNCMBManager.Instance.SaveTotalTicketNumFunc();

        // Every TicketManager in the scene redraws its count after the deduction.
        TicketManager[] gachaTicketManager = FindObjectsOfType<TicketManager>();
        if (gachaTicketManager.Length != 0)
        {
            for(int i = 0; i < gachaTicketManager.Length; i ++)
            {
                gachaTicketManager[i].UpdateTicketNumFunc();
            }
        }

        GachaManager.Instance.ShowGachaAnimeFunc();

        // In auto-play the dialog is kept so its coroutine can keep looping.
        if(!GachaManager.Instance.IsDebugGachaAutoPlay)
        {
            Destroy(this.gameObject);
        }
    }

    private void PlayGachaByInkFunc()
    {
        int gachaPlayInkNum = GachaManager.GachaPlayInkNum;

        Debug.Log("inkを使用し　ガチャプレイ");
        Debug.Log("gachaPlayInkNum : " + gachaPlayInkNum);

        // With a price of 5 and 3 ink, the shortage dialog opens and nothing is deducted or
        // played.
        if (DataManager.Instance.GetTotalInkNumFunc() < gachaPlayInkNum)
        {
            GameObject dialogShortageInk = Instantiate(Resources.Load<GameObject>("Prefabs/Dialog/CanvasDialogShortageInkNum"));
            dialogShortageInk.name = "CanvasDialogShortageInkNum";
            dialogShortageInk.SetActive(true);
            return;
        }
        DataManager.Instance.ConsumeInkNumFunc(gachaPlayInkNum);

        InkManager[] inkManagerArr = FindObjectsOfType<InkManager>();
        if (inkManagerArr.Length != 0)
        {
            for(int i = 0; i < inkManagerArr.Length; i ++)
            {
                inkManagerArr[i].UpdateInkNumFunc();
            }
        }

        GachaManager.Instance.ShowGachaAnimeFunc();

        if(!GachaManager.Instance.IsDebugGachaAutoPlay)
        {
            Destroy(this.gameObject);
        }
    }

    private void DEBUG_SetBtnPlayGachaFunc()
    {
        _debug_BtnPlayGacha.onClick.RemoveAllListeners();
        _debug_BtnPlayGacha.onClick.AddListener(() => {
            DEBUG_PlayGachaFunc();
        });
    }

    private void DEBUG_PlayGachaFunc()
    {
        int gachaPlayInkNum = GachaManager.GachaPlayInkNum;
        // Set before paying so that the animation and the result dialog spawned by this draw
        // advance themselves.
        GachaManager.Instance.IsDebugGachaAutoPlay = true;

        // Tickets come first, the same as in InitFunc.
        if (DataManager.Instance.GetTotalTicketNumFunc() > 0)
        {
            PlayGachaByGachaTicketFunc();
        }
        else
        {
            // Checked here too, so that on a shortfall the flag is cleared and the loop is never
            // started.
            if (DataManager.Instance.GetTotalInkNumFunc() < gachaPlayInkNum)
            {
                GameObject dialogShortageInk = Instantiate(Resources.Load<GameObject>("Prefabs/Dialog/CanvasDialogShortageInkNum"));
                dialogShortageInk.name = "CanvasDialogShortageInkNum";
                dialogShortageInk.SetActive(true);
                GachaManager.Instance.IsDebugGachaAutoPlay = false;
                return;
            }

            PlayGachaByInkFunc();
            
        }

        // Hides the dialog's contents while the object stays active to run the coroutine.
        for(int i = 0; i < _debugGachaPlayGoList.Count; i ++)
        {
            _debugGachaPlayGoList[i].SetActive(false);
        }

        StartCoroutine(LoopGachaPlayFunc());
    }

    IEnumerator LoopGachaPlayFunc()
    {
        yield return new WaitForSeconds(0.5f);
        // The loop continues only while auto-play is still on and the current page still has a 0
        // (locked) entry. Otherwise it clears the flag and removes the dialog.
        int[] unlockNumArr = DataManager.Instance.GetGachaUnlockPanelNumArrByNurieFunc(GachaManager.NurieNum);
        if (!(GachaManager.Instance.IsDebugGachaAutoPlay && unlockNumArr.Contains(0)))
        {
            GachaManager.Instance.IsDebugGachaAutoPlay = false;
            StopAllCoroutines();
            Destroy(this.gameObject);
            yield break;
        }
        // Waits frame by frame for the animation canvas, then the result dialog, to be gone; both
        // are found by object name.
        while(GameObject.Find("CanvasGachaPlayAnime"))
        {
            yield return null;
        }
        while(GameObject.Find("CanvasDialogGachaGetPanel"))
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < _debugGachaPlayGoList.Count; i++)
        {
            _debugGachaPlayGoList[i].SetActive(false);
        }

        // Each round starts a fresh coroutine through DEBUG_PlayGachaFunc, which pays and draws
        // again.
        DEBUG_PlayGachaFunc();
    }
}
