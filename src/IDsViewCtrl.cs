/*
 * Form for entering an ID number and a real name. Confirming stores both on UserInfoMgr, runs
 * EnterCallback and then closes. Closing removes the listeners, clears the callback and destroys
 * the form at once.
 */
using UnityEngine;
using UnityEngine.UI;
using NetEarnSDK;
using System;

public class IDsViewCtrl : MonoBehaviour
{
    public InputField IDField;
    public InputField NameField;
    public Button EnterBtn;
    public Button CloseBtn;
    public Action EnterCallback;

    void Start()
    {
        EnterBtn.onClick.AddListener(OnEnterBtnClick);
        CloseBtn.onClick.AddListener(OnCloseBtnClick);
    }

    void OnEnterBtnClick()
    {
        // Text is stored as typed, including empty fields.
        UserInfoMgr.Instance.PlayerIDs = IDField.text;
        UserInfoMgr.Instance.PlayerRealName = NameField.text;
        if (EnterCallback != null)
        {
            EnterCallback();
        }
        OnCloseBtnClick();
    }

    void OnCloseBtnClick()
    {
        EnterBtn.onClick.RemoveAllListeners();
        CloseBtn.onClick.RemoveAllListeners();
        EnterCallback = null;
        UnityEngine.Object.DestroyImmediate(this.gameObject);
    }
}
