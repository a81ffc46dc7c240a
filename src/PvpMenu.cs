/*
 * Runs the main menu that leads into either match (PVP) or level (PVE) play. Awake finds its child
 * and sibling UI objects by path, wires the button listeners, and binds three EventDrivenSystem
 * handlers that OnDestroy unbinds. Every OnEnable refreshes the coin and cup labels, the shake
 * icon, the lucky box buttons, the match lock and the level wait overlay. Picking match or level
 * sets GameManager's game type, swaps the visible panels in OnChangePanel, and then hides this
 * menu through OnClose. The box and gold buttons play a rewarded video and hand SdkManager a
 * callback that runs when the ad closes.
 */
using Common;
using NetEarnSDK;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Pvp主界面控制类
/// </summary>
public class PvpMenu : MonoBehaviour
{
	private bool isPvp;//界面配置，比赛、关卡

	private bool isFirst;//是否第一次进入界面，根据新手指引判断

	private bool isShake;//手机是否震动开关

	/// <summary>
	/// Compared with the stored "Level" preference in ChangeMatchedClick. With the default of -1,
	/// any stored level of zero or more leaves the match button unlocked.
	/// </summary>
	public int lockLevel = -1;//匹配赛锁定关卡等级

	private Button matchBtn;//匹配赛按钮，进入比赛界面按钮
	private Button levelBtn;//pve按钮，进入关卡界面按钮
	private Button startBtn;//开始按钮，弹出选择押注界面
	private Button videoBtn;//视频按钮，点击可观看视频获得金币
	private Button shakeBtn;//享受摇晃，设置手机是否震动
	private Button userIconBtn;//用户icon按钮，可打开用户具体信息界面

	private Text cup_num_txt;//pvp主界面右上角的奖杯数量
	private Text goldText;//pvp主界面右下角刷新显示显示金币数量
	private Text goldText_menu;//显示金币文本框菜单栏
	private Text lockText;//解锁提示文本

	private Text userGoldText;//用户信息金币文本

	private GameObject matchPanel;//比赛面板，进入比赛界面时设置显示
	private GameObject maskGo;//遮罩层，点击出现比赛界面时弹出显示
	private GameObject SelectedGoldPanel;//选择金币面板，当启动界面显示时弹出
	private GameObject imgTips;//文字提示图片
	private GameObject LevelTab;//关卡图片
	private GameObject upGo;//金色箱子
	private GameObject finishPanel;//结束返回面板
	private GameObject backBtn;//返回按钮，返回进入游戏的界面
	private GameObject backBtn2;//返回按钮2，返回最前面的主菜单
	private GameObject skinBtn;//皮肤按钮
	private GameObject matchMask;//比赛遮罩，锁定等级的遮罩
	private GameObject wait;//等待



	private Image userIcon;//页面小球头像

	private Frizbycontrol frizbyCtrl;//小球类
	private LuckyBoxPanelController luckyBoxController;//幸运箱子界面控制类
	/// <summary>
	/// Awake keys these 0 to 2, and each key equals the numeric suffix of the object's name, which
	/// OnBoxClick parses back.
	/// </summary>
	private Dictionary<int, GameObject> boxBtnGoArr = new Dictionary<int, GameObject>();//幸运箱子集合
	/// <summary>
	/// Main menu copies of the three boxes; onAnimationStop shows one only while an unopened box
	/// exists for that slot.
	/// </summary>
	private Dictionary<int, GameObject> mainMenu_boxBtnGoArr = new Dictionary<int, GameObject>();
	//首页幸运箱子集合


	//初始化
	void Awake()
	{
		backBtn = transform.parent.Find("MainMenu/PVPObj/back").gameObject;
		backBtn2 = transform.parent.Find("MainMenu/PVPObj/back2").gameObject;
		skinBtn = transform.parent.Find("MainMenu/SkinBtn").gameObject;
		matchBtn = transform.Find("matchBtn").GetComponent<Button>();
		matchMask = transform.Find("matchBtn/Image").gameObject;
		lockText = transform.Find("matchBtn/Image/lockTxt").GetComponent<Text>();

		levelBtn = transform.Find("levelBtn").GetComponent<Button>();
		shakeBtn = transform.Find("shake").GetComponent<Button>();

		upGo = levelBtn.transform.Find("up").gameObject;
		videoBtn = transform.Find("di03/Image").GetComponent<Button>();
		luckyBoxController = transform.parent.Find("LuckyBoxPanel").GetComponent<LuckyBoxPanelController>();

		// Builds paths such as "di00/Image_0" from the index. childGo is declared inside the loop,
		// so each listener captures its own object and not the last one.
		for (int i = 0; i < 3; i++)
		{

			GameObject childGo = transform.Find("di0" + i + "/Image_" + i).gameObject;
			boxBtnGoArr[i] = childGo;
			boxBtnGoArr[i].GetComponent<Button>().onClick.AddListener(() =>
			{
				OnBoxClick(childGo);
			});

			GameObject childGo2 = transform.parent.Find("MainMenu/BoxBtn_" + i).gameObject;
			// Starts hidden; onAnimationStop decides later whether each slot is shown.
			childGo2.SetActive(false);
			mainMenu_boxBtnGoArr[i] = childGo2;
		}

		finishPanel = transform.parent.Find("PvpFinishPanel").gameObject;
		// Adds the PvpFinishPanel component at runtime, then hides the panel until it is needed.
		finishPanel.AddComponent<PvpFinishPanel>();
		finishPanel.SetActive(false);

		matchPanel = transform.parent.Find("MainMenu/PVPObj/MatchPanel").gameObject;
		maskGo = transform.parent.Find("MainMenu/PVPObj/mask").gameObject;
		startBtn = transform.parent.Find("MainMenu/PVPObj/MatchPanel/StartBtn").GetComponent<Button>();
		imgTips = transform.parent.Find("MainMenu/Image").gameObject;
		SelectedGoldPanel = transform.parent.Find("SelectedGoldPanel").gameObject;
		goldText = transform.parent.Find("MainMenu/PVPObj/goldText").GetComponent<Text>();
		LevelTab = transform.parent.Find("LevelTab").gameObject;

		cup_num_txt = transform.parent.Find("MainMenu/PVPObj/MatchPanel/cup_num_bg/cup_num_txt").GetComponent<Text>();
		goldText_menu = transform.Find("goldText").GetComponent<Text>();
		userGoldText = transform.Find("information/txt_gold").GetComponent<Text>();
		userIconBtn = transform.Find("information/iconBtn").GetComponent<Button>();
		userIcon = transform.Find("information/icon").GetComponent<Image>();

		wait = transform.Find("levelBtn/Wait").gameObject;

		SelectedGoldPanel.SetActive(false);
		maskGo.SetActive(false);
		matchPanel.SetActive(false);
		matchBtn.onClick.AddListener(OnMatchBtnClick);
		levelBtn.onClick.AddListener(OnLevelBtnClick);

		startBtn.onClick.AddListener(OnStartButtonClick);

		videoBtn.onClick.AddListener(OnGoldButtonClick);

		shakeBtn.onClick.AddListener(OnShakeBtnClick);

		// Sets menu state 1 before reading NewMenuSate, so isFirst reflects that state.
		// OnPanelShow reads it again on every enable, after OnClose may have set state 2.
		UserInfo.getInstance().SetNewMenuSate(1);
		isFirst = UserInfo.getInstance().NewMenuSate;

		//如果需要订阅的事件在此处修改对应的处理的函数
		EventDrivenSystem.bind(EventDrivenSystem.Type.SELECTED_LEVEL, new EventDrivenSystem.OnEventHandler(OnLevelBtnClick));//（关卡）进入关卡
		EventDrivenSystem.bind(EventDrivenSystem.Type.UPDATE_GOLD, new EventDrivenSystem.OnEventHandler(ChangeLabel));//刷新页面显示
		EventDrivenSystem.bind(EventDrivenSystem.Type.PASS_ALL_LEVEL, new EventDrivenSystem.OnEventHandler(ChangeLevelBtn));//通过所有关卡

		userIconBtn.onClick.AddListener(OnUserIconBtnClick);//打开用户icon界面

		ChangeLabel();

	}

	void OnEnable()
	{
		// OnPanelShow may deactivate this object through OnClose, but the refreshes after it still
		// run in the same call.
		OnPanelShow();
		ChangeLabel();
		OnChangeShake();
		onAnimationStop();
		ChangeMatchedClick();
		ChangeLevelBtn();
	}

	/// <summary>
	/// 界面显示
	/// </summary>
	private void OnPanelShow()
	{


		isFirst = UserInfo.getInstance().NewMenuSate;
		if (isFirst)
		{
			//界面显示状态，需要显示主界面时发送当前事件
			StatUtil.onEvent(EventType.MAINUI_SHOW);
			gameObject.SetActive(true);
		}
		else if (!UserInfo.getInstance().isFirstStartGameShow())
		{
			// Without the first-menu flag, the menu closes itself unless the first-start check in
			// UserInfo asks for it to stay.
			OnClose();
		}

		// The golden box on the level button follows only the first-start check, whichever branch
		// ran above.
		if (UserInfo.getInstance().isFirstStartGameShow())
		{
			upGo.SetActive(true);
		}
		else
		{
			upGo.SetActive(false);
		}

	}

	/// <summary>
	/// 点击匹配按钮时，如果没达到设置的关卡等级，则弹出pvp需要解锁设置的关卡等级
	/// </summary>
	private void ChangeMatchedClick()
	{
		//如果已通关等级大于已解锁等级
		if (PlayerPrefs.GetInt("Level") >= lockLevel)
		{
			// Only the Button component is toggled, so the object stays visible while matchMask
			// covers it when locked.
			matchBtn.enabled = true;
			matchMask.gameObject.SetActive(false);
			lockText.text = "";
		}
		else
		{
			// Shows how many levels remain; for example, with lockLevel 5 and a stored level of 2
			// the text shows 3.
			lockText.text = string.Format("还有<color=#ffea00>{0}</color>关解锁", lockLevel - PlayerPrefs.GetInt("Level"));
			matchBtn.enabled = false;
			matchMask.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 当等级大于最大等级的时候提高体验
	/// </summary>
	private void ChangeLevelBtn()
	{
		// Uses the same threshold as the early return in OnLevelBtnClick, so the wait overlay
		// appears exactly when level entry is refused.
		var pastMaxLevel = PlayerPrefs.GetInt("Level") > Global.MAX_LEVEL;
		Debug.Log(PlayerPrefs.GetInt("Level") + "-------------");
		wait.gameObject.SetActive(pastMaxLevel);
	}


	/// <summary>
	/// 修改页面显示的金币数量，关卡等
	/// </summary>
	private void ChangeLabel()
	{
		Debug.Log("=======ChangeLabel=======" + NetEarnSDK.Singleton<NetEarnSDK.UserInfoMgr>.Instance.coin);
		// Looks up the level button's Text child on each call, so the level label also refreshes
		// whenever UPDATE_GOLD fires.
		levelBtn.transform.Find("Text").GetComponent<Text>().text = string.Format("第{0}关", PlayerPrefs.GetInt("Level"));
		// All three coin labels read the NetEarnSDK UserInfoMgr coin, not UserInfo; the cup count
		// comes from UserInfo.
		goldText.text = NetEarnSDK.Singleton<NetEarnSDK.UserInfoMgr>.Instance.coin.ToString();
		cup_num_txt.text = "X" + UserInfo.getInstance().PlayerCup;
		goldText_menu.text = NetEarnSDK.Singleton<NetEarnSDK.UserInfoMgr>.Instance.coin.ToString();
		userGoldText.text = NetEarnSDK.Singleton<NetEarnSDK.UserInfoMgr>.Instance.coin.ToString();
	}

	/// <summary>
	/// 是否可震动状态
	/// </summary>
	private void OnChangeShake()
	{
		isShake = UserInfo.getInstance().IsShake;
		if (isShake)
		{
			// shake02 marks vibration as on and shake01 as off. The value is reread from UserInfo
			// each time, so the icon follows the stored setting.
			shakeBtn.gameObject.GetComponent<Image>().sprite = Resources.Load("NewMenu/shake02", typeof(Sprite)) as Sprite;
		}
		else
		{
			shakeBtn.gameObject.GetComponent<Image>().sprite = Resources.Load("NewMenu/shake01", typeof(Sprite)) as Sprite;
		}
	}

	/// <summary>
	/// 幸运界面弹出
	/// </summary>
	/// <param name="go"></param>
	private void OnBoxClick(GameObject go)
	{
		// Takes the part after '_' in names such as "Image_2", so 2 becomes the key into
		// boxBtnGoArr. This depends on the naming used in Awake.
		int num = int.Parse(go.name.Split('_')[1]);

		// The box slot is hidden as soon as the ad starts, before any reward arrives;
		// onAnimationStop shows it again later.
		openLuckyBox();

		//幸运箱子置灰
		boxBtnGoArr[num].SetActive(false);

		//观看视频看广告
		StatUtil.onEvent(EventType.MAIN_LUCKYBOX_AD);
	}

	/// <summary>
	/// 播放看视频，打开箱子
	/// </summary>
	private void openLuckyBox()
	{
		// The callback is stored in a static field before the ad starts, so the ad that closes
		// runs whichever callback was assigned last.
		SdkManager.closedCallback = new SdkManager.HippoAdClosedCallback(OnLuckyBoxRewardCallBack);
		SdkManager.Instance.ShowRewardVideoAds(true);
		StatUtil.onEvent(EventType.MAINUI_BOX_BTN);
	}
	/// <summary>
	/// 关闭打开宝箱界面
	/// </summary>
	private void onLuckyBoxPanelClose()
	{
		// Restores the player ball from the skin preview that ShowGift may have applied, whenever
		// that component is found.
		frizbyCtrl = GameManager.instance.Ball.GetComponent<Frizbycontrol>();
		if (frizbyCtrl != null)
		{
			frizbyCtrl.changeToNormalBall();
		}
		// Removes the TouchIgnore added in OnLuckyBoxRewardCallBack, so touches reach the menu
		// again once the gift panel closes.
		Destroy(gameObject.GetComponent<TouchIgnore>());
		onAnimationStop();
		finishPanel.SetActive(false);
	}

	/// <summary>
	/// 点击视频广告领取皮肤
	/// </summary>
	private void OnLuckyBoxRewardCallBack()
	{
		// Reports the rewarded ad to the interstitial display conditions, in the same way
		// onRewardCallBack does.
		Ad.InterstitialAdDisplayConditions.getInstanace().InterstitialDisplayed();

		//瞬间点击拦截 广告播放完成继续打开箱子界面
		gameObject.AddComponent<TouchIgnore>();
		// LuckyBoxManager picks the ball from an unopened box; the close callback is set before
		// ShowGift so that closing the panel always runs the cleanup.
		Ball ball = LuckyBoxManager.openLuckyBox();

		//皮肤界面关闭
		luckyBoxController.SetCloseCallback(() => { onLuckyBoxPanelClose(); });

		//皮肤界面设置
		luckyBoxController.ShowGift(ball);
	}


	/// <summary>
	/// 匹配按钮
	/// </summary>
	private void OnMatchBtnClick()
	{
		// The main menu box shortcuts are hidden while the match panel is open.
		foreach (var item in mainMenu_boxBtnGoArr)
		{
			item.Value.SetActive(false);
		}
		isPvp = true;
		// The game type must be set before OnChangePanel, because OnClose inside it stops
		// GameManager's animation for the new mode.
		GameManager.instance.CurGameType = GameManager.GameType.pvp;
		OnChangePanel();
		//关闭单人玩家
		GameManager.instance.Ball.gameObject.SetActive(false);
		// Hides the single-player ball and clears scene objects, so the match starts from an empty
		// scene.
		SceneController.Instance.ClearSceneObj();

		Dictionary<string, string> param = new Dictionary<string, string>();
		// Sends the stored level as the "level" parameter with the stat event.
		param["level"] = PlayerPrefs.GetInt("Level").ToString();
		StatUtil.onEvent(EventType.MAINUI_PVP_BTN, param);
	}

	/// <summary>
	/// 点击关卡按钮
	/// </summary>
	private void OnLevelBtnClick()
	{
		//超出最大等级就没有这个操作
		if (PlayerPrefs.GetInt("Level") > Global.MAX_LEVEL)
		{
			// Past the final level, this button and the SELECTED_LEVEL event bound in Awake both
			// do nothing.
			return;
		}

		isPvp = false;
		GameManager.instance.CurGameType = GameManager.GameType.pve;
		OnChangePanel();
		GameManager.instance.StartInitPVEScene();

		StatUtil.onEvent(EventType.MAINUI_LEVEL_BTN);
	}

	/// <summary>
	/// 点击后播放视频领取金币
	/// </summary>
	private void OnGoldButtonClick()
	{
		SdkManager.closedCallback = new SdkManager.HippoAdClosedCallback(onRewardCallBack);
		SdkManager.Instance.ShowRewardVideoAds(true);
		// Requests doubled gold right away with the current level design number, separate from the
		// 100 coins given in onRewardCallBack after the ad closes.
		SdkManager.Instance.GetGold(HttpApiHelps.GetGoldType.Double, GameManager.instance.LevelDesignNo.ToString(), SdkManager.GetGoldFrom.VideoGetGold);
		StatUtil.onEvent(EventType.MAINUI_GETCOIN_BTN);
	}

	/// <summary>
	/// 更新金币
	/// </summary>
	private void onRewardCallBack()
	{
		Ad.InterstitialAdDisplayConditions.getInstanace().InterstitialDisplayed();

		// Passes a fixed 100 to SetPlayerCoin; ChangeLabel then shows the coin value held by
		// NetEarnSDK.
		int rewardGold = 100;
		UserInfo.getInstance().SetPlayerCoin(rewardGold);
		//更新页面显示金币数量
		ChangeLabel();
	}

	/// <summary>
	/// 点击icon按钮，跳转到用户具体信息界面，需要加载具体的资源管理
	/// </summary>
	private void OnUserIconBtnClick()
	{
		StatUtil.onEvent("880010");
		// Loads the personal view prefab and puts it under the object named "Canvas"; a new copy
		// is made on every click.
		Instantiate(Resources.Load("UI/PersonalView/ui_personalView"), GameObject.Find("Canvas").transform);
	}

	/// <summary>
	/// 修改面板显示
	/// </summary>
	private void OnChangePanel()
	{
		// Both branches show backBtn2 and hide backBtn; they differ in the match panel, mask, tips
		// image, level tab and skin button.
		if (isPvp)
		{
			matchPanel.SetActive(true);
			maskGo.SetActive(true);
			imgTips.SetActive(false);
			LevelTab.SetActive(false);

			backBtn2.SetActive(true);
			backBtn.SetActive(false);
			skinBtn.SetActive(false);

		}
		else
		{
			matchPanel.SetActive(false);
			maskGo.SetActive(false);
			imgTips.SetActive(true);
			LevelTab.SetActive(true);

			backBtn2.SetActive(true);
			backBtn.SetActive(false);
			skinBtn.SetActive(true);
		}
		// Always ends by hiding this menu, so the chosen mode's panels are left on screen.
		OnClose();

	}

	/// <summary>
	/// 打开选择押注界面
	/// </summary>
	private void OnStartButtonClick()
	{
		SelectedGoldPanel.SetActive(true);
	}

	/// <summary>
	/// 关卡界面关闭
	/// </summary>
	private void OnClose()
	{
		GameManager.instance.onAnimationStop();
		gameObject.SetActive(false);
		// Records menu state 2; the back buttons in PvpObjManager set state 1 again before
		// reactivating this menu.
		UserInfo.getInstance().SetNewMenuSate(2);
	}

	/// <summary>
	/// 页面刷新显示，刷新幸运箱子的显示状态
	/// </summary>
	public void onAnimationStop()
	{
		// Up to three slots are shown as openable. For example, with unOpenNum 1, slot 0 gets the
		// gift icon and an enabled button, and slots 1 and 2 get the help icon with disabled
		// buttons.
		int unOpenNum = LuckyBoxManager.unOpenLuckyBoxNum();
		Debug.Log("=======unOpenNum======="+ unOpenNum);
		// Every slot is made active again here, which brings back any box that OnBoxClick hid.
		for (int i = 0; i < 3; i++)
		{
			//箱子数量
			if (i < unOpenNum)
			{
				//箱子显示
				boxBtnGoArr[i].SetActive(true);
				//箱子开按钮显示
				boxBtnGoArr[i].GetComponent<Image>().sprite = Resources.Load("CommonAtlas/com_giftbox_icon", typeof(Sprite)) as Sprite;
				//箱子开启打开箱子事件
				boxBtnGoArr[i].GetComponent<Button>().enabled = true;
				// SetNativeSize resizes each slot to its sprite, since the gift and help icons may
				// differ in size.
				boxBtnGoArr[i].GetComponent<Image>().SetNativeSize();

				//箱子显示
				mainMenu_boxBtnGoArr[i].gameObject.SetActive(true);
			}
			else
			{
				//箱子显示
				boxBtnGoArr[i].SetActive(true);
				//箱子没有数量时，look out按钮出现
				boxBtnGoArr[i].GetComponent<Image>().sprite = Resources.Load("CommonAtlas/help_icon", typeof(Sprite)) as Sprite;
				boxBtnGoArr[i].GetComponent<Image>().SetNativeSize();

				//箱子关闭打开广告播放事件
				boxBtnGoArr[i].GetComponent<Button>().enabled = false;

				//箱子关闭
				mainMenu_boxBtnGoArr[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 点击是否震动按钮
	/// </summary>
	private void OnShakeBtnClick()
	{
		ChangeLevelBtn();
		// Toggles the cached value and vibrates once, only when vibration is turned on.
		isShake = !isShake;
		if (isShake)
		{
			PlayShock();
		}

		// Stores 1 for on and 2 for off; OnChangeShake then reads the value back to pick the icon.
		UserInfo.getInstance().SetIsShake(isShake ? 1 : 2);
		OnChangeShake();
	}

	//播放震动方法
	private void PlayShock()
	{
		// Calls a static Java method through Unity's Android bridge. The using block disposes the
		// Java class reference after the call.
		using (var jo = new AndroidJavaClass("com.prinotec.util.VibrateService"))
		{
			jo.CallStatic("shortVibrate");
		}
	}

	/// <summary>
	/// Unbinds the three handlers that Awake binds.
	/// </summary>
	private void OnDestroy()
	{
		EventDrivenSystem.unbind(EventDrivenSystem.Type.SELECTED_LEVEL, OnLevelBtnClick);
		EventDrivenSystem.unbind(EventDrivenSystem.Type.UPDATE_GOLD, ChangeLabel);
		EventDrivenSystem.unbind(EventDrivenSystem.Type.PASS_ALL_LEVEL, ChangeLevelBtn);
	}
}
