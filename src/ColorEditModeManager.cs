/*
 * Runs the color edit screen for a row of palette buttons backed by
 * NurieColorManager.NurieColorArr. InitFunc waits for the colors, snapshots them for cancel, wires
 * each button to select its slot, paints the swatches and selects slot 0. While edit mode is on,
 * Update copies the selected swatch color into that slot and reapplies block colors on every frame
 * the pointer is held after a press. DecideColorFunc saves and returns to play mode, and
 * CancelColorEditFunc restores the snapshot.
 */
using System.Collections;
using System.Collections.Generic;
using AdvancedColorPicker;
using UnityEngine;
using UnityEngine.UI;

public class ColorEditModeManager : MonoBehaviour
{
    #region properties
    [SerializeField] GameObject _selectIconGo;

    [SerializeField] Button [] _btnColorArr;

    [SerializeField] NurieManager _nurieManager;
    [SerializeField] NurieColorManager _nurieColorManager;

    [SerializeField] BlockPartsManager _blockPartsManager;

    [SerializeField] ColorPicker _targetColorPickerComp;

    /// <summary>
    /// Replaced by SetCancelColorArrFunc with a copy of the colors taken at init; cancel copies it
    /// back.
    /// </summary>
    [SerializeField] Color [] _cancelColorArr;

    /// <summary>
    /// Index into both _btnColorArr and NurieColorArr.
    /// </summary>
    int _selectBtnNum;

    /// <summary>
    /// Set on press and cleared on release; colors are written only while it is true.
    /// </summary>
    bool _isDrag;

    #endregion
	
    void OnEnable ()
    {
    }
    
    void Start ()
    {
    }

    public IEnumerator InitFunc ()
    {
        // The loops below index NurieColorArr by button index, so it must hold at least as many
        // colors as there are buttons.
        while (_nurieColorManager.NurieColorArr.Length == 0) {
            yield return null;
        }

        // Taken before any edit, so cancel returns to the colors as they were on entry.
        SetCancelColorArrFunc ();
        /// ボタンをセットしてイベント設定
        _selectBtnNum = 0;
        for (int i = 0; i < _btnColorArr.Length; i++) {
            // A for-loop variable is shared across iterations, so each listener captures its own
            // copy of the index.
            int btnNum = i;
            _btnColorArr [i].onClick.RemoveAllListeners ();
            _btnColorArr [i].onClick.AddListener (() => {
                SoundManager.Instance.PlayClickSeFunc ();
                SelectBtnFunc (btnNum);
            });
        }

        /// 色指定しほうほうをセット
        for (int i = 0; i < _btnColorArr.Length; i++) {
            _btnColorArr [i].transform.Find ("imageColor").GetComponent<Image> ().color = _nurieColorManager.NurieColorArr [i];
        }

        /// 初期設定
        SelectBtnFunc (0);

    }

    void SetBtnImageColorFunc (int btnNum)
    {
        // Repaints one swatch, then refreshes the pen and text markers on every button to match
        // _selectBtnNum.
        _btnColorArr [btnNum].transform.Find ("imageColor").GetComponent<Image> ().color = _nurieColorManager.NurieColorArr [btnNum];
        /// ペンのやつ
        for (int i = 0; i < _btnColorArr.Length; i++) {
            Transform tfBtnImageSelectPen = _btnColorArr [i].transform.Find ("imageSelectPen");
            Transform tfBtnImageSelectText = _btnColorArr [i].transform.Find ("imageSelectText");
            if (i == _selectBtnNum) {
                tfBtnImageSelectPen.gameObject.SetActive (true);
                tfBtnImageSelectText.gameObject.SetActive (true);
            } else {
                tfBtnImageSelectPen.gameObject.SetActive (false);
                tfBtnImageSelectText.gameObject.SetActive (false);
            }
        }
    }

    void SelectBtnFunc (int btnNum)
    {
        Debug.Log ("SelectBtnFunc btnNum : " + btnNum);
        _selectBtnNum = btnNum;

        Color [] colorArr = _nurieColorManager.NurieColorArr;
        for (int i = 0; i < _btnColorArr.Length; i++) {
            Image imagebtnColor = _btnColorArr [i].transform.Find ("imageColor").GetComponent<Image> ();
            PreviewGraphic previewGraphic = imagebtnColor.GetComponent<PreviewGraphic> ();
            // Only the selected button's PreviewGraphic stays enabled and the picker loads its
            // slot color; unselected swatches are repainted from NurieColorArr.
            previewGraphic.Picker = _targetColorPickerComp;
            Transform tfBtnImageSelectPen = _btnColorArr [i].transform.Find ("imageSelectPen");
            Transform tfBtnImageSelectText = _btnColorArr [i].transform.Find ("imageSelectText");

            if (i == btnNum) {
                previewGraphic.enabled = true;
                _targetColorPickerComp.CurrentColor = colorArr [i];
                tfBtnImageSelectPen.gameObject.SetActive (true);
                tfBtnImageSelectText.gameObject.SetActive (true);
            } else {
                previewGraphic.enabled = false;
                imagebtnColor.color = colorArr [i];
                tfBtnImageSelectPen.gameObject.SetActive (false);
                tfBtnImageSelectText.gameObject.SetActive (false);
            }
        }
    }

    void Update ()
    {
        if (_nurieManager.IsColorEditMode) {
            // When the press and hold checks are both true in the same frame, the color also
            // updates on the press frame.
            if (Input.GetMouseButtonDown (0)) {
                _isDrag = true;
            }

            if (Input.GetMouseButton (0) && _isDrag) {
                UpdateNurieColorFunc ();
                _blockPartsManager.AttachColorFromColorEditModeFunc ();
            }

            if (Input.GetMouseButtonUp (0)) {
                _isDrag = false;
            }
        }
    }

    void UpdateNurieColorFunc ()
    {
        // Unity's null check, so a destroyed button is skipped.
        if (!_btnColorArr [_selectBtnNum]) {
            return;
        }

        Image imageBtnColor = _btnColorArr [_selectBtnNum].transform.Find ("imageColor").GetComponent<Image> ();
        PreviewGraphic previewGraphic = imageBtnColor.GetComponent<PreviewGraphic> ();
        previewGraphic.Picker = _targetColorPickerComp;
        // Only the enabled preview, the selected one, writes its swatch color into its slot.
        if (previewGraphic.enabled) {
            _nurieColorManager.SetColorFromColorEditModeFunc (_selectBtnNum, imageBtnColor.color);
        }
    }

    public void DecideColorFunc ()
    {
        SaveColorFunc ();
        // Colors are saved before leaving edit mode.
        _nurieManager.ChangePlayModeFunc ();
    }

    public void CancelColorEditFunc ()
    {
        Debug.Log ("CancelColorEditFunc");
        // The snapshot is restored before block parts are reset, so they take the restored colors.
        BackNurieColorArrFromCancelColorArrFunc ();
        _blockPartsManager.SetAllBlockPartsColorNumToDrawColorFunc ();
        _nurieManager.CancelColorEditFunc ();
    }

    public void ChangeBgColorFunc ()
    {
        // Toggles 1 to 0 and 0 to 1; any other stored value, such as 2, becomes 0.
        int bgColorNum = DataManager.Instance.GetNurieBgColorNumFunc (StatusManager.SelectNurieAssetNum1St);
        if (bgColorNum == 0) {
            bgColorNum = 1;
        } else {
            bgColorNum = 0;
        }
        _nurieColorManager.SetBgColorFunc (bgColorNum);
        DataManager.Instance.SetNurieBgColorNumFunc (StatusManager.SelectNurieAssetNum1St, bgColorNum);
    }

    public void ChangeDefColorFunc ()
    {
        // Overwrites the live array in place, keeping its reference, then repaints every button.
        System.Array.Copy (_nurieColorManager.DefColorArr, _nurieColorManager.NurieColorArr, _nurieColorManager.DefColorArr.Length);
        _blockPartsManager.SetAllBlockPartsColorNumToDrawColorFunc ();
        for (int i = 0; i < _btnColorArr.Length; i++) {
            SetBtnImageColorFunc (i);
        }
    }

    void SetCancelColorArrFunc ()
    {
        // A separate array, and Color is a struct, so later edits to the live colors leave the
        // snapshot unchanged.
        _cancelColorArr = new Color [_nurieColorManager.NurieColorArr.Length];
        System.Array.Copy (_nurieColorManager.NurieColorArr, _cancelColorArr, _nurieColorManager.NurieColorArr.Length);
    }

    void BackNurieColorArrFromCancelColorArrFunc ()
    {
        System.Array.Copy (_cancelColorArr, _nurieColorManager.NurieColorArr, _cancelColorArr.Length);
    }

    void SaveColorFunc ()
    {
        Color [] setColorArr = _nurieColorManager.NurieColorArr;
        for (int i = 0; i < _btnColorArr.Length; i++) {
            // Exact white becomes 254/255 gray before saving; this also changes the live array,
            // which is the same reference.
            if (setColorArr[i] == Color.white) {
                float nearWhiteVal = 254.0f / 255.0f;
                setColorArr[i] = new Color (nearWhiteVal, nearWhiteVal, nearWhiteVal, 1.0f);
            }
        }
        DataManager.Instance.SetColorByEditModeColorFunc (StatusManager.SelectNurieAssetNum1St, setColorArr);
    }
}
