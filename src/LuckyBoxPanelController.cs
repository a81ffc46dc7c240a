/*
 * Lucky-box reward panel. Show sets up a closed box with an ad button and reveals a later button
 * after 3 seconds. Opening the box, by the ad button or the first item-button press, plays the box
 * animation. Its LuckyBox_Opened event leads to OnAnimtionFinish, which plays a rewarded video
 * whose close callback draws a ball from LuckyBoxManager and shows it as a spinning gift. Later
 * and receive both request pass gold, hide the panel and run the close callback; Init runs on the
 * first Show or ShowGift.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Common;
using Config;
using Ad;

public class LuckyBoxPanelController : MonoBehaviour
{
    public GameObject boxNode;
    public GameObject giftNode;
    private System.Action closeCallback;
    private GameObject laterButton;
    private GameObject adButton;
    private GameObject receiveButton;
    private Image starImage;
    private Transform feipanEffect;
    private Transform luckyBoxOpenEffect;
    private Transform luckyBoxIdleEffect;
    private Button itemBtn;

    private Animator boxAnimator;

    private bool isInit = false;
    private bool isOpen = false;

    /// <summary>
    /// 0 while the star fades in, 1 while it fades out.
    /// </summary>
    private int alphaDir;

    /// <summary>
    /// Fixed-step counter that paces the star fade to every fifth step.
    /// </summary>
    private int alphaCount;

    /// <summary>
    /// Set by ShowGift and cleared by Hide; while true, FixedUpdate spins the gift.
    /// </summary>
    private bool isCanRotate;

    private void Init()
    {
        // Footer buttons and the star are found by path from the scene's Canvas, and the effects
        // and item button from this panel; renaming any of them breaks Init.
        Transform canvas = GameObject.Find("Canvas").transform;
        laterButton = canvas.Find("LuckyBoxPanel/Footer/LaterButton").gameObject;
        adButton = canvas.Find("LuckyBoxPanel/Footer/AdButton").gameObject;
        receiveButton = canvas.Find("LuckyBoxPanel/Footer/ReceiveButton").gameObject;
        starImage = canvas.Find("LuckyBoxPanel/Body/Star").gameObject.GetComponent<Image>();
        boxAnimator = boxNode.transform.Find("LuckyBox").GetComponent<Animator>();
        feipanEffect = transform.Find("Body/eff_feipan");
        luckyBoxIdleEffect = transform.Find("Body/effect_luckybox_idle");
        luckyBoxOpenEffect = transform.Find("Body/effect_luckybox_open");
        itemBtn = transform.Find("Footer/ItemButton").GetComponent<Button>();
        laterButton.GetComponent<Button>().onClick.AddListener(() => { OnLaterButtonClick(); });
        adButton.GetComponent<Button>().onClick.AddListener(() => { OnAdButtonClick(); });
        receiveButton.GetComponent<Button>().onClick.AddListener(() => { OnReceiveButtonClick(); });
        itemBtn.onClick.AddListener(() => { OnContentBtnClick(); });

        // The panel starts hidden until Show or ShowGift reveals it.
        Hide();

        // Links the end of the box animation to the rewarded video.
        EventDrivenSystem.bind(EventDrivenSystem.Type.LuckyBox_Opened, OnAnimtionFinish);
        isInit = true;
    }

    private void Hide()
    {
        laterButton.SetActive(false);
        receiveButton.SetActive(false);
        this.gameObject.SetActive(false);
        boxNode.SetActive(false);
        isCanRotate = false;
        giftNode.SetActive(false);
    }

    void FixedUpdate()
    {
        // Turns one degree per fixed step around the vertical axis.
        if (isCanRotate)
        {
            giftNode.transform.Rotate(Vector3.up, 1);
        }
        // Direction flips above 0.95 alpha and below 0.20 alpha, so the star pulses between those
        // levels.
        if (alphaDir == 0 && starImage.color.a > 0.95)
        {
            alphaDir = 1;
        }
        else if (alphaDir == 1 && starImage.color.a < 0.20)
        {
            alphaDir = 0;
        }
        // Wrapping at 10000 keeps the counter bounded; 10000 is a multiple of 5, so the cadence is
        // unchanged across the wrap.
        alphaCount = (alphaCount + 1) % 10000;
        if (alphaCount % 5 == 0)
        {
            // Each change moves alpha by 0.1. Starting from 0.2, it passes 0.95 after eight
            // changes, which is 40 fixed steps.
            if (alphaDir == 0)
            {
                starImage.color = new Color(255, 255, 255, starImage.color.a + 0.1f);
            }
            else
            {
                starImage.color = new Color(255, 255, 255, starImage.color.a - 0.1f);
            }
        }
    }
    public void Show()
    {
        if (!isInit)
        {
            Init();
        }
        // A new box model is built each time, so the previous opening does not carry over.
        renewBoxNode();
        // Resets the item button so that its first press opens the box.
        isOpen = false;
        StatUtil.onEvent(EventType.LUCKYBOX_SHOW);
        this.gameObject.SetActive(true);
        boxNode.SetActive(true);
        giftNode.SetActive(false);
        laterButton.SetActive(false);
        adButton.SetActive(true);
        receiveButton.SetActive(false);
        feipanEffect.gameObject.SetActive(false);
        luckyBoxOpenEffect.gameObject.SetActive(false);
        luckyBoxIdleEffect.gameObject.SetActive(true);
        // Cancelled if the player opens the box first.
        Invoke("ShowLaterButton", 3.0f);
    }

    public void ShowGift(Ball reward)
    {
        // The reward becomes the current ball before it is displayed, and gainNewBall records it
        // afterwards.
        UserInfo.getInstance().changeCurrBallId(reward.ballId);
        Dictionary<string, string> paras = new Dictionary<string, string>();
        paras["skin"] = reward.ballId.ToString();
        StatUtil.onEvent(EventType.LUCKYBOX_GETNEWSKIN, paras);

        if (!isInit)
        {
            Init();
        }
        this.gameObject.SetActive(true);
        boxNode.SetActive(false);
        giftNode.SetActive(true);
        laterButton.SetActive(false);
        adButton.SetActive(false);
        receiveButton.SetActive(true);
        feipanEffect.gameObject.SetActive(true);
        luckyBoxOpenEffect.gameObject.SetActive(false);
        luckyBoxIdleEffect.gameObject.SetActive(false);
        // The ball model is parented to giftNode at its origin and tipped -90 degrees around X.
        GameObject prefab = BallManager.getBallGameObject(reward);
        clearGifts();
        prefab.transform.parent = giftNode.transform;
        prefab.transform.rotation = Quaternion.Euler(-90, 0, 0);
        prefab.transform.localPosition = Vector3.zero;
        isCanRotate = true;
        UserInfo.getInstance().gainNewBall(reward.ballId);
    }

    private void clearGifts()
    {
        int childCount = giftNode.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Destroy(giftNode.transform.GetChild(0).gameObject);
        }
    }

    private void renewBoxNode()
    {
        int childCount = boxNode.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Destroy(boxNode.transform.GetChild(0).gameObject);
        }
        var prefab = Resources.Load("UI/LuckyBox");
        GameObject boxObject = (GameObject)Instantiate(prefab);
        // Placed, tilted and scaled to 0.8 under boxNode.
        boxObject.transform.parent = boxNode.transform;
        boxObject.transform.localPosition = Vector3.zero;
        boxObject.transform.localEulerAngles = new Vector3(-7.3f, 22.63f, -2f);
        boxObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        // The animator of the new instance replaces the one found in Init.
        boxAnimator = boxObject.GetComponent<Animator>();
        // Replaces the ad button's listeners with a single open handler.
        adButton.GetComponent<Button>().onClick.RemoveAllListeners();
        adButton.GetComponent<Button>().onClick.AddListener(() => { OnAdButtonClick(); });
    }


    public void SetCloseCallback(System.Action closeFun)
    {
        this.closeCallback = closeFun;
    }

    private void ShowLaterButton()
    {
        laterButton.SetActive(true);
    }

    private void OnLaterButtonClick()
    {
        StatUtil.onEvent(EventType.LUCKYBOX_NOTHANKS_BTN);
        GetGold();
        OnClose();
    }

    private void OnAdButtonClick()
    {
        StatUtil.onEvent(EventType.LUCKYBOX_OPEN_AD_BTN);
        // Opening the box starts the animation. The LuckyBox_Opened event then calls
        // OnAnimtionFinish, which plays the reward video. The gold comes with receive.
        boxAnimator.SetBool("IsOpen", true);
        // Opening stops the later button from appearing.
        this.CancelInvoke("ShowLaterButton");
    }

    private void OnReceiveButtonClick()
    {
        StatUtil.onEvent(EventType.LUCKYBOX_NEWSKIN_BTN);
        GetGold();
        OnClose();
    }

    /// <summary>
    /// 领取金币
    /// </summary>
    private void GetGold()
    {
        // The Pass reward is requested for the previous level number. Later and receive each
        // call this; a showing ends through one of them.
        SdkManager.Instance.GetGold(NetEarnSDK.HttpApiHelps.GetGoldType.Pass, (GameManager.instance.LevelDesignNo - 1).ToString(), -1);
    }

    private void OnRewardCallBack()
    {
        // Runs when the rewarded video closes: the drawn ball is shown, and the interstitial
        // display conditions are notified that an ad was displayed.
        Ball ball = LuckyBoxManager.openLuckyBox();
        ShowGift(ball);
        InterstitialAdDisplayConditions.getInstanace().InterstitialDisplayed();

    }

    private void OnAnimtionFinish()
    {
        feipanEffect.gameObject.SetActive(false);
        luckyBoxOpenEffect.gameObject.SetActive(true);
        luckyBoxIdleEffect.gameObject.SetActive(false);
        AudioSource.PlayClipAtPoint(GameManager.instance.LoadAudio("LuckyBoxOpen"), Camera.main.transform.position);// 壳子开启声

        // The ball is drawn only through this video close callback.
        SdkManager.closedCallback = OnRewardCallBack;
        SdkManager.Instance.ShowRewardVideoAds(true);
    }

    private void OnContentBtnClick()
    {
        // Show resets isOpen, so in each showing the first press opens the box and later ones
        // act as receive.
        if (!isOpen)
        {
            OnAdButtonClick();
            isOpen = true;
        }
        else
        {
            OnReceiveButtonClick();
        }
    }

    private void OnDestroy()
    {
        EventDrivenSystem.unbind(EventDrivenSystem.Type.LuckyBox_Opened, OnAnimtionFinish);
    }

    private void OnClose()
    {
        Hide();
        // closeCallback comes from SetCloseCallback, and the panel is hidden before it runs.
        closeCallback();
    }
}
