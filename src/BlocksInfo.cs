/*
 * A serializable description of one block in a layout, with its type and door colour stored as
 * strings.
 */
using UnityEngine;

[System.Serializable]
public class BlocksInfo {
    public Vector3 pos;
    public Vector3 rotation;
    public Vector3 scale;
    public string type;
    public BlockRunningData blockRunningData;
    public DoorType doorType;
    public string doorColor;
}
