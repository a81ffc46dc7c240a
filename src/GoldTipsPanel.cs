/*
 * Coin-shortage popup; Awake finds its three buttons and two sibling panels, SelectedGoldPanel and
 * PvpFinishPanel, under the same parent. The close button only hides this panel. The text button
 * hides it and both siblings, tears down the PVP UI through GameManager and broadcasts
 * SELECTED_LEVEL. The look button plays a reward video when one is loaded, and the video's closed
 * callback grants 100 coins, refreshes the coin label on SelectedGoldPanel and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown when the player lacks coins for a match; the buttons close it, leave the match flow or play
/// a reward video for coins.
/// </summary>
public class GoldTipsPanel : MonoBehaviour
{
    Button TextBtn;
    Button lookBtn;
    GameObject SelectedGoldPanel;

    Button CloseBtn;

    Text goldText;

    GameObject PvpFinishPanel;

    void Awake()
    {
        CloseBtn = transform.Find("CloseBtn").GetComponent<Button>();
        // The siblings are looked up from transform.parent, so this panel must share a parent with
        // PvpFinishPanel and SelectedGoldPanel.
        PvpFinishPanel = transform.parent.Find("PvpFinishPanel").gameObject;
        CloseBtn.onClick.AddListener(OnCloseBtnClick);
        SelectedGoldPanel = transform.parent.Find("SelectedGoldPanel").gameObject;
        goldText = SelectedGoldPanel.transform.Find("goldText").GetComponent<Text>();
        TextBtn = transform.Find("TextBtn").GetComponent<Button>();
        TextBtn.onClick.AddListener(() => { OnTextBtnClick(); });
        lookBtn = transform.Find("lookBtn").GetComponent<Button>();
        lookBtn.onClick.AddListener(() => { OnGoldButtonClick(); });
    }
    void OnCloseBtnClick()
    {
        gameObject.SetActive(false);

        //埋点
        Common.StatUtil.onEvent(EventType.LACKCOINUI_CLOSE_BTN);
    }

    void OnTextBtnClick()
    {


        //埋点
        Common.StatUtil.onEvent(EventType.LACKCOINUI_NO_BTN);

        gameObject.SetActive(false);
        SelectedGoldPanel.SetActive(false);
        PvpFinishPanel.SetActive(false);
        GameManager.instance.DestroyPVPUI();
        //游戏任务通知
        EventDrivenSystem.notify(EventDrivenSystem.Type.SELECTED_LEVEL);
    }


    void OnGoldButtonClick()
    {
        //埋点
        Common.StatUtil.onEvent(EventType.LACKCOINUI_AD_BTN);
        // When no reward ad is loaded, the click only records the stat event.
        if (SdkManager.Instance.CheckAdLoaded(Global.AD_REWARD_GET_COIN))
        {
            // The callback is stored in a static field on SdkManager, so this panel replaces
            // whatever closed callback was registered before.
            SdkManager.closedCallback = new SdkManager.HippoAdClosedCallback(onRewardCallBack);
            SdkManager.Instance.ShowRewardVideoAds(true);
        }
    }

    void onRewardCallBack()
    {
        Ad.InterstitialAdDisplayConditions.getInstanace().InterstitialDisplayed();
        // SetPlayerCoin takes a change in coins rather than a total, as MatchingPvpPanel passes a
        // negative amount to charge the entry fee.
        int gold = 100;
        //给玩家加钱
        UserInfo.getInstance().SetPlayerCoin(gold);
        //派发给UI界面更新
        EventDrivenSystem.notify(EventDrivenSystem.Type.UPDATE_COIN_CUP);
        goldText.text = PvpTool.CoinNumConvertedToString(UserInfo.getInstance().PlayerCoin);
        gameObject.SetActive(false);

    }
}
