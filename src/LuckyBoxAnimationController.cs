using UnityEngine;

/// <summary>
/// Sits on the UI/LuckyBox prefab, next to its Animator.
/// </summary>
public class LuckyBoxAnimationController : MonoBehaviour
{
    /// <summary>
    /// This is called by an animation event at the end of the open animation and tells the lucky
    /// box panel the box is open.
    /// </summary>
    public void onOpenAnimationStop()
    {
        EventDrivenSystem.notify(EventDrivenSystem.Type.LuckyBox_Opened);
    }
}
