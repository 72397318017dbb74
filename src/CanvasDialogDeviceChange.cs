/*
 * Device-change dialog. It opens with both transfer buttons and the input caution hidden and
 * "Loading..." shown, then asks the device-change manager whether a transfer is allowed. After the
 * answer arrives, the input button and its caution are always shown. The output button and the
 * instructions appear only when a transfer is allowed; otherwise the dialog shows the days left to
 * wait. The input button replaces this dialog with the input caution dialog.
 */
using Common;
using Common.Manager;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CanvasDialogDeviceChange : DornelorDialog {
    [SerializeField]
    private Button _btnClose;   // 閉じるボタン
    [SerializeField]
    private Button _btnOutput;  // 機種変更出力ボタン
    [SerializeField]
    private Button _btnInput;   // 機種変更入力ボタン

    [SerializeField]
    private Text _textMsg1;     // テキストメッセージ1
    [SerializeField]
    private Text _textMsg2;     // テキストメッセージ2
    [SerializeField]
    private Text _textCautionInput; // テキスト注意入力


    private void Start() {
        // 閉じるボタン
        _btnClose.onClick.AddListener(() => {
            SoundManager.Instance.PlayClickSeFunc();
            Destroy(gameObject);
        });

        // 機種変更出力ボタン
        _btnOutput.gameObject.SetActive(false);
        // 機種変更入力ボタン
        _btnInput.gameObject.SetActive(false);
        // Clears any listener set on the button in the prefab, so only the handler below runs.
        _btnInput.onClick.RemoveAllListeners();
        _btnInput.onClick.AddListener(() => {
            GameObject dialogCautionDeviceChangeInputPrefab = Instantiate(Resources.Load<GameObject>("Prefabs/Dialog/CanvasDialogCautionDeviceChangeInput"));
            dialogCautionDeviceChangeInputPrefab.name = "CanvasDialogCationDeviceChangeInput";
            dialogCautionDeviceChangeInputPrefab.SetActive(true);
            Destroy(gameObject);
        });

        _textCautionInput.gameObject.SetActive(false);

        // メッセージ
        _textMsg2.text = "Loading...";
        // 処理開始
        StartCoroutine(InitFunc());
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator InitFunc() {

        // 端末変更チェック
        bool canDeviceChange = false;
        TimeSpan span = TimeSpan.Zero;
        DornelorNCMBDeviceChangeManager dornelorNCMBDeviceChangeManager = FindObjectOfType<DornelorNCMBDeviceChangeManager>();
        // Yielding on the nested coroutine holds until the manager's check finishes; its callback
        // hands back the allowed flag and the elapsed span.
        yield return StartCoroutine(dornelorNCMBDeviceChangeManager.CanDeviceChangeFunc((r, s) => {
            canDeviceChange = r;
            span = s;
        }));

        _btnInput.gameObject.SetActive(true);
        _textCautionInput.gameObject.SetActive(true);

        // デバック用
        Debug.Log("canDeviceChange : " + canDeviceChange);

        // 端末変更可能か
        if (canDeviceChange) {
            _btnOutput.gameObject.SetActive(true);
            _textMsg2.text = "機種変更方法：\n1,機種変更したい端末で機種変更コードを発行してください。\n\n2,「1」で発行したコードを入力してください。";
        } else {
            // Counts down a 7-day wait: a span of 3 days 20 hours has Days = 3, so the text shows
            // 4 days.
            _textMsg2.text = (7 - span.Days) + " 日後に可能です。";
        }
    }

    private void OnDisable()
    {
        // Ends a check that is still waiting when the dialog is disabled, so it never writes to
        // this dialog's UI afterward.
        StopAllCoroutines();
    }

}
