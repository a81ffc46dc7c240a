/*
 * Adds nothing to HippoSDKBase, so its calls resolve to base methods.
 */
using MoPubInternal.ThirdParty.MiniJSON;
using UnityEngine;
using UnityEngine.UI;


public class HippoSDKIOS : HippoSDKBase
{
}
