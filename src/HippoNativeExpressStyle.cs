#if UNITY_ANDROID
public class HippoNativeExpressStyle
{
    public int radius;
}
#endif
