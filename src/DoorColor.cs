/// <summary>
/// Portal colour shown in the Inspector (BlockInfo.doorColor); the data names the portal
/// material by string instead.
/// </summary>
public enum DoorColor
{
    Yellow = 0,
    Blue = 1,
}
