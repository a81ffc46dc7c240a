/// <summary>
/// Motion states of a block. The numbers are stored as ints in Data/MapData (blockRunTypes), so
/// keep them. 0 must not be UpDownState: a block with no run types keeps the default state, and
/// UpDownState would turn its gravity off.
/// </summary>
public enum BlockRunType
{
    MoveState = 0,      //沿路线移动
    RotateState = 1,    //旋转
    UpDownState = 2,    //上下运动
    StaticState = 3,    //静止，回到原位
}
