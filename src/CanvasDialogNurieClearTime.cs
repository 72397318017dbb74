/*
 * Clear-time result dialog that is reused by being hidden rather than destroyed.
 * SetDialogClearTimeFunc activates it, fills in both times, pops the panel in after a delay, and
 * shows either the new-record label or the challenge label. Closing it hides the dialog and may
 * ask the stage manager to show the color-edit announcement.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CanvasDialogNurieClearTime : DornelorDialog {
    [SerializeField]
    private Button _btnClose;     // 閉じるボタン
    [SerializeField]
    private Text _textClearTime;  // クリアタイム

    [SerializeField]
    private Text _textBestTime;   // ベストタイム

    [SerializeField]
    private GameObject _dialogGo; // ダイアログ

    [SerializeField]
    private Image _imageLetsChallengeText;  // チャレンジしよう文字
    [SerializeField]
    private Image _imageNewRecordText;      // 新記録文字



    private void Start() {
        Canvas canvas = this.GetComponent<Canvas>();
        // Binds the canvas to the object named "Main Camera"; Find returns null if no such object
        // exists, and this line then throws.
        canvas.worldCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        /* ボタン */
        // 閉じるボタン
        _btnClose.onClick.AddListener(() => {
            SoundManager.Instance.PlayClickSeFunc();
            this.gameObject.SetActive(false);

            // ダイアログ呼び出し
            int dspCnt = DataManager.Instance.GetDspColorEditModeAnnounceCntFunc();
            Debug.Log("StatusManager.IsShowDialogColorEditAnnounce : " + StatusManager.IsShowDialogColorEditAnnounce);
            Debug.Log("dspCnt : " + dspCnt);
            // The announcement is shown only while the status flag is set and fewer than 3
            // showings are stored. For example, a stored count of 2 becomes 3, so later closes
            // skip it. The flag is cleared so the announcement waits until something sets it
            // again.
            if (StatusManager.IsShowDialogColorEditAnnounce && dspCnt < 3) {
                dspCnt++;
                DataManager.Instance.SetDspColorEditModeAnnounceCntFunc(dspCnt);
                StatusManager.IsShowDialogColorEditAnnounce = false;
                GameObject.Find("SelectStageManager").GetComponent<SelectStageManager>().ShowDialogUnLockColorEditAnnounceFunc();
            }
            GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayClickSeFunc();
        });
    }

    /// <summary>
    /// クリアデータ呼び出し
    /// </summary>
    /// <param name="clearTime">クリアタイム</param>
    /// <param name="bestTime">ベストタイム</param>
    public void SetDialogClearTimeFunc(float clearTime, float bestTime) {

        Debug.Log("SetDialogClearTimeFunc");
        Debug.Log("SetDialogClearTimeFunc clearTime : " + clearTime);
        Debug.Log("SetDialogClearTimeFunc bestTime : " + bestTime);

        this.gameObject.SetActive(true);
        // クリアタイム
        _textClearTime.text = TimeSpan.FromSeconds((int)clearTime).ToString();

        // ベストタイム
        Debug.Log("bestTime : " + bestTime);
        Debug.Log("(bestTime < 0f) : " + (bestTime < 0f));
        // デフォルト値の場合
        if(bestTime <= 0f)
            _textBestTime.text = "--:--:--";
        else{
            _textBestTime.text = TimeSpan.FromSeconds((int)bestTime).ToString();
        }

        // ダイアログ作成
        _dialogGo.transform.localScale = Vector3.zero;
        // Scales the panel from zero to full size over 0.75 s with an overshooting ease, starting
        // after a 1 s delay.
        _dialogGo.transform.DOScale(1f, 0.75f).SetEase(Ease.OutBack).SetDelay(1f);

        // チャレンジしよう文字
        _imageLetsChallengeText.gameObject.SetActive(false);
        // 新記録文字
        _imageNewRecordText.gameObject.SetActive(false);
        // 新記録 (the first clear, with no best yet, is one too)
        if (bestTime <= 0f || clearTime < bestTime) {
            _imageNewRecordText.gameObject.SetActive(true);
        } else {
            _imageLetsChallengeText.gameObject.SetActive(true);
        }
    }

}
