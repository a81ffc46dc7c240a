/*
 * Controls the PVP object's match and level tabs, coin and cup display, name field and back
 * buttons. Awake finds its objects by path, wires the listeners and binds three EventDrivenSystem
 * handlers that OnDestroy unbinds. OnEnable refills the name field and labels, and it shows the
 * match panel only when GameManager's current type is pvp. The back buttons set menu state 1 and
 * reactivate the PVPMenu object; the second one also stops PVE input when in pve mode.
 */
using Common;
using NetEarnSDK;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
/// <summary>
/// Pvp主界面控制类
/// </summary>
public class PvpObjManager : MonoBehaviour {

    private Button matchBtn;//匹配赛按钮，进入比赛界面按钮
    private Button levelBtn;//pve按钮，进入关卡界面按钮
    /// <summary>
    /// Set by the match and level handlers, then read by OnChangePanel to choose which panel and
    /// textures to show.
    /// </summary>
    private bool isPvp;//界面配置，比赛、关卡
    private GameObject matchPanel;//比赛面板，进入比赛界面时设置显示
    private GameObject maskGo;//遮罩层，点击出现比赛界面时弹出显示
    private Button startBtn;//开始按钮，弹出选择押注界面

    private GameObject SelectedGoldPanel;//选择金币面板，当启动界面显示时弹出
    private GameObject imgTips;//文字提示图片
    private GameObject LevelTab;//关卡图片
    private InputField inputText;//输入框，输入游戏名字

    private Text cup_num_txt;//比赛面板的奖杯数量
    private Text goldText;//pvp主界面右下角刷新显示显示金币数量
    private Button goldBtn;//金币按钮
    private Button videoBtn;//视频按钮，点击可观看视频获得金币
    private Button backBtn;//返回按钮
    private Button backBtn2;//返回按钮2

    /// <summary>
    /// The sibling menu object that the back buttons reactivate; its own OnEnable then refreshes
    /// it.
    /// </summary>
    private GameObject PVPMenu;

    /// <summary>
    /// 初始化
    /// </summary>
    void Awake () {
        matchBtn = transform.Find("matchBtn").GetComponent<Button>();
        levelBtn = transform.Find("levelBtn").GetComponent<Button>();
        goldBtn = transform.Find("gold").GetComponent<Button>();
        videoBtn = transform.Find("MatchPanel/bg/Image").GetComponent<Button>();
        goldText = transform.Find("goldText").GetComponent<Text>();
        matchPanel = transform.Find("MatchPanel").gameObject;
        maskGo = transform.Find("mask").gameObject;
        startBtn = transform.Find("MatchPanel/StartBtn").GetComponent<Button>();
        imgTips = transform.parent.Find("Image").gameObject;
        SelectedGoldPanel = transform.parent.parent.Find("SelectedGoldPanel").gameObject;
        LevelTab = transform.parent.parent.Find("LevelTab").gameObject;

        cup_num_txt = transform.Find("MatchPanel/cup_num_bg/cup_num_txt").GetComponent<Text>();
        backBtn = transform.Find("back").GetComponent<Button>();
        backBtn2 = transform.Find("back2").GetComponent<Button>();
        SelectedGoldPanel.SetActive(false);
        inputText = transform.Find("MatchPanel/Image/InputField").GetComponent<InputField>();

        PVPMenu = transform.parent.parent.Find("PVPMenu").gameObject;
        // Saves the player name each time editing ends, including an unchanged or empty value.
        inputText.onEndEdit.AddListener(delegate (string value)
        {
            UserInfo.getInstance().SetPlayerName(value);
        });
        maskGo.SetActive(false);
        matchPanel.SetActive(false);
        matchBtn.onClick.AddListener(() => { OnMatchBtnClick(); });

        levelBtn.onClick.AddListener(() => { OnLevelBtnClick(); });
        startBtn.onClick.AddListener(() => { OnStartButtonClick(); });
        videoBtn.onClick.AddListener(() => { OnGoldButtonClick(); });

        backBtn.onClick.AddListener(OnBackBtnClick);
        backBtn2.onClick.AddListener(OnBackBtnClick2);

        //如果需要订阅的事件在此处修改对应的处理的函数
        EventDrivenSystem.bind(EventDrivenSystem.Type.SELECTED_LEVEL, new EventDrivenSystem.OnEventHandler(OnLevelBtnClick));//进入关卡
        // Keeps the coin and cup labels current while this object exists, even when it is
        // inactive.
        EventDrivenSystem.bind(EventDrivenSystem.Type.UPDATE_COIN_CUP, new EventDrivenSystem.OnEventHandler(OnUpdateGoldAndCup));
        //更新关卡内金币、杯子显示金额  
        EventDrivenSystem.bind(EventDrivenSystem.Type.PASS_ALL_LEVEL, new EventDrivenSystem.OnEventHandler(OnBackBtnClick2));//通过所有关卡
        OnUpdateGoldAndCup();
    }

    /// <summary>
    /// 显示第二菜单
    /// </summary>
    void OnEnable()
    {
        // Refills the field from UserInfo, so the name saved through onEndEdit appears the next
        // time this object is shown.
        inputText.text = UserInfo.getInstance().PlayerName;
        OnUpdateGoldAndCup();
        // The name and labels refresh even without a GameManager; only the choice of match panel
        // needs it.
        if (GameManager.instance == null)
        {
            return;
        }
        if (GameManager.instance.CurGameType == GameManager.GameType.pvp)
        {
            matchPanel.SetActive(true);
        }
        else
        {
            matchPanel.SetActive(false);
        }
    }

    /// <summary>
    /// 返回关卡菜单界面
    /// </summary>
    private void OnBackBtnClick()
    {
        // Setting state 1 first lets PVPMenu's OnPanelShow treat the menu as one to show when it
        // is enabled next.
        UserInfo.getInstance().SetNewMenuSate(1);
        PVPMenu.SetActive(true);
    }

    /// <summary>
    /// 返回主菜单界面
    /// </summary>
    private void OnBackBtnClick2()
    {
        UserInfo.getInstance().SetNewMenuSate(1);
        PVPMenu.SetActive(true);

        //如果是关卡
        if (GameManager.instance.CurGameType == GameManager.GameType.pve)
        {

            //记录是否要禁用发射状态
            if (GameManager.instance.PveCtrl != null)
            {
                // Disabling the PVE controller keeps level play from taking input behind the menu,
                // when that controller exists.
                GameManager.instance.PveCtrl.enabled = false;
            }

            Dictionary<string, string> param = new Dictionary<string, string>();
            // Logs the stored level with the back button stat, and only for pve.
            param["level"] = PlayerPrefs.GetInt("Level").ToString();
            //返回按钮统计
            StatUtil.onEvent(EventType.LEVELGAMEUI_MAIN_BTN, param);
        }
    }

    /// <summary>
    /// 按下匹配按钮
    /// </summary>
    private void OnMatchBtnClick()
    {
        isPvp = true;
        OnChangePanel();
    }

    /// <summary>
    /// 点击关卡按钮
    /// </summary>
    private void OnLevelBtnClick()
    {
        isPvp = false;
        OnChangePanel();
    }

    /// <summary>
    /// 视频按钮
    /// </summary>
    private void OnGoldButtonClick()
    {
        // When no rewarded ad for coins is loaded, the click does nothing; the callback is
        // assigned only when an ad will play.
        if (SdkManager.Instance.CheckAdLoaded(Global.AD_REWARD_GET_COIN))
        {
            SdkManager.closedCallback = new SdkManager.HippoAdClosedCallback(onRewardCallBack);
            SdkManager.Instance.ShowRewardVideoAds(true);
        }
    }

    /// <summary>
    /// 观看视频后收到金币
    /// </summary>
    private void onRewardCallBack()
    {
        Ad.InterstitialAdDisplayConditions.getInstanace().InterstitialDisplayed();

        // A fixed 100 is passed to SetPlayerCoin; the stat below reports UserInfo's PlayerCoin,
        // while the label shows the NetEarnSDK coin.
        int rewardGold = 100;
        UserInfo.getInstance().SetPlayerCoin(rewardGold);
        OnUpdateGoldAndCup();

        Dictionary<string, string> param = new Dictionary<string, string>();
        param["PlayerCoin"] = UserInfo.getInstance().PlayerCoin.ToString();
        StatUtil.onEvent(EventType.SELECTOUGE_ENTER_BTN, param);
    }

    /// <summary>
    /// 更新显示皇冠和金币
    /// </summary>
    private void OnUpdateGoldAndCup()
    {
        // Same sources as PvpMenu.ChangeLabel: the coin from NetEarnSDK UserInfoMgr and the cup
        // count from UserInfo.
        goldText.text = NetEarnSDK.Singleton<NetEarnSDK.UserInfoMgr>.Instance.coin.ToString();
        cup_num_txt.text = "X" + UserInfo.getInstance().PlayerCup;
    }

    /// <summary>
    /// 根据比赛配置或关卡配置修改界面显示
    /// </summary>
    private void OnChangePanel()
    {
        // Both branches swap the match and level button textures as a pair, so exactly one of the
        // two tabs shows its alternate image.
        if (isPvp)
        {
            // The match stat is sent only on the pvp branch; the level branch sends none.
            StatUtil.onEvent(EventType.PVPUI_MATCH_BTN);
            matchPanel.SetActive(true);
            maskGo.SetActive(true);
            matchBtn.transform.GetComponent<RawImage>().texture = Resources.Load("CommonAtlas/match_2") as Texture;
            levelBtn.transform.GetComponent<RawImage>().texture = Resources.Load("CommonAtlas/level_1") as Texture;
            imgTips.SetActive(false);
            LevelTab.SetActive(false);

        }
        else
        {
            matchPanel.SetActive(false);
            maskGo.SetActive(false);
            matchBtn.transform.GetComponent<RawImage>().texture = Resources.Load("CommonAtlas/match_1") as Texture;
            levelBtn.transform.GetComponent<RawImage>().texture = Resources.Load("CommonAtlas/level_2") as Texture;
            imgTips.SetActive(true);
            LevelTab.SetActive(true);
        }
    }

    /// <summary>
    /// 按下开始按钮
    /// </summary>
    private void OnStartButtonClick()
    {
        SelectedGoldPanel.SetActive(true);
    }

    /// <summary>
    /// Unbinds the three handlers that Awake binds.
    /// </summary>
    private void OnDestroy()
    {
        EventDrivenSystem.unbind(EventDrivenSystem.Type.SELECTED_LEVEL, OnLevelBtnClick);
        EventDrivenSystem.unbind(EventDrivenSystem.Type.UPDATE_COIN_CUP, OnUpdateGoldAndCup);
        EventDrivenSystem.unbind(EventDrivenSystem.Type.PASS_ALL_LEVEL, OnBackBtnClick2);
    }
}
