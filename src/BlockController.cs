/*
 * Drives one level block through a scripted cycle of motion states taken from a BlockRunningData.
 * InitBlock stores the start pose and first state and pauses the component. Each LateUpdate then
 * checks whether the current state has finished, advances the state index and calls SetRunType to
 * apply one step of movement, rotation or up-down travel. After the last state the block enters
 * StaticState, eases back to its start pose and restarts at the first state. Gravity on the
 * block's own BlockInfo, or on the child BlockInfos added through AddChild, is off during up-down
 * travel and on otherwise.
 */
using Common;
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class BlockController : MonoBehaviour
{
    private int groupId;//同组号
    private float height;//每一层的高度
    private int level;//砖块的层数
    /// <summary>
    /// Local position captured in InitBlock; StaticState returns the block here, and its y becomes
    /// the floor of the downward leg.
    /// </summary>
    private Vector3 sourcePos;
    private Quaternion sourceRot;//出生的四元数
    private BlockRunningData data;
    private BlockRunType runType;//当前的方块状态
    private int runTypeIdx;//在运动状态数组中的下标
    private int movePosIdx;//在移动坐标数组中的下标
    private Vector3 nextPos;//下一个要移动到的坐标
    private float rotationSecondLimit;//旋转方向时间限制
    private float rotaSecond;//方向上的秒数计数
    /// <summary>
    /// Direction of the up-down leg: true heads for upPosY, false heads for downPosY.
    /// </summary>
    private bool isUp = true;
    private float upPosY;//方块可上升的最大高度
    private float downPosY;//方块可下降的最小高度
    private List<BlockInfo> childList = new List<BlockInfo>();//存放着子组的脚本，用于控制重力开关
    private Transform shadow;//影子
    private Vector3 shadowPos;//影子初始坐标

    public int GroupId { get => groupId; set => groupId = value; }
    public int Level { get => level; set => level = value; }
    public BlockRunType RunType { get => runType;}

    private void Start()
    {
        // Level and layer height feed the vertical offset that MoveBlock adds to each path point.
        BlockInfo blockInfo = gameObject.GetComponent<BlockInfo>();
        if(blockInfo != null)
        {
            level = blockInfo.Level;
            height = blockInfo.height;
        }
        shadow = transform.Find("Shadow");
        if(shadow != null)
        {
            shadowPos = shadow.transform.position;
        }
    }

    /// <summary>
    /// 初始化方块数据，该方法必须在这个脚本运行之前运行，否则会导致第一帧的报错
    /// </summary>
    /// <param name="blockData">游戏方块的数据</param>
    public void InitBlock(BlockRunningData blockData)
    {
        // Disabling stops LateUpdate until Enable runs after 2 seconds plus the data's delay, so
        // blocks with different delays start their cycles at different times.
        enabled = false;
        Invoke("Enable", 2 + blockData.UpDownDelayTime);
        sourcePos = transform.localPosition;
        sourceRot = transform.rotation;
        data = blockData;
        // With no states the block stays where it is; LateUpdate and Enable check the same length
        // and then do nothing further.
        if (data.blockRunTypes.Length == 0)
        {
            return;
        }
        runType = data.blockRunTypes[runTypeIdx];
        // Example: a localPosition.y of 0 and an UpDownMoveHeight of 3 give an upper target of 1.
        upPosY = transform.localPosition.y + data.UpDownMoveHeight / 3;
        downPosY = transform.localPosition.y + data.UpDownMoveHeight / 2;
        // How long the rotate state lasts: rotateAngle 90 at rotateVelocity 45 gives 2 seconds,
        // and Abs keeps the limit positive when either value is negative.
        rotationSecondLimit = Mathf.Abs(data.rotateAngle / data.rotateVelocity);
        // Applies the first step of the first state at once.
        SetRunType();
    }

    /// <summary>
    /// 根据砖块的运动状态设置砖块的移动
    /// </summary>
    private void SetRunType()
    {
        // Runs once at the end of each LateUpdate, after the state checks, so each frame adds one
        // step of the current state; StaticState does nothing here because LateUpdate handles the
        // return itself.
        switch (runType)
        {
            case BlockRunType.MoveState:
                MoveBlock();
                break;
            case BlockRunType.RotateState:
                RotataBlock();
                break;
            case BlockRunType.UpDownState:
                UpDownMove();
                break;
            case BlockRunType.StaticState:
                break;
            default:

                break;
        }
    }

    private void LateUpdate()
    {
        if (data.blockRunTypes.Length == 0)
        {
            return;
        }
        switch (runType)
        {
            case BlockRunType.MoveState://顺序执行移动，执行完则进入下一个状态
                // Within 0.02 of the target point, the block aims at the next one. With three
                // points, passing the third makes the index 3, which wraps to 0 and starts the
                // next state.
                if(Vector3.Distance(transform.localPosition, nextPos) < 0.02f)
                {
                    movePosIdx++;
                    if(movePosIdx == data.MoveLinePos.Length)
                    {
                        movePosIdx = 0;
                        UpdateRunTypeIdx();
                    }
                    MoveBlock();
                }
                break;
            case BlockRunType.RotateState://在旋转时间内执行旋转，否则进入下个状态
                // SetRunType applies the rotation each frame; this branch only measures how long
                // it has run.
                rotaSecond += Time.deltaTime;
                if(rotaSecond >= rotationSecondLimit)
                {
                    rotaSecond = 0;
                    UpdateRunTypeIdx();
                }
                break;
            case BlockRunType.UpDownState://等方块运动到规定位置后执行下一个动作
                // Within 0.05 of the top the leg reverses, and the original height becomes the new
                // floor.
                if(isUp && upPosY - transform.localPosition.y < 0.05f)
                {
                    isUp = false;
                    downPosY = sourcePos.y;
                    // Wall-tagged blocks hold at the top for 2 seconds with gravity off before
                    // they descend.
                    if (gameObject.CompareTag("Wall"))
                    {
                        IsUseGravity(false);
                        enabled = false;
                        Invoke("Enable", 2);
                    }
                }
                // At the floor the block turns back upward, moves on to the next state and pauses
                // for 2 seconds.
                if (!isUp && transform.localPosition.y - downPosY < 0.05f)
                {
                    isUp = true;
                    downPosY = transform.localPosition.y + data.UpDownMoveHeight / 2;
                    UpdateRunTypeIdx();
                    enabled = false;
                    Invoke("Enable", 2);// 偶尔会有砖块无法回到原位，这是导致下一个方块不能运动。暂时采用强行延时。
                }
                UpDownMove();
                break;                
            case BlockRunType.StaticState://静止状态，自身回归原位，会根据情况进入循环
                #region

                if (data.blockRunTypes.Length == 1 && data.blockRunTypes[0] == BlockRunType.RotateState)// 如果只有旋转的话
                {
                    runTypeIdx = 0;
                    runType = data.blockRunTypes[runTypeIdx];
                }
                else if (Vector3.Distance(transform.localPosition, sourcePos) < 0.02f && Mathf.Abs(transform.rotation.y - sourceRot.y) < 0.02f)
                {
                    // Back at the start pose, the cycle restarts at the first state; the rotation
                    // check compares quaternion y components, not angles.
                    runTypeIdx = 0;
                    runType = data.blockRunTypes[runTypeIdx];
                }
                else
                {
                    // Otherwise the block takes one more small step back toward its start pose.
                    ResetPosAndRot();
                }
                #endregion
                break;
        }
        // Applied every frame, so gravity stays off for the whole up-down state, including a state
        // just reached through the switches above.
        IsUseGravity(!(runType == BlockRunType.UpDownState));
        SetRunType();
    }

    /// <summary>
    /// 砖块不只在一个运动状态上，需要来进行当前状态的切换
    /// </summary>
    private void UpdateRunTypeIdx()
    {
        // Past the last state, the block switches to StaticState at index 0 and takes one reset
        // step; StaticState restarts the sequence once the block is back.
        runTypeIdx++;
        if (runTypeIdx >= data.blockRunTypes.Length)
        {
            ResetPosAndRot();
            runType = BlockRunType.StaticState;
            runTypeIdx = 0;
            return;
        }
        runType = data.blockRunTypes[runTypeIdx];
    }

    /// <summary>
    /// 当砖块从运动状态切换到静止状态的时候，它的坐标和旋转角度需要归零
    /// </summary>
    private void ResetPosAndRot()
    {
        // Moves at most 0.01 units per call, so the return takes many frames; StaticState keeps
        // calling this until the block is within 0.02.
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, sourcePos, 0.01f);
        // A rotate-only block keeps its orientation; any other block turns backward at twice
        // rotateVelocity.
        if (data.blockRunTypes.Length != 1 || data.blockRunTypes[0] != BlockRunType.RotateState)
        {
            transform.Rotate(Vector3.up * -data.rotateVelocity * 2 * Time.deltaTime);
        }
    }

    private void Enable()
    {
        // Re-applies gravity for the current state, then reloads the state from runTypeIdx, so a
        // StaticState set before the pause is replaced by the entry at that index.
        enabled = true;
        IsUseGravity(!(runType == BlockRunType.UpDownState));
        if (data.blockRunTypes.Length == 0)
        {
            return;
        }
        runType = data.blockRunTypes[runTypeIdx];
    }

    /// <summary>
    /// 方块移动，移动还是比较常规的
    /// </summary>
    private void MoveBlock()
    {
        // Past the end of the path nothing moves; LateUpdate wraps the index before it gets there.
        if(movePosIdx < data.MoveLinePos.Length)
        {
            nextPos = data.MoveLinePos[movePosIdx];
            // Raises the point by half a layer height for each level above the first: height 1 at
            // level 3 adds 1.
            nextPos = new Vector3(nextPos.x, nextPos.y +0.5f * height*(level-1), nextPos.z);
            // Moves 0.01 units per frame, so the speed depends on the frame rate.
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, nextPos, 0.01f);
        }
    }

    /// <summary>
    /// 方块旋转,与其他方块不共线使用自转，否则使用公转
    /// </summary>
    private void RotataBlock()
    {
        // A groupId of 0 spins the block around its own vertical axis; any other value orbits
        // data.rotatePoint, which is a world-space point.
        if (data.groupId == 0)
            transform.Rotate(Vector3.up * data.rotateVelocity * Time.deltaTime);
        else
            transform.RotateAround(data.rotatePoint, Vector3.up, data.rotateVelocity * Time.deltaTime);

    }
    /// <summary>
    /// 方块上下移动
    /// </summary>
    private void UpDownMove()
    {
        if (isUp)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, 
                new Vector3(transform.localPosition.x, upPosY,transform.localPosition.z)
                , 0.002f);//减慢运动速度
        }
        else
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition,
                new Vector3(transform.localPosition.x, downPosY, transform.localPosition.z)
                , 0.002f);
        }
        if (shadow!=null) { // 影子同步移动
            // The shadow is hidden near the ground, and its local y cancels the block's height so
            // it stays near ground level.
            shadow.gameObject.SetActive(transform.localPosition.y > 0.02f);
            shadow.transform.localPosition = new Vector3(0, -transform.localPosition.y + 0.05f, 0);
        }
    }
    /// <summary>
    /// 开关重力
    /// </summary>
    /// <param name="useGravity">true/false</param>
    private void IsUseGravity(bool useGravity)
    {
        // Registered children receive the flag; a block with no children sets it on its own
        // BlockInfo instead.
        for (int i = 0; i < childList.Count; i++)
        {
            childList[i].UseGravity = useGravity;
        }
        if(childList.Count == 0)
        {
            gameObject.GetComponent<BlockInfo>().useGravity = useGravity;
        }
    }
    /// <summary>
    /// 向自己添加被关联的子组列表
    /// </summary>
    /// <param name="blockInfo"></param>
    public void AddChild(BlockInfo blockInfo)
    {
        // Once any child is added, gravity changes no longer reach this block's own BlockInfo.
        childList.Add(blockInfo);
    }
  
}
