/*
 * Loading indicator in which every child image under the circle root starts fully transparent.
 * Each one then fades to opaque and back over 1.5 seconds, with each child starting 0.5 seconds
 * after the one before it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using DG.Tweening;

public class CanvasNowLoading : MonoBehaviour
{
    [SerializeField]
    private Image _imageLogo = null;
    [SerializeField]
    private Transform _circleImgRootGO = null;

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < _circleImgRootGO.childCount; i++)
        {
            Image circleImg = _circleImgRootGO.GetChild(i).GetComponent<Image>();
            circleImg.color = new Color(circleImg.color.r, circleImg.color.g, circleImg.color.b, 0);
        }

        for (int i = 0; i < _circleImgRootGO.childCount; i++)
        {
            // Child i waits i * 0.5 seconds, so the third child starts after 1.0 second. Yoyo
            // loops alternate fading in and fading out.
            _circleImgRootGO.GetChild(i).GetComponent<Image>().DOFade(1, 1.5f).SetLoops(999, LoopType.Yoyo).SetDelay(i * 0.5f).SetEase(Ease.Linear);
        }
    }
}
