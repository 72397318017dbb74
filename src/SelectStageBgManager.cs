/*
 * Shows either the normal or the premium background object, chosen once in Start from
 * StatusManager.SelectGalleryTypeName, and exposes the two cell background pairs that
 * SelectNurieClass reads.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SelectStageBgManager : MonoBehaviour
{
    [SerializeField]
    private GameObject _normalBgGo;
    [SerializeField]
    private GameObject _premiumBgGo;
    /// <summary>
    /// Normal and clear sprites, one pair per gallery type.
    /// </summary>
    public Sprite SpNurieBgNormal;
    public Sprite SpNurieClearBgNormal;
    public Sprite SpNurieBgPremium;
    public Sprite SpNurieClearBgPremium;

    // Start is called before the first frame update
    void Start()
    {
        if (StatusManager.SelectGalleryTypeName == StatusManager.GalleryNameEnum.Premium)
        {
            this._normalBgGo.SetActive(false);
            this._premiumBgGo.SetActive(true);
        }
        else
        {
            this._normalBgGo.SetActive(true);
            this._premiumBgGo.SetActive(false);
        }
    }
}
