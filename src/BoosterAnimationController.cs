/*
 * Drives the booster's Animator through its parameters and raises a matching C# event for each
 * action, so listeners such as BoosterAnimationAudio can react without touching the Animator.
 * Update requests a random idle variant once the idle loop has lasted idleLoopDuration seconds.
 */
using System;
using UnityEngine;

public class BoosterAnimationController : MonoBehaviour
{
    public Animator animator;
    public float idleLoopDuration;
    public GameObject activationEffect;

    public event Action<int> OnChompPlayed;
    public event Action OnChompStopped;
    public event Action OnTapped;
    public event Action OnActivationPlayed;
    public event Action OnCryingStarted;
    public event Action OnCryingStopped;
    public event Action OnGameOver;

    float timer;
    ParticleSystem[] particles;

    private void Awake()
    {
        // Collected once here, and PlayActivation plays all of them.
        particles = activationEffect.GetComponentsInChildren<ParticleSystem>();
    }

    /// <summary>
    /// While in the IdleLoop state, PlayIdle is reset to 0 each frame and the timer grows. Past
    /// idleLoopDuration, variant 1 or 2 is requested, because Range's upper bound of 3 is
    /// exclusive. The timer keeps its value while other states play.
    /// </summary>
    void Update()
    {
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("IdleLoop"))
        {
            animator.SetInteger("PlayIdle", 0);

            timer += Time.deltaTime;
            if (timer > idleLoopDuration)
            {
                int newIdle = UnityEngine.Random.Range(1, 3);
                animator.SetInteger("PlayIdle", newIdle);

                timer = 0;
            }
        }
    }

    public void SetClearingLine(bool isClearing)
    {
        animator.SetBool("IsClearingLines", isClearing);
    }

    public void PlayChomp(int intensity)
    {
        // The event fires before the Animator parameter is set, and both receive the same
        // intensity.
        OnChompPlayed?.Invoke(intensity);

        animator.SetInteger("PlayChomp", intensity);
    }

    public void StopChomp()
    {
        OnChompStopped?.Invoke();

        animator.SetInteger("PlayChomp", 0);
    }

    public void PlayCrying()
    {
        OnCryingStarted?.Invoke();

        animator.SetBool("IsCrying", true);
    }

    public void StopCrying()
    {
        OnCryingStopped?.Invoke();

        animator.SetBool("IsCrying", false);
    }

    public void TapBooster()
    {
        OnTapped?.Invoke();
    }

    public void PlayActivation()
    {
        animator.SetTrigger("BoosterActivation");

        foreach (var particle in particles)
        {
            particle.Play();
        }

        // Fires only after the trigger is set and the particles have started.
        OnActivationPlayed?.Invoke();
    }

    public void GameOver()
    {
        OnGameOver?.Invoke();
    }
}
