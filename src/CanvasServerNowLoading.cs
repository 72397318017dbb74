/*
 * Server loading screen with the same staggered pulsing circles plus two counter labels. Both
 * labels are hidden at start and appear the first time their setter receives a value that passes
 * its guard. After that they stay visible.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using DG.Tweening;

public class CanvasServerNowLoading : MonoBehaviour
{
	[SerializeField]
    private Image _imageLogo = null;
    [SerializeField]
    private Transform _circleImgRootGO = null;

    [SerializeField]
    private Text _textProgressLvCnt = null;
    [SerializeField]
    private Text _textProgressCnt = null;

    // Start is called before the first frame update
    void Start()
    {
        _textProgressLvCnt.gameObject.SetActive(false);
        _textProgressCnt.gameObject.SetActive(false);

        for (int i = 0; i < _circleImgRootGO.childCount; i++)
        {
            Image circleImg = _circleImgRootGO.GetChild(i).GetComponent<Image>();
            circleImg.color = new Color(circleImg.color.r, circleImg.color.g, circleImg.color.b, 0);
        }

        for (int i = 0; i < _circleImgRootGO.childCount; i++)
        {
            _circleImgRootGO.GetChild(i).GetComponent<Image>().DOFade(1, 1.5f).SetLoops(999, LoopType.Yoyo).SetDelay(i * 0.5f).SetEase(Ease.Linear);
        }
    }

    /// <summary>
    /// Shows the text "cnt / maxCnt", so 2 and 5 give "2 / 5". A maxCnt of 0 leaves the label as it
    /// was, hidden or showing its last value.
    /// </summary>
    public void SetLvCnt(int cnt, int maxCnt)
    {
        if(maxCnt == 0)
        {
        	return;
        }

        _textProgressLvCnt.gameObject.SetActive(true);
        _textProgressLvCnt.text = cnt + " / " + maxCnt;
    }

    public void SetProgressCnt(int cnt, int maxCnt)
    {
        // This guard checks cnt, not maxCnt. A count of 0 leaves the label unchanged, so "0 / n"
        // is never shown.
        if (cnt == 0)
        {
            return;
        }

        _textProgressCnt.gameObject.SetActive(true);
        _textProgressCnt.text = cnt + " / " + maxCnt;
    }
}
