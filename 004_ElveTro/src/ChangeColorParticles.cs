/*
 * Switches the color-over-lifetime gradient of this object's ParticleSystem between a hover
 * gradient, a blocked gradient and the gradient it had at Awake. Awake must run first because it
 * finds the system and keeps the original gradient that SetDefaultColor restores.
 */
using UnityEngine;

public class ChangeColorParticles : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.Gradient gradientHover;
    [SerializeField]
    private UnityEngine.Gradient gradientBlocked;

    private ParticleSystem particles;
    private ParticleSystem.MinMaxGradient startGradient;

    private void Awake()
    {
        this.particles = GetComponent<ParticleSystem>();
        var col = this.particles.colorOverLifetime;
        this.startGradient = col.color;
    }

    public void SetHoverColor()
    {
        // The module is a struct view of the particle system, so assigning color through this
        // local copy still changes the system.
        var col = this.particles.colorOverLifetime;
        col.color = new ParticleSystem.MinMaxGradient(this.gradientHover);
    }

    public void SetBlockedColor()
    {
        var col = this.particles.colorOverLifetime;
        col.color = new ParticleSystem.MinMaxGradient(this.gradientBlocked);
    }

    public void SetDefaultColor()
    {
        var col = this.particles.colorOverLifetime;
        col.color = this.startGradient;
    }
}
