/*
 * Lets a designer set a block's motion in the Inspector. It has the same motion fields as
 * BlockRunningData, but not groupId or rotatePoint.
 */
using UnityEngine;

public class BlockRunningType : MonoBehaviour {
    [Header("运动方式")]
    public BlockRunType blockRunType;
    [Header("旋转角度")]
    public float rotateAngle;
    [Header("旋转角速度")]
    public float rotateVelocity;
    [Header("旋转方向")]
    public RotateDirectinon rotateDirectinon;
    [Header("旋转间隔")]
    public float rotateDelayTime;
    [Header("平移运动速度")]
    public float MoveVelocity;
    [Header("平移运动坐标线路")]
    public Vector3[] MoveLinePos;
    [Header("上下运动的时间间隔")]
    public float UpDownDelayTime;
    [Header("上下运动速度")]
    public float UpDownMoveVelocity;
    [Header("上下运动高度")]
    public float UpDownMoveHeight;
    [Header("运动优先级别")]
    public BlockRunType[] blockRunTypes;
}
