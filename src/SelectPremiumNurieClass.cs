/*
 * Builds the lock-panel grid over a premium coloring page and opens the gacha dialog when the grid
 * is tapped. UpdatePanelFunc rebuilds the grid only when the selected gallery is Premium and hides
 * it otherwise. SetPanelFunc empties the root and copies the template for each panel not marked 1
 * in the saved unlock array, laying the copies out in a square grid over a 400-unit frame. If any
 * panel is still locked it adds a clear tap blocker; tapping it puts this page in GachaManager's
 * statics, keeps the last played page, scrolls the stage list and opens CanvasDialogPlayGacha.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using Dornelor.Here18Nov21011745885.Grids;

//プレミアム塗り絵の挙動
public class SelectPremiumNurieClass : MonoBehaviour
{

    [SerializeField] private GameObject _lockPanelRootGo;
    [SerializeField] private GameObject _lockPanelGo;

    /// <summary>
    /// Replaced in Start by StatusManager.GachaPanelMaxNum; a value of 25 gives a 5 by 5 grid.
    /// </summary>
    private int _panelMaxNum = 25;

    private void Start()
    {
        Debug.LogWarning("StatusManager.SelectGalleryTypeName : " + StatusManager.SelectGalleryTypeName);
        Debug.LogWarning("(StatusManager.SelectGalleryTypeName == StatusManager.GalleryNameEnum.Premium) : " + (StatusManager.SelectGalleryTypeName == StatusManager.GalleryNameEnum.Premium));
        // The template stays hidden, and each copy is switched on by itself.
        _lockPanelGo.SetActive(false);

        _panelMaxNum = StatusManager.GachaPanelMaxNum;
        UpdatePanelFunc();
    }

    private void SetPanelFunc()
    {
        Debug.Log("SetPanelFunc");

        _lockPanelRootGo.SetActive(true);


        for (int i = _lockPanelRootGo.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(_lockPanelRootGo.transform.GetChild(i).gameObject);//子オブジェクトを削除します
        }
        // Destroy takes effect only at the end of the frame, so the children are also detached
        // now; new panels then start from an empty root and name lookups cannot find old ones.
        _lockPanelRootGo.transform.DetachChildren();       // 子オブジェクトの親子関係を解除します（削除はしません）

        //panelSize
        float baseSize = 400;//枠全体のpanelサイズ

        int panelNum = 0;

        SelectNurieClass selectNurieClass = GetComponent<SelectNurieClass>();
        int[] unlockNumArr = DataManager.Instance.GetGachaUnlockPanelNumArrByNurieFunc(selectNurieClass.GetNurieNumFunc());

        // The layout assumes a square count: 25 gives 5 per row and panels of 400 / 5 = 80 units.
        float divideNum = Mathf.Sqrt(_panelMaxNum);

        Debug.Log("SetPanelFunc selectNurieClass.GetNurieNumFunc() : " + selectNurieClass.GetNurieNumFunc());
        Debug.Log("SetPanelFunc unlockNumArr : " + unlockNumArr);
        Debug.Log("SetPanelFunc unlockNumArr : " + (unlockNumArr == null));
        Debug.Log("SetPanelFunc divideNum : " + divideNum);

        bool isUnlockPanelZero = false;
        for (int i = 0; i < _panelMaxNum; i ++)
        {
            bool isUnlockPanel = false;
            if (unlockNumArr != null)
            {
                // Only a 1 counts as unlocked, and with no saved array every panel stays locked.
                isUnlockPanel = (unlockNumArr[i] == 1);
            }

            if(!isUnlockPanel)
            {
                isUnlockPanelZero = true;
                GameObject panelParent = GameObject.Instantiate(_lockPanelGo, _lockPanelRootGo.transform, true);
                // CanvasDialogGachaGetPanel looks up this name to find the panel it animates.
                panelParent.name = "panel" + i;

                Text panelText = panelParent.transform.GetChild(0).gameObject.GetComponent<Text>();
                panelText.text = (i + 1).ToString();
                panelText.color = new Color(1.0f, 1.0f, 1.0f, 0.4f);

                panelParent.SetActive(true);

                float panelSize = baseSize / divideNum;//panel一つの大きさ

                // With 5 per row and i = 7, the column 7 % 5 = 2 gives x = -200 + 160 + 40 = 0.
                // The row floor(7 / 5) = 1 gives y = 200 - 80 - 40 + 3 = 83.
                float panelPosX = (-200.0f + (i % divideNum) * panelSize) + (panelSize / 2.0f);
                float panelPosY = (200.0f - Mathf.Floor(i / divideNum) * panelSize) - (panelSize / 2.0f) + 3;

                panelParent.transform.localPosition = new Vector2(panelPosX, panelPosY);

                panelParent.transform.localScale = Vector3.one;
                panelParent.GetComponent<RectTransform>().sizeDelta = new Vector2(panelSize, panelSize);

                panelNum ++;
            }
        }

        //枠内にすべてのアイコンが登録されていればタブブロックを作らない
        if(isUnlockPanelZero)
        {
            // A clear image covering the whole 400 by 400 frame catches a tap anywhere on the
            // grid; it is added after the panels, so it is the last sibling and sits on top.
            GameObject tabBlockGo = new GameObject("tabBlock");
            tabBlockGo.transform.SetParent(_lockPanelRootGo.transform);
            tabBlockGo.transform.localPosition = Vector3.zero;
            tabBlockGo.transform.localScale = Vector3.one;
            Image cancelImage = tabBlockGo.AddComponent<Image>();
            cancelImage.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            tabBlockGo.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 400);

            if (!tabBlockGo.GetComponent<Button>())
            {
                Button cancelButton = tabBlockGo.AddComponent<Button>();
                cancelButton.onClick.AddListener(() => {
                    Debug.Log("tap : " + this.gameObject.name);

                    //ガチャしたい塗り絵番号を設定
                    GachaManager.NurieNum = this.GetComponent<SelectNurieClass>().GetNurieNumFunc();
                    GachaManager.SelectNurieClass = this.GetComponent<SelectNurieClass>();

                    //作品を選んだときにラスト遷移先を前回のままにする
                    int refNum = StatusManager.SelectNumInGalleryArr[StatusManager.SelectGalleryTypeName];
                    DataManager.Instance.SetLastPlayNurieNumFunc(GachaManager.NurieNum, refNum, StatusManager.SelectGalleryTypeName);

                    //SelectStageスクロールを作品を選択したときの位置にする
                    BasicGridAdapterSelectNurie basicGridAdapter = FindObjectOfType<BasicGridAdapterSelectNurie>();
                    if(basicGridAdapter)
                    {
                        // Turns the saved gallery position into the page's index in the full list,
                        // which the scroll view needs.
                        int selectNumInAllNurie = DataManager.Instance.GetLastPlayNurieNumFunc(refNum, StatusManager.SelectGalleryTypeName);//所属するギャラリーの中の塗り絵その他
                        int selectNumInAllArr = StatusManager.Instance.GetSelectNurieArrNumInGalleryFunc(selectNumInAllNurie);//全体の塗り絵リストでの番号
                        basicGridAdapter.SetScrollToFunc(selectNumInAllArr);
                    }

                    GameObject dialogPlayGacha = Instantiate(Resources.Load<GameObject>("Gacha/CanvasDialogPlayGacha"));
                    dialogPlayGacha.SetActive(true);
                });
            }
        }
        else
        {
            // With every panel unlocked there is no blocker, and the page's button color is
            // switched on instead.
            selectNurieClass.SetActiveBtnColorGoFunc(true);
        }

        _lockPanelGo.SetActive(false);

    }

    public void UpdatePanelFunc()
    {
        if (StatusManager.SelectGalleryTypeName == StatusManager.GalleryNameEnum.Premium)
        {
            SetPanelFunc();
        }
        else
        {
            _lockPanelRootGo.SetActive(false);
        }
    }

    public GameObject GetLockPanelRootGoFunc()
    {
        return _lockPanelRootGo;
    }
}
