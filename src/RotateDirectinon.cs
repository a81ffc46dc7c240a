/// <summary>
/// Rotation direction field of the block motion data; the sign of rotateVelocity is what turns the
/// block.
/// </summary>
public enum RotateDirectinon
{
    Clockwise = 0,      //顺时针
    AntiClockwise = 1,  //逆时针
}
