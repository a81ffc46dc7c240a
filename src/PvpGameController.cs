/*
 * Runs one PvP disc match against an AI opponent. Each round starts with a coin-flip holder, the
 * player drags to move and releases to throw, and knocked blocks or the 60-second clock decide the
 * round. Start finds the scene objects, calls InitGame then RangeCatch, and launches the TimeDown
 * coroutine; Update drives input only while the state is start. Round and match scores, knock
 * counts and the clock live on GameManager.instance and are shared with UI code notified through
 * EventDrivenSystem. A round end runs through OnSucc, OnFail or a level result into NextRound,
 * which reinitialises the scene and repeats the setup, or into OnSelfWin or OnLose and then
 * GameEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using UnityEngine;
using UnityEngine.UI;

public class PvpGameController : MonoBehaviour
{
    /// <summary>
    /// Match state: Update and the time-out check act only in start; GameEnd sets init, and Start
    /// and NextRound set start once setup is done.
    /// </summary>
    public enum GameType
    {
        init = 1,
        start = 2,
    }

    private GameType _gameType = GameType.init;

    /// <summary>
    /// Movement bounds for the player: SetPlayerNextPos clamps x to [-MaxX, MaxX] and z to [MinZ,
    /// MaxZ], a z span of 1.17.
    /// </summary>
    private readonly float MaxX = 0.75f;
    private readonly float MaxZ = -5.78f; // 水平方向上边界
    private readonly float MinZ = -6.95f; // 离盒子越近Z越小

    /// <summary>
    /// _nextX and _nextZ are per-frame targets computed from the drag, then narrowed by collision
    /// and clamped.
    /// </summary>
    private float _nextX;
    // 接球时间
    private float _catchBallSecond = 6.0f;
    private float _nextZ;

    // 玩家当前方块数
    private int _selfBlockCount;

    // AI当前方块数
    private int _enemyBlockCount;

    /// <summary>
    /// Holding and attacking flags: each catch and throw sets them together, and NextRound clears
    /// all four; OnPlayerThrow acts only while _isPlayerCatchFrizbi is true.
    /// </summary>
    private bool _isEnemyCatchFrizbi;
    private bool _isPlayerAttacking;
    private bool _isEnemyAttacking;
    private bool _isPlayerCatchFrizbi;

    /// <summary>
    /// True from the first frame of a press until release, so the drag origin is captured once per
    /// press.
    /// </summary>
    private bool _isFirstTouchPeriod;

    private GameObject _camnormal;
    private GameObject _ball;
    private GameObject _player;

    private GameObject _discShot;
    private ParticleSystem _discShotParticle;

    private ParticleSystem _discGet;

    private TextMesh _secondLbl;

    private Rigidbody _discRigidbody;
    private AudioSource _audioSource;

    private PlayerController _playerCtrl;
    private Frizbycontrol _frizbyCtrl;

    /// <summary>
    /// _playStartPos and _mouseStartPos anchor the drag: the target position is the start position
    /// plus a scaled offset of the pointer from where the press began, while _mousePreviousPos only
    /// feeds the animation direction.
    /// </summary>
    private Vector3 _playStartPos;
    private Vector3 _mousePreviousPos;
    private Vector3 _mouseStartPos;
    private Vector3 _mouseCurrentPos;
    /// <summary>
    /// Total rounds; the win and draw checks compare the score lead against _roundMax - Round, the
    /// rounds still to play after the current one.
    /// </summary>
    private int _roundMax = 5;

    /// <summary>
    /// AI level for this match, chosen in InitAI and recorded in PVPHistory on a win or loss.
    /// </summary>
    private int currAILevel;

    /// <summary>
    /// Counts consecutive SetPlayerNextPos calls that find a collision point still set; past 150
    /// the point is cleared so the player cannot stay blocked.
    /// </summary>
    private int invalidCollideCount;

    // =======新加入的逻辑======
    public GameType CurGameType
    {
        get { return _gameType; }

        set { _gameType = value; }
    }

    public bool EnemyCatchFrizbi
    {
        get { return _isEnemyCatchFrizbi; }

        set { _isEnemyCatchFrizbi = value; }
    }

    public bool PlayerAttacking
    {
        get { return _isPlayerAttacking; }

        set { _isPlayerAttacking = value; }
    }

    public bool EnemyAttacking
    {
        get { return _isEnemyAttacking; }

        set { _isEnemyAttacking = value; }
    }

    public bool PlayerCatchFrizbi
    {
        get { return _isPlayerCatchFrizbi; }

        set { _isPlayerCatchFrizbi = value; }
    }

    /// <summary>
    /// Lets the first press of a round swap the start-arrow effects once; InitGame sets it back to
    /// true.
    /// </summary>
    bool _isFirstClick = true;

    /// <summary>
    /// InitGame must run before RangeCatch, because it sets _ball, _player and the controllers that
    /// RangeCatch uses. The clock is set to 60 and the state to start before TimeDown begins, so
    /// its first tick counts down.
    /// </summary>
    private void Start()
    {
        _camnormal = transform.Find("/Main Camera").gameObject;
        _audioSource = transform.Find("/GAMEMANAGER").GetComponent<AudioSource>();
        _discShot = transform.Find("/effect_disc_shot").gameObject;
        _discShotParticle = _discShot.GetComponentInChildren<ParticleSystem>();

        _secondLbl = transform.Find("/Pingtai/PVPSecond").GetComponent<TextMesh>();

        InitGame();
        RangeCatch();

        _camnormal.transform.position = new Vector3(0.0f, -272.1f, -7.75f);
        _camnormal.transform.rotation = Quaternion.Euler(61.0f, 0.0f, 0.0f);
        GameManager.instance.Second = 60; // 60秒等待
        MarkFrizbiNotRunning();
        _gameType = GameType.start;

        EventDrivenSystem.notify(EventDrivenSystem.Type.PVP_UPDATE_ROUND);

        //计时器倒数60秒
        StartCoroutine(TimeDown());
    }
    /// <summary>
    /// Called every frame from UpdateOnStart. It eases the camera height toward -273.25 and its
    /// depth toward -8 by a tenth of the gap per frame and fixes the pitch at 59 degrees. Example:
    /// from the start height -272.1, the first frame gives -272.215. Once within 0.01, or if the
    /// camera is inactive, it enables the camera animator instead.
    /// </summary>
    public void SetCameraPos()
    {
        if (_camnormal.gameObject.activeInHierarchy && Math.Abs(_camnormal.transform.position.y - -273.25f) > 0.01f)
        {
            _camnormal.transform.position = new Vector3(_camnormal.transform.position.x, Mathf.Lerp(_camnormal.transform.position.y, -273.25f, 0.1f), Mathf.Lerp(_camnormal.transform.position.z, -8.0f, 0.1f));
            _camnormal.transform.rotation = Quaternion.Euler(59, _camnormal.transform.rotation.eulerAngles.y, _camnormal.transform.rotation.eulerAngles.z);
        }
        else
        {
            if (!GameManager.instance.CameraAnim.enabled)
            {
                GameManager.instance.CameraAnim.enabled = true;
            }
        }
    }
    //60秒倒计时
    IEnumerator TimeDown()
    {
        // The loop survives round changes because NextRound sets Second back to 60 before its
        // first yield; GameEnd sets 0, which ends it.
        while (GameManager.instance.Second > 0)
        {
            yield return new WaitForSeconds(1.0f);
            EventDrivenSystem.notify(EventDrivenSystem.Type.PVP_UPDATE_TIME);
            if (_isPlayerCatchFrizbi)
            {
                // Shows the player's remaining hold time truncated, so 3.7 s shows 3; the label is
                // blank whenever the player isn't holding the disc.
                _secondLbl.text = ((int)_catchBallSecond).ToString();
            }
            else
            {
                _secondLbl.text = "";
            }

            // The decrement comes first, so the tick that takes Second from 1 to 0 triggers
            // TimeOut; in the init state a finished match doesn't end again.
            if (--GameManager.instance.Second <= 0 && CurGameType == GameType.start)
            {
                TimeOut();
            }
        }
    }
    // =======以上是新加入的逻辑=========

    private void TimeOut()
    {
        // 超时
        // A round won on blocks in the clock's last second is counted here, so its pending result
        // is dropped.
        CancelInvoke("OnSucc");
        CancelInvoke("OnFail");
        // This round counts by blocks left: roundGain is 1 when the player has more, -1 when the AI
        // has more, 0 when level. A time-out at or past the last round with level scores after it
        // is a draw.
        int roundGain = Math.Sign(_selfBlockCount - _enemyBlockCount);
        if (_roundMax - GameManager.instance.Round <= 0 && GameManager.instance.SelfScore + roundGain == GameManager.instance.AiScore)
        {
            // A draw clears both names and passes CostCoinNum to SetPlayerCoin, half of what a win
            // passes; PVPHistory is not updated.
            UserInfo.getInstance().LoseName = String.Empty;
            UserInfo.getInstance().WinName = String.Empty;
            UserInfo.getInstance().SetPlayerCoin(UserInfo.getInstance().CostCoinNum);
            GameEnd();
            return;
        }

        // A side wins once its lead, with this round counted, exceeds the rounds left after it.
        // Example: round 4 of 5 at 2-0 with a level or won round gives a lead of 2 or 3, more than
        // 1 round left; a lost round gives 2-1 and the match goes on.
        if (GameManager.instance.SelfScore - GameManager.instance.AiScore + roundGain > _roundMax - GameManager.instance.Round)
        {
            OnSelfWin();
            return;
        }
        if (GameManager.instance.AiScore - GameManager.instance.SelfScore - roundGain > _roundMax - GameManager.instance.Round)
        {
            OnLose();
            return;
        }

        // At or past the last round the three checks above cover every lead, so this point is
        // reached only in earlier rounds. RoundResult 1, 2 and 3 mark a player round win, an AI
        // round win and a level round; only 1 and 2 change the score, through OnSucc or OnFail.
        _ball.gameObject.SetActive(false);
        if (_enemyBlockCount == _selfBlockCount)
        {
            GameManager.instance.RoundResult = 3;
            StartCoroutine(NextRound());
            return;
        }
        if (_enemyBlockCount < _selfBlockCount)
        {
            GameManager.instance.RoundResult = 1;
            OnSucc();
            return;
        }
        GameManager.instance.RoundResult = 2;
        OnFail();
    }

    /// <summary>
    /// State init stops Update and time-outs. The shared counters return to round 1 with zero
    /// scores, blocks and clock so the next match starts from there, and then the result panel is
    /// raised.
    /// </summary>
    private void GameEnd()
    {
        _ball.gameObject.SetActive(false);
        _gameType = GameType.init;
        GameManager.instance.CameraAnim.enabled = false;
        EventDrivenSystem.notify(EventDrivenSystem.Type.PVP_UPDATE_ROUND);
        GameManager.instance.AiBlocks = 0;
        GameManager.instance.SelfBlocks = 0;
        GameManager.instance.Second = 0;
        GameManager.instance.SelfScore = 0;
        GameManager.instance.AiScore = 0;
        GameManager.instance.Round = 1;
        // 游戏结束，显示游戏结算界面
        EventDrivenSystem.notify(EventDrivenSystem.Type.PVP_FINSIH_PANEL);
    }

    // 范围接球：摇硬币
    private void RangeCatch()
    {
        // Range(1, 11) yields 1 to 10, and five of those are even, so each side serves half the
        // time. The disc keeps its height and is placed 0.1 off the holder's z, lower for the
        // player and higher for the enemy.
        if (UnityEngine.Random.Range(1, 11) % 2 == 0)
        {
            // 我方来发球
            _ball.transform.position = new Vector3(_player.transform.position.x, _ball.transform.position.y, _player.transform.position.z - 0.1f);
            OnPlayerCatch();
        }
        else
        {
            _ball.transform.position = new Vector3(GameManager.instance.pvpEnemy.transform.position.x, _ball.transform.position.y, GameManager.instance.pvpEnemy.transform.position.z + 0.1f);
            OnEnemyCatch();
        }

        // Shows the disc again after a round end or time-out hid it.
        _ball.gameObject.SetActive(true);
    }

    // 初始化AI
    private void InitAI()
    {
        // Adapts difficulty: one level up after a recorded win, one down otherwise, clamped to
        // 1..AICount. Example: a lost match at level 1 gives 0, which is clamped to 1.
        currAILevel = PVPHistory.lastAILevel();
        if (PVPHistory.lastResult())
        {
            currAILevel++;
        }
        else
        {
            currAILevel--;
        }
        currAILevel = Mathf.Clamp(currAILevel, 1, PvpAILevel.AICount);
        GameManager.instance.pvpEnemy.SetAILevel(currAILevel);
    }

    /// <summary>
    /// This runs once per rendered frame, so the one-frame press and release reads in
    /// UpdateOnStart see each release exactly once.
    /// </summary>
    private void Update()
    {
        if (_gameType == GameType.start)
        {
            UpdateOnStart();
        }
    }

    // 游戏成功
    private void OnSucc()
    {
        // Reached through the one-second Invoke in GameResult or directly from TimeOut, after
        // RoundResult has been set.
        GameManager.instance.SelfScore++;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic["winAiLevle"] = currAILevel.ToString();
        StatUtil.onEvent(EventType.PVPGAME_SETTLE_WIN, dic);
        // Uses the current Round, before NextRound increments it. Example: in a 5-round match at
        // round 3 with the score now 3-0, the lead of 3 exceeds the 2 rounds left, so the match
        // ends.
        if (GameManager.instance.SelfScore - GameManager.instance.AiScore > _roundMax - GameManager.instance.Round)
        {
            OnSelfWin();
            return;
        }

        StartCoroutine(NextRound());
    }

    private void OnSelfWin()
    {
        // The recorded win raises the next match's AI level in InitAI; coins and cups are passed
        // as twice the entry amounts.
        PVPHistory.markSucc(currAILevel);

        UserInfo.getInstance().SetPlayerCoin(UserInfo.getInstance().CostCoinNum * 2);
        UserInfo.getInstance().SetPlayerCup(UserInfo.getInstance().PlayerCostCup * 2);
        UserInfo.getInstance().WinName = UserInfo.getInstance().PlayerName;
        UserInfo.getInstance().LoseName = UserInfo.getInstance().AiName;

        StatUtil.onEvent(EventType.SETTLEMENT_WIN);
        StatUtil.onEvent(EventType.SETTLEUI_SHOW);
        GameEnd();
    }

    // 游戏失败
    private void OnFail()
    {
        // Mirror of OnSucc for an AI round win; the match is lost once the AI's lead exceeds the
        // rounds left.
        GameManager.instance.AiScore++;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic["loseAiLevel"] = currAILevel.ToString();
        StatUtil.onEvent(EventType.PVPGAME_SETTLE_LOSE, dic);
        if (GameManager.instance.AiScore - GameManager.instance.SelfScore > _roundMax - GameManager.instance.Round)
        {
            OnLose();
            return;
        }
        StartCoroutine(NextRound());
    }

    private void OnLose()
    {
        // Unlike OnSelfWin and the draw path, no coin or cup setter is called here.
        PVPHistory.markFail(currAILevel);
        UserInfo.getInstance().WinName = UserInfo.getInstance().AiName;
        UserInfo.getInstance().LoseName = UserInfo.getInstance().PlayerName;
        StatUtil.onEvent(EventType.SETTLEMENT_LOSE);
        StatUtil.onEvent(EventType.SETTLEUI_SHOW);
        GameEnd();
    }

    private void InitGame()
    {
        // Runs at Start and again after each scene reinit in NextRound, so Guc_Curr and the
        // collision counter restart every round.
        GameManager.instance.Guc_Curr = GameManager.instance.Guc_Init;
        invalidCollideCount = 0;
        InitAI();

        // The disc reference is taken from GameManager only once and kept across rounds.
        if (_ball == null)
        {
            _ball = GameManager.instance.Ball;
        }

        _discGet = _ball.transform.Find("effect_disc_get").gameObject.GetComponentInChildren<ParticleSystem>();

        _player = GameObject.FindGameObjectWithTag("Player");
        _playerCtrl = _player.GetComponent<PlayerController>();
        _discRigidbody = _ball.GetComponent<Rigidbody>();

        _frizbyCtrl = _ball.GetComponent<Frizbycontrol>();
        _frizbyCtrl.changeToNormalBall();

        _playerCtrl.UpdateArrow(_ball.transform.position);

        // Resets the hold timer and first-press flag so each round starts with a full 6 s hold.
        _catchBallSecond = 6.0f;
        _isFirstClick = true;
    }

    private void UpdateOnStart()
    {
        SetCameraPos();
        // While the player holds the disc, the hold timer drops by the frame time and the disc
        // faces the aim arrow. At 0 the disc is thrown automatically, so a hold lasts about 6 s at
        // most.
        if (_isPlayerCatchFrizbi)
        {
            _catchBallSecond -= Time.deltaTime;
            _ball.transform.LookAt(_playerCtrl.GetArrowDir());

            if (_catchBallSecond <= 0)
            {
                OnPlayerThrow();
            }
        }

        // If any touch is over a UI element, the frame's input handling is skipped, so pressing a
        // button neither moves the player nor throws.
        if (Input.GetMouseButton(0))
        {

            int touchCount = Input.touches.Length;
            for (int i = 0; i < touchCount; i++)
            {
                if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
                {
                    return;
                }
            }
        }

        if (Input.GetMouseButton(0))
        {
            // On the first frame of a press, the pointer and player positions are captured; later
            // frames move relative to these, not to the previous frame.
            if (!_isFirstTouchPeriod)
            {
                _isFirstTouchPeriod = true;
                _mousePreviousPos = Input.mousePosition;
                _mouseStartPos = Input.mousePosition;
                _playStartPos = _player.transform.position;
            }

            _mouseCurrentPos = Input.mousePosition;
            SetNormalizedPos();
            SetPlayerNextPos();
            _mousePreviousPos = _mouseCurrentPos;

            // On the first press of a round, the start-arrow effects are switched off and the
            // second one is re-enabled.
            if (_isFirstClick)
            {
                _player.transform.Find("Stickman/effect_startgame_arrow").gameObject.SetActive(false);
                _player.transform.Find("Stickman/effect_startgame_arrow_1").gameObject.SetActive(false);
                _player.transform.Find("Stickman/effect_startgame_arrow_1").gameObject.SetActive(true);

                _isFirstClick = false;
            }
        }

        // The arrow is refreshed from the disc position every frame, after movement.
        _playerCtrl.UpdateArrow(_ball.transform.position);

        // Every release plays the throw animation, but OnPlayerThrow launches the disc only if the
        // player holds it.
        if (Input.GetMouseButtonUp(0))
        {
            _isFirstTouchPeriod = false;
            _playerCtrl.SetAnimatorBool("Throw", true);
            OnPlayerThrow();
            _audioSource.Stop();
        }

        if (!Input.GetMouseButton(0))
        {
            _playerCtrl.SetFloat("SpeedX", 0);
            _playerCtrl.SetFloat("SpeedZ", 0);
        }
    }

    private void SetPlayerNextPos()
    {
        // Maps the drag offset to a position: a full screen-width drag moves x by 2 × 0.75 × 1.7 =
        // 2.55 and a full-height drag moves z by 1.17 × 3 = 3.51, so a tenth of the width moves x
        // by 0.255.
        _nextX = _playStartPos.x + 2 * MaxX * ((_mouseCurrentPos.x - _mouseStartPos.x) / Screen.width) * 1.7f;
        _nextZ = _playStartPos.z + ((MaxZ - MinZ) * ((_mouseCurrentPos.y - _mouseStartPos.y) / Screen.height)) * 3;
        // A nonzero TriggerPos is a collision point recorded by the player controller; while it is
        // set, each axis may only move away from it.
        if (_playerCtrl.TriggerPos != Vector3.zero)
        {
            invalidCollideCount++;
            var lastPos = _player.transform.position;
            //执行出屏幕
            if ((_playerCtrl.TriggerPos.x > 0 && _nextX < _playerCtrl.TriggerPos.x) || (_playerCtrl.TriggerPos.x < 0 && _nextX > _playerCtrl.TriggerPos.x))
            {
                // The target crossed back past the point's x toward x = 0, so the block is lifted;
                // a point with x exactly 0 never takes this branch.
                invalidCollideCount = 0;
                _playerCtrl.TriggerPos = Vector3.zero;
            }
            else
            {
                // Clamps between the bound and the last position, on the side away from the point.
                // Example: with last x 0.2 and point x 0.4, x is held in [-0.75, 0.2].
                if (lastPos.x <= _playerCtrl.TriggerPos.x)
                {
                    _nextX = Mathf.Clamp(_nextX, -MaxX, lastPos.x);
                }
                else
                {
                    _nextX = Mathf.Clamp(_nextX, lastPos.x, MaxX);
                }

                if (lastPos.z <= _playerCtrl.TriggerPos.z)
                {
                    _nextZ = Mathf.Clamp(_nextZ, MinZ, lastPos.z);
                }
                else
                {
                    _nextZ = Mathf.Clamp(_nextZ, lastPos.z, MaxZ);
                }

                // After 150 blocked calls in a row, the point is dropped.
                if (invalidCollideCount > 150)
                {
                    _playerCtrl.TriggerPos = Vector3.zero;
                }
            }
        }
        else
        {
            invalidCollideCount = 0;
        }

        // Final clamp to the play area; the height is fixed at -277.
        _player.transform.position = new Vector3(
            Mathf.Clamp(_nextX, -MaxX, MaxX),
            -277.0f,
            Mathf.Clamp(_nextZ, MinZ, MaxZ)
        );
    }

    private void SetNormalizedPos()
    {
        // Direction of this frame's pointer motion. Normalizing gives length 1, or 0 when the
        // pointer didn't move, so it only sets signs for the animator.
        Vector2 direction = new Vector2(_mouseCurrentPos.x - _mousePreviousPos.x,
            _mouseCurrentPos.y - _mousePreviousPos.y).normalized;
        if (direction.x > 0.001f)
        {
            _playerCtrl.SetFloat("SpeedX", 1);
        }
        else if (direction.x < -0.001f)
        {
            _playerCtrl.SetFloat("SpeedX", -1);
        }
        else
        {
            _playerCtrl.SetFloat("SpeedX", 0);
        }

        if (direction.y > 0.001f)
        {
            _playerCtrl.SetFloat("SpeedZ", 1);
        }
        else if (direction.y < -0.001f)
        {
            _playerCtrl.SetFloat("SpeedZ", -1);
        }
        else
        {
            _playerCtrl.SetFloat("SpeedZ", 0);
        }

        // Animator layer 1 is fully weighted only while the pointer moved this frame.
        if (direction.magnitude > 0.01f)
        {
            _playerCtrl.SetLayerWeight(1, 1);
        }
        else
        {
            _playerCtrl.SetLayerWeight(1, 0);
        }
    }

    public void CancelMarkFrizbiRunning()
    {
        CancelInvoke("MarkFrizbiRunning");
    }

    public void MarkFrizbiRunning()
    {
        _frizbyCtrl.isRunning = true;
    }

    public void MarkFrizbiNotRunning()
    {
        _frizbyCtrl.isRunning = false;
    }

    /// <summary>
    /// A throw marks the disc running one second later. Cancelling first leaves at most one pending
    /// call, and a catch cancels it through CancelMarkFrizbiRunning so a caught disc isn't marked
    /// running afterward.
    /// </summary>
    public void DelayMarkFrizbiRunning()
    {
        // 过一秒执行一次
        CancelInvoke("MarkFrizbiRunning");
        Invoke("MarkFrizbiRunning", 1.0f);
    }

    private void OnPlayerThrow()
    {
        // Does nothing unless the player holds the disc, so both releases and the hold timer can
        // call it.
        if (_isPlayerCatchFrizbi)
        {
            // The shot effect is moved to the disc and aimed along the arrow before it plays.
            _discShot.transform.position = _ball.transform.position;
            // 让出生特效每走一次面向目标方向
            _discShot.transform.LookAt(_playerCtrl.GetArrowDir());
            _discShotParticle.Play();

            _playerCtrl.OnThrowed();

            DelayMarkFrizbiRunning();
            _frizbyCtrl.isCatched = false;

            _frizbyCtrl.addForceForRun();

            Color tempColor;
            ColorUtility.TryParseHtmlString("#40DBEF", out tempColor);
            _frizbyCtrl.SetTrailColor(tempColor, new Color(255, 255, 255));
            // Marks the player as the attacker and resets the hold timer for the next catch.
            _isPlayerAttacking = true;
            _isEnemyAttacking = false;

            _isPlayerCatchFrizbi = false;
            _catchBallSecond = 6.0f;
        }
    }

    // isInitGame代表玩家是否第一次接球，第一次为true，第二次为false
    public void OnPlayerCatch(bool isInitGame = true)
    {
        // Cancels a pending running mark from the last throw before the player holds the disc.
        CancelMarkFrizbiRunning();
        _discGet.Play();

        _isPlayerAttacking = false;
        _isEnemyAttacking = false;
        _isPlayerCatchFrizbi = true;
        _isEnemyCatchFrizbi = false;

        _playerCtrl.UpdateArrow(_ball.transform.position);
        _playerCtrl.OnCatched();
        _playerCtrl.StartPlay();
        // Stops the disc; stopPos and firstStopPos then give where it rests.
        _discRigidbody.velocity = Vector3.zero;

        var playerPos = _player.transform.position;
        // Near the back limit (z ≤ -6.7, with MinZ at -6.95), the player steps 0.2 forward and the
        // disc rests 0.1 behind the old position, with no first stop.
        if (_player.transform.position.z <= -6.7f)
        {
            _frizbyCtrl.firstStopPos = Vector3.zero;
            _player.transform.position = new Vector3(playerPos.x, playerPos.y, playerPos.z + 0.2f);
            _frizbyCtrl.stopPos = new Vector3(playerPos.x, _ball.transform.position.y, playerPos.z - 0.1f);
        }
        else
        {
            _frizbyCtrl.stopPos = new Vector3(playerPos.x, _ball.transform.position.y, playerPos.z - 0.3f);
            // 第一次接球后的静止位置
            if (!isInitGame)
            {
                // On a catch after play starts, the first stop sits 0.4 behind and 0.15 toward x =
                // 0, so player x 0.5 gives 0.35. RangeCatch uses the default true, so the opening
                // catch has no first stop.
                _frizbyCtrl.firstStopPos = new Vector3(playerPos.x >= 0 ? playerPos.x - 0.15f : playerPos.x + 0.15f, _ball.transform.position.y, playerPos.z - 0.4f);
            }
            else
            {
                _frizbyCtrl.firstStopPos = Vector3.zero;
            }
        }
        _frizbyCtrl.isCatched = true;
    }

    private void OnEnemyCatch()
    {
        _isPlayerAttacking = false;
        _isEnemyAttacking = false;
        _isPlayerCatchFrizbi = false;
        _isEnemyCatchFrizbi = true;

        // The enemy takes the disc, which rests 0.2 above the enemy's z with no first stop.
        GameManager.instance.pvpEnemy.catchFrizbi(GameManager.instance.Ball);
        Vector3 enemyPos = GameManager.instance.pvpEnemy.transform.position;
        _frizbyCtrl.firstStopPos = Vector3.zero;
        _frizbyCtrl.stopPos = new Vector3(enemyPos.x, _ball.transform.position.y, enemyPos.z + 0.2f);
        _frizbyCtrl.isCatched = true;
    }

    /// <summary>
    /// Called for each fallen block. True means an enemy block fell, which counts for the player in
    /// SelfBlocks, and false means the reverse. GameResult may then schedule the round end before
    /// the block UI updates.
    /// </summary>
    public void CubeTemas(bool enemycubes)
    {
        if (enemycubes)
        {
            _enemyBlockCount--;
            GameManager.instance.SelfBlocks++;
        }
        else
        {
            _selfBlockCount--;
            GameManager.instance.AiBlocks++;
        }

        GameResult();

        EventDrivenSystem.notify(EventDrivenSystem.Type.PVP_UPDATE_BLOCK);
    }

    private IEnumerator NextRound()
    {
        // Flags, clock and counters are reset before the first yield, so TimeDown keeps running
        // through the round change.
        _isPlayerAttacking = false;
        _isEnemyAttacking = false;
        _isPlayerCatchFrizbi = false;
        _isEnemyCatchFrizbi = false;
        GameManager.instance.Second = 60;

        GameManager.instance.Round += 1;
        GameManager.instance.SelfBlocks = 0;
        GameManager.instance.AiBlocks = 0;

        EventDrivenSystem.notify(EventDrivenSystem.Type.PVP_ROUND_UPDATE_RESULT);
        // A 1.5 s pause lets the round result show before the reset.
        yield return new WaitForSeconds(1.5f);
        // 清零方块数
        EventDrivenSystem.notify(EventDrivenSystem.Type.PVP_UPDATE_ROUND);
        EventDrivenSystem.notify(EventDrivenSystem.Type.PVP_UPDATE_BLOCK);
        StopCoroutine(NextRound());
        // 在SceneController把房间的设备重置。

        yield return StartCoroutine(SceneController.Instance.ReInitScene());
        // Runs only after ReInitScene finishes: InitGame and RangeCatch set up the round, and the
        // state returns to start.
        InitGame();
        // 重新初始化设备
        RangeCatch();

        MarkFrizbiNotRunning();
        _gameType = GameType.start;
    }

    private void GameResult()
    {
        //在前端计算，只要一边方块数为0就结束游戏
        // Only the block that brings a count to 0 ends the round; blocks knocked down with it
        // take the count below 0 and schedule nothing more.
        if (_enemyBlockCount == 0)
        {
            // Hiding the disc stops play while the one-second delayed result is pending.
            _ball.gameObject.SetActive(false);
            GameManager.instance.RoundResult = 1;
            Invoke("OnSucc", 1);
            return;
        }
        if (_selfBlockCount == 0)
        {
            _ball.gameObject.SetActive(false);
            GameManager.instance.RoundResult = 2;
            Invoke("OnFail", 1);
        }
    }

    // 设置AI方块数为enemyScore
    public void ResetScore(int enemyScore, int playerScore)
    {
        // Both starting counts must be set before blocks fall, because CubeTemas only decrements
        // and GameResult ends a round only when a count equals 0.
        _enemyBlockCount = enemyScore;
        _selfBlockCount = playerScore;
    }
}
