/*
 * Sets up the game scene: it keeps one static instance, clears the clear flag, switches the BGM,
 * and then waits for StatusManager before it runs NurieManager's setup.
 */
using cakeslice;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStatusManager : MonoBehaviour
{
    public NurieManager NurieManager;
    public static GameStatusManager Instance;

    public static bool IsGameClear;

    void Awake()
    {
        //インスタンス確認
        if (Instance != null)
        {
            //既に存在していたら自身を破棄
            DestroyImmediate(this);
            return;
        }
        // A later copy destroys only its own component with DestroyImmediate, so the first
        // Instance stays in place.
        Instance = this;
    }

    private void Start()
    {
        IsGameClear = false;
        StartCoroutine(InitFunc());
    }

    private IEnumerator InitFunc()
    {
        Debug.Log("StatusManager.Instance : " + StatusManager.Instance);
        SoundManager.Instance.ChangeBgmFunc();
        // Polls once per frame until StatusManager.Instance exists, so NurieManager.InitFunc never
        // starts before it.
        while (!StatusManager.Instance)
        {
            Debug.Log("StatusManager.Instance : " + StatusManager.Instance);
            yield return null;
        }
        Debug.Log("StatusManager.Instance : " + StatusManager.Instance);

        yield return StartCoroutine(NurieManager.InitFunc());
    }
}
