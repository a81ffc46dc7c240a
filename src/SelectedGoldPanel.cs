/*
 * Lets the player pick a PvP stake tier and enter a match. Awake finds the sibling panels and
 * widgets and wires the three buttons. OnEnable preselects the highest tier the player's coins
 * cover, and each arrow click moves the index, refreshes the shown fees and stores them on
 * UserInfo for the match. Entering compares coins with the fee and then either passes the negated
 * cup stake to SetPlayerCup and opens the matching panel, or shows the low-coin tip.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;
using UnityEngine.UI;

public class SelectedGoldPanel : MonoBehaviour
{
    UnityEngine.UI.Button RightBtn;
    UnityEngine.UI.Button LeftBtn;
    UnityEngine.UI.Button enterBtn;
    UnityEngine.UI.Text rewardValue;
    UnityEngine.UI.Text costValue;
    // 杯子数量
    UnityEngine.UI.Text cup_num;
    // 局数和胜利数
    UnityEngine.UI.Text ruleTxt;

    UnityEngine.UI.Text goldTxt;
    private GameObject MatchingPvpPanel;
    private GameObject GoldTipsPanel;
    private GameObject mainMenuPanel;

    /// <summary>
    /// Tier shown now, reloaded by OnUpdateInfo; the entry check reads its CoinFee.
    /// </summary>
    private Pvp pvpInfo;

    private bool isEnough = true;

    /// <summary>
    /// Tier id, kept within 1 to Pvp.MaxIndex by the button handlers.
    /// </summary>
    private int index = 2;

    void Awake()
    {
        GoldTipsPanel = transform.parent.Find("GoldTipsPanel").gameObject;
        GoldTipsPanel.SetActive(false);
        MatchingPvpPanel = transform.parent.Find("MatchingPvpPanel").gameObject;
        MatchingPvpPanel.SetActive(false);

        mainMenuPanel = transform.parent.Find("MainMenu").gameObject;

        rewardValue = transform.Find("com_gold_di/rewardValue").GetComponent<Text>();
        costValue = transform.Find("com_gold_di/costValue").GetComponent<Text>();
        cup_num = transform.Find("com_gold_di/cupImg/cup_num").GetComponent<Text>();
        RightBtn = transform.Find("RightBtn").GetComponent<Button>();
        LeftBtn = transform.Find("LeftBtn").GetComponent<Button>();
        enterBtn = transform.Find("enterBtn").GetComponent<Button>();
        ruleTxt = transform.Find("com_gold_di/com_piaodai/ruleTxt").GetComponent<Text>();
        goldTxt = transform.Find("goldText").GetComponent<Text>();

        LeftBtn.onClick.AddListener(OnLeftButtonClick);
        RightBtn.onClick.AddListener(OnRightButtonClick);
        enterBtn.onClick.AddListener(OnEnterButtonClick);
    }

    void OnEnable()
    {
        index = 2;
        isEnough = true;
        goldTxt.text = PvpTool.CoinNumConvertedToString(UserInfo.getInstance().PlayerCoin);
        // UpdateDefaultIndex leaves index one above the chosen tier; the left-click call below
        // steps it down and loads that tier's info.
        UpdateDefaultIndex();
        // 只有左按钮，及走一次减1
        OnLeftButtonClick();
    }

    private void OnLeftButtonClick()
    {
        // The index is stepped and its info loaded before clamping; OnUpdateInfo ignores ids with
        // no tier.
        index--;
        OnUpdateInfo();
        if (index <= 1)
        {
            index = 1;
        }
        OnChangeBtnState();
    }

    private void OnRightButtonClick()
    {
        index++;
        OnUpdateInfo();
        if (index >= Pvp.MaxIndex)
        {
            index = Pvp.MaxIndex;
        }
        OnChangeBtnState();
    }

    private void OnChangeBtnState()
    {
        // Hides whichever arrow would leave 1..MaxIndex.
        LeftBtn.gameObject.SetActive(index != 1);
        RightBtn.gameObject.SetActive(index != Pvp.MaxIndex);
    }

    private void OnEnterButtonClick()
    {
        // Coins are compared with the fee only here, at entry.
        isEnough = UserInfo.getInstance().PlayerCoin >= pvpInfo.CoinFee;

        if (isEnough)
        {
            UserInfo.getInstance().SetPlayerCup(-UserInfo.getInstance().PlayerCostCup);
            OnChangePanel();
        }
        else
        {
            StatUtil.onEvent(EventType.LACKCOINUI_SHOW);
            GoldTipsPanel.SetActive(true);
        }
    }

    private void OnChangePanel()
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic["index"] = GameManager.instance.pvpMatchId.ToString();
        StatUtil.onEvent(EventType.SELECTOUGE_ENTER_BTN, dic);
        MatchingPvpPanel.SetActive(true);
        this.gameObject.SetActive(false);
        mainMenuPanel.gameObject.SetActive(false);
    }

    private void OnUpdateInfo()
    {
        // Also makes this tier the match id and stores its fees, cups and round rule in UserInfo,
        // which the match reads for its win and draw payouts.
        pvpInfo = Pvp.getPvpInfoById(index);
        if (pvpInfo != null)
        {
            GameManager.instance.pvpMatchId = index;
            rewardValue.text = pvpInfo.CoinFee2_Show;
            costValue.text = pvpInfo.CoinFee_Show;
            cup_num.text = "+" + pvpInfo.CupFee.ToString();

            UserInfo.getInstance().SetPlayerCostCoin(pvpInfo.CoinFee_Show);
            UserInfo.getInstance().SetPlayerRewardCoin(pvpInfo.CoinFee2_Show);
            UserInfo.getInstance().SetPlayerCostCup(pvpInfo.CupFee);
            UserInfo.getInstance().SetCostCoinNum(pvpInfo.CoinFee);
            ruleTxt.text = string.Format("{0}局{1}胜", pvpInfo.Total_round, pvpInfo.Win_round);
            UserInfo.getInstance().SetTotalRound(pvpInfo.Total_round);
            UserInfo.getInstance().SetWinRound(pvpInfo.Win_round);
        }
    }

    private void UpdateDefaultIndex()
    {
        // Scans tiers 1..MaxIndex, and the last one the coins cover decides: index is set to its
        // id plus one. Example: if the coins cover tiers 1 and 2 of 3, index becomes 3 and
        // OnEnable steps it to 2. If no tier is covered, index stays 2, giving tier 1.
        for (int i = 0; i < Pvp.MaxIndex; i++)
        {
            Pvp pvpInfoTmp = Pvp.getPvpInfoById(i + 1);
            if (UserInfo.getInstance().PlayerCoin >= pvpInfoTmp.CoinFee)
            {
                index = i + 2;
            }
        }
        StatUtil.onEvent(EventType.SELECTOUGE_SHOW);
    }

}
