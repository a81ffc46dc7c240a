/*
 * Reward popup that counts down three seconds before revealing its close button. It shows the
 * player's coins with their red-packet value and shows a native ad while open. Choosing the reward
 * plays a rewarded video, whose closing requests double gold and closes the popup. Closing hides
 * the native ad and then destroys the popup.
 */
using NetEarnSDK;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class CommonPopupCtrl : MonoBehaviour
{
    private int second = 3;

    public Text txt_time;
    public Text txt_diamond;
    public Button btn_close;
    public Button btn_close1;
    public Button btn_reward;

    void Start()
    {
        btn_close.onClick.AddListener(OnCloseBtnHandle);
        btn_reward.onClick.AddListener(OnRewardBtnHandle);
        StartCoroutine(TimeDown());
    }

    void OnDestroy()
    {
        btn_close.onClick.RemoveAllListeners();
        btn_reward.onClick.RemoveAllListeners();
    }

    private IEnumerator TimeDown()
    {
        // Updates the label once per second, from 3 to 2, 1 and 0; at 0 btn_close replaces
        // btn_close1.
        while (second > 0)
        {
            yield return new WaitForSeconds(1f);
            second--;
            txt_time.text = second.ToString();

            if (second <= 0)
            {
                txt_time.text = "0";
                btn_close.gameObject.SetActive(true);
                btn_close1.gameObject.SetActive(false);
            }
        }
    }

    public void SetMainInfo(Action action)
    {
        // Coins arrive as a string. 10000 coins count as one voucher, so 12345 coins display as
        // 1.2345.
        var tmpCoin = float.Parse(UserInfoMgr.Instance.coin);
        txt_diamond.text = string.Format("我的金币:{0}=<color=#f86810>{1:N4}</color>红包券", UserInfoMgr.Instance.coin, tmpCoin / 10000f);

        SdkManager.Instance.ShowNativeExpressAds(true);

        // The action runs after the labels and the ad are set.
        if (action != null)
            action();
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    private void OnCloseBtnHandle()
    {
        // The native ad is hidden at 0.2 seconds, before the popup is destroyed at 0.4 seconds.
        Invoke("HideNative", 0.2f);
        UnityEngine.Object.Destroy(this.gameObject, 0.4f);
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    private void OnRewardBtnHandle()
    {
        // The double-gold request is sent once the video closes, then OnCloseBtnHandle runs,
        // both through closedCallback.
        SdkManager.closedCallback = () =>
        {
            SdkManager.Instance.GetGold(HttpApiHelps.GetGoldType.Double, "", (int)HttpApiHelps.GetGoldType.Pass);
            OnCloseBtnHandle();
        };
        SdkManager.Instance.ShowRewardVideoAds(true);
        // Logs the click together with the current level number.
        Dictionary<string, string> para = new Dictionary<string, string>();
        para.Add("levelNo", GameManager.instance.LevelDesignNo.ToString());
        Common.StatUtil.onEvent("880017", para);
    }

    private void HideNative()
    {
        HippoSDKAndroid.hideNativeExpressAd(SdkManager.Instance.AD_NATIVEEXPRESS);
    }
}
