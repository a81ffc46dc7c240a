/*
 * Runs a single-player disc-throwing match. Awake caches scene and UI objects and Start loads the
 * saved level and part. Update then drives a per-frame state machine that moves the camera, lets
 * the player be dragged around a bounded area, and throws the disc on release. Hits reported to
 * CubeTemas count toward player and enemy targets, and reaching either target starts OnSucc or
 * OnFail, which record stats, save progress and show result panels. Menu buttons, reward-video
 * callbacks and the lucky box panel all return through refresh, which rebuilds the scene with
 * ReInitGame and then sets the next state.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using NetEarnSDK;

public class PveGameController : MonoBehaviour
{
    /// <summary>
    /// Update picks one handler per state. None is set by refresh while the scene is rebuilt, so
    /// Update does nothing then. In BulletFreezy, Update only lowers Time.timeScale.
    /// </summary>
    private enum GameState
    {
        None,
        Init,
        Start,
        After_Start,
        Succ,
        Fail,
        BulletFreezy,
    }

    /// <summary>
    /// Starting in Init means the first frames ease the camera in and wait for a press before play
    /// begins.
    /// </summary>
    GameState gameState = GameState.Init;
    public delegate void OnLuckyBoxPanelClose();

    #region  public VARIABLE
    /// <summary>
    /// The four holder and attacker flags change together: onPlayerThrow makes the player the
    /// attacker, onPlayerCatch makes the player the holder, and ReInitGame resets all four to
    /// "player holding".
    /// </summary>
    public bool EnemyCatchFrizbi
    {
        set { this.isEnemyCatchFrizbi = value; }
        get { return this.isEnemyCatchFrizbi; }
    }
    public bool PlayerAttacking
    {
        set { this.isPlayerAttacking = value; }
        get { return this.isPlayerAttacking; }
    }
    public bool EnemyAttacking
    {
        set { this.isEnemyAttacking = value; }
        get { return this.isEnemyAttacking; }
    }
    public bool PlayerCatchFrizbi
    {
        set { this.isPlayerCatchFrizbi = value; }
        get { return this.isPlayerCatchFrizbi; }
    }

    /// <summary>
    /// These are the portal exits FireBallOfPortal chooses from. The setter replaces the whole
    /// list.
    /// </summary>
    public List<BlockInfo> OutPortalList
    {
        set { this.outPortalList = value; }
        get { return this.outPortalList; }
    }
    #endregion

    #region pravite VARIABLE
    private bool isEnemyCatchFrizbi;
    private bool isPlayerAttacking;
    private bool isEnemyAttacking;
    private bool isPlayerCatchFrizbi;
    /// <summary>
    /// These are the movement bounds in world units: x is clamped to [-MaxX, MaxX] and z to [MinZ,
    /// MaxZ]. MaxZ minus MinZ is 1.17, which scales vertical drags.
    /// </summary>
    private float MaxX = 0.75f;
    private float MaxZ = -5.78f;
    private float MinZ = -6.95f;
    /// <summary>
    /// Both values are read from PlayerPrefs "Level" and "PartNo". The part number is 1-based:
    /// InitSceneData indexes partsMapInfo with levelPartNo - 1.
    /// </summary>
    private int levelDesignNo;
    private int levelPartNo;
    /// <summary>
    /// CubeTemas counts these up, and ReInitGame or InitGame reset them to zero.
    /// </summary>
    private int playerScore, enemyScore;
    /// <summary>
    /// Counts throws made in the current part. It is reported in the pass or fail stats and reset
    /// by NewLevelSet and InitGame.
    /// </summary>
    private int throwCount;
    /// <summary>
    /// These are the hit targets that end a part, worked out in InitSceneData.
    /// </summary>
    private int enemyLevelScore, playerLevelScore;
    /// <summary>
    /// True while a drag is in progress. The first held frame captures the anchor positions, and
    /// release clears the flag.
    /// </summary>
    private bool isFirstTouchPeriod;
    /// <summary>
    /// Reset by InitUI so that the first press of each round swaps the start-arrow effects once.
    /// </summary>
    private bool isFirstClick = true;
    /// <summary>
    /// Coins granted through SetPlayerCoin when the final part of a level is cleared.
    /// </summary>
    private readonly int succGold = 150;
    /// <summary>
    /// Set by InitUI. In the Start state, the next fresh press that is not over UI hides the main
    /// menu and clears this flag.
    /// </summary>
    private bool hasShowUI = false;
    private OnLuckyBoxPanelClose luckyBoxPanelCloseDelegate;
    #endregion

    #region pravite GameObject
    private GameObject lockGo;
    private GameObject endOrderObj;

    private GameObject mainMenu;

    private GameObject camnormal;
    private GameObject ball;
    private GameObject player;
    private GameObject disc_shot;
    private GameObject disc_get;

    private GameObject winGo, failGo;

    private GameObject winPanel, failPanel;
    private GameObject levelTab;
    private GameObject goldGroup;
    private GameObject giftBox;
    private Button matchBtn;

    private PlayerController playerCtrl;
    private Level currentLevel;
    /// <summary>
    /// These are the five part markers on the level tab, in order. InitUI marks them by part
    /// number.
    /// </summary>
    private List<GameObject> partTips = new List<GameObject>();
    private Rigidbody discRigidbody;
    private AudioSource audioSource;
    private Frizbycontrol frizbyCtrl;
    private LuckyBoxPanelController luckyBoxController;
    private ParticleSystem confeti;
    private Text levelText;
    Text goldLbl;
    #endregion

    private Map playerMapInfo;
    private Map enemyMapInfo;

    /// <summary>
    /// Names of broken blocks. They are handed to SceneController on re-init and subtracted from
    /// the targets, so damage carries over until one of OnSucc, OnFail, Revive or NoThanks clears a
    /// list.
    /// </summary>
    private List<string> playerBrokenBlockList = new List<string>();
    private List<string> enemyBrokenBlockList = new List<string>();
    List<BlockInfo> outPortalList = new List<BlockInfo>();
    /// <summary>
    /// Holds the three lucky box buttons, keyed 0 to 2. The keys match the numeric suffix
    /// OnBoxClick parses from each button's name.
    /// </summary>
    Dictionary<int, GameObject> boxBtnGoArr = new Dictionary<int, GameObject>();

    /// <summary>
    /// Keys join the side flag and the block name, for example "True" plus the name, so each block
    /// is counted at most once per side until ReInitGame clears the map.
    /// </summary>
    private ConcurrentDictionary<string, bool> brokenNames = new ConcurrentDictionary<string, bool>();
    #region for swip
    /// <summary>
    /// The start positions anchor the drag: the target is the start position plus a scaled pointer
    /// offset from where the press began. mousePreviousPos only feeds the frame-to-frame facing
    /// direction.
    /// </summary>
    private Vector2 mousePreviousPos, mouseStartPos;
    private Vector3 playStartPos;
    private Vector2 mouseCurrentPos;
    /// <summary>
    /// Where the player is placed on the result screen, after both a win and a loss.
    /// </summary>
    private Vector3 succPos;

    #endregion

    /// <summary>
    /// Every lookup dereferences its result at once, so a renamed or missing object stops Awake
    /// with an exception. The coin label is filled from UserInfoMgr here and again by UpdateCoin
    /// after a level win.
    /// </summary>
    void Awake()
    {
        camnormal = transform.Find("/Main Camera").gameObject;
        ball = GameManager.instance.Ball;

        lockGo = GameObject.Find("Canvas").transform.Find("MainMenu/PVPObj/matchBtn/lock").gameObject;
        matchBtn = GameObject.Find("Canvas").transform.Find("MainMenu/PVPObj/matchBtn").GetComponent<Button>();

        endOrderObj = GameObject.Find("Changjing").transform.Find("EndOrderObj").gameObject;

        disc_shot = transform.Find("/effect_disc_shot").gameObject;
        disc_get = ball.transform.Find("effect_disc_get").gameObject;
        audioSource = transform.Find("/GAMEMANAGER").GetComponent<AudioSource>();

        winGo = GameObject.Find("Changjing").transform.Find("victory").gameObject;
        failGo = GameObject.Find("Changjing").transform.Find("fail").gameObject;

        levelTab = GameObject.Find("Canvas").transform.Find("LevelTab").gameObject;

        mainMenu = GameObject.Find("Canvas").transform.Find("MainMenu").gameObject;

        winPanel = GameObject.Find("Canvas").transform.Find("Win").gameObject;
        failPanel = GameObject.Find("Canvas").transform.Find("lose").gameObject;

        confeti = GameObject.Find("Changjing").transform.Find("ConfettiExplosionMix").GetComponent<ParticleSystem>();

        succPos = transform.Find("/Pos/succ_pos").transform.position;
        levelText = GameObject.Find("Canvas").transform.Find("LevelTab/panel/LEVELText").GetComponent<Text>();
        luckyBoxController = GameObject.Find("Canvas").transform.Find("LuckyBoxPanel").GetComponent<LuckyBoxPanelController>();
        giftBox = GameObject.Find("Changjing").transform.Find("eff_baoxiangbaokai").gameObject;

        goldGroup = GameObject.Find("Canvas").transform.Find("GoldGroup").gameObject;
        goldLbl = goldGroup.transform.Find("goldText").GetComponent<Text>();
        goldLbl.text = UserInfoMgr.Instance.coin;

        #region 

        // 窗口上的提示
        partTips.Clear();
        partTips.Add(transform.Find("/Canvas/LevelTab/panel/PartTips/Part1").gameObject);
        partTips.Add(transform.Find("/Canvas/LevelTab/panel/PartTips/Part2").gameObject);
        partTips.Add(transform.Find("/Canvas/LevelTab/panel/PartTips/Part3").gameObject);
        partTips.Add(transform.Find("/Canvas/LevelTab/panel/PartTips/Part4").gameObject);
        partTips.Add(transform.Find("/Canvas/LevelTab/panel/PartTips/Part5").gameObject);

        // boxBtnArr
        for (int i = 0; i < 3; i++)
        {
            // childGo is declared inside the loop, so each listener captures its own button rather
            // than the last one.
            GameObject childGo = GameObject.Find("Canvas").transform.Find("MainMenu/BoxBtn_" + i).gameObject;
            boxBtnGoArr[i] = childGo;
            boxBtnGoArr[i].GetComponent<Button>().onClick.AddListener(() =>
            {
                OnBoxClick(childGo);
            });
        }
        #endregion

        // Result objects start hidden at z 0. ShowResultTips later eases them toward z -4.
        winGo.SetActive(false);
        failGo.SetActive(false);
        winGo.gameObject.transform.position = new Vector3(winGo.transform.position.x, winGo.transform.position.y, 0);
        failGo.gameObject.transform.position = new Vector3(winGo.transform.position.x, winGo.transform.position.y, 0);
    }

    /// <summary>
    /// Runs after every Awake. playerCtrl must exist before InitGame calls UpdateArrow. InitGame
    /// must run before onPlayerCatch, because onPlayerCatch writes discRigidbody.velocity and
    /// discRigidbody is assigned in InitGame.
    /// </summary>
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        playerCtrl = player.GetComponent<PlayerController>();
        playerCtrl.StartPlay();
        frizbyCtrl = ball.GetComponent<Frizbycontrol>();
        frizbyCtrl.changeToNormalBall();

        // This stat is sent only on the first launch, and then the flag is marked.
        if (UserInfo.getInstance().isFirstStartGameShow())
        {
            Common.StatUtil.onEvent(EventType.FIRST_START_GAME_SHOW);
            UserInfo.getInstance().markFirstStartGameShow();
        }
        InitGame();

        onPlayerCatch();
        markFrizbiNotRunning();
    }

    /// <summary>
    /// If any touch is over a UI element, the whole frame is skipped, so presses on buttons never
    /// move the player or start play. With no touches, as with a mouse, the loop does nothing.
    /// </summary>
    void Update()
    {
        var touchCount = Input.touchCount;
        for (int i = 0; i < touchCount; i++)
        {
            if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
            {
                return;
            }
        }

        if (gameState == GameState.Init)
        {
            UpdateOnInit();
        }
        else if (gameState == GameState.Start)
        {
            UpdateOnStart();
        }
        else if (gameState == GameState.After_Start)
        {
            UpdateOnAfterStart();
        }
        else if (gameState == GameState.Succ)
        {

            UpdateOnSucc();
        }
        else if (gameState == GameState.Fail)
        {
            UpdateOnFail();
        }
        else if (gameState == GameState.BulletFreezy)
        {
            // Lowers timeScale by 0.3 each frame while it is above 0.01, and skips all other
            // handling.
            if (Time.timeScale > 0.01f)
            {
                Time.timeScale -= 0.3f;
            }
            return;
        }
    }

    /// <summary>
    /// levelPartNo must be at least 1 here, since the enemy map is partsMapInfo[levelPartNo - 1].
    /// Each target is the opposing map's block count minus blocks already broken. For example, 20
    /// enemy blocks with 4 already in playerBrokenBlockList gives playerLevelScore 16.
    /// </summary>
    private void InitSceneData()
    {
        // initSceneData
        levelDesignNo = PlayerPrefs.GetInt("Level");
        levelPartNo = PlayerPrefs.GetInt("PartNo");
        currentLevel = LevelManager.getLevelInfo(levelDesignNo);
        playerMapInfo = currentLevel.partsMapInfo[0];       // 玩家的砖块颜色
        enemyMapInfo = currentLevel.partsMapInfo[levelPartNo - 1];    // 敌人的砖块颜色获取

        playerLevelScore = enemyMapInfo.enemyBlocks.Count - playerBrokenBlockList.Count;
        enemyLevelScore = playerMapInfo.playerBlocks.Count - enemyBrokenBlockList.Count;
    }

    public IEnumerator ReInitGame()
    {
        // Past the last level there is no level to build: the notification returns to the menu and
        // re-initialisation stops here.
        if (levelDesignNo > Global.MAX_LEVEL)
        {
            EventDrivenSystem.notify(EventDrivenSystem.Type.PASS_ALL_LEVEL);
            yield break;
        }
        // The steps run in this order: reset flags, reload level data (which still uses the kept
        // broken lists), rebuild the UI, wait for SceneController to rebuild the scene, then
        // restore the camera to its Init pose.
        GameManager.instance.Guc_Curr = GameManager.instance.Guc_Init;
        GameManager.instance.isEnd = false;
        invalidCollideCount = 0;
        isPlayerCatchFrizbi = true;
        isPlayerAttacking = false;
        isEnemyAttacking = false;
        isEnemyCatchFrizbi = false;

        InitSceneData();

        InitUI();

        ball.gameObject.SetActive(true);
        StatUtilEvent();

        yield return StartCoroutine(SceneController.Instance.ReInitScene());

        yield return new WaitForSeconds(0.1f);
        camnormal.transform.position = new Vector3(0, -272.1f, -7.75f);
        camnormal.transform.rotation = Quaternion.Euler(61, 0, 0);

        // The player is looked up again after the scene re-init instead of reusing the earlier
        // reference.
        player = GameObject.FindGameObjectWithTag("Player");
        playerCtrl = player.GetComponent<PlayerController>();
        playerCtrl.StartPlay();

        InitDisc();

        onPlayerCatch();
        markFrizbiNotRunning();

        // Scores restart at zero because the targets already subtract earlier breaks. Clearing
        // brokenNames lets blocks count again after ReInitPlayerLevelBlock reapplies the broken
        // lists.
        enemyScore = 0;
        playerScore = 0;
        brokenNames.Clear();
        ReInitPlayerLevelBlock();

        playerCtrl.UpdateArrow(ball.transform.position);

        StartCoroutine(ChangeText());

        yield return null;
    }

    /// <summary>
    /// The level is read before InitSceneData so that a finished campaign returns early.
    /// discRigidbody is assigned before that return, so onPlayerCatch in Start can still use it.
    /// </summary>
    private void InitGame()
    {
        int level = PlayerPrefs.GetInt("Level");
        discRigidbody = ball.GetComponent<Rigidbody>();
        if (level > Global.MAX_LEVEL)
        {
            return;
        }

        invalidCollideCount = 0;
        InitSceneData();

        playerScore = enemyScore = 0;
        throwCount = 0;

        InitUI();

        playerCtrl.UpdateArrow(ball.transform.position);

        // The match button stays locked below level 5. For example, level 4 shows the lock and
        // level 5 unlocks it.
        if (levelDesignNo < 5)
        {
            lockGo.SetActive(true);
            matchBtn.enabled = false;
        }
        else
        {
            lockGo.SetActive(false);
            matchBtn.enabled = true;
        }

        StartCoroutine(ChangeText());
    }

    /// <summary>
    /// On the final part, the end-order banner shows for 2 seconds of scaled time. On any other
    /// part it is hidden.
    /// </summary>
    IEnumerator ChangeText()
    {
        if (levelPartNo == currentLevel.totalPartsNum)
        {
            endOrderObj.SetActive(true);
            yield return new WaitForSeconds(2f);
            endOrderObj.SetActive(false);
        }
        else
        {
            endOrderObj.SetActive(false);
        }
    }

    private void ReInitPlayerLevelBlock()
    {
        SceneController.Instance.ReInitPlayerBlocks(playerBrokenBlockList);
        SceneController.Instance.ReInitEnemyBlocks(enemyBrokenBlockList);
    }
   
    /// <summary>
    /// Puts the disc 0.5 units toward -z from the player, keeping the disc's own height.
    /// </summary>
    private void InitDisc()
    {
        ball.transform.position = new Vector3(player.transform.position.x, ball.transform.position.y, player.transform.position.z - 0.5f);
        frizbyCtrl.changeToNormalBall();
    }

    /// <summary>
    /// Each frame the camera moves 10% of the remaining distance toward y -272.1 and z -7.75. For
    /// example, y -270 becomes -270.21. The easing stops once y is within 0.01. The main menu is
    /// restored only on part 1 of a pve game, and a press that is not over UI starts play.
    /// </summary>
    private void UpdateOnInit()
    {
        if (camnormal.gameObject.activeInHierarchy && System.Math.Abs(camnormal.transform.position.y - -272.1f) > 0.01f)
        {
            camnormal.transform.position = new Vector3(camnormal.transform.position.x, Mathf.Lerp(camnormal.transform.position.y, -272.1f, 0.1f),
                Mathf.Lerp(camnormal.transform.position.z, -7.75f, 0.1f));
            camnormal.transform.rotation = Quaternion.Euler(61, camnormal.transform.rotation.eulerAngles.y, camnormal.transform.rotation.eulerAngles.z);
        }

        if (!mainMenu.activeSelf && levelPartNo == 1
            && GameManager.instance.CurGameType == GameManager.GameType.pve)
        {
            mainMenu.SetActive(true);
        }

        if (Input.GetMouseButton(0))
        {
            if (UserInfo.getInstance().isFirstEnterLevel())
            {
                StatUtilEvent();
                UserInfo.getInstance().markFirstEnterLevel();
            }

            //如果在UI上进行点击  跳过这一帧
            var touchCountRun = Input.touchCount;
            for (int i = 0; i < touchCountRun; i++)
            {
                if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
                {
                    return;
                }
            }
            MarkGameStart();
        }
    }

    private void MarkGameStart()
    {
        gameState = GameState.Start;
        mainMenu.SetActive(false);
        StatUtilEvent();
    }

    /// <summary>
    /// levelx packs level and part as level * 10 + part. For example, level 3 part 2 sends "32".
    /// </summary>
    void StatUtilEvent()
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict["levelx"] = (levelDesignNo * 10 + levelPartNo).ToString();
        Common.StatUtil.onEvent(EventType.ENTER_LEVEL, dict);
    }
    /// <summary>
    /// Handles the play frame: camera easing, dragging the player while the button is held,
    /// clamping to bounds, throwing on release, and hiding the menu on the first fresh press after
    /// InitUI.
    /// </summary>
    private void UpdateOnStart()
    {
        // Once the camera has arrived, SetMainCameraPos re-enables CameraAnim, which OnSucc and
        // OnFail turn off.
        SetMainCameraPos();
        if (isPlayerCatchFrizbi)
        {
            // While the player holds the disc, the disc faces the aim arrow every frame.
            ball.transform.LookAt(playerCtrl.GetArrowDir());
        }

        if (Input.GetMouseButton(0))
        {
            if (!isFirstTouchPeriod)
            {
                isFirstTouchPeriod = true;
                mousePreviousPos = Input.mousePosition;
                mouseStartPos = Input.mousePosition;
                playStartPos = player.transform.position;
            }

            mouseCurrentPos = Input.mousePosition;
            if (isFirstClick)
            {
                // The second arrow effect is switched off and on again, so its activation re-runs.
                player.transform.Find("Stickman/effect_startgame_arrow").gameObject.SetActive(false);
                player.transform.Find("Stickman/effect_startgame_arrow_1").gameObject.SetActive(false);
                player.transform.Find("Stickman/effect_startgame_arrow_1").gameObject.SetActive(true);
                isFirstClick = false;
            }
            // 火柴人的朝向方向 方向就是手指移动的方向
            Vector2 normalDir = new Vector2(mouseCurrentPos.x - mousePreviousPos.x, mouseCurrentPos.y - mousePreviousPos.y).normalized;

            // The x target equals start.x plus 2.55 times the drag as a share of screen width, so
            // dragging half the width moves it 1.275 before the clamp to ±0.75. The z target uses
            // 1.17 × 3 = 3.51 times the drag as a share of screen height.
            float playerToMouseX = playStartPos.x + 2f * MaxX * ((mouseCurrentPos.x - mouseStartPos.x) / Screen.width) * 1.7f;
            float playerToMouseZ = playStartPos.z + (MaxZ - MinZ) * ((mouseCurrentPos.y - mouseStartPos.y) / Screen.height) * 3f;

            // A non-zero TriggerPos means PlayerController reported a collider. Pulling the target
            // back past the trigger's x, on the trigger's side of zero, releases the block.
            // Otherwise each axis is capped at the current position on the side facing the
            // trigger, so the player cannot move further toward it.
            if (playerCtrl.TriggerPos != Vector3.zero)
            {

                invalidCollideCount++;
                // 当玩家检测到碰撞体时，有如下判定
                Vector3 playerPos = player.transform.position;
                if ((playerCtrl.TriggerPos.x > 0 && playerToMouseX < playerCtrl.TriggerPos.x) || (playerCtrl.TriggerPos.x < 0 && playerToMouseX > playerCtrl.TriggerPos.x))
                {
                    invalidCollideCount = 0;
                    playerCtrl.TriggerPos = Vector3.zero;
                }
                else
                {
                    if (playerPos.x <= playerCtrl.TriggerPos.x)
                    {
                        playerToMouseX = Mathf.Clamp(playerToMouseX, -MaxX, playerPos.x);
                    }
                    else
                    {
                        playerToMouseX = Mathf.Clamp(playerToMouseX, playerPos.x, MaxX);
                    }

                    if (playerPos.z <= playerCtrl.TriggerPos.z)
                    {
                        playerToMouseZ = Mathf.Clamp(playerToMouseZ, MinZ, playerPos.z);
                    }
                    else
                    {
                        playerToMouseZ = Mathf.Clamp(playerToMouseZ, playerPos.z, MaxZ);
                    }

                }
                // Counts consecutive held frames spent blocked. After 150 such frames, TriggerPos
                // is cleared even without pulling back.
                if (invalidCollideCount > 150)
                {
                    playerCtrl.TriggerPos = Vector3.zero;
                }
            }
            else
            {
                invalidCollideCount = 0;
            }

            // Animator speeds take the sign of the pointer direction, with a 0.001 dead zone that
            // gives 0.
            if (normalDir.x > 0.001f)
            {
                playerCtrl.SetFloat("SpeedX", 1);
            }
            else if (normalDir.x < -0.001f)
            {
                playerCtrl.SetFloat("SpeedX", -1);
            }
            else
            {
                playerCtrl.SetFloat("SpeedX", 0);
            }

            if (normalDir.y > 0.001f)
            {
                playerCtrl.SetFloat("SpeedZ", 1);
            }
            else if (normalDir.y < -0.001f)
            {
                playerCtrl.SetFloat("SpeedZ", -1);
            }
            else
            {
                playerCtrl.SetFloat("SpeedZ", 0);
            }

            // The animator layer at index 1 is fully weighted only while the pointer actually
            // moves.
            if (normalDir.magnitude > 0.01f)
            {
                playerCtrl.SetLayerWeight(1, 1f);
            }
            else
            {
                playerCtrl.SetLayerWeight(1, 0f);
            }

            mousePreviousPos = mouseCurrentPos;

            // Footstep particles play only when no audio is playing and the target differs from
            // the current position by more than 0.002 on some axis.
            if (!audioSource.isPlaying)
            {
                if (Mathf.Abs(playerToMouseX - player.transform.position.x) > 0.002f
                    || Mathf.Abs(playerToMouseZ - player.transform.position.z) > 0.002f)
                {
                    playerCtrl.OnFxFootstepParticle();
                }
            }

            // A Lerp factor of 1 returns the target exactly. The clamp two lines below then forces
            // the position into the bounds at height -277, whether or not the button is held.
            player.transform.position = Vector3.Lerp(player.transform.position, new Vector3(playerToMouseX, -277f, playerToMouseZ), 1f);
        }
        playerCtrl.UpdateArrow(ball.transform.position);
        player.transform.position = new Vector3(Mathf.Clamp(player.transform.position.x, -MaxX, MaxX), -277f, Mathf.Clamp(player.transform.position.z, MinZ, MaxZ));

        if (Input.GetMouseButtonUp(0))
        {
            isFirstTouchPeriod = false;

            // The throw animation is set on every release, but onPlayerThrow acts only if the
            // player holds the disc.
            playerCtrl.SetAnimatorBool("Throw", true);
            onPlayerThrow();
            audioSource.Stop();
        }


        if (!Input.GetMouseButton(0))
        {
            playerCtrl.SetFloat("SpeedX", 0);
            playerCtrl.SetFloat("SpeedZ", 0);
        }
        if (Input.GetMouseButtonDown(0) && hasShowUI)
        {
            //如果在UI上进行点击  跳过这一帧
            var touchCount = Input.touchCount;
            for (int i = 0; i < touchCount; i++)
            {
                if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
                {
                    return;
                }
            }
            gameState = GameState.Start;
            mainMenu.SetActive(false);
            hasShowUI = false;
        }
    }

    /// <summary>
    /// The shot effect is turned off and on to restart it. The disc counts as running only after 1
    /// second through delayMarkFrizbiRunning, and a catch within that second cancels it. At power
    /// 100, the first child's Rigidbody is destroyed immediately and its MoveMents state is
    /// switched on before the force is applied.
    /// </summary>
    public void onPlayerThrow()
    {
        if (isPlayerCatchFrizbi)
        {
            disc_shot.transform.position = ball.transform.position;
            disc_shot.transform.LookAt(playerCtrl.GetArrowDir());
            disc_shot.SetActive(false);
            disc_shot.SetActive(true);
            playerCtrl.OnThrowed();
            delayMarkFrizbiRunning();
            frizbyCtrl.isCatched = false;
            Color mapColor;
            // The trail colour is the player map's hex colour with a "#" prefix.
            ColorUtility.TryParseHtmlString("#" + playerMapInfo.playerColor, out mapColor);
            frizbyCtrl.SetTrailColor(mapColor, new Color(255, 255, 255)); // 绘制拖尾效果
            if (playerCtrl.GetPowerProcess() == 100)
            {
                DestroyImmediate(ball.transform.GetChild(0).GetComponent<Rigidbody>());
                ball.transform.GetChild(0).GetComponent<MoveMents>().SetObjState(true);
            }
            frizbyCtrl.addForceForRun();
            isPlayerAttacking = true;
            isEnemyAttacking = false;
            isPlayerCatchFrizbi = false;
            throwCount++;
        }
    }
    /// <summary>
    /// Cancelling the pending running mark stops a quick catch from flagging the disc as running
    /// later. The catch effect is restarted, and the disc switches to power form only at power 100.
    /// </summary>
    public void onPlayerCatch(bool isInitGame = true)
    {
        cancelMarkFrizbiRunning();
        disc_get.SetActive(false);
        disc_get.SetActive(true);
        isPlayerAttacking = false;
        isEnemyAttacking = false;
        isPlayerCatchFrizbi = true;
        playerCtrl.UpdateArrow(ball.transform.position);
        playerCtrl.OnCatched();

        if (playerCtrl.GetPowerProcess() == 100)
        {
            frizbyCtrl.changeToPowerBall();
        }
        else
        {
            frizbyCtrl.changeToNormalBall();
        }

        discRigidbody.velocity = Vector3.zero;
        Vector3 playerPos = player.transform.position;
        // Near the back bound (z ≤ -6.7) the player is pushed forward 0.2 and the disc stops 0.1
        // behind the original spot. For example, a player at z -6.8 moves to -6.6 and stopPos z is
        // -6.9.
        if (player.transform.position.z <= -6.7f)
        {
            frizbyCtrl.firstStopPos = Vector3.zero;
            player.transform.position = new Vector3(playerPos.x, playerPos.y, playerPos.z + 0.2f);
            frizbyCtrl.stopPos = new Vector3(playerPos.x, ball.transform.position.y, playerPos.z - 0.1f);
        }
        else
        {
            frizbyCtrl.stopPos = new Vector3(playerPos.x, ball.transform.position.y, playerPos.z - 0.3f);
            // firstStopPos is set only when isInitGame is false, and every call in this class uses
            // the default true. The offset is 0.15 toward the centre in x and 0.4 behind: x 0.5, z
            // -6.0 gives x 0.35, z -6.4.
            if (!isInitGame)
            {
                frizbyCtrl.firstStopPos = new Vector3(playerPos.x >= 0 ? playerPos.x - 0.15f : playerPos.x + 0.15f,
                ball.transform.position.y, playerPos.z - 0.4f);
            }
            else
            {
                frizbyCtrl.firstStopPos = Vector3.zero;
            }
        }
        frizbyCtrl.isCatched = true;
    }

    /// <summary>
    /// Eases the camera 10% per frame toward y -273.25 and z -8 with a 59-degree tilt. Once y is
    /// within 0.01, it re-enables CameraAnim if that was off.
    /// </summary>
    void SetMainCameraPos()
    {
        if (camnormal.gameObject.activeInHierarchy && System.Math.Abs(camnormal.transform.position.y - -273.25f) > 0.01f)
        {
            camnormal.transform.position = new Vector3(camnormal.transform.position.x, Mathf.Lerp(camnormal.transform.position.y, -273.25f, 0.1f),
                Mathf.Lerp(camnormal.transform.position.z, -8f, 0.1f));
            camnormal.transform.rotation = Quaternion.Euler(59, camnormal.transform.rotation.eulerAngles.y, camnormal.transform.rotation.eulerAngles.z);
        }
        else if (!GameManager.instance.CameraAnim.enabled)
        {
            GameManager.instance.CameraAnim.enabled = true;
        }
    }

    public void cancelMarkFrizbiRunning()
    {
        CancelInvoke("markFrizbiRunning");
    }

    public void markFrizbiRunning()
    {
        frizbyCtrl.isRunning = true;
    }

    public void markFrizbiNotRunning()
    {
        frizbyCtrl.isRunning = false;
    }

    /// <summary>
    /// Cancelling first keeps at most one pending mark, so repeated throws restart the one-second
    /// delay. Invoke uses scaled time.
    /// </summary>
    public void delayMarkFrizbiRunning()
    {
        CancelInvoke("markFrizbiRunning");
        Invoke("markFrizbiRunning", 1f);
    }

    /// <summary>
    /// After a revive, the camera eases toward y -273.82 every frame without a stop check until a
    /// press that is not over UI starts play.
    /// </summary>
    void UpdateOnAfterStart()
    {
        camnormal.transform.position = new Vector3(camnormal.transform.position.x, Mathf.Lerp(camnormal.transform.position.y, -273.82f, 0.1f), Mathf.Lerp(camnormal.transform.position.z, -7.75f, 0.1f));
        camnormal.transform.rotation = Quaternion.Euler(60, camnormal.transform.rotation.eulerAngles.y, camnormal.transform.rotation.eulerAngles.z);

        if (Input.GetMouseButton(0))
        {
            //如果在UI上进行点击  跳过这一帧
            var touchCount = Input.touchCount;
            for (int i = 0; i < touchCount; i++)
            {
                if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
                {
                    return;
                }
            }

            MarkGameStart();
        }
    }

    /// <summary>
    /// A new ShowResultTips coroutine starts every frame while in Succ. Each one waits 0.1 s and
    /// then moves the banner 20% toward z -4, so z goes 0, -0.8, -1.44, and so on.
    /// </summary>
    void UpdateOnSucc()
    {
        camnormal.transform.position = new Vector3(camnormal.transform.position.x, Mathf.Lerp(camnormal.transform.position.y, -276.5f, 0.1f), Mathf.Lerp(camnormal.transform.position.z, -6.43f, 0.1f));
        camnormal.transform.rotation = Quaternion.Euler(Mathf.Lerp(camnormal.transform.rotation.eulerAngles.x, 16, 0.1f), camnormal.transform.rotation.eulerAngles.y, camnormal.transform.rotation.eulerAngles.z);

        StartCoroutine(ShowResultTips(winGo));
    }

    IEnumerator ShowResultTips(GameObject go)
    {
        yield return new WaitForSeconds(0.1f);
        // A coroutine still pending when refresh changes the state does not re-activate the
        // banner, though it still moves it.
        if (gameState == GameState.Fail || gameState == GameState.Succ)
        {
            go.SetActive(true);
        }
        go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, Mathf.Lerp(go.transform.position.z, -4, 0.2f));

    }

    void UpdateOnFail()
    {
        camnormal.transform.position = new Vector3(camnormal.transform.position.x, Mathf.Lerp(camnormal.transform.position.y, -276.5f, 0.1f), Mathf.Lerp(camnormal.transform.position.z, -6.43f, 0.1f));
        camnormal.transform.rotation = Quaternion.Euler(Mathf.Lerp(camnormal.transform.rotation.eulerAngles.x, 16, 0.1f), camnormal.transform.rotation.eulerAngles.y, camnormal.transform.rotation.eulerAngles.z);

        StartCoroutine(ShowResultTips(failGo));
    }

    /// <summary>
    /// enemycubes true means an enemy block broke, which scores for the player. The checks use ==,
    /// so each target fires once per round, and if both targets are met on one hit both coroutines
    /// start.
    /// </summary>
    public void CubeTemas(bool enemycubes, string name)
    {
        if (brokenNames.ContainsKey(enemycubes + name) && brokenNames[enemycubes + name])
        {
            return;
        }

        brokenNames[enemycubes + name] = true;
        if (enemycubes)
        {
            ++playerScore;
        }
        else
        {
            ++enemyScore;
        }

        if (enemyScore == enemyLevelScore)
        {
            StartCoroutine(OnFail());
        }
        if (playerScore == playerLevelScore)
        {
            StartCoroutine(OnSucc());
        }
    }

    /// <summary>
    /// Setting the state to None during the rebuild stops Update from reacting. The requested
    /// state, Start by default for the next part, is applied only after ReInitGame finishes.
    /// </summary>
    IEnumerator refresh(GameState state = GameState.Start)
    {
        gameState = GameState.None;
        yield return StartCoroutine(ReInitGame());
        gameState = state;
        goldGroup.gameObject.SetActive(false);
        winPanel.gameObject.SetActive(false);
        failPanel.gameObject.SetActive(false);
        levelTab.gameObject.SetActive(true);
        yield return null;
    }

    /// <summary>
    /// Registers the SDK close and click callbacks, sends the show stat, and opens the common
    /// popup. Its confirm callback is PopupCallback.
    /// </summary>
    void ShowNativeExpressAds()
    {
        SdkManager.closedCallback = OnNativeExpressAdsClose;
        SdkManager.clickCallback = NativeExpressAdsClick;
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("levelNo", levelDesignNo.ToString());
        Common.StatUtil.onEvent("880015", dict);
        (Instantiate(Resources.Load("Prefab/UI/ui_commonPopupView"), GameObject.Find("Canvas").transform) as GameObject).GetComponent<CommonPopupCtrl>().SetMainInfo(PopupCallback);
    }

    void NativeExpressAdsClick()
    {
        Debug.Log("===============NativeExpressAdsClick=============");
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("levelNo", levelDesignNo.ToString());
        Common.StatUtil.onEvent("880016", dict);
    }

    /// <summary>
    /// Passes levelDesignNo - 1. After a final part, NewLevelSet has already advanced the level, so
    /// finishing level 3 sends "3". It then returns to the main menu.
    /// </summary>
    private void PopupCallback()
    {
        SdkManager.Instance.GetGold(HttpApiHelps.GetGoldType.Pass, (levelDesignNo - 1).ToString());
        StartCoroutine(refresh(GameState.Init));//显示主菜单
        Ad.InterstitialAdDisplayConditions.getInstanace().InterstitialDisplayed();
    }

    void OnNativeExpressAdsClose()
    {
        Debug.Log("===============OnNativeExpressAdsClose=============");
    }

    /// <summary>
    /// doorIdx identifies the entry portal. With no exits, the disc simply resumes with
    /// addForceForRun and no direction. Otherwise it leaves a different exit along that exit's
    /// forward axis, and all exit colliders are off for 0.5 s.
    /// </summary>
    public void FireBallOfPortal(int doorIdx)
    {
        var doorIndex = GetDoor(doorIdx);
        if (doorIndex == -1)
        {
            ball.gameObject.SetActive(true);
            frizbyCtrl.addForceForRun();
            return;
        }

        var outPortal = outPortalList[doorIndex];
        ball.gameObject.SetActive(true);
        ball.transform.position = outPortal.transform.position;
        ball.transform.rotation = Quaternion.identity;
        frizbyCtrl.addForceForRun(outPortal.transform.forward);
        for (int i = 0; i < outPortalList.Count; i++)
        {
            outPortalList[i].GetComponent<BoxCollider>().enabled = false;
        }
        Invoke("OnEnabledBoxCollider", 0.5f);
    }

    /// <summary>
    /// An empty list gives -1 and a single exit gives 0, even if it is the entry. With more exits,
    /// it draws randomly and retries recursively until an exit's DoorIdx differs from the entry's.
    /// </summary>
    private int GetDoor(int doorIdx)
    {
        if (outPortalList.Count == 0)
        {
            return -1;
        }

        if (outPortalList.Count == 1)
        {
            return 0;
        }

        int ind = Random.Range(0, outPortalList.Count);
        if (outPortalList[ind].DoorIdx == doorIdx)
        {
            return GetDoor(doorIdx);
        }
        else
        {
            return ind;
        }
    }

    private void OnEnabledBoxCollider()
    {
        for (int i = 0; i < outPortalList.Count; i++)
        {
            outPortalList[i].GetComponent<BoxCollider>().enabled = true;
        }
    }

    /// <summary>
    /// Clearing enemyBrokenBlockList restores the player's blocks on the next re-init.
    /// WaitForSeconds uses scaled time, so 0.3 s at timeScale 0.2 lasts about 1.5 s real. The No
    /// Thanks button is hidden and then revealed 3 s later by ShowNoThanksBtn.
    /// </summary>
    IEnumerator OnFail()
    {
        GameManager.instance.isEnd = true;
        enemyBrokenBlockList.Clear();

        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict["levelx"] = (levelDesignNo * 10 + levelPartNo).ToString();
        Common.StatUtil.onEvent(EventType.FAILED_LEVEL, dict);  // 失败将会有统计

        Dictionary<string, string> throwDict = new Dictionary<string, string>();
        throwDict["throwCount"] = throwCount.ToString();
        Common.StatUtil.onEvent(EventType.FAILED_PASS + levelDesignNo + "_" + levelPartNo, throwDict);  // 失败抛出次数的统计

        AudioSource.PlayClipAtPoint(GameManager.instance.getABManager().GetAudioClip("", "GameOver"), camnormal.transform.position);
        Time.timeScale = 0.2f;
        ball.SetActive(false);
        yield return new WaitForSeconds(0.3f);
        Time.timeScale = 1f;
        gameState = GameState.Fail;
        winPanel.SetActive(false);
        failPanel.SetActive(true);
        levelTab.SetActive(false);
        // 失败了  3秒后弹出选择窗口  重试还是退出游戏 
        failPanel.transform.Find("Revive/NoThanks").gameObject.SetActive(false);
        gameState = GameState.Fail;
        GameManager.instance.CameraAnim.enabled = false;
        discRigidbody.velocity = Vector3.zero; // 玩家的碟子的速度帖子
        frizbyCtrl.isRunning = false;
        player.transform.position = succPos;
        playerCtrl.OnStop();
        playerCtrl.ResetRotation();
        player.transform.rotation = Quaternion.Euler(0, 180, player.transform.rotation.eulerAngles.z);
        playerCtrl.SetAnimatorTrigger(false);
        ball.gameObject.SetActive(false);
        Invoke("ShowNoThanksBtn", 3f);
    }

    private void ShowNoThanksBtn()
    {
        failPanel.transform.Find("Revive/NoThanks").gameObject.SetActive(true);
    }

    /// <summary>
    /// NewLevelSet runs first, so PlayerPrefs already point at the next part or level. levelPartNo
    /// and currentLevel keep their old values, so the final-part check below still refers to the
    /// part just won.
    /// </summary>
    IEnumerator OnSucc()
    {
        GameManager.instance.isEnd = true;

        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict["levelx"] = (levelDesignNo * 10 + levelPartNo).ToString();
        Common.StatUtil.onEvent(EventType.PASS_LEVEL, dict);

        Dictionary<string, string> throwDict = new Dictionary<string, string>();
        throwDict["throwCount"] = throwCount.ToString();
        Common.StatUtil.onEvent(EventType.SUCCEED_PASS + levelDesignNo + "_" + levelPartNo, throwDict); // 通过关卡砖块抛出次数的统计


        NewLevelSet();      // 新一个场景构造

        Time.timeScale = 0.2f;
        ball.SetActive(false);
        yield return new WaitForSeconds(0.3f);
        Time.timeScale = 1f;
        goldGroup.gameObject.SetActive(true);

        playerBrokenBlockList.Clear(); // 清空玩家被击中砖块列表
        // On the final part, timed calls follow: the gift box at 0.5 s, OnSystemFinish at 1 s, the
        // coin label at 4.5 s, and the box hidden at 5 s. Any other part goes straight to refresh
        // in the Start state.
        if (levelPartNo == currentLevel.totalPartsNum)
        {
            confeti.gameObject.SetActive(true);
            confeti.Play();
            gameState = GameState.Succ;
            AudioSource.PlayClipAtPoint(GameManager.instance.getABManager().GetAudioClip("", "WinGame"), camnormal.transform.position);
            Invoke("OnSystemFinish", 1.0f);    // 弹出胜利主菜单面板
            discRigidbody.velocity = Vector3.zero; // 玩家的碟子的速度帖子
            player.transform.position = succPos;
            playerCtrl.OnStop();
            playerCtrl.ResetRotation();
            player.transform.rotation = Quaternion.Euler(0, 180, player.transform.rotation.eulerAngles.z);
            playerCtrl.SetAnimatorTrigger(true);
            levelTab.SetActive(false);
            winGo.gameObject.transform.position = new Vector3(winGo.transform.position.x, winGo.transform.position.y, 0);
            ball.gameObject.SetActive(false);
            GameManager.instance.CameraAnim.enabled = false;
            GameManager.instance.HideEnemyList();  // 隐藏敌人
            Invoke("ShowGiftBox", 0.5f);
            Invoke("UpdateCoin", 4.5f);
            Invoke("HideGiftBox", 5f);
        }
        else
        {
            StartCoroutine(refresh());
        }
    }

    /// <summary>
    /// Cancelling its own name after running drops any further pending calls, such as a second
    /// scheduling from another OnSucc.
    /// </summary>
    void ShowGiftBox()
    {
        giftBox.gameObject.SetActive(true);
        CancelInvoke("ShowGiftBox");
    }

    void HideGiftBox()
    {
        giftBox.gameObject.SetActive(false);
        CancelInvoke("HideGiftBox");
    }

    void UpdateCoin()
    {
        goldLbl.text = UserInfoMgr.Instance.coin;
        CancelInvoke("UpdateCoin");
    }
    /// <summary>
    /// The final part advances Level, resets PartNo to 1, grants succGold and clears the enemy's
    /// broken list. Otherwise only PartNo increases. For example, part 3 of 3 on level 2 gives
    /// Level 3, PartNo 1, while part 1 gives PartNo 2.
    /// </summary>
    private void NewLevelSet()
    {// 对关卡的控制
        int totalParts = currentLevel.totalPartsNum;

        throwCount = 0;
        if (levelPartNo == totalParts)
        {
            enemyBrokenBlockList.Clear();
            PlayerPrefs.SetInt("Level", levelDesignNo + 1);
            Debug.Log("Level=========" + PlayerPrefs.GetInt("Level"));
            levelDesignNo = PlayerPrefs.GetInt("Level");
            PlayerPrefs.SetInt("PartNo", 1);
            GameManager.instance.UpdateCurLevel();
            UserInfo.getInstance().SetPlayerCoin(succGold);
        }
        else
        {
            PlayerPrefs.SetInt("PartNo", levelPartNo + 1); // 叠加一次
        }
    }

    /// <summary>
    /// The lucky box panel takes precedence, and the win panel shows only when no box is granted.
    /// </summary>
    private void OnSystemFinish()
    {
        failPanel.SetActive(false);
        winPanel.SetActive(false);
        if (!checkShowLuckyBoxPanel())
        {
            winPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Runs after NewLevelSet, so levelDesignNo is already the next level when asking
    /// LuckyBoxManager. Closing the panel returns to the main menu.
    /// </summary>
    bool checkShowLuckyBoxPanel()
    {

        int totalParts = currentLevel.totalPartsNum;
        if (levelPartNo == totalParts
            && LuckyBoxManager.isGainNewLuckyBox(levelDesignNo))
        {
            LuckyBoxManager.gainNewLuckyBox();
            luckyBoxController.SetCloseCallback(() => { onLuckyBoxPanelClose(); });
            luckyBoxController.Show();
            AudioClip audio = GameManager.instance.LoadAudio("LuckyBoxAppear");
            audioSource.clip = audio;
            audioSource.Play();
            return true;
        }

        return false;
    }


    void onLuckyBoxPanelClose()
    {
        StartCoroutine(refresh(GameState.Init));//显示主菜单
    }




    /// <summary>
    /// The index comes from the name suffix, so "BoxBtn_2" gives 2. The button is hidden as soon as
    /// it is clicked, before any ad result.
    /// </summary>
    private void OnBoxClick(GameObject go)
    {
        int index = int.Parse(go.name.Split('_')[1]);
        openLuckyBox();
        boxBtnGoArr[index].SetActive(false);
        Common.StatUtil.onEvent(EventType.MAIN_LUCKYBOX_AD);

    }

    /// <summary>
    /// The box opens only from the reward video's close callback. Its panel close then refreshes to
    /// the main menu.
    /// </summary>
    void openLuckyBox()
    {
        SdkManager.closedCallback = OnLuckyBoxRewardCallBack;
        SdkManager.Instance.ShowRewardVideoAds(true);
    }

    void OnLuckyBoxRewardCallBack()
    {
        luckyBoxController.SetCloseCallback(() => { onLuckyBoxPanelClose(); });
        Ball reward = LuckyBoxManager.openLuckyBox();
        luckyBoxController.ShowGift(reward);
    }



    /// <summary>
    /// Clearing only the enemy's list restores the player's blocks and full enemyLevelScore. The
    /// player's earlier breaks stay, and PartNo is unchanged, so the same part resumes in
    /// After_Start.
    /// </summary>
    public void Revive()
    {
        enemyBrokenBlockList.Clear();
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict["levelx"] = (levelDesignNo * 10 + levelPartNo).ToString();
        Common.StatUtil.onEvent(EventType.BTN_FAILED_AD, dict); // 广告复活统计
        SdkManager.closedCallback = onRewardCallBack;
        SdkManager.Instance.ShowRewardVideoAds(true);
    }


    void onRewardCallBack()
    {
        Ad.InterstitialAdDisplayConditions.getInstanace().InterstitialDisplayed();
        winPanel.SetActive(false);
        failPanel.SetActive(false);
        levelTab.SetActive(true);
        StartCoroutine(refresh(GameState.After_Start));
    }

    /// <summary>
    /// Gives up on the level: the run restarts from part 1 with both broken lists cleared, then
    /// returns to the main menu.
    /// </summary>
    public void NoThanks()
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict["levelx"] = (levelDesignNo * 10 + levelPartNo).ToString();
        Common.StatUtil.onEvent(EventType.BTN_FAILED_CONTINUE, dict); // no thanks统计
        PlayerPrefs.SetInt("PartNo", 1);
        enemyBrokenBlockList.Clear();
        playerBrokenBlockList.Clear();
        StartCoroutine(refresh(GameState.Init)); //显示主菜单
    }

    /// <summary>
    /// Above level 2, the popup's callback claims the gold. Otherwise the gold is claimed here
    /// directly before returning to the menu.
    /// </summary>
    public void Continue()
    {
        if (levelDesignNo > 2)
        {
            ShowNativeExpressAds();
        }
        else
        {
            SdkManager.Instance.GetGold(HttpApiHelps.GetGoldType.Pass, (levelDesignNo - 1).ToString());
            StartCoroutine(refresh(GameState.Init));//显示主菜单
        }
    }

    public void OnVideoBtnClick()
    {
        // 统计点击
        Common.StatUtil.onEvent(EventType.PASS_LEVEL_ADREWARD);
        SdkManager.closedCallback = OnVideoCallback;
        SdkManager.Instance.ShowRewardVideoAds(true);
    }

    /// <summary>
    /// Claims the pass gold and then a Double claim tagged with the Pass type's numeric value,
    /// before returning to the menu.
    /// </summary>
    private void OnVideoCallback()
    {
        // 调金币接口
        SdkManager.Instance.GetGold(HttpApiHelps.GetGoldType.Pass, (levelDesignNo - 1).ToString());
        SdkManager.Instance.GetGold(HttpApiHelps.GetGoldType.Double, "", (int)HttpApiHelps.GetGoldType.Pass);
        StartCoroutine(refresh(GameState.Init));//显示主菜单

    }

    #region 各个物件初始化

    /// <summary>
    /// Markers below levelPartNo get the point texture, those up to the map count get the pen
    /// texture, and the rest are hidden. For example, part 2 of 4 gives markers 0 and 1 point, 2
    /// and 3 pen, and 4 hidden.
    /// </summary>
    void InitUI()
    {
        levelText.text = "关卡 " + levelDesignNo;
        for (int i = 0; i < partTips.Count; i++)
        {
            if (i < levelPartNo)
            {
                partTips[i].SetActive(true);
                partTips[i].GetComponent<RawImage>().texture = Resources.Load("CommonAtlas/com_point") as Texture;
            }
            else if (i < currentLevel.partsMapInfo.Count)
            {
                partTips[i].SetActive(true);
                partTips[i].GetComponent<RawImage>().texture = Resources.Load("CommonAtlas/com_pen") as Texture;
            }
            else
            {
                partTips[i].SetActive(false);
            }
        }

        // The mid animation is toggled off and on so it plays again each round.
        GameManager.instance.MidAnimation.gameObject.SetActive(false);
        GameManager.instance.MidAnimation.gameObject.SetActive(true);
        hasShowUI = true;
        isFirstClick = true;
        // The main menu is left alone in Init and None. Inside refresh the state is None, so
        // hiding it then falls to the hasShowUI press handling.
        if (gameState != GameState.Init && gameState != GameState.None)
        {
            mainMenu.SetActive(false);
        }

        winGo.SetActive(false);
        failGo.SetActive(false);
        winGo.gameObject.transform.position = new Vector3(winGo.transform.position.x, winGo.transform.position.y, 0);
        failGo.gameObject.transform.position = new Vector3(winGo.transform.position.x, winGo.transform.position.y, 0);
        confeti.gameObject.SetActive(false);
        giftBox.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only when the revive reward ad is loaded, it shows one box button per unopened box and hides
    /// the rest. Otherwise the buttons are left as they are.
    /// </summary>
    public void onAnimationStop()
    {
        if (SdkManager.Instance.CheckAdLoaded(Global.AD_REWARD_REVIVE))
        {
            int count = LuckyBoxManager.unOpenLuckyBoxNum();
            for (int i = 0; i < count; i++)
            {
                boxBtnGoArr[i].SetActive(true);
            }
            for (int i = count; i < 3; i++)
            {
                boxBtnGoArr[i].SetActive(false);
            }
        }
    }
    #endregion

    #region 碎片打碎
    /// <summary>
    /// Duplicates are ignored, so each broken block is subtracted once from the target and passed
    /// once to SceneController.
    /// </summary>
    public void PlayerBrokenBlock(string goName)
    {
        if (!playerBrokenBlockList.Contains(goName))
        {
            playerBrokenBlockList.Add(goName);
        }
    }
    public void EnemyBrokenBlock(string goName)
    {
        if (!enemyBrokenBlockList.Contains(goName))
        {
            enemyBrokenBlockList.Add(goName);
        }
    }

    #region  触碰未发的bug判断
    /// <summary>
    /// Counts consecutive held frames blocked by a trigger in UpdateOnStart. ReInitGame and
    /// InitGame reset it to zero.
    /// </summary>
    private int invalidCollideCount = 0;
    #endregion
    #endregion
}
