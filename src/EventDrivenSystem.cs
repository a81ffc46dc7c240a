using System.Collections.Generic;

/// <summary>
/// Game-wide events without payload. A type can have several handlers; notify calls them in the
/// order they were bound.
/// </summary>
public class EventDrivenSystem
{
    public enum Type
    {
        UPDATE_GOLD,                //服务器金币变化
        UPDATE_COIN_CUP,            //金币、奖杯显示刷新
        SELECTED_LEVEL,             //进入关卡
        PASS_ALL_LEVEL,             //通过所有关卡
        LOGIN_WECHAT_SUCCESS,       //微信登录成功
        BIND_WECHAT_SUCCESS,        //微信绑定成功
        LuckyBox_Opened,            //宝箱开启动画结束
        PVP_UPDATE_ROUND,           //对战回合更新
        PVP_UPDATE_TIME,            //对战时间更新
        PVP_UPDATE_BLOCK,           //对战方块数更新
        PVP_ROUND_UPDATE_RESULT,    //对战回合结果
        PVP_FINSIH_PANEL,           //对战结算界面
    }

    public delegate void OnEventHandler();

    private static Dictionary<Type, List<OnEventHandler>> handlers = new Dictionary<Type, List<OnEventHandler>>();

    /// <summary>
    /// Binding a handler that is already bound to this type does nothing, so it is never called
    /// twice for one notify.
    /// </summary>
    public static void bind(Type type, OnEventHandler handler)
    {
        if (handler == null)
        {
            return;
        }
        List<OnEventHandler> list;
        if (!handlers.TryGetValue(type, out list))
        {
            list = new List<OnEventHandler>();
            handlers[type] = list;
        }
        if (!list.Contains(handler))
        {
            list.Add(handler);
        }
    }

    /// <summary>
    /// Delegates compare by target and method, so a fresh method group removes the bound one.
    /// Unbinding a handler that is not bound is harmless.
    /// </summary>
    public static void unbind(Type type, OnEventHandler handler)
    {
        List<OnEventHandler> list;
        if (handler != null && handlers.TryGetValue(type, out list))
        {
            list.Remove(handler);
        }
    }

    /// <summary>
    /// Works on a copy of the handler list, because a handler may unbind itself (or bind others)
    /// while it runs, and notify may nest. Handlers whose object has been destroyed are dropped
    /// instead of called.
    /// </summary>
    public static void notify(Type type)
    {
        List<OnEventHandler> list;
        if (!handlers.TryGetValue(type, out list) || list.Count == 0)
        {
            return;
        }
        OnEventHandler[] copy = list.ToArray();
        for (int i = 0; i < copy.Length; i++)
        {
            OnEventHandler handler = copy[i];
            UnityEngine.Object target = handler.Target as UnityEngine.Object;
            // A destroyed UnityEngine.Object still exists as a reference but compares equal to
            // null.
            if (!ReferenceEquals(target, null) && target == null)
            {
                // 对象已被销毁
                list.Remove(handler);
                continue;
            }
            handler();
        }
    }
}
