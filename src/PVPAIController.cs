/*
 * Controls the computer opponent in a PVP disc match through a state machine that Update steps
 * each frame. Defending and AdjustAim walk toward nextPos, Aiming casts one ray to decide whether
 * to throw, Throwing keeps walking until a delayed OnThrowed fires, and Gone plays a knock-out
 * tumble. catchFrizbi switches the AI from defence to aiming, ShootAt returns the disc and goes
 * back to Defending, and Gonder removes the AI for six seconds before NewEnemy revives it.
 * SetAILevel sets its speed and think times, and each read of those properties adds random jitter.
 */
using UnityEngine;

public class PVPAIController : ManController
{
    float count;
    float maxX = 0.7f;
    float minX = -0.7f;
    /// <summary>
    /// Awake replaces these Z limits with a band of ±0.3 around the spawn z.
    /// </summary>
    float maxZ = -3.7f;
    float minZ = -5.2f;
    /// <summary>
    /// The AI walks at this height: every target nextPos uses it, and the aiming ray is cast 0.1
    /// above it.
    /// </summary>
    float limitY = -277.07f;
    Vector3 nextPos;
    Vector3 startpos;
    Vector3 endpos;

    private bool isCatchFrizbi = false;         // 检测是否拿到飞盘
    private bool isThrowed = true;              // 检测是否可投掷

    AIState currState;

    private Frizbycontrol ballController;
    private Vector3 rot;

    // ~AI Conf margin
    public float _RunSpeed = 0.04f;
    public float _RunSpeedRangeDelta = 0.01f;

    public float _DefendThinkTime = 0.01f;
    public float _DefendThinkRangeDelta = 0.01f;

    public float _AdjustThinkTime = 0.01f;
    public float _AdjustThinkRangeDelta = 0.01f;

    public float _ShootThinkTime = 0.01f;
    public float _ShootThinkRangeDelta = 0.01f;

    public float DragMin = 0.2f;
    public float DragMax = 0.6f;


    /// <summary>
    /// Each read returns a new value within ±RunSpeedRangeDelta of the base; with the defaults 0.04
    /// ± 0.01 gives 0.03 to 0.05. The setter only stores the base. Float Random.Range includes both
    /// ends.
    /// </summary>
    public float RunSpeed {
        get {
            return _RunSpeed + Random.Range(RunSpeedRangeDelta * -1, RunSpeedRangeDelta);
        }
        set {
            _RunSpeed = value;
        }
    }

    public float RunSpeedRangeDelta {
        get {
            return _RunSpeedRangeDelta;
        }
        set {
            _RunSpeedRangeDelta = value;
        }
    }

    /// <summary>
    /// The think times are used as Invoke delays, so every scheduled defend or shoot wait gets its
    /// own jittered delay.
    /// </summary>
    public float DefendThinkTime {
        get {
            return _DefendThinkTime + Random.Range(DefendThinkRangeDelta * -1, DefendThinkRangeDelta);
        }
        set {
            _DefendThinkTime = value;
        }
    }

    public float DefendThinkRangeDelta {
        get {
            return _DefendThinkRangeDelta;
        }
        set {
            _DefendThinkRangeDelta = value;
        }
    }

    public float AdjustThinkTime {
        get {
            return _AdjustThinkTime + Random.Range(AdjustThinkRangeDelta * -1, AdjustThinkRangeDelta);
        }
        set {
            _AdjustThinkTime = value;
        }
    }

    public float AdjustThinkRangeDelta {
        get {
            return _AdjustThinkRangeDelta;
        }
        set {
            _AdjustThinkRangeDelta = value;
        }
    }

    public float ShootThinkTime {
        get {
            return _ShootThinkTime + Random.Range(ShootThinkRangeDelta * -1, ShootThinkRangeDelta);
        }
        set {
            _ShootThinkTime = value;
        }
    }

    public float ShootThinkRangeDelta {
        get {
            return _ShootThinkRangeDelta;
        }
        set {
            _ShootThinkRangeDelta = value;
        }
    }

    enum AIState {
        Init,
        Defending,
        Aiming,       // 瞄准
        AdjustAim,     // 调整瞄准
        Throwing,      // 投掷
        Gone,
    }

    protected override void Awake()
    {
        base.Awake();
        nextPos = transform.position;
        arrow.gameObject.SetActive(false);
        // Depth movement is confined to a 0.6-wide band around the starting spot, while X keeps
        // the fixed ±0.7 limits.
        maxZ = transform.position.z + 0.3f;
        minZ = transform.position.z - 0.3f;
        
    }


    public override void InitPlayer(bool isFirstShoot, GameObject Disc, GameObject player)
    {
        base.InitPlayer(isFirstShoot, Disc, player);
        // Turns the AI 180° about Y to face the player's side.
        transform.eulerAngles = new Vector3(0, 180, 0);
        if (isFirstShoot)
        {
            changeState(AIState.AdjustAim);
        }
        else
        {
            changeState(AIState.Defending);
        }
        ballController = ball.GetComponent<Frizbycontrol>();
    }

    /// <summary>
    /// Loads one difficulty row from PvpAILevel. Assignments go through the setters, so they write
    /// the base values and not jittered ones.
    /// </summary>
    public void SetAILevel(int aiLevel)
    {
        Debug.Log("pvpai: curr ailevel=" + aiLevel);
        PvpAILevel aiConf = PvpAILevel.getAILevelConf(aiLevel);
        RunSpeed = aiConf.RunSpeed;
        RunSpeedRangeDelta = aiConf.RunSpeedRangeDelta;

        AdjustThinkTime = aiConf.AdjustThinkTime;
        AdjustThinkRangeDelta = aiConf.AdjustThinkRangeDelta;

        DefendThinkTime = aiConf.DefendThinkTime;
        DefendThinkRangeDelta = aiConf.DefendThinkRangeDelta;

        ShootThinkTime = aiConf.ShootThinkTime;
        ShootThinkRangeDelta = aiConf.ShootThinkRangeDelta;
    }


    void Update()
    {
        if (currState == AIState.Gone)
        {
            DoGoneAnimation();
            return;
        }
        if (currState == AIState.Defending || currState == AIState.AdjustAim)
        {
            // Exact equality works here because MoveTowards lands exactly on the target once it is
            // within one step.
            if (transform.position == nextPos)
            {
                //蹲防
                if (currState == AIState.Defending)
                {
                    // While the disc is still, the next defensive spot waits DefendThinkTime;
                    // while it is moving, the spot is recomputed immediately.
                    if (!ballController.isRunning)
                    {
                        Invoke("reCalDefencePos", DefendThinkTime);
                    }
                    else
                    {
                        reCalDefencePos();
                    }
                }
                else if (currState == AIState.AdjustAim)
                {
                    // Having reached the aim spot, the AI checks its throwing line on the next
                    // frame.
                    changeState(AIState.Aiming);                    
                }
            }
            // RunSpeed is the distance moved in this frame.
            transform.position = Vector3.MoveTowards(transform.position, nextPos, RunSpeed);
            DoWalkAnimation(nextPos);

        }
        else if (currState == AIState.Aiming)
        {
            DoAiming();
        }
        else if (currState == AIState.Throwing)
        {
            transform.position = Vector3.MoveTowards(transform.position, nextPos, RunSpeed);
            DoWalkAnimation(nextPos);
        }
    }

    /// <summary>
    /// Static, so every PVPAIController instance shares it; it counts consecutive aim
    /// repositionings.
    /// </summary>
    private static int reCalAimingContCount = 0;
    private static int maxReCalAimingContCount = 5;

    //瞄准
    void DoAiming()
    {
        // Both points are flattened to one height. The ray runs from the AI in the direction from
        // the disc to the AI, which is the direction ShootAt throws, and it checks only layer 11
        // up to 3.4 units away.
        Vector3 position = new Vector3(transform.position.x, limitY + 0.1f, transform.position.z);
        Vector3 ballposition = new Vector3(ball.transform.position.x, limitY + 0.1f, ball.transform.position.z);
        var relativePos = position - ballposition;
        Debug.DrawLine(position, position + relativePos * 34, Color.red, 5f);
        RaycastHit hit;

        int layerMask = 1 << 11;//只检测第11层上的物体
        if (Physics.Raycast(position, relativePos.normalized, out hit, 3.4f, layerMask))
        {
            Debug.Log("pvpai: hit " + hit.collider.tag);
            // A Player-tagged collider in the line makes reCalAimingPos pick a new spot; the state
            // then falls back to AdjustAim, so the AI walks there and aims again.
            if (hit.collider.tag == "Player")
            {
                Debug.Log("pvpai: hit " + hit.collider.tag + ",recaling");
                reCalAimingPos();
            }
            else
            {
                reCalAimingContCount = 0;
                changeState(AIState.Throwing);
                Invoke("OnThrowed", ShootThinkTime);
                return;
            }
        }
        else
        {
            // When nothing is hit within range, the AI throws anyway after ShootThinkTime and the
            // retry count resets.
            if (reCalAimingContCount == maxReCalAimingContCount)
            {
                Debug.Log("pvpai: no hit to random throw");
                reCalAimingContCount = 0;
                changeState(AIState.Throwing);
                Invoke("OnThrowed", ShootThinkTime);
                return;
            }
            else
            {
                reCalAimingContCount = 0;
                changeState(AIState.Throwing);
                Invoke("OnThrowed", ShootThinkTime);
                return;
            }
        }
        currState = AIState.AdjustAim;
        return;
    }

    /// <summary>
    /// count adds up seconds, and after 0.3 s the object is deactivated. Until then it spins by rot
    /// each frame and moves 5% of the way toward endpos.
    /// </summary>
    void DoGoneAnimation()
    {
        if (count >= 0.3)
        {
            gameObject.SetActive(false);
            return;
        }
        count += Time.deltaTime;
        transform.Rotate(rot.x, rot.y, rot.z);
        transform.position = Vector3.Lerp(transform.position, endpos, 0.05f);
    }
    //动画
    void DoWalkAnimation(Vector3 nextPos)
    {
        // The vector from the target back to the current position, in XZ. The sign of each
        // component, with a 0.001 dead zone, sets SpeedX and SpeedZ to -1, 0 or 1.
        var rate = new Vector2(transform.position.x - nextPos.x, transform.position.z - nextPos.z).normalized;
        if (rate.x > 0.001)
        {
            SetFloat("SpeedX", 1);
        }
        else if (rate.x < -0.001)
        {
            SetFloat("SpeedX", -1);
        }
        else
        {
            SetFloat("SpeedX", 0);
        }
        if (rate.y > 0.001)
        {
            SetFloat("SpeedZ", 1);
        } else if (rate.y < -0.001)
        {
            SetFloat("SpeedZ", -1);
        } else
        {
            SetFloat("SpeedZ", 0);
        }


        // Normalizing a zero vector gives zero, so standing on the target turns animator layer 1
        // off, and any movement turns it fully on.
        if (rate.magnitude > 0.01f)
        {
            SetLayerWeight(1, 1);

        }
        else
        {
            SetLayerWeight(1, 0);
           
        }
    }

    /// <summary>
    /// For the knock-out, integer Random.Range gives a tumble of -20 to 19 degrees per frame on
    /// each axis. The end point is 2 up, 1.5 further in z and up to 1.5 either way in x. NewEnemy
    /// runs after 6 s.
    /// </summary>
    public override void Gonder()
    {
        base.Gonder();
        rot = new Vector3(Random.Range(-20, 20), Random.Range(-20, 20), Random.Range(-20, 20));
        startpos = transform.position;
        endpos = new Vector3(startpos.x - 1.5f * Random.Range(-1f, 1f), startpos.y + 2, startpos.z + 1.5f);
        count = 0;
        changeState(AIState.Gone);
        Invoke("NewEnemy", 6f);
    }

    void NewEnemy()
    {
        changeState(AIState.Defending);
        gameObject.SetActive(true);
        //设置为最开始的状态画面，必须是这句话，如果是ResetTrigger会出现对方第二次出来还是龇牙咧嘴的样子， 应该是“瞬”播的动画在起作用
        SetTrigger("Revive");
        // nextPos still holds the last target, so the AI reappears there.
        transform.position = nextPos;
    }

    void LateUpdate()
    {
        // LateUpdate runs after Unity's animation update, so extendRightArm acts on top of this
        // frame's pose.
        if (isCatchFrizbi)
            extendRightArm();
    }

    void reCalAimingPos()
    {
        // Pending delayed recalculations are cancelled first, so an older Invoke cannot overwrite
        // the target chosen now.
        cancelRecal();
        // Once the match is won or lost, the AI stays where it is.
        if (GameManager.gameState == GameManager.GameState.Succ || GameManager.gameState == GameManager.GameState.Fail)
        {
            nextPos = transform.position;
            return;
        }
        reCalAimingContCount += 1;
        // After five consecutive blocked aims, the AI steps DragMin to DragMax to a random side of
        // the disc in x and the same range toward lower z, clamped to its area.
        if (reCalAimingContCount >= maxReCalAimingContCount)
        {
            //连续5次都射不中
            Debug.Log("pvpai: cannt reach block dir");
            nextPos = new Vector3(Mathf.Clamp(ball.transform.position.x + Random.Range(DragMin, DragMax) * (Random.Range(0, 2) == 0 ? -1 : 1), minX, maxX),
                limitY,
                Mathf.Clamp(ball.transform.position.z - Random.Range(DragMin, DragMax), minZ, maxZ));
        }
        else
        {
            //目标方块的方向
            Vector3 lastTargetBlockDir = GetTargetBlockDir();
            // RandomPlayerBlock signals that there is no block with Vector3.zero, and in that case
            // any random point in the area is chosen.
            if (lastTargetBlockDir == Vector3.zero)
            {
                Debug.Log("pvpai: no block dir");
                float X = Random.Range(minX, maxX);
                float Z = Random.Range(minZ, maxZ);
                nextPos = new Vector3(X, limitY, Z);
            }
            else
            {
                Debug.Log("pvpai: have block dir=" + lastTargetBlockDir);
                // Standing at the disc plus the block direction makes the later throw direction,
                // AI minus disc, point at the block.
                Vector3 targetPos = ball.transform.position + lastTargetBlockDir * UnityEngine.Random.Range(DragMin, DragMax);

                nextPos = new Vector3(Mathf.Clamp(targetPos.x, minX, maxX), limitY, Mathf.Clamp(targetPos.z, minZ, maxZ));
            }
        }
       
    }

    void reCalDefencePos()
    {
        cancelRecal();
        if (GameManager.gameState == GameManager.GameState.Succ || GameManager.gameState == GameManager.GameState.Fail)
        {
            nextPos = transform.position;
            return;
        }
        // k is the slope dz/dx of the line from the disc to the opponent, and angle is that line's
        // heading in degrees, from -180 to 180.
        float k = (opponentPlayer.transform.position.z - ball.transform.position.z) / (opponentPlayer.transform.position.x - ball.transform.position.x);
        double angle = Mathf.Atan2(opponentPlayer.transform.position.z - ball.transform.position.z, opponentPlayer.transform.position.x - ball.transform.position.x) * 180 / Mathf.PI;
        // Example: disc at (0,-5), opponent at (1,-4), spawn z -4.5 so Z runs from -4.8 to -4.2.
        // Then k = 1, x = 0.8 clamps to 0.7, and z = 0.7 clamps to -4.2.
        if (angle > 0 && angle < 90)
        {
            float x = (maxZ - ball.transform.position.z) / k;
            float z = (maxX - ball.transform.position.x) * k;
            nextPos = new Vector3(Mathf.Clamp(x, minX, maxX), limitY, Mathf.Clamp(z, minZ, maxZ));
        }
        else if (angle > 90 && angle < 180)
        {
            float x = (minZ - ball.transform.position.z) / k;
            float z = (minX - ball.transform.position.x) * k;
            nextPos = new Vector3(Mathf.Clamp(x, minX, maxX), limitY, Mathf.Clamp(z, minZ, maxZ));
        }
        else
        {
            // Headings of exactly 0, 90 or 180 and all negative ones fall through here, and the AI
            // stands at the disc's clamped position.
            nextPos = new Vector3(Mathf.Clamp(ball.transform.position.x, minX, maxX), limitY, Mathf.Clamp(ball.transform.position.z, minZ, maxZ));
        }
    }

    void cancelRecal()
    {
        CancelInvoke("reCalDefencePos");
        CancelInvoke("reCalAimingPos");
    }

    /// <summary>
    /// On trigger contact, the AI moves 0.01 away from the collider on both axes at once, and a
    /// normal recalculation follows after DefendThinkTime.
    /// </summary>
    void reCalDefencePos(Vector3 colliderPos)
    {
        if (colliderPos.x < transform.position.x)
        {
            nextPos.x = transform.position.x + 0.01f;
        }
        else
        {
            nextPos.x = transform.position.x - 0.01f;
        }
        if (colliderPos.z < transform.position.z)
        {
            nextPos.z = transform.position.z + 0.01f;
        }
        else
        {
            nextPos.z = transform.position.z - 0.01f;
        }
        transform.position = nextPos;
        Invoke("reCalDefencePos", DefendThinkTime);
    }

    public override void catchFrizbi(GameObject frz)
    {
        base.catchFrizbi(frz);
        ball = frz;
        isCatchFrizbi = true;

        //能抓到飞盘，取消飞盘移动状态标志
        GameManager.instance.cancelMarkFrizbiRunning();

        arrow.gameObject.SetActive(true);
        
        // While the AI holds the disc, neither side counts as attacking.
        GameManager.instance.isPlayerAttacking = false;
        GameManager.instance.isEnemyAttacking = false;
        arrow.gameObject.SetActive(false);
        SetAnimatorBool("Throw", true);
        transform.eulerAngles = new Vector3(0, -180, 0);
        // The disc is stopped and pinned 0.25 ahead in z of the AI. The AI then chooses an aim
        // spot and enters AdjustAim.
        ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
        ballController.firstStopPos = Vector3.zero;
        ballController.stopPos = new Vector3(transform.position.x, ball.transform.position.y, transform.position.z + 0.25f);
        ballController.isCatched = true;
        reCalAimingPos();
        changeState(AIState.AdjustAim);

    }

    public override void OnThrowed()
    {
        // Any other queued OnThrowed call is removed before the throw, and pending repositioning
        // is cancelled so the AI does not walk off its aim spot.
        CancelInvoke("OnThrowed");
        base.OnThrowed();
        cancelRecal();
        ShootAt();
    }

    void ShootAt()
    {
        Vector3 vec = transform.position - ball.transform.position;
        // When the AI and the disc coincide there is no direction, so the no-argument
        // addForceForRun is used instead.
        if (vec == Vector3.zero)
        {
            ballController.addForceForRun();
        }
        else
        {
            ballController.addForceForRun(new Vector3(vec.x, 0, vec.z));
        }

        GameManager.instance.isPlayerAttacking = false;
        GameManager.instance.isEnemyAttacking = true;

        //飞碟在运动，给飞碟做运动标志
        GameManager.instance.delayMarkFrizbiRunning();


        isCatchFrizbi = false;
        isThrowed = false;
        GameManager.instance.isEnemyCatchFrizbi = false;
        Frizbycontrol frz = ball.GetComponent<Frizbycontrol>();
        frz.isCatched = false;
        Color enemyColor;
        // The map stores the enemy colour without the leading '#', so it is added before parsing.
        ColorUtility.TryParseHtmlString("#" + GameManager.instance.currPvpMap.enemyColor, out enemyColor);
        frz.SetTrailColor(enemyColor, new Color(255, 255, 255));
        resetRightArm();
        //射出去0.2秒内不能被玩家接收
        Invoke("DisenabledCollider", 0.2f);
        changeState(AIState.Defending);


        GameManager.instance.SetPVPCameraPos();


    }

    void DisenabledCollider()
    {
        isThrowed = true;
    }

    private Vector3 GetTargetBlockDir()
    {
        Vector3 targetBlockPos = GameManager.instance.RandomPlayerBlock();
        if (targetBlockPos == Vector3.zero)
        {
            return Vector3.zero;
        }
        return (targetBlockPos - ball.transform.position).normalized;

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("EnemyCup") || other.gameObject.CompareTag("Enemy") || other.gameObject.CompareTag("Wall") || other.gameObject.CompareTag("Bomb") || other.gameObject.CompareTag("Portal"))
        {
            reCalDefencePos(other.transform.position);
        }
        // Any trigger contact while knocked out hides the AI at once and cuts the tumble short.
        if (currState == AIState.Gone)
        {
            gameObject.SetActive(false);
        }
    }

    void changeState(AIState state)
    {
        currState = state;
    }

    
}
