/*
 * Destroys its own GameObject in Awake when StatusManager.IsDebug is false and the object's name
 * contains "DEBUG".
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BtnAllDataServerToLocal : MonoBehaviour {

    private void Awake()
    {
        if (!StatusManager.IsDebug && this.gameObject.name.Contains("DEBUG"))
        {
            Destroy(this.gameObject);
        }
    }

    // Use this for initialization
    void Start () {
        this.GetComponent<Button>().onClick.AddListener(() =>
        {
        });
    }
}
