/*
 * Shows the end-of-match PvP result panel. On enable it fills the winner and loser labels from the
 * shared UserInfo singleton, raises a render image with a trophy effect, and then reveals the
 * buttons. The PVP_FINSIH_PANEL event toggles the panel through OnPanelChange, and UPDATE_COIN_CUP
 * refreshes the coin label. From here the player can watch a reward video for coins, start another
 * match if they can afford the entry cost, or return to the main menu; both exit paths clear the
 * scene and then toggle this panel.
 */
using System.Collections;
using Ad;
using Common;
using UnityEngine;
using UnityEngine.UI;

public class PvpFinishPanel : MonoBehaviour
{
    private Text winCup;
    private Text winName;
    private Text winGold;

    private Text loserCup;
    private Text loserName;
    private Text loserGold;

    private Text goldText;

    private Button GetCashBtn;
    private Button ReturnBtn;
    private Button backBtn;
    private GameObject MatchingPvpPanel;
    private GameObject GoldTipsPanel;

    private GameObject renderImgGo;

    /// <summary>
    /// Vertical local positions for the render image. It is reset to startPosY each time the panel
    /// opens and eases up toward endPosY.
    /// </summary>
    private float endPosY = 366f;
    private float startPosY = 50f;

    private float endWinPosX = -258f;
    private float endLosePosX = 216f;


    private GameObject MainMenu;

    private Image winImg;

    private Image winBg;

    private GameObject uiObj;
    
    /// <summary>
    /// Set by the ChangeImgSate coroutine and cleared by Update when the image arrives; while it is
    /// true, Update moves the image every frame.
    /// </summary>
    private bool isUpMove = false;
    private GameObject effect_1;
    private GameObject effect_2;

    /// <summary>
    /// Every child is looked up by a fixed hierarchy path, so renaming any of these objects makes
    /// Find return null and the following access throws. Sibling panels are reached through the
    /// parent transform.
    /// </summary>
    private void Awake()
    {
        uiObj = transform.Find("UIObj").gameObject;
        winImg = transform.Find("UIObj/Win/Win").GetComponent<Image>();
        winBg = transform.Find("UIObj/Win/BG").GetComponent<Image>();
        // The result labels and buttons stay hidden until the rise animation finishes in Update.
        uiObj.SetActive(false);
        MainMenu = transform.parent.Find("MainMenu").gameObject;
        winCup = transform.Find("UIObj/Win/CupLbl").GetComponent<Text>();
        winName = transform.Find("UIObj/Win/NameLbl").GetComponent<Text>();
        winGold = transform.Find("UIObj/Win/GoldLbl").GetComponent<Text>();
        loserCup = transform.Find("UIObj/Lose/CupLbl").GetComponent<Text>();
        loserName = transform.Find("UIObj/Lose/NameLbl").GetComponent<Text>();
        loserGold = transform.Find("UIObj/Lose/GoldLbl").GetComponent<Text>();
        goldText = transform.Find("goldText").GetComponent<Text>();

        GetCashBtn = transform.Find("UIObj/GetCashBtn").GetComponent<Button>();
        ReturnBtn = transform.Find("UIObj/ReturnBtn").GetComponent<Button>();
        GetCashBtn.onClick.AddListener(OnGetCashBtnClick);
        ReturnBtn.onClick.AddListener(OnReturnBtnClick);

        backBtn = transform.Find("UIObj/BackBtn").GetComponent<Button>();
        backBtn.onClick.AddListener(OnBackBtnClick);
        MatchingPvpPanel = transform.parent.Find("MatchingPvpPanel").gameObject;
        GoldTipsPanel = transform.parent.Find("GoldTipsPanel").gameObject;
        renderImgGo = transform.Find("Image").gameObject;
        effect_1 = transform.Find("Camera/eff_jiangbei_1").gameObject;
        effect_1.SetActive(false);
        effect_2 = transform.Find("Camera/eff_jiangbei_2").gameObject;
        effect_2.SetActive(false);
        // Registered once here rather than on each enable. OnPanelChange, reached through
        // PVP_FINSIH_PANEL, shows or hides the panel depending on its current state.
        EventDrivenSystem.bind(EventDrivenSystem.Type.PVP_FINSIH_PANEL, OnPanelChange);
    
        EventDrivenSystem.bind(EventDrivenSystem.Type.UPDATE_COIN_CUP, UpdateGold);
       
    }

    private void OnEnable()
    {
        // Resets the animation each time the panel is shown: labels hidden, effects off, image
        // back at startPosY, and then the coroutine schedules the rise.
        isUpMove = false;
        effect_1.SetActive(false);
        effect_2.SetActive(false);
        ChangeUI();
        renderImgGo.transform.localPosition = new Vector3(renderImgGo.transform.localPosition.x,
            startPosY,
            renderImgGo.transform.localPosition.z);
        StartCoroutine(ChangeImgSate());
        EventDrivenSystem.notify(EventDrivenSystem.Type.UPDATE_COIN_CUP);
    }
    /// <summary>
    /// 更新玩家字体金币
    /// </summary>
    private void UpdateGold()
    {
        goldText.text = PvpTool.CoinNumConvertedToString(UserInfo.getInstance().PlayerCoin);
    }
    /// <summary>
    /// When neither a winner nor a loser name is recorded, the grey lose layout shows the player's
    /// name against the AI name, with the player's cup and coin cost on both sides. Otherwise
    /// WinName gets the reward coins and the loser side shows +0.
    /// </summary>
    private void ChangeUI()
    {
        uiObj.SetActive(false);
        if (UserInfo.getInstance().WinName.Equals(string.Empty)&&UserInfo.getInstance().LoseName.Equals(string.Empty))
        {
            winImg.sprite = Resources.Load("PvpAtlas/pvp_lose", typeof(Sprite)) as Sprite;
            winImg.SetNativeSize();
            
            winBg.sprite = Resources.Load("PvpAtlas/pvp_huise", typeof(Sprite)) as Sprite;
            // Mirrors the background horizontally. The win branch sets the scale back to 1 because
            // the same image is reused between matches.
            winBg.rectTransform.localScale = new Vector3(-1, 1, 1);
            
            winCup.text = "+" + UserInfo.getInstance().PlayerCostCup;
            winName.text = UserInfo.getInstance().PlayerName;
            winGold.text = "+" + UserInfo.getInstance().PlayerCostCoin;

            loserCup.text = "+" + UserInfo.getInstance().PlayerCostCup;
            loserName.text = UserInfo.getInstance().AiName;
            loserGold.text = "+" + UserInfo.getInstance().PlayerCostCoin;
        }
        else
        {
            winImg.sprite = Resources.Load("PvpAtlas/pvp_win", typeof(Sprite)) as Sprite;
            winBg.sprite = Resources.Load("NewMenu/pvp_huangse", typeof(Sprite)) as Sprite;
            winBg.rectTransform.localScale = new Vector3(1, 1, 1);
            winImg.SetNativeSize();
            winCup.text = "+" + UserInfo.getInstance().PlayerCostCup;
            winName.text = UserInfo.getInstance().WinName;
            winGold.text = "+" + UserInfo.getInstance().PlayerRewardCoin;

            loserCup.text = "+0";
            loserName.text = UserInfo.getInstance().LoseName;
            loserGold.text = "+0";
        }

        UpdateGold();
    }

    private void Update()
    {
        if (isUpMove)
        {
            // Each frame moves the image 20% of the remaining distance, so the step shrinks near
            // the target; from 50 toward 366 the first frame lands at 113.2. The 1-unit threshold
            // ends the easing, since the lerp only approaches the target.
            renderImgGo.transform.localPosition = new Vector3(renderImgGo.transform.localPosition.x,
                Mathf.Lerp(renderImgGo.transform.localPosition.y, endPosY, 0.2f),
                renderImgGo.transform.localPosition.z);
            if (renderImgGo.transform.localPosition.y >= endPosY - 1)
            {
                isUpMove = false;
                // Turning effect_2 off and on again restarts it even if it was still active.
                effect_1.SetActive(false);
                effect_2.SetActive(false);
                effect_2.SetActive(true);
                uiObj.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Waits 0.3 seconds before playing the first effect, then 2 more seconds before letting Update
    /// start the rise.
    /// </summary>
    private IEnumerator ChangeImgSate()
    {
        yield return new WaitForSeconds(0.3f);
        effect_1.SetActive(false);
        effect_1.SetActive(true);
        yield return new WaitForSeconds(2.0f);
        isUpMove = true;
        StopCoroutine(ChangeImgSate());
    }

    /// <summary>
    /// Does nothing when no reward ad is loaded. The closed callback is set before the ad is shown,
    /// so the reward runs when the ad closes.
    /// </summary>
    private void OnGetCashBtnClick()
    {
        if (SdkManager.Instance.CheckAdLoaded(Global.AD_REWARD_GET_COIN))
        {
            SdkManager.closedCallback = new SdkManager.HippoAdClosedCallback(onRewardCallBack);
            SdkManager.Instance.ShowRewardVideoAds(true);
        }
    }

    void onRewardCallBack()
    {
        InterstitialAdDisplayConditions.getInstanace().InterstitialDisplayed();
        // The reward amount is fixed at 100 and passed to SetPlayerCoin, then the coin label is
        // refreshed both by event and directly.
        int coin = 100;
        UserInfo.getInstance().SetPlayerCoin(coin);
        EventDrivenSystem.notify(EventDrivenSystem.Type.UPDATE_COIN_CUP);
        StatUtil.onEvent(EventType.SETTLEUI_GETCOIN_BTN);
        UpdateGold();
    }

    /// <summary>
    /// 确认按钮(再来一局)
    /// </summary>
    private void OnReturnBtnClick()
    {
        // Another match needs at least CostCoinNum coins. Otherwise the lack-of-coins tips panel
        // opens and this panel stays visible.
        if (UserInfo.getInstance().PlayerCoin >= UserInfo.getInstance().CostCoinNum)
        {
            InterstitialAd();
            // Hides the ball and tears down the PvP UI and scene objects before the matching panel
            // opens. OnPanelChange then hides this panel, since it is active.
            GameManager.instance.Ball.gameObject.SetActive(false);
            GameManager.instance.DestroyPVPUI();
            SceneController.Instance.ClearSceneObj();
            MatchingPvpPanel.SetActive(true);
            OnPanelChange();
        }
        else
        {
            StatUtil.onEvent(EventType.LACKCOINUI_SHOW);
            GoldTipsPanel.SetActive(true);
        }
    }

    /// <summary>
    /// 插屏广告策略
    /// </summary>
    private void InterstitialAd()
    {
        InterstitialAdDisplayConditions.getInstanace().AreConditionsMet();
        InterstitialAdDisplayConditions.getInstanace().GamePlayed();   
    }

    private void OnFullScreenVideoAdClose(string adType, string adId)
    {
        InterstitialAdDisplayConditions.getInstanace().InterstitialDisplayed();
    }
    private void OnBackBtnClick()
    {
        InterstitialAd();
        // Sets the menu state and keeps CurGameType as pvp before the main menu is shown.
        UserInfo.getInstance().SetNewMenuSate(1);
        GameManager.instance.DestroyPVPUI();
        GameManager.instance.CurGameType = GameManager.GameType.pvp;
        MainMenu.SetActive(true);
        SceneController.Instance.ClearSceneObj();
        OnPanelChange();
    }

    /// <summary>
    /// Flips the panel's active state. Activating it runs OnEnable, which restarts the result
    /// animation.
    /// </summary>
    private void OnPanelChange()
    {
        if (gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }
}
