/*
 * Switches the explosive-shot visual by setting the Animator bool On and toggling emission on
 * every child particle system; it starts off, and CoreController sets it each frame.
 */
using UnityEngine;

public class FireMode : MonoBehaviour
{
    private Animator animator;
    private ParticleSystem[] particles;

    public void Awake()
    {
        animator = GetComponent<Animator>();
        particles = GetComponentsInChildren<ParticleSystem>();

        SetOn(false);
    }

    public void SetOn(bool on)
    {
        if ( animator != null )
            animator.SetBool("On", on);

        foreach ( var particle in particles )
        {
            var emiss = particle.emission;
            emiss.enabled = on;
        }
    }
}
