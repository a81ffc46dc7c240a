/*
 * Plays the particle system stored by SetParticleComponent each time OnFootStep is called, so that
 * setter must run first.
 */
using UnityEngine;

public class Particle : MonoBehaviour
{
    private ParticleSystem particle;
    public void SetParticleComponent(ParticleSystem component)
    {
        particle = component;
    }
    
    //在脚踩在地上的那一瞬间发出特效
    public void OnFootStep()
    {
        particle.Play();
    }
    public void Landing()
    {
        
    }
    
}
