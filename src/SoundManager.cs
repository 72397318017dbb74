/*
 * Plays music, jingles and sound effects through MasterAudio, naming each sound by the name of a
 * serialized AudioClip. A single instance is kept across scenes. ChangeBgmFunc picks title or game
 * music from StatusManager's current scene and records it in CurrentBgmName so the same track is
 * not restarted. When PlaySound returns null, it tries again through DelayMethodFunc. DataManager
 * settings gate playback: the BGM setting covers music, the gacha panel sound and the clear
 * jingle, and the SE setting covers the click and other effects. SetIsBgmFunc and SetIsSeFunc flip
 * those settings.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;
    #region Field

    public static bool IsSoundManager;

    [SerializeField] AudioClip _titleBgm;

    [SerializeField] AudioClip _gameBgm;

    [SerializeField] AudioClip _gachaBgm;

    [SerializeField] AudioClip _gameClearJingle;

    [SerializeField] AudioClip _clickTitleBtnSE;

    [SerializeField] AudioClip _clickSE;

    [SerializeField] AudioClip _clickBirdSE;

    [SerializeField] AudioClip _drawSE;
    
    [SerializeField] AudioClip _gachaGetPanelSE;

    [SerializeField] AudioClip _getInkByAdMovieSE;


    #endregion Field


    #region Method

    void Awake()
    {
        
        // A duplicate destroys itself before setting Instance, so the first SoundManager keeps the
        // role.
        if (FindObjectsOfType(typeof(SoundManager)).Length > 1)
        {
            DestroyImmediate(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
    }


    /// <summary>
    /// The clip name of the music ChangeBgmFunc last started. It is static and compared against
    /// clip names, so if _titleBgm is named "Title", the first title-scene call plays nothing. It
    /// is cleared to "" wherever the Bgm bus is stopped outside ChangeBgmFunc, so the next call
    /// starts music again.
    /// </summary>
    public static string CurrentBgmName = "Title";

    /// <summary>
    /// ゲーム中 or 非ゲーム中にBGMの再生を変える
    /// </summary>
    public void ChangeBgmFunc()
    {
        if (!DataManager.Instance.GetIsPlayBgmFunc())
        {
            return;
        }

        // Cancels pending delayed retries and the 2-second return scheduled by
        // PlayGachaGetPanelSeFunc, so only the latest request acts.
        StopAllCoroutines();

        if (StatusManager.Instance.NowSceneStr == StatusManager.SceneNameEnum.Title
            || StatusManager.Instance.NowSceneStr == StatusManager.SceneNameEnum.SelectStage)
        {
            if (CurrentBgmName != _titleBgm.name)
            {
                MasterAudio.StopBus("Bgm");
                var ss = MasterAudio.PlaySound(_titleBgm.name);
                if (ss != null)
                {
                    CurrentBgmName = _titleBgm.name;
                }
                else
                {
                    // A failed PlaySound is tried again on a later frame, and this repeats until
                    // it succeeds or the scene changes. Scenes other than Title, SelectStage and
                    // Game fall through both branches and leave the music as it is.
                    StartCoroutine(DelayMethodFunc(0f, () => { ChangeBgmFunc();}));
                }
            }
        }
        else if (StatusManager.Instance.NowSceneStr == StatusManager.SceneNameEnum.Game)
        {
            if (CurrentBgmName != _gameBgm.name)
            {
                // Entering the game also stops the Jingle bus, so a playing clear jingle does not
                // overlap the game music.
                MasterAudio.StopBus("Jingle");
                MasterAudio.StopBus("Bgm");
                var ss = MasterAudio.PlaySound(_gameBgm.name);
                if (ss != null)
                {
                    CurrentBgmName = _gameBgm.name;
                }
                else
                {
                    StartCoroutine(DelayMethodFunc(0f, () => { ChangeBgmFunc();}));
                }
            }
        }
    }

    public void PlayGachaBgmFunc()
    {
        Debug.Log("PlayGachaBgmFunc ------------------ ");
        if (!DataManager.Instance.GetIsPlayBgmFunc())
        {
            return;
        }

        MasterAudio.StopBus("Bgm");
        // CurrentBgmName is left unchanged here, so ChangeBgmFunc in the same scene still sees the
        // earlier track as current and does not replace this one.
        MasterAudio.PlaySound(_gachaBgm.name);
    }
    public void PlayGachaGetPanelSeFunc()
    {
        Debug.Log("PlayGachaGetPanelSeFunc ------------------ ");
        if (!DataManager.Instance.GetIsPlayBgmFunc())
        {
            return;
        }

        MasterAudio.StopBus("Bgm");
        // Clearing the name lets the ChangeBgmFunc scheduled 2 seconds later restart the scene
        // music. If PlaySound returns null, no return is scheduled.
        CurrentBgmName = "";
        var s = MasterAudio.PlaySound(_gachaGetPanelSE.name);
        if (s != null)
        {
            StartCoroutine(DelayMethodFunc(2f, () => { ChangeBgmFunc();}));
        }
    }

    /// <summary>
    /// ゲームクリア時音を鳴らす
    /// </summary>
    public void PlayGameClearSeFunc()
    {
        Debug.Log("PlayGameClearSEFunc ------------------ ");
        if (!DataManager.Instance.GetIsPlayBgmFunc())
        {
            return;
        }

        MasterAudio.StopBus("Bgm");
        var s = MasterAudio.PlaySound(_gameClearJingle.name);
        //再生できなかったら再実行させる
        if (s == null)
        {
            // Tried again every frame until the jingle plays or the BGM setting is turned off.
            StartCoroutine(DelayMethodFunc(0f, () => { PlayGameClearSeFunc();}));
        }
    }

    /// <summary>
    /// Sound effects are fire-and-forget: the result of PlaySound is not checked and nothing is
    /// retried.
    /// </summary>
    public void PlayClickTitleBtnSeFunc()
    {
        if (!DataManager.Instance.GetIsPlaySeFunc())
        {
            return;
        }
        MasterAudio.PlaySound(_clickTitleBtnSE.name);
    }

    public void PlayClickSeFunc()
    {
        if (!DataManager.Instance.GetIsPlaySeFunc())
        {
            return;
        }
        MasterAudio.PlaySound(_clickSE.name);
    }
    
    public void PlayClickSeBirdFunc()
    {
        if (!DataManager.Instance.GetIsPlaySeFunc())
        {
            return;
        }
        MasterAudio.PlaySound(_clickBirdSE.name);
    }

    public void PlayDrawSeFunc()
    {
        Debug.Log("PlayDrawSEFunc ");
        if (!DataManager.Instance.GetIsPlaySeFunc())
        {
            return;
        }

        MasterAudio.PlaySound(_drawSE.name);
    }
    
    public void PlayGetInkByAdMovieSe()
    {
        Debug.Log("PlayGetInkByAdMovieSe ");
        if (!DataManager.Instance.GetIsPlaySeFunc())
        {
            return;
        }

        MasterAudio.PlaySound(_getInkByAdMovieSE.name);
    }

    /// <summary>
    /// BGM
    /// </summary>
    public void SetIsBgmFunc()
    {
        // The music stops whichever way the setting flips. The setting is turned on before
        // ChangeBgmFunc is called, because ChangeBgmFunc returns early while it is off. The
        // cleared name makes it play even the same track.
        MasterAudio.StopBus("Bgm");
        CurrentBgmName = "";

        if (DataManager.Instance.GetIsPlayBgmFunc())
        {
            DataManager.Instance.SetIsPlayBgmFunc(false);
        }
        else
        {
            DataManager.Instance.SetIsPlayBgmFunc(true);
            ChangeBgmFunc();
        }
    }

    /// <summary>
    /// SE
    /// </summary>
    public void SetIsSeFunc()
    {
        // Stops the effects now playing whichever way the setting flips. Nothing is replayed when
        // it is turned on.
        MasterAudio.StopBus("SE");

        if (DataManager.Instance.GetIsPlaySeFunc())
        {
            DataManager.Instance.SetIsPlaySeFunc(false);
        }
        else
        {
            DataManager.Instance.SetIsPlaySeFunc(true);
        }
    }

    /// <summary>
    /// Always waits one frame before waitTime, so a delay of 0 still defers the action by a frame,
    /// and 2 means one frame plus 2 seconds. A null action is skipped.
    /// </summary>
    IEnumerator DelayMethodFunc(float waitTime, System.Action action)
    {
        yield return null;
        yield return new WaitForSeconds(waitTime);
        action?.Invoke();
    }

    #endregion Method
}
