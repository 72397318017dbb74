/*
 * Gacha animation screen: the next button, or auto-play right away, asks GachaManager to open the
 * result dialog and then destroys this screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasGachaPlayAnime : MonoBehaviour
{

    [SerializeField] private Button _btnNextStep;

    private void Start()
    {
        _btnNextStep.onClick.AddListener(() =>
        {
            GachaManager.Instance.ShowGetPanelFunc();
            Destroy(this.gameObject);
        });

        if(GachaManager.Instance.IsDebugGachaAutoPlay)
        {
            GachaManager.Instance.ShowGetPanelFunc();
            Destroy(this.gameObject);
        }
    }
}
