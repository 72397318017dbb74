/*
 * Shows the result dialog after a gacha draw and plays the unlock effect when it closes.
 * GachaManager creates it, and InitFunc shows the panel number. Closing happens on the button, or
 * by itself after half a second during debug auto-play. It copies the chosen lock panel from the
 * premium coloring page's grid, flies the copy away, asks ParticleManager for effects and
 * refreshes the stage selector. It reads the pick from GachaManager.GetUnlockNumFunc and the page
 * from GachaManager.SelectNurieClass, so both must be set before the dialog closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CanvasDialogGachaGetPanel : DornelorDialog
{
    [SerializeField] private Button _btnClose;
    [SerializeField] private Text _textUnlockNum;

    private void Start()
    {
        _btnClose.onClick.AddListener(() => {
            OnClickBtnCloseFunc();
        });

        // In auto-play nobody taps the button, so the dialog closes itself; the debug loop in
        // CanvasDialogPlayGacha waits for this dialog to disappear before drawing again.
        if(GachaManager.Instance.IsDebugGachaAutoPlay)
        {
            StartCoroutine(DebugWaitBtnCloseFunc());
        }
    }

    IEnumerator DebugWaitBtnCloseFunc()
    {
        yield return new WaitForSeconds(0.5f);
        OnClickBtnCloseFunc();
    }

    private void OnClickBtnCloseFunc()
    {
        GameObject particleParent = GameObject.Find("ParticleManager");
        if(particleParent)
        {
            SelectPremiumNurieClass premiumNurieClass = GachaManager.SelectNurieClass.GetComponent<SelectPremiumNurieClass>();
            //プレミアム塗り絵のパネル開放演出
            Debug.Log("premiumNurieClass.GetLockPanelRootGoFunc() : " + premiumNurieClass.GetLockPanelRootGoFunc());
            Debug.Log("premiumNurieClass.GetUnlockNumFunc() : " + GachaManager.Instance.GetUnlockNumFunc());
            Debug.Log("premiumNurieClass.GetLockPanelRootGoFunc().transform.Find(panel5) : " + premiumNurieClass.GetLockPanelRootGoFunc().transform.Find("panel5"));
            // SelectPremiumNurieClass names lock panels "panel" plus the zero-based index, so a
            // pick of 4 finds "panel4".
            Transform unlockPanelTrans = premiumNurieClass.GetLockPanelRootGoFunc().transform.Find("panel" + GachaManager.Instance.GetUnlockNumFunc());
            // The grid root is kept so that the completion check further down can count what is
            // left under it.
            Transform particleParentTrans = unlockPanelTrans.parent;

            // The copy is parented to the "CanvasNurie" canvas, so it moves freely while the
            // original stays in the grid.
            GameObject dupPanelGo = Instantiate(unlockPanelTrans.gameObject, GameObject.Find("CanvasNurie").transform);
            dupPanelGo.transform.position = unlockPanelTrans.position;
            dupPanelGo.transform.localScale = unlockPanelTrans.localScale;
            dupPanelGo.name = "dupPanelGo";

            Sequence seq = DOTween.Sequence();
            // Over 2 seconds the copy moves to local x 540 and to a random local y between 300 and
            // 500, and scales to 2. It is destroyed when the sequence completes.
            seq.Join(dupPanelGo.transform.DOLocalMoveX(540, 2.0f))
               .Join(dupPanelGo.transform.DOLocalMoveY(300.0f + Random.Range(0.0f, 200.0f), 2.0f))
               .Join(dupPanelGo.transform.DOScale(2.0f, 2.0f))
               .OnComplete(() => {
                   Destroy(dupPanelGo);
               }).Play();

            // Each tween update takes 20 degrees off the z rotation, so the spin speed follows the
            // frame rate.
            seq.OnUpdate(new TweenCallback(() => {
                dupPanelGo.transform.localEulerAngles = new Vector3(0.0f, 0.0f, dupPanelGo.transform.localEulerAngles.z - 20);
            }));

            particleParent.GetComponent<ParticleManager>().ShowGachaParticleAfterCloseDialogFunc(unlockPanelTrans.gameObject);

            GameObject selectStageGo = GameObject.Find("SelectStageManager");
            if(selectStageGo)
            {
                selectStageGo.GetComponent<SelectStageManager>().UpdatePremiumNurieUnlockFunc();
            }

            //ぬり絵がコンプリートしていれば
            if(particleParentTrans.transform.childCount == 0)
            {
                Debug.Log("all unlock particle.");
                Debug.Log("particleParent.name : " + particleParentTrans.name);
                particleParent.GetComponent<ParticleManager>().ShowGachaParticleAllUnlockFunc(particleParentTrans.gameObject);
            }
        }

        // Runs whether or not a ParticleManager was found.
        Destroy(this.gameObject);
    }

    public void InitFunc(int unlockPanelNum)
    {
        // The stored index is zero-based and the label is one-based, so index 4 shows "5".
        _textUnlockNum.text = (unlockPanelNum + 1).ToString();
    }
}
