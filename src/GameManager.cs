/*
 * Acts as the scene-wide hub for a disc-throwing game. A single static instance holds the player,
 * disc, enemies, UI buttons and round/score values, and forwards gameplay events (catches, block
 * hits, portal shots, button clicks) to the controller for the current mode. CurGameType picks the
 * route: pve calls go to a PveGameController and pvp calls to a PvpGameController, both added as
 * components on this same GameObject. Switching modes runs a coroutine that removes the old
 * controller, waits for SceneController to rebuild the scene, adds the new controller, then points
 * the player's arrow at the disc. playerCtrl is only assigned in InitSceneThings, so that call
 * must happen before either init coroutine reaches its last step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using NetEarnSDK;
using Common;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake. Other scripts, such as the disc controller, reach the manager through
	/// this field, so it stays null until this component has woken.
	/// </summary>
	public static GameManager instance;

	public GameObject LevelDesign;
	public GameObject camnormal;
	public GameObject Player;

	public PVPAIController pvpEnemy;

    public int pvpMatchId;

    public bool isPlayerFirstInPvp;

    public Map currPvpMap;

	public GameObject DISC;
	private Rigidbody discRigidbody;

	private PlayerController playerCtrl;
    private List<BlockInfo> playerBlocks = new List<BlockInfo>();
	private List<ManController> enemyList = new List<ManController>();

    private bool isend;

    private int round = 1, second = 60;

    private Animator cameraAnim;

    private GameObject ball;

    private GameType _gameType;

    private PveGameController pveCtrl;
    private PvpGameController pvpCtrl;

	private PvpGameCtrl pvpUICtrl;
	private GameObject pvpUI;

    private Button loseReviveBtn, noThanksBtn, continueBtn, videoBtn;
    /// <summary>
    /// Current disc speed. Frizbycontrol replaces it from its speed table on hits, and uses it both
    /// as the velocity it sets and as the threshold for topping speed up.
    /// </summary>
    public float Guc_Curr = 4.8f;
    public float Guc_Init = 4.8f;

	Common.ABResourceManager abManger;

    private GameObject midAnimation;

	private Map PlayerMapInfo;
	private Map EnemyMapInfo;
    private int aiScore;
    private int selfScore;
    private int aiBlocks;
    private int _RoundResult;
    private int selfBlocks;

    private Level currentLevel;

	public enum GameType
	{
        pve = 1,
		pvp = 2
	}

	/// <summary>
	/// Holds one of the GameState constants. Because it is static, it is shared by every reader
	/// rather than belonging to this instance.
	/// </summary>
	public static int gameState  = GameState.Init ;
	public class GameState
	{
		public static int Init=1;
		public static int Start=2;
		public static int After_Start=3;
		public static int Succ = 4 ;
		public static int Fail = 5 ;
		public static int BulletFreezy = 6 ;
	}

	void OnApplicationQuit()
	{
		// On quit, the saved part number is put back to 1. LevelPartNo reads this key.
		PlayerPrefs.SetInt ("PartNo", 1);
		UserInfo.getInstance().SetNewMenuSate(1);
	}


	void Awake()
	{
		instance = this;

		ResourcesManager.Init ();
		gameObject.AddComponent<SceneController>();
		camnormal.SetActive (true);
		if (Camera.main == null) {
			camnormal.SetActive (true);
		}
		//游戏刚进来检测是否登陆，没有登陆的话，显示登陆界面
		if (!UserInfoMgr.Instance.isLogin)
        {
			InitLoginCtrl();
		}


        // Runs on first launch only. It seeds the saved level, design number, part number and the
        // three pos_ slots. LevelDesignNo reads "Level", so it returns 1 from here on.
        if (!PlayerPrefs.HasKey("Level"))
        {
            PlayerPrefs.SetInt("Level", 1);
            PlayerPrefs.SetInt("LevelDesignNo", 1);
            PlayerPrefs.SetInt("PartNo", 1);

            PlayerPrefs.SetInt("pos_0", 0);
            PlayerPrefs.SetInt("pos_1", 0);
            PlayerPrefs.SetInt("pos_2", 0);
        }

        // Level config for pve and map config for pvp are both loaded up front, before either
        // mode's scene is built.
        LevelManager.Init(GameType.pve);
        Map.initByConf(GameType.pvp);

        Application.targetFrameRate = 60;
		// GameObject.Find only finds active objects, so the disc must be active when Awake runs.
		// Ball returns this reference, and InitPVEScene turns it back on.
		ball = GameObject.Find ("Frizby").gameObject;

		// Buttons are looked up by hierarchy path under Canvas. If any path is missing, Find
		// returns null and the GetComponent call throws.
		loseReviveBtn = GameObject.Find ("Canvas").transform.Find ("lose/Revive").GetComponent<Button> ();
		noThanksBtn = GameObject.Find ("Canvas").transform.Find ("lose/Revive/NoThanks").GetComponent<Button> ();
		continueBtn = GameObject.Find ("Canvas").transform.Find ("Win/Continue").GetComponent<Button> ();
		videoBtn = GameObject.Find ("Canvas").transform.Find ("Win/Video").GetComponent<Button> ();


		midAnimation = GameObject.Find ("Canvas").transform.Find ("MidAnimation").gameObject;

		// All four handlers check _gameType, so these clicks do nothing outside pve mode.
		loseReviveBtn.onClick.AddListener (Revive);
		noThanksBtn.onClick.AddListener (NoThanks);
		videoBtn.onClick.AddListener (OnVideoBtnClick);
		continueBtn.onClick.AddListener (Continue);

		// Needs a main camera at this point. cubeTemas plays "CameraShake" on this animator for
		// every block hit.
		cameraAnim = Camera.main.gameObject.GetComponent<Animator> ();

		PvpAILevel.initByConf ();
	}

    void Start()
    {
        // The first-launch event is logged once, then marked so later launches skip it.
        if (UserInfo.getInstance().isFirstStartGameShow() ){
            StatUtil.onEvent ( EventType.FIRST_START_GAME_SHOW );
			UserInfo.getInstance ().markFirstStartGameShow ();
        }
    }

	void InitLoginCtrl()
	{
		// The login view is created under Canvas, and no reference to it is kept here.
		GameObject go = Instantiate (Resources.Load ("Prefab/UI/ui_loginview"), GameObject.Find ("Canvas").transform) as GameObject;
	}

	public void UpdateCurLevel()
	{
		currentLevel = LevelManager.getLevelInfo(LevelDesignNo);
	}

    public void StartInitPVPScene()
    {
        StartCoroutine(InitPVPScene());
    }

    /// <summary>
    /// Order matters here. The old pvp UI and controller are removed first, then the scene rebuild
    /// is awaited, then the pvp UI and controller are recreated. Only after that is the pve
    /// controller removed. DestroyImmediate removes it within this frame.
    /// </summary>
    public IEnumerator InitPVPScene()
    {
        DestroyPVPUI();
        yield return SceneController.Instance.ReInitScene();
        InitPVPScript();
        DestroyImmediate(pveCtrl);
        pveCtrl = null;

        playerCtrl.UpdateArrow(DISC.transform.position);
    }

    private void InitPVPScript()
    {

        // The UI is rebuilt only when pvpUICtrl is null, which DestroyPVPUI guarantees.
        if (pvpUICtrl == null)
        {
			pvpUI = Instantiate (Resources.Load ("UI/PvpGameCtrl"), GameObject.Find ("Canvas").transform) as GameObject;
			pvpUICtrl = pvpUI.AddComponent<PvpGameCtrl> ();
			pvpUICtrl.InitEvent ();
        }

        if (pvpCtrl == null)
        {
            pvpCtrl = gameObject.AddComponent<PvpGameController>();
        }
    }

	public void StartInitPVEScene()
	{
		StartCoroutine(InitPVEScene());
	}

    /// <summary>
    /// currentLevel is refreshed before the rebuild is awaited, so GetCurrentLevel is already
    /// current while the rebuild runs.
    /// </summary>
    public IEnumerator InitPVEScene()
	{
        DestroyPVECtrl();

		currentLevel = LevelManager.getLevelInfo(LevelDesignNo);

        yield return SceneController.Instance.ReInitScene();

        // DestroyPVECtrl leaves the field set, but a destroyed component compares equal to null in
        // Unity, so a fresh controller is added here.
        if (pveCtrl == null)
        {
            pveCtrl = gameObject.AddComponent<PveGameController>();
        }

        DestroyImmediate(pvpCtrl);
        pvpCtrl = null;
        // Turns the disc back on, because entering a portal deactivates it.
        instance.Ball.gameObject.SetActive(true);

        playerCtrl.UpdateArrow(DISC.transform.position);
	}

    /// <summary>
    /// Does nothing when no pvp UI exists. When it does exist, the pvp game controller is removed
    /// along with it.
    /// </summary>
    public void DestroyPVPUI()
    {
		if (pvpUICtrl != null) {
			DestroyImmediate (pvpUICtrl);
			DestroyImmediate (pvpUI);
			pvpUICtrl = null;

			DestroyImmediate (pvpCtrl);
			pvpCtrl = null;
		}
    }

    private void DestroyPVECtrl()
    {
        if (pveCtrl != null)
        {
			DestroyImmediate (pveCtrl);
        }
    }

    /// <summary>
    /// Animation-end events are dropped when no pve controller exists.
    /// </summary>
    public void onAnimationStop()
    {
        if (pveCtrl == null)
        {
            return;
        }

        if (_gameType == GameType.pve)
        {
            pveCtrl.onAnimationStop();
        }

    }

    /// <summary>
    /// The non-pve branch expects pvpCtrl to exist. Unlike onPlayerCatch, it has no null check.
    /// </summary>
    public void cancelMarkFrizbiRunning()
    {
        if (_gameType == GameType.pve)
        {
        	pveCtrl.cancelMarkFrizbiRunning ();
        }
        else 
        {
            pvpCtrl.CancelMarkFrizbiRunning();
        }
    }

    public void delayMarkFrizbiRunning()
    {
        if (_gameType == GameType.pve)
        {
        	pveCtrl.delayMarkFrizbiRunning();
        }
        else
        {
            pvpCtrl.DelayMarkFrizbiRunning();
        }
    }

    public void onPlayerCatch()
    {
		if (_gameType == GameType.pve) {
			pveCtrl.onPlayerCatch(false);
		} 
        else
		{
            if(pvpCtrl != null)
            {
                pvpCtrl.OnPlayerCatch(false);
            }
		}
    }

    /// <summary>
    /// The pvp controller is not given the block name. The camera shakes in both modes.
    /// </summary>
    public void cubeTemas(bool enemycubes, string name)
    {
		if (_gameType == GameType.pve) {
            pveCtrl.CubeTemas(enemycubes, name);
		} else {
            pvpCtrl.CubeTemas(enemycubes);
		}
       cameraAnim.Play("CameraShake");
    }

	/// <summary>
	/// Revive, NoThanks, Continue and OnVideoBtnClick are button handlers. In pvp mode they do
	/// nothing.
	/// </summary>
	public void Revive(){
		if (_gameType == GameType.pve) {
			pveCtrl.Revive();
		}
	}

    public void NoThanks()
    {
		if (_gameType == GameType.pve) {
			pveCtrl.NoThanks();
		}
    }

    public void Continue()
    {
		if (_gameType == GameType.pve) {
			pveCtrl.Continue();
		}
    }

    public void OnVideoBtnClick()
    {
		if (_gameType == GameType.pve) {
			pveCtrl.OnVideoBtnClick();
		}
    }

    //更换砖的颜色
    public void PlayerBrokenBlock(string goName)
    {
        if (_gameType == GameType.pve)
        {
            pveCtrl.PlayerBrokenBlock(goName);
        }
    }

    public void EnemyBrokenBlock(string goName)
    {
        if (_gameType == GameType.pve)
        {
            pveCtrl.EnemyBrokenBlock(goName);
        }
    }

    public void FireBallOfPortal(int doorIdx)
    {
        if (_gameType == GameType.pve)
        {
            pveCtrl.FireBallOfPortal(doorIdx);
        }
    }

    /// <summary>
    /// Receives the objects the scene builder created. In pve mode it also makes sure a controller
    /// exists and hands it the exit portals; in pvp mode the portal list is not stored.
    /// </summary>
    public void InitSceneThings(GameObject player, PlayerController ctrl, List<BlockInfo> blocks, List<BlockInfo> outPortalList, List<ManController> enemys)
	{
		Player = player;
		playerCtrl = ctrl;

		playerBlocks = blocks;

        enemyList = enemys;

        if (_gameType == GameType.pve)
        {
            if (pveCtrl == null)
            {
                pveCtrl = gameObject.AddComponent<PveGameController>();
            }
            pveCtrl.OutPortalList = outPortalList;
        }
	}

    /// <summary>
    /// Hides every enemy passed to the last InitSceneThings call.
    /// </summary>
    public void HideEnemyList()
    {
        for (int i = 0; i < enemyList.Count; i++)
        {
            enemyList[i].gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Creates the pvp UI and controller if they are missing. ResetScore is then given enemyScore
	/// first and selfScore second.
	/// </summary>
	public void ResetPvpScore(int selfScore, int enemyScore)
	{
		InitPVPScript ();
		pvpCtrl.ResetScore (enemyScore, selfScore);
	}

	/// <summary>
	/// Looks up the root object named ABResourceManager on the first call and caches it for later
	/// calls.
	/// </summary>
	public ABResourceManager getABManager()
	{
		if (abManger == null) {
			abManger = transform.Find ("/ABResourceManager").gameObject.GetComponent<ABResourceManager> ();
		}

		return abManger;
	}

    /// <summary>
    /// Picks uniformly among the player's blocks that are still active. Example: with 5 blocks and
    /// 2 hidden, Random.Range(0, 3) returns 0, 1 or 2, because the int upper bound is exclusive. At
    /// least one block must be active.
    /// </summary>
    public Vector3 RandomPlayerBlock()
    {
        List<BlockInfo> activeBlocks = new List<BlockInfo>();
        for (int i = 0; i < playerBlocks.Count; i++)
        {
            if (playerBlocks[i].gameObject.activeSelf)
            {
                activeBlocks.Add(playerBlocks[i].gameObject.GetComponent<BlockInfo>());
            }
        }

        int index = UnityEngine.Random.Range(0, activeBlocks.Count);

        return activeBlocks[index].transform.position;
    }

    public void ResetPlayerCtrlColPos()
    {
        playerCtrl.TriggerPos = Vector3.zero;
    }

    public void SetPVPCameraPos()
    {
        if (_gameType == GameType.pvp)
        {
            pvpCtrl.CurGameType = PvpGameController.GameType.start;
        }
    }

    /// <summary>
    /// Reads the "Level" key, not the "LevelDesignNo" key that Awake also seeds.
    /// </summary>
    public int LevelDesignNo
    {
        get
        {
            return PlayerPrefs.GetInt("Level");
        }
    }

	public int LevelPartNo
	{
		get
		{
			return PlayerPrefs.GetInt("PartNo");
		}
	}

    public Level GetCurrentLevel
    {
        get
        {
            return currentLevel;
        }
    }

    public GameType CurGameType
    {
        set { _gameType = value; }
        get { return _gameType; }
    }

    public PveGameController PveCtrl
    {
        get { return pveCtrl; }
    }

    public GameObject MidAnimation
    {
        get { return midAnimation; }
    }

    /// <summary>
    /// Only valid once a pvp controller exists; otherwise the property access throws.
    /// </summary>
    public PvpGameController.GameType PvpType{
        get{
            return pvpCtrl.CurGameType;
        }
    }

    /// <summary>
    /// Clips are loaded through the lazily found asset-bundle manager.
    /// </summary>
    public AudioClip LoadAudio(string audioName)
    {
        return getABManager().GetAudioClip("", audioName);
    }

    public int Round
    {
        get { return round; }
        set { round = value; }
    }

    public int Second
    {
        get { return second; }
        set { second = value; }
    }


    public int AiScore
    {
        get { return aiScore; }
        set { aiScore = value; }
    }

    public int SelfScore
    {
        get { return selfScore; }
        set { selfScore = value; }
    }

    public int AiBlocks
    {
        get { return aiBlocks; }
        set { aiBlocks = value; }
    }

    public int RoundResult
    {
        get { return _RoundResult; }
        set { _RoundResult = value; }
    }

    public int SelfBlocks
    {
        get { return selfBlocks; }
        set { selfBlocks = value; }
    }

    public bool isEnd
    {
        get { return isend; }
        set { isend = value; }
    }

    public Animator CameraAnim
    {
        get { return cameraAnim; }
    }

    public GameObject Ball
    {
        get { return ball; }
    }

    /// <summary>
    /// This flag and the three after it forward to the current mode's controller, which must exist
    /// for that mode.
    /// </summary>
    public bool isEnemyCatchFrizbi
    {
        get
        {
            if (_gameType == GameType.pve)
            {
                return pveCtrl.EnemyCatchFrizbi;
            }
            else
            {
                return pvpCtrl.EnemyCatchFrizbi;
            }
        }

        set
        {
            if (_gameType == GameType.pve)
            {
                pveCtrl.EnemyCatchFrizbi = value;
            }
            else
            {
                pvpCtrl.EnemyCatchFrizbi = value;
            }
        }
    }

    public bool isPlayerAttacking
    {
        get
        {
            if (_gameType == GameType.pve)
            {
                return pveCtrl.PlayerAttacking;
            }
            else
            {
                return pvpCtrl.PlayerAttacking;
            }
        }

        set
        {
            if (_gameType == GameType.pve)
            {
                pveCtrl.PlayerAttacking = value;
            }else
            {
                pvpCtrl.PlayerAttacking = value;
            }
        }
    }

    public bool isEnemyAttacking
    {
        get
        {
            if (_gameType == GameType.pve)
            {
                return pveCtrl.EnemyAttacking;
            }
            else
            {
                return pvpCtrl.EnemyAttacking;
            }
        }

        set
        {
            if (_gameType == GameType.pve)
            {
                pveCtrl.EnemyAttacking = value;
            }
            else
            {
                pvpCtrl.EnemyAttacking = value;
            }
        }
    }

    public bool isPlayerCatchFrizbi
    {
        get
        {
            if (_gameType == GameType.pve)
            {
                return pveCtrl.PlayerCatchFrizbi;
            }
            else
            {
                return pvpCtrl.PlayerCatchFrizbi;
            }
        }

        set
        {
            if (_gameType == GameType.pve)
            {
                pveCtrl.PlayerCatchFrizbi = value;
            }
            else
            {
                pvpCtrl.PlayerCatchFrizbi = value;
            }
        }
    }
}
