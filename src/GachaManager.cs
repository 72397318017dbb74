/*
 * Persistent singleton that runs a gacha draw. ShowGachaAnimeFunc spawns the animation screen, and
 * that screen calls ShowGetPanelFunc. ShowGetPanelFunc picks a random locked panel of the selected
 * coloring page, saves the result locally and to the server, and opens the result dialog.
 * SelectPremiumNurieClass sets NurieNum and SelectNurieClass before the flow starts, and
 * GachaPlayInkNum is the ink price. IsDebugGachaAutoPlay makes the dialogs advance by themselves.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class GachaManager : MonoBehaviour
{
    public static GachaManager Instance;

    private Script_SpriteStudio_Root _ssRoot;

    public static int NurieNum;
    public static int GachaPlayInkNum = 5;

    //どの絵を選択しているか
    public static SelectNurieClass SelectNurieClass;

    public bool IsDebugGachaAutoPlay;

    private int _unlockNum;

    private void Awake()
    {
        // A duplicate created by a later scene load removes itself, so the first instance and its
        // state survive across scenes.
        if (FindObjectsOfType(typeof(GachaManager)).Length > 1)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
        Instance = this;

        DontDestroyOnLoad(this.gameObject);
    }

    private void Start()
    {
    }

    public void ShowGachaAnimeFunc()
    {
        GameObject dialogGachaPlayAnime = Instantiate(Resources.Load<GameObject>("Gacha/CanvasGachaPlayAnime"));
        dialogGachaPlayAnime.SetActive(true);

        SoundManager.Instance.PlayGachaBgmFunc();
    }

    public void ShowGetPanelFunc()
    {
        Debug.Log("gacha anime next panel open animation.");

        //ガチャ結果、どのパネルが開放されるか計算
        UnlockCalcFunc();

        GameObject dialogGetPanel = Instantiate(Resources.Load<GameObject>("Gacha/CanvasDialogGachaGetPanel"));
        dialogGetPanel.SetActive(true);
        dialogGetPanel.GetComponent<CanvasDialogGachaGetPanel>().InitFunc(_unlockNum);

        GameObject particleParent = GameObject.Find("ParticleManager");
        if(particleParent)
        {
            particleParent.GetComponent<ParticleManager>().ShowGachaParticleFunc();
        }

        SoundManager.Instance.PlayGachaGetPanelSeFunc();
    }

    private void UnlockCalcFunc()
    {
        //gachaUnlockPanelNumが0の番号を配列化
        List<int> unlockPanelNumList = new List<int>();
        int[] gachaUnlockPanelNumArr = GetUnlockNumArrFunc();
        // No saved array means nothing is unlocked yet, so every index is a candidate and a new
        // all-zero array is made. Because of this, the null check below always passes and the pick
        // is marked in that new array.
        if (gachaUnlockPanelNumArr == null)
        {
            gachaUnlockPanelNumArr = new int[StatusManager.GachaPanelMaxNum];
            for (int i = 0; i < StatusManager.GachaPanelMaxNum; i ++)
            {
                unlockPanelNumList.Add(i);
            }
        }
        else
        {
            for (int i = 0; i < gachaUnlockPanelNumArr.Length; i ++)
            {
                if (gachaUnlockPanelNumArr[i] == 0)
                {
                    unlockPanelNumList.Add(i);
                }
            }
        }

        //unlockPanelNumListからランダム
        _unlockNum = unlockPanelNumList[Random.Range(0, unlockPanelNumList.Count)];

        Debug.LogWarning("NurieNum : " + NurieNum);
        Debug.LogWarning("_unlockNum : " + _unlockNum);

        if(gachaUnlockPanelNumArr != null)
        {
            //GachaUnlockPanelNumを更新
            gachaUnlockPanelNumArr[_unlockNum] = 1;
        }

        // The updated array is stored locally and then saved to the server by a coroutine run on
        // DornelorNCMBManager.
        DataManager.Instance.SetGachaUnlockPanelNumArrByNurieFunc(NurieNum, gachaUnlockPanelNumArr);
        DornelorNCMBManager.Instance.StartCoroutine(DornelorNCMBManager.Instance.SaveGachaUnlockNumArrByNurieDataToServerFunc(NurieNum, gachaUnlockPanelNumArr));

        //gachaUnlockPanelNumArrに0の要素がなければ
        //プレミアム塗り絵のアンロックを行う
        if (!gachaUnlockPanelNumArr.Contains(0))
        {
            DataManager.Instance.SetUnlockNurieNumFunc(NurieNum, true);//アンロック
            DornelorNCMBManager.Instance.StartCoroutine(DornelorNCMBManager.Instance.SaveIsUnlockNurieToServerFunc(NurieNum, true));
        }
    }

    public int[] GetUnlockNumArrFunc()
    {
        return DataManager.Instance.GetGachaUnlockPanelNumArrByNurieFunc(NurieNum);
    }
    public int GetUnlockNumFunc()
    {
        return _unlockNum;
    }

    /// <summary>
    /// Changes the ink price that later draws read.
    /// </summary>
    public void UpdateGachaDataFunc(int gachaPlayInkNum)
    {
        GachaPlayInkNum = gachaPlayInkNum;
    }
}
