/*
 * Editor init overloads only log the SDK version; any listener passed is never called.
 */
using System;
using UnityEngine;

public class HippoSDKEditor : HippoSDKBase
{
    public static void init()
    {
        printSDKVersion();  
    }

    public static void init(Action<bool, string> initListener)
    {
        printSDKVersion();
        
    }


}
