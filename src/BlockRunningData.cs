/*
 * A serializable record of how a block moves: rotation, travel along a list of points, and up-down
 * motion. blockRunTypes gives the priority order of the motion kinds.
 */
using UnityEngine;

[System.Serializable]
public class BlockRunningData {
    public int groupId;
    public BlockRunType blockRunType;
    public float rotateAngle;
    public float rotateVelocity;
    public RotateDirectinon rotateDirectinon;
    public float rotateDelayTime;
    public Vector3 rotatePoint;
    public float MoveVelocity;
    public Vector3[] MoveLinePos;
    public float UpDownDelayTime;
    public float UpDownMoveVelocity;
    public float UpDownMoveHeight;
    public BlockRunType[] blockRunTypes;
}
