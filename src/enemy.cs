/*
 * Runs an opponent that wanders, chases the disc and throws it back. Update moves it toward
 * nextPos and sets the SpeedX and SpeedZ animator floats. Repeated Invoke calls let updateNextPos
 * re-plan nextPos about every aiCdTime seconds. catchFrizbi hands off to OnThrowed, which parks
 * the ball in front of the enemy and schedules ShootAt to launch it half a second later. Gonder
 * plays a knocked-away flight and hides the object, and NewEnemy revives it six seconds later.
 * Trigger contacts nudge nextPos away from walls, cups, bombs, portals and other enemies.
 */
using Common;
using UnityEngine;
using UnityEngine.Events;

public class enemy : ManController
{
    private float maxX = 0.7f;
    private float minX = -0.7f;
    private float maxZ = -3.7f;
    //底线
    private float minZ = -5.2f;
    //设置移动速度
    private float RunSpeed = 0.015f;
    private float limitY = -277.07f;
    private float aiCdTime = 0.8f;

    /// <summary>
    /// False for 0.2 s after a throw, during which Update stops turning toward the ball.
    /// </summary>
    private bool isThrowed = true;

    protected override void Awake()
    {
        base.Awake();
        nextPos = this.transform.position;
        arrow.gameObject.SetActive(false);
        // Replaces the field initializers: the wander box in z becomes the spawn z ±0.3, while x
        // keeps ±0.7.
        maxZ = this.transform.position.z + 0.3f;
        minZ = this.transform.position.z - 0.3f;
    }

    void Update()
    {
        if (GameManager.instance.isEnd)
        {
            return;
        }
        if (!gone)
        {
            if (!isCatchFrizbi)
            {
                // Called every frame, so invokes pile up. The first one to fire ends in
                // CancelInvoke, which drops the rest, giving one re-plan per aiCdTime window.
                Invoke("updateNextPos", aiCdTime);
                if(isThrowed){
                    this.transform.LookAt(new Vector3(ball.transform.position.x, this.transform.position.y, ball.transform.position.z));
                }
               
                this.transform.position = Vector3.MoveTowards(this.transform.position, nextPos, RunSpeed);
                // Points from nextPos to the enemy, the reverse of travel, and its signs set the
                // animator floats. Because a normalized vector is either zero or unit length, the
                // layer weight below is 1 whenever the enemy is off target.
                var vec = new Vector2(this.transform.position.x - nextPos.x, this.transform.position.z - nextPos.z).normalized;
                if (vec.x > 0.001f)
                {
                    SetFloat("SpeedX", 1);
                }
                else if (vec.x < -0.001f)
                {
                    SetFloat("SpeedX", -1);
                }
                else
                {
                    SetFloat("SpeedX", 0);
                }

                if (vec.y > 0.001f)
                {
                    SetFloat("SpeedZ", 1);
                }
                else if (vec.y < -0.001f)
                {
                    SetFloat("SpeedZ", -1);
                }
                else
                {
                    SetFloat("SpeedZ", 0);
                }
                if (vec.magnitude > 0.01f)
                {
                    SetLayerWeight(1, 1);
                }
                else
                {
                    SetLayerWeight(1, 0);
                }
            }
            else
            {
                // While holding the disc, the walk floats are zeroed and pending re-plans are
                // dropped.
                animator.SetFloat("SpeedX", 0);
                animator.SetFloat("SpeedZ", 0);
                CancelInvoke("updateNextPos");
            }
        }
        else
        {
            // The knocked-away flight lasts 0.3 s. Each frame adds rot degrees and closes 5% of
            // the gap to endpos, and then the object is hidden.
            if(goneTime>=0.3){
                this.gameObject.SetActive(false);
                return;
            }
            goneTime+=Time.deltaTime;
            this.transform.Rotate(rot.x,rot.y,rot.z);
            this.transform.position=Vector3.Lerp(this.transform.position,endpos,0.05f);
        }

        // Once the ball is past z -5.2, the next invoke fires without delay; updateNextPos sets
        // aiCdTime back to 0.8.
        if (ball.transform.position.z > -5.2f)
        {
            aiCdTime = 0;
        }
    }

    float goneTime=0;
    Vector3 nextPos,startpos,orta,endpos;
    bool isCatchFrizbi;
    Vector3 rot;

    public override void Gonder()
    {
        base.Gonder();
        // Integer Random.Range excludes the max, so each axis spins by -20 to 19 degrees per
        // frame.
        rot=new Vector3(Random.Range(-20,20),
                        Random.Range(-20,20),
                        Random.Range(-20,20));

        startpos=this.transform.position;
        // Flies up 2 and back 1.5 in z, with x shifted by up to 1.5 either way.
        endpos=new Vector3(
           startpos.x-1.5f*Random.Range(-1f,1f),
           startpos.y+2f,
           startpos.z+1.5f
           );
        goneTime=0;
        gone=true;
        // NewEnemy clears gone before checking isEnd, so once the game has ended the object stays
        // hidden but is no longer gone.
        Invoke("NewEnemy",6);
    }

    void NewEnemy(){
        gone=false;
        if (GameManager.instance.isEnd)
        {
            return;
        }
        this.gameObject.SetActive(true);
        SetTrigger("Revive");
        // Revives at the last planned nextPos, not at startpos.
        this.transform.position=nextPos;
    }

    void LateUpdate()
    {
        if (isCatchFrizbi)
        {
            extendRightArm();
        }
    }

    void updateNextPos()
    {
        aiCdTime = 0.8f;
        if (GameManager.gameState == GameManager.GameState.Succ ||
            GameManager.gameState == GameManager.GameState.Fail)
        {
            nextPos = this.transform.position;
        }
        else if (ball.transform.position.z > -5.2f && !GameManager.instance.isEnemyCatchFrizbi)
        {
            nextPos = new Vector3(ball.transform.position.x, limitY, ball.transform.position.z);
        }
        else
        {
            // Wander case: a new random point in the box is picked only once the old one is
            // reached; Vector3 == compares within a small tolerance.
            if (this.transform.position == nextPos)
            {
                nextPos = new Vector3(Random.Range(minX, maxX), limitY, Random.Range(minZ, maxZ));
            }
        }
        OnFxFootstepParticle();
        CancelInvoke("updateNextPos");
    }

    /// <summary>
    /// Steps 0.01 away from the collider on each axis, moves there at once, and schedules the next
    /// re-plan; a wall at greater x puts nextPos.x at x - 0.01.
    /// </summary>
    void updateNextPos(Vector3 colliderPos)
    {
        if (colliderPos.x < this.transform.position.x)
        {
            nextPos.x = this.transform.position.x + 0.01f;
        }
        else
        {
            nextPos.x = this.transform.position.x - 0.01f;
        }
        if (colliderPos.z < this.transform.position.z)
        {
            nextPos.z = this.transform.position.z + 0.01f;
        }
        else
        {
            nextPos.z = this.transform.position.z - 0.01f;
        }

        this.transform.position = nextPos;
        Invoke("updateNextPos", aiCdTime);
    }

    /// <summary>
    /// The same push-away with a 0.1 step, followed by an immediate re-plan. In the wander case
    /// that re-plan keeps the offset; while chasing it replaces it.
    /// </summary>
    void UpdateNextEnemyPos(Vector3 colliderPos)
    {
        if (colliderPos.x < this.transform.position.x)
        {
            nextPos.x = this.transform.position.x + 0.1f;
        }
        else
        {
            nextPos.x = this.transform.position.x - 0.1f;
        }
        if (colliderPos.z < this.transform.position.z)
        {
            nextPos.z = this.transform.position.z + 0.1f;
        }
        else
        {
            nextPos.z = this.transform.position.z - 0.1f;
        }

        updateNextPos();
    }

    public override void catchFrizbi(GameObject frz)
    {
        base.catchFrizbi(frz);
        ball = frz;
        isCatchFrizbi = true;
        arrow.gameObject.SetActive(true);
        OnThrowed();
    }

    public override void OnThrowed()
    {
        base.OnThrowed();

        GameManager.instance.cancelMarkFrizbiRunning();
        GameManager.instance.isPlayerAttacking = false;
        GameManager.instance.isEnemyAttacking = false;
        arrow.gameObject.SetActive(false);

        SetAnimatorBool("Throw", true);
        // Turns the enemy 180° about y to face -z before the throw.
        this.transform.eulerAngles = new Vector3(0, -180, 0);

        ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
        ball.GetComponent<Frizbycontrol>().firstStopPos = Vector3.zero;
        // Holds the ball 0.25 ahead in z, marked as caught, until ShootAt runs 0.5 s later.
        ball.GetComponent<Frizbycontrol>().stopPos = new Vector3(this.transform.position.x, ball.transform.position.y, this.transform.position.z+0.25f);
        ball.GetComponent<Frizbycontrol>().isCatched = true;

        Invoke("ShootAt", 0.5f);
    }

    private void ShootAt()
    {
        var dir = GetBallDir();
        // A zero direction means GetBallDir found no player block, so the ball goes along the
        // enemy's forward.
        if (dir ==Vector3.zero)
        {
            ball.GetComponent<Frizbycontrol>().addForceForRun(this.transform.forward);
        }
        else{
            ball.GetComponent<Frizbycontrol>().addForceForRun(new Vector3(dir.x, 0, dir.z));
        }

        GameManager.instance.isPlayerAttacking = false;
        GameManager.instance.isEnemyAttacking = true;
        GameManager.instance.delayMarkFrizbiRunning();
        isCatchFrizbi = false;
        isThrowed = false;
        GameManager.instance.isEnemyCatchFrizbi = false;

        var fcl = ball.GetComponent<Frizbycontrol>();
        fcl.isCatched = false;
        Color enemyColor;
        // The trail colour comes from the current level part's enemyColor hex with '#' prepended;
        // LevelPartNo is 1-based here.
        ColorUtility.TryParseHtmlString("#" + GameManager.instance.GetCurrentLevel.partsMapInfo[GameManager.instance.LevelPartNo - 1].enemyColor, out enemyColor);
        fcl.SetTrailColor(enemyColor, new Color(255, 255, 255));
        updateNextPos();
        resetRightArm();
        // This only restores isThrowed after 0.2 s.
        Invoke("DisenabledCollider", 0.2f);
    }

    private void DisenabledCollider()
    {
        isThrowed = true;
    }

    private Vector3 GetBallDir()
    {
        // RandomPlayerBlock returns Vector3.zero for no target. Otherwise the aim point gets a
        // random x offset within ±0.8, and ShootAt drops the y part of the result.
        var pos = GameManager.instance.RandomPlayerBlock();
        if(pos==Vector3.zero){
            return Vector3.zero;
        }
        var dir = pos - new Vector3(Random.Range(-0.8f,0.8f), 0, 0);

        dir=dir-this.transform.position;
        return dir.normalized;
        
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("EnemyCup") || other.gameObject.CompareTag("Wall") || other.gameObject.CompareTag("Bomb") || other.gameObject.CompareTag("Portal"))
        {
            updateNextPos(other.transform.position);
        }
        if (other.gameObject.CompareTag("Enemy"))
        {
            UpdateNextEnemyPos(other.transform.position);
        }
        // While the enemy is flying away after Gonder, touching any trigger hides it early.
        if(gone){
            this.gameObject.SetActive(false);
        }
    }
}
