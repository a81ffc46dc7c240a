/*
 * Drives the thrown disc. It keeps the disc flat and moving at GameManager.Guc_Curr, pushes it
 * again when it slows or stalls, and reacts to what it hits. During an attack, hitting a low block
 * breaks it and reports through GameManager.cubeTemas, and hitting a wall restarts flight. Each
 * hit raises a count that selects the next speed from a small table. Triggers handle catches by
 * the player, portals and enemies. Update eases a caught disc to its resting point and forces a
 * catch whenever the disc is more than 10 units from the player. Repeated hits turn the heading by
 * a fixed angle, and extreme bounce counts move the disc onto the player.
 */
using System.Collections.Generic;
using UnityEngine;

public class Frizbycontrol : MonoBehaviour
{

	/// <summary>
	/// True while in flight. Wall hits and "Col" triggers set it; catches by the player or an enemy
	/// clear it.
	/// </summary>
	public bool isRunning;
	public bool isCatched;
	public Vector3 stopPos;
    public Vector3 firstStopPos;    // 第一次开始移动的位置
	Collider collider;

    GameObject currBall;
    ParticleSystem particleSystemGo;

    Gradient grad;

    /// <summary>
    /// Counts hits on anything not tagged "Col" while running. Reaching Global.MAX_COLLISION_COUT
    /// turns the heading; breaking a block or a catch resets it.
    /// </summary>
    int hadCollisonCount = 0;
    /// <summary>
    /// Number of hits, used as the key into frizbySpeedDict.
    /// </summary>
    int colCount;

    GameObject disc_hit;
    Rigidbody myRigidbody;

    bool isPowerBall;

    int doorColCount = 0;
    /// <summary>
    /// Raised on every collision. Once it passes 80, SetFrizbySpeed moves the disc onto the player.
    /// </summary>
    int wallColCount = 0;
    private const int maxColCount = 7;

    /// <summary>
    /// Built once in the static constructor and used by CheckChangeRandomDirect to turn the
    /// velocity.
    /// </summary>
    static Matrix4x4 rotationMatrix;

    Dictionary<int, float> frizbySpeedDict = new Dictionary<int, float>();

	void Awake ()
	{
        particleSystemGo = transform.Find("effect_disc_move/01").GetComponent<ParticleSystem>();
        disc_hit = GameObject.Find("effect_disc_hit").gameObject;
        grad = new Gradient();
        myRigidbody = gameObject.GetComponent<Rigidbody>();

        if (particleSystemGo == null)
        {
            Debug.Log("飞盘上找不到ParticleSystem组件,请添加");
        }

        collider = transform.GetComponent<Collider>();
	}

	// Use this for initialization
	void Start ()
	{
        // Only some counts have entries. Count 2 keeps the 5.0 set at count 1, count 4 keeps 5.2,
        // and any count above 7 uses the entry for 7, which is 5.6.
        frizbySpeedDict.Add(0, 4.8f);
        frizbySpeedDict.Add(1, 5.0f);
        frizbySpeedDict.Add(3, 5.2f);
        frizbySpeedDict.Add(5, 5.4f);
        frizbySpeedDict.Add(7, 5.6f);
	}

	void FixedUpdate ()
	{
		if (isRunning) {
            // Speed is topped up only below 90% of the target. With Guc_Curr at 5.0, that means
            // under 4.5.
            if (myRigidbody.velocity.magnitude < GameManager.instance.Guc_Curr * 0.9f)
            {
                addForceForRun();
            }
		}

        // Keeps only the turn about Y (the heading), so the disc stays flat whatever the physics
        // does to it.
        transform.rotation = Quaternion.Euler(0f, transform.eulerAngles.y, 0f);
	}

	void Update ()
	{
        if (isCatched)
        {
            // A caught disc first moves half the remaining distance to firstStopPos each frame.
            // From 1 unit away this takes about ten frames to get within 0.001 on x and z. After
            // that it eases toward stopPos at 20% per frame.
            if (firstStopPos != Vector3.zero)
            {
                transform.position = Vector3.Lerp(transform.position, firstStopPos, 0.5f);
                if ((Mathf.Abs(transform.position.x - firstStopPos.x) < 0.001f) && (Mathf.Abs(transform.position.z - firstStopPos.z) < 0.001f))
                {
                    firstStopPos = Vector3.zero;  // 设置为0，让其能自由移动
                }
            }
            else
            {
                transform.position = Vector3.Lerp(transform.position, stopPos, 0.2f);
            }

            // 让currBall停住
            if (currBall != null)
            {
                // The ball model sits at height 0.2 while caught and 0.05 in flight, and the trail
                // effect is moved to match.
                currBall.transform.localPosition = new Vector3(currBall.transform.localPosition.x, 0.2f, currBall.transform.localPosition.z);
                particleSystemGo.transform.localPosition = new Vector3(0f, 0.2f, 0f);
            }
        }
        else
        {
            // 如果没有被接住,判断飞盘速度,几乎停住时重新给它速度
            if (isRunning)
            {
                // A near-zero speed while running counts as stuck. At that speed addForceForRun
                // falls back to transform.forward.
                if (myRigidbody.velocity.magnitude < 0.01f)
                {
                    Debug.Log("frizy get stuck");
                    addForceForRun();
                }
            }

            if (currBall != null)
            {
                currBall.transform.localPosition = new Vector3(currBall.transform.localPosition.x, 0.05f, currBall.transform.localPosition.z);
                particleSystemGo.transform.localPosition = new Vector3(0f, 0.02f, 0f);
            }
        }


        // This check runs in every state. It treats a disc more than 10 units from the player as
        // caught and resets all counters, even if the disc is already caught.
        if (Vector3.Distance(GameManager.instance.Player.transform.position, this.transform.position) > 10)
        {
            isCatched = true;
            GameManager.instance.onPlayerCatch();
            isRunning = false;
            hadCollisonCount = 0;
            colCount = 0;
            doorColCount = 0;
            wallColCount = 0;
        }
	}

    void OnCollisionEnter(Collision collision)
    {
		Debug.Log ("robin: collision enter, name=" + collision.gameObject.name + ", tag=" + collision.gameObject.tag
							+ ", id=" + collision.gameObject.GetInstanceID());
        wallColCount++;
		
        // Moves the hit effect to the first contact point. Turning it off and on restarts it.
        disc_hit.transform.position = collision.contacts[0].point;
        disc_hit.SetActive(false);
        disc_hit.SetActive(true);

        // Outside an attack, only a caught disc pushed by a cup is nudged. All other collisions
        // stop here after wallColCount is raised, so colCount and the speed stay unchanged.
        if ((!GameManager.instance.isPlayerAttacking && !GameManager.instance.isEnemyAttacking))
        {
            if (isCatched)
            {
                // 返回时,使碰撞体停在碰撞位置
                if (collision.gameObject.tag == "PlayerCup" || collision.gameObject.tag == "EnemyCup")
                {
                    CalculateColliderPos(collision.transform.position);
                }
            }
            return;
        }

        if (collision.gameObject.tag != "Col")
        {
            if (isRunning)
            {
                hadCollisonCount++;
            }
            else
            {
                hadCollisonCount = 0;
            }
        }

        // 与自己的积木进行碰撞
        if (collision.gameObject.tag == "PlayerCup" && GameManager.instance.isEnemyAttacking && collision.transform.localPosition.y < 0.1f)
        {
            SceneController.Instance.OnBlockCollider (collision.transform.position);
            collision.gameObject.GetComponent<GhostBlock>().onBroke();
            collision.gameObject.GetComponent<GhostBlock>().LoadSmokeEffect(true);
            GameManager.instance.cubeTemas(false, collision.gameObject.name);
            collision.collider.enabled = false;
            hadCollisonCount = 0;
            wallColCount = 0;

            AudioSource.PlayClipAtPoint(GameManager.instance.LoadAudio("BlockDestroyEnemy1"), this.transform.position);
        }

        // 判断对方积木碰飞盘
        if (collision.gameObject.tag == "EnemyCup" && GameManager.instance.isPlayerAttacking && collision.transform.localPosition.y < 0.08f)
        {
            SceneController.Instance.OnBlockCollider (collision.transform.position);
            collision.gameObject.GetComponent<GhostBlock>().onBroke();
            GameManager.instance.cubeTemas(true, collision.gameObject.name);
            collision.collider.enabled = false;
            hadCollisonCount = 0;
            wallColCount = 0;
            AudioSource.PlayClipAtPoint(GameManager.instance.LoadAudio("BlockDestroyEnemy1"), this.transform.position);
        }

		if (collision.gameObject.tag == "Wall") {
			isRunning = true;
			AudioSource.PlayClipAtPoint(GameManager.instance.LoadAudio("WallHit1"), this.transform.position);
		}


        // 碰到物体次数加一
         colCount++;

        // 检查是否需要计算随机方向
        CheckChangeRandomDirect();

        // 设置随机速度
        SetFrizbySpeed();
    }

    /// <summary>
    /// A "Col" trigger puts the disc into flight. While not running, every other trigger just
    /// resets counts and returns, so catches, portals and enemies only act on a flying disc.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
		Debug.Log ("robin: trigger enter, name=" + other.gameObject.name + ", tag=" + other.gameObject.tag
				+ ", id=" + other.gameObject.GetInstanceID());

		if (other.gameObject.tag == "Col") {
			isRunning = true;
		}

		if (!isRunning) {
			hadCollisonCount = 0;
            wallColCount = 0;
			return;
		}
        // 接住
		if (other.gameObject.tag == "Player") {
			isCatched = true;
			hadCollisonCount = 0;
			GameManager.instance.onPlayerCatch();
			isRunning = false;
			hadCollisonCount = 0;
			colCount = 0;
            doorColCount = 0;
            wallColCount = 0;

		}

        // 碰到传送门
        if (other.gameObject.tag == "Portal")
        {
            // An entry portal hides the disc and asks GameManager to fire it from that door index,
            // which only pve handles. Out portals only raise colCount.
            BlockInfo bi = other.gameObject.GetComponent<BlockInfo>();
            if (bi.doorType != DoorType.Out)
            {
                this.gameObject.SetActive(false);
			  	GameManager.instance.FireBallOfPortal (bi.DoorIdx);
            }
            colCount++;
            wallColCount = 0;
        }
		// 与敌人碰撞

		if (other.gameObject.tag == "Enemy" && !GameManager.instance.isEnemyCatchFrizbi) {

			if(isPowerBall)
			{
				if(other.gameObject.GetComponent<ManController>().gone)
				{
					return;
				}
				other.gameObject.GetComponent<ManController>().Gonder();
				other.gameObject.GetComponent<ManController>().gone = true;
                wallColCount = 0;
			}
			else
			{
				isRunning = false;
				hadCollisonCount = 0;
				other.gameObject.GetComponent<ManController>().catchFrizbi(this.gameObject);
				GameManager.instance.isEnemyCatchFrizbi = true;
				colCount = 0;
			}
            doorColCount = 0;
            wallColCount = 0;
			SetFrizbySpeed();
		}else{
            doorColCount = 0;
        }
    }

    /// <summary>
    /// 设置飞盘速度
    /// </summary>
    void SetFrizbySpeed()
    {
        // maxColCount (7) is itself a key, so counts past it look up a valid entry.
        if (colCount > maxColCount)
        {
            GameManager.instance.Guc_Curr = frizbySpeedDict[maxColCount];
        }
        else if (frizbySpeedDict.ContainsKey(colCount))
        {
            GameManager.instance.Guc_Curr = frizbySpeedDict[colCount];
        }

        // 避免飞盘在某种情况下短时间内来回碰撞次数过多停止不动，这种情况下让飞盘直接飞向主角
        if (doorColCount >= 8 || wallColCount > 80)
        {
            transform.position = GameManager.instance.Player.transform.position;
        }
    }

    /// <summary>
    /// 检查是否需要随机飞行方向
    /// </summary>
    void CheckChangeRandomDirect()
    {
        // Turns the current velocity by Global.COLLISION_ANGLE about Y. addForceForRun then
        // rescales it to Guc_Curr.
        if (hadCollisonCount >= Global.MAX_COLLISION_COUT)
        {
            addForceForRun(rotationMatrix.MultiplyPoint3x4(new Vector3(myRigidbody.velocity.x, myRigidbody.velocity.y, myRigidbody.velocity.z)));
            hadCollisonCount = 0;
        }
    }

    /// <summary>
    /// 获取碰撞的pos相反的方向的pos
    /// </summary>
    /// <returns>The collider position.</returns>
    /// <param name="pos">Position.</param>
    void CalculateColliderPos(Vector3 pos)
    {
        // x and z are handled separately, each moving the disc 0.03 away from the cup. Example: a
        // cup with a smaller x than the disc gives stopPos.x = disc x + 0.03. Update then keeps
        // easing toward stopPos.
        if (pos.x < this.transform.position.x)
        {
            stopPos.x = this.transform.position.x + 0.03f;
        }
        else
        {
            stopPos.x = this.transform.position.x - 0.03f;
        }

        if (pos.z < this.transform.position.z)
        {
            stopPos.z = this.transform.position.z + 0.03f;
        }
        else
        {
            stopPos.z = this.transform.position.z - 0.03f;
        }

        stopPos.y = this.transform.position.y;
        this.transform.position = stopPos;
    }

    /// <summary>
    /// 设置彗星尾的颜色
    /// </summary>
    /// <param name="startColor">Start color.</param>
    /// <param name="endColor">End color.</param>
    public void SetTrailColor(Color startColor, Color endColor)
    {
        ParticleSystem.ColorOverLifetimeModule module = particleSystemGo.colorOverLifetime;
        module.enabled = true;
        // Alpha fades from 1 at the start of a particle's life to 0 at its end.
        grad.SetKeys(new GradientColorKey[] { new GradientColorKey(startColor, 0.5f), new GradientColorKey(endColor, 2f) }, new GradientAlphaKey[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(0f, 1f) });
        module.color = grad;
    }

    /// <summary>
    /// 换成威力球
    /// </summary>
    public void changeToPowerBall()
    {
        // A power ball hides the disc's trail.
        isPowerBall = true;
        changeToGlovesBall();
        particleSystemGo.gameObject.SetActive(false);
    }

    /// <summary>
    /// 改为手的球
    /// </summary>
    void changeToGlovesBall()
    {
        clearCurrBall();

        BallManager.getBallGameObjectByName ("Movements");
    }

    /// <summary>
    /// 修改currBall为当前选择球
    /// </summary>
    public void changeToNormalBall()
    {
        isPowerBall = false;
        clearCurrBall();

        // Attaches the selected ball model as the first child at height 0.2 and turns the trail
        // back on.
        currBall = BallManager.getCurrBallGameObject();
        currBall.transform.parent = this.transform;
        currBall.transform.SetAsFirstSibling();
        currBall.transform.localPosition = new Vector3(0f, 0.2f, 0f);
        particleSystemGo.transform.localPosition = new Vector3(0f, 0.2f, 0f);
        particleSystemGo.gameObject.SetActive(true);
    }

    void clearCurrBall()
    {
        for (int i = 0, count = transform.childCount; i < count; i++)
        {
            GameObject.Destroy(transform.GetChild(0).gameObject);
        }
        // Cleared so Update stops positioning a removed model.
        currBall = null;
    }

    public void addForceForRun()
    {
        // Keeps the current heading once speed exceeds half the target. With Guc_Curr at 4.8,
        // anything above 2.4 keeps its direction; slower discs use their facing.
        if (myRigidbody.velocity.magnitude > GameManager.instance.Guc_Curr * 0.5f)
        {               // 如果已经有一定的速度则维持当前的方向
            addForceForRun(myRigidbody.velocity);
            return;
        }
        // 固定为现在正在朝向的方向（因为刚离开主角手中是没有速度的）
        addForceForRun(transform.forward);
    }

    public void addForceForRun(Vector3 dir)
    {
        // Velocity is set directly, so its magnitude is exactly Guc_Curr. A zero dir normalizes to
        // zero and leaves the disc still.
        myRigidbody.velocity = GameManager.instance.Guc_Curr * dir.normalized;
    }

    static Frizbycontrol()
    {
        // Runs once, before the class is first used. The angle is in degrees about Y.
        rotationMatrix = Matrix4x4.Rotate(Quaternion.Euler(0, Global.COLLISION_ANGLE, 0));
    }
}
