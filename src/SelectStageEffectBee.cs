/*
 * Moves this object onto the gallery button whose MyGalleryNum matches the selected gallery,
 * checking every physics step once gallery data exists.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SelectStageEffectBee : MonoBehaviour
{

    public GameObject TargetBtnGo;

    // Start is called before the first frame update
    void Start()
    {
    }


    private void FixedUpdate()
    {
        // まだダウンロード終了してないなら
        if (StatusManager.SelectReOrderGalleryDataArr == null)
        {
            return;
        }

        // SelectGalleryClassがusingされたとしても、IEnumerator後にusingされるため、強引に
        SelectGalleryClass[] tmpArr = FindObjectsOfType<SelectGalleryClass>();
        int selectNumInGallery = StatusManager.SelectNumInGalleryArr[StatusManager.SelectGalleryTypeName];
        for (int i = 0; i < tmpArr.Length; i++)
        {

            // The GId is stripped of its listed prefixes, so id_g_4 gives 4; a value that stays
            // non-numeric throws.
            int tmpInt = 
                Convert.ToInt32(StatusManager.SelectReOrderGalleryDataArr[selectNumInGallery].GId
                .Replace("id_g_", "")
                .Replace("sp_", "")
                .Replace("premium_", "")
                .Replace("collaboration_","")
                );

            // If several buttons match, the last one found wins; with none, the position is
            // unchanged.
            if (tmpArr[i].MyGalleryNum == tmpInt)
            {
                this.transform.position = tmpArr[i].transform.position;
            }

        }
    }
}
