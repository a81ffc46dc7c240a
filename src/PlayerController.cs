/*
 * Drives the local player's facing and a ten-segment power ring on its stickman model. Awake runs
 * Init. In pve mode Init caches the renderers of child rings Ring1 to Ring10 in processRenders and
 * paints them empty; in other modes it hides the ring. Nothing moves until StartPlay sets isStart.
 * Each catch raises targetPowerProcess by powerIncrStep, and UpdateRingProcess, called from
 * FixedUpdate, repaints segments until currPowerProcess catches up. OnStop freezes FixedUpdate
 * until OnStart, and a throw at full power empties the ring.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using UnityEngine.UI;

public class PlayerController : ManController
{
    private Vector3 lastLookAt = Vector3.zero;
    private bool isStop = false;
    private bool isCatched;
    private Vector3 currLookAt;

    public float Radius = 0.5f;
    public float InnerRadius = 0.3f;
    public int RingSegments = 5;
    private GameObject rings;
    private int subRingCount = 10;
    private float currAngle = Mathf.PI / 2;
    public int powerIncrStep = 34;
    private int currPowerProcess;
    public int targetPowerProcess;
    /// <summary>
    /// Keyed 1 to subRingCount and filled only in pve mode, so the ring methods that index it must
    /// only run in that mode.
    /// </summary>
    private Dictionary<int, Renderer> processRenders = new Dictionary<int, Renderer>();
    /// <summary>
    /// Vector3.zero means no tracked trigger is overlapping; OnTriggerEnter and OnTriggerExit keep
    /// it.
    /// </summary>
    public Vector3 TriggerPos = Vector3.zero;
    private bool isStart;

    protected override void Awake()
    {
        base.Awake();
        ReInit();
        
    }

    private void Init()
    {
        isStop = false;
        isCatched = false;
        lastLookAt = Vector3.zero;
        currLookAt = Vector3.zero;
        Radius = 0.5f;
        RingSegments = 5;
        currPowerProcess = 0;
        targetPowerProcess = 0;
        powerIncrStep =34;

        arrow.gameObject.SetActive(false);

        // transform.Find returns null for a missing path, so a model without Stickman/Ring makes
        // this line throw.
        rings = transform.Find("Stickman/Ring").gameObject;
        stickMan.transform.rotation = Quaternion.Euler(23, 0, 0);
        if (GameManager.instance.CurGameType == GameManager.GameType.pve)
        {
            currAngle = Mathf.PI / 2;
            currPowerProcess = 0;
            // Starts one step below zero. The first catch adds powerIncrStep and lands on 0, which
            // SetPowerProcess treats as a full reset, so with the default step of 34 the targets
            // go 0, 34, 68, 100.
            targetPowerProcess = -powerIncrStep;
            rings.SetActive(true);
            for (int i = 1; i <= subRingCount; i++)
            {
                CreateSubRing(i);
            }
            InitRingProcess();
        }
        else
        {
            rings.SetActive(false);
        }
    }

    public void ReInit()
    {
        Init();
    }


    public void StartPlay(){
        isStart = true;
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if(!isStart){
            return;
        }
        if (GameManager.instance.CurGameType == GameManager.GameType.pve)
        {
            // Setting the world rotation to identity every frame keeps the ring unturned while
            // FixedUpdate's LookAt rotates its parent.
            rings.transform.rotation = Quaternion.Euler(0, 0, 0);
        }
    }

    void FixedUpdate()
    {
        if(!isStart){
            return;
        }
        if (isStop)
        {
            return;
        }
        UpdateRingProcess();
        if (isCatched)
        {
            // While catching, facing follows lookAtPos from ManController.
            currLookAt = lookAtPos;
            transform.LookAt(currLookAt);
        }
        else
        {
            if (ball.transform.position.z > transform.position.z)
            {
                // When the ball is ahead in z, the player aims at it with x and z scaled by 0.8; a
                // ball at (1, 0, 5) gives (0.8, 0, 4). lastLookAt is cleared to zero, which the
                // else branch reads as unset.
                currLookAt = new Vector3(ball.transform.position.x * 0.8f, ball.transform.position.y, ball.transform.position.z * 0.8f);
                transform.LookAt(currLookAt);
                lastLookAt = Vector3.zero;
            }
            else
            {
                // When the ball is behind, lastLookAt is seeded once from the last aim. Each step
                // then eases it 10% toward a point one unit ahead of the player in z, with the
                // look height kept level with the player.
                if (lastLookAt.Equals(Vector3.zero))
                {
                    lastLookAt = currLookAt;
                }
                lastLookAt.x = Mathf.Lerp(lastLookAt.x, transform.position.x, 0.1f);
                lastLookAt.z = Mathf.Lerp(lastLookAt.z, transform.position.z + 1, 0.1f);
                transform.LookAt(new Vector3(lastLookAt.x, transform.position.y, lastLookAt.z));
            }
        }
    }

    private void InitRingProcess()
    {
        for (int i = 1; i <= subRingCount; i++)
        {
            processRenders[i].material = ResourcesManager.getMaterial("ring_fill_0");
        }
    }

    private void UpdateRingProcess()
    {
        // Runs only while the target is ahead of the fill. Each segment is worth 100 /
        // subRingCount = 10. A target of 34 gives ringCount 3: rings 1 and 2 get ring_fill_1, ring
        // 3 gets ring_fill_end and the loop breaks, with 10 added to currPowerProcess per
        // repainted ring.
        if (GameManager.instance.CurGameType == GameManager.GameType.pve && targetPowerProcess > currPowerProcess)
        {
            int ringCount = targetPowerProcess / (100 / subRingCount);
            for (int index = 1; index <= ringCount; index++)
            {
                var processRender = processRenders[index];
                // Already-full rings are skipped. A ring whose material name starts with
                // ring_fill_end is repainted, so the previous end segment becomes full when the
                // target grows.
                if (processRender.material.name.IndexOf("ring_fill_1") == -1 || processRender.material.name.IndexOf("ring_fill_end") == 0)
                {
                    if (index < ringCount)
                    {
                        processRender.material = ResourcesManager.getMaterial("ring_fill_1");
                        currPowerProcess += 100 / subRingCount;
                    }
                    else
                    {
                        processRender.material = ResourcesManager.getMaterial("ring_fill_end");
                        currPowerProcess += 100 / subRingCount;
                        break;
                    }
                }
            }
        }
    }

    private void LateUpdate()
    {
      
        if (isCatched)
        {
            // LateUpdate runs after the Animator's pass for the frame, so animation does not
            // overwrite the arm pose applied here.
            extendRightArm();
        }
    }

    public override void OnCatched()
    {
        base.OnCatched();
        isCatched = true;
        arrow.gameObject.SetActive(true);
        if (GameManager.instance.CurGameType == GameManager.GameType.pve)
        {
            // The check uses the value before this catch's increment. With step 34, a target of 68
            // means this catch fills the ring to 100, which plays the Lightning clip.
            if (targetPowerProcess == 68)
            {
                AudioSource.PlayClipAtPoint(GameManager.instance.LoadAudio("Lightning"), this.transform.position);

            }
            else{
                AudioSource.PlayClipAtPoint(GameManager.instance.LoadAudio("CatchPuck"), this.transform.position);

            }

            if (processRenders.Count > 0)
            {
                // Catching at 100 wraps to 0. Otherwise the step is added and clamped to 0..100,
                // so 68 + 34 becomes 100.
                if (targetPowerProcess == 100)
                {
                    targetPowerProcess = 0;
                }
                else
                {
                    targetPowerProcess = Mathf.Clamp(targetPowerProcess + powerIncrStep, 0, 100);
                }
                SetPowerProcess(targetPowerProcess);
            }
        }
    }

    public override void OnStop()
    {
        base.OnStop();
        isStop = true;
        isCatched = false;
        resetRightArm();
        // OnStart only clears isStop; the ring stays hidden until ReInit runs Init again.
        rings.SetActive(false);

    }
    public void OnStart()
    {
        isStop = false;

    }

    public override void OnThrowed()
    {
        base.OnThrowed();
        // currPowerProcess reaches 100 only after the ring is fully painted, so a throw at full
        // power empties it.
        if (currPowerProcess == 100)
        {
            SetPowerProcess(0);
        }
        isCatched = false;
        resetRightArm();
        arrow.gameObject.SetActive(false);

        AudioSource.PlayClipAtPoint(GameManager.instance.LoadAudio("ThrowPuck"), this.transform.position);

    }

    public void ResetRotation()
    {
        stickMan.transform.localRotation = Quaternion.Euler(0, 0, 0);
    }

    private void CreateSubRing(int no)
    {
        GameObject subRingObj = transform.Find("Stickman/Ring/Ring" + no).gameObject;
        processRenders[no] = subRingObj.GetComponent<Renderer>();
    }

    public int GetPowerProcess()
    {
        return targetPowerProcess;
    }

    private void SetPowerProcess(int process)
    {
        // Zero resets both counters and repaints every segment empty. Any other value only moves
        // the target and leaves the painting to UpdateRingProcess.
        if (process == 0)
        {
            currPowerProcess = 0;
            targetPowerProcess = 0;
            InitRingProcess();
        }
        else
        {
            targetPowerProcess = process;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only the PlayerCup and Bomb tags are tracked. When two such triggers overlap, leaving
        // either one clears TriggerPos to zero.
        if (other.gameObject.CompareTag("PlayerCup") || other.gameObject.CompareTag("Bomb"))
        {
            TriggerPos = other.transform.position;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("PlayerCup") || other.gameObject.CompareTag("Bomb"))
        {
            TriggerPos = Vector3.zero;
        }
    }
}
