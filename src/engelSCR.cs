/*
 * Replays the Action trigger on the assigned Animator when Temas is called.
 */
using UnityEngine;

public class engelSCR : MonoBehaviour
{
    public Animator anim;
    void Start()
    {
    }
    public void Temas()
    {
        anim.ResetTrigger("Action");
        anim.SetTrigger("Action");
    }
}
