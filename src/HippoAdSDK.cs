#if UNITY_ANDROID
using MoPubInternal.ThirdParty.MiniJSON;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Image = UnityEngine.UI.Image;
using Text = UnityEngine.UI.Text;

public class HippoAdSDK : HippoSDKAndroid
{
}
#endif
