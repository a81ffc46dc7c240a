/// <summary>
/// What a portal does. The numbers are stored as ints in Data/MapData (doorType), so keep them.
/// </summary>
public enum DoorType
{
    None = 0,   //不是门
    In = 1,     //入口
    Out = 2,    //出口
    All = 3,    //入口和出口
}
