/*
 * Shows and hides child particle effects under two serialized root objects, and spawns short-lived
 * copies of named star effects. Start hides every child of both roots, and the public methods then
 * show or hide the game-clear group, restart the ad-movie group, or clone "StarsBlue",
 * "StarsBlue2" or "StarsBlue3" from under the game-clear root. SetChildActiveFunc is the shared
 * path, and it also moves the "StarsBlue" child depending on the delay it is given.
 */
using UnityEngine;

public class ParticleManager : MonoBehaviour
{
    #region Field

    [SerializeField] GameObject GameClearParticleRoot;

    [SerializeField] GameObject ShowAdMovieParticleRoot;

    #endregion Field


    #region Method

    void Start()
    {
        if (GameClearParticleRoot)
        {
            SetChildActiveFunc(false, GameClearParticleRoot);
        }

        if (ShowAdMovieParticleRoot)
        {
            SetChildActiveFunc(false, ShowAdMovieParticleRoot);
        }
    }

    /// <summary>
    /// Sets the active state of each direct child of rootGO. A delayTime other than the default 1
    /// gives the "StarsBlue" child that start delay and a local y of 3.28; the default gives y
    /// 3.78. For example, StageSelectUnLockColorEditFunc passes 0.5, so StarsBlue starts 0.5 s late
    /// and sits 0.5 lower.
    /// </summary>
    void SetChildActiveFunc(bool isActive, GameObject rootGO, float delayTime = 1f)
    {
        for (int i = 0; i < rootGO.transform.childCount; i++)
        {
            var child = rootGO.transform.GetChild(i).gameObject;
            if (child.name == "StarsBlue")
            {
                // The else branch only moves the object, so a start delay set by an earlier
                // non-default call stays on that ParticleSystem.
                if (delayTime != 1)
                {
                    var main = child.GetComponent<ParticleSystem>().main;
                    main.startDelay = delayTime;

                    child.transform.localPosition = new Vector3(0f, 3.28f, 0f);
                }
                else
                {
                    child.transform.localPosition = new Vector3(0f, 3.78f, 0f);
                }
            }

            rootGO.transform.GetChild(i).gameObject.SetActive(isActive);
        }
    }

    public void GameClearFunc()
    {
        if (GameClearParticleRoot)
        {
            SetChildActiveFunc(true, GameClearParticleRoot);
        }
    }

    public void OffGameClearParticleFunc()
    {
        if (GameClearParticleRoot)
        {
            SetChildActiveFunc(false, GameClearParticleRoot);
        }
    }

    /// <summary>
    /// Turns on only the children named "StarsBlue" and leaves their position, their delay and the
    /// other children as they are.
    /// </summary>
    public void StageSelectGameClearFunc()
    {
        if (GameClearParticleRoot)
        {
            for (int i = 0; i < GameClearParticleRoot.transform.childCount; i++)
            {
                if (GameClearParticleRoot.transform.GetChild(i).name == "StarsBlue")
                {
                    GameClearParticleRoot.transform.GetChild(i).gameObject.SetActive(true);
                }
            }
        }
    }

    public void StageSelectUnLockColorEditFunc()
    {
        if (GameClearParticleRoot)
        {
            SetChildActiveFunc(true, GameClearParticleRoot, 0.5f);
        }
    }

    public void ShowAdMovieEndFunc()
    {
        if (ShowAdMovieParticleRoot)
        {
            SetChildActiveFunc(false, ShowAdMovieParticleRoot);
            // Turning the children off before turning them on makes each child enable again, so
            // particle systems set to play on awake restart even if they were already showing.
            SetChildActiveFunc(true, ShowAdMovieParticleRoot);
        }
    }

    public void ShowGachaParticleFunc()
    {
        // The clone gets the same parent and scale as StarsBlue and a local position of (0, 1, 0).
        // It is destroyed after 4 seconds, and the original StarsBlue is not changed.
        var effect = GameClearParticleRoot.transform.Find("StarsBlue").gameObject;
        var effect2 = GameObject.Instantiate(effect, effect.transform.parent);
        effect2.transform.localScale = effect.transform.localScale;
        effect2.transform.localPosition = new Vector2(0, 1);
        effect2.SetActive(true);

        GameObject.Destroy(effect2, 4f);
    }

    public void ShowGachaParticleAfterCloseDialogFunc(GameObject targetGo)
    {
        var effect = GameClearParticleRoot.transform.Find("StarsBlue2").gameObject;
        var effect2 = GameObject.Instantiate(effect, effect.transform.parent);
        effect2.transform.localScale = Vector3.one * 0.4f;
        // The clone stays under the game-clear root but is placed at targetGo's world position, at
        // a fixed 0.4 scale, and is destroyed after 40 seconds.
        effect2.transform.position = targetGo.transform.position;
        effect2.SetActive(true);

        GameObject.Destroy(effect2, 40f);
    }

    public void ShowGachaParticleAllUnlockFunc(GameObject targetGo)
    {
        var effect = GameClearParticleRoot.transform.Find("StarsBlue3").gameObject;
        var effect2 = GameObject.Instantiate(effect, effect.transform.parent);
        // Unlike the StarsBlue2 variant, no scale is set here.
        effect2.transform.position = targetGo.transform.position;
        effect2.SetActive(true);

        GameObject.Destroy(effect2, 40f);
    }


    #endregion Method
}
