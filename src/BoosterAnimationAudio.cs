/*
 * Plays the booster's sounds in response to events from the BoosterAnimationController on the same
 * object, which it subscribes to in Awake. Chomp sounds are chosen by intensity, and activation
 * plays three sources together. Crying cycles through a list of clips on a coroutine until StopCry
 * runs, either directly or through OnGameOver.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(BoosterAnimationController))]
public class BoosterAnimationAudio : MonoBehaviour
{
    [SerializeField]
    AudioSource tapAudio;
    [SerializeField]
    AudioSource activationAudio;
    [SerializeField]
    AudioSource chompAudio;
    [SerializeField]
    AudioSource cryingAudio;

    [SerializeField]
    AudioClip shortChompClip;

    [SerializeField]
    AudioClip[] chompClips;
    [SerializeField]
    AudioClip[] cryingClips;

    /// <summary>
    /// cryingClipsIndex is the current position in cryingClips, and cryingCoroutine is the handle
    /// StopCry uses to end the cycle.
    /// </summary>
    private int cryingClipsIndex;
    private Coroutine cryingCoroutine;

    private void Awake()
    {
        var controller = GetComponent<BoosterAnimationController>();

        controller.OnChompPlayed += PlayChomp;
        controller.OnChompStopped += StopChomp;
        controller.OnActivationPlayed += PlayBoosterActivation;
        controller.OnTapped += OnTapped;
        controller.OnCryingStarted += PlayCry;
        controller.OnCryingStopped += StopCry;
        controller.OnGameOver += OnGameOver;
    }

    void OnGameOver()
    {
        StopCry();
        StopChomp();
    }

    /// <summary>
    /// Expects an intensity of 1 or more. It is shifted to a 0-based index and clamped to the last
    /// clip, so with 3 clips an intensity of 5 plays chompClips[2].
    /// </summary>
    void PlayChomp(int intensity)
    {
        intensity -= 1;

        if (intensity >= chompClips.Length)
        {
            intensity = chompClips.Length - 1;
        }

        chompAudio.clip = chompClips[intensity];
        chompAudio.Play();
    }

    void StopChomp()
    {
    }

    void PlayBoosterActivation()
    {
        tapAudio.Play();
        activationAudio.Play();

        // Reuses chompAudio with the short clip, replacing any clip PlayChomp set earlier.
        chompAudio.clip = shortChompClip;
        chompAudio.Play();
    }

    void OnTapped()
    {
    }

    void PlayCry()
    {
        cryingAudio.Play();
        cryingCoroutine = StartCoroutine(ChangeCryingClipRoutine());
    }

    void StopCry()
    {
        StopCoroutine(cryingCoroutine);
        cryingAudio.Stop();
    }

    /// <summary>
    /// Waits for each clip to finish before playing the next one, and wraps to the first clip after
    /// the last. The loop ends only when the coroutine is stopped.
    /// </summary>
    IEnumerator ChangeCryingClipRoutine()
    {
        cryingClipsIndex = 0;

        cryingAudio.clip = cryingClips[cryingClipsIndex];
        cryingAudio.Play();

        while (true)
        {
            yield return new WaitWhile(() => cryingAudio.isPlaying);

            cryingClipsIndex++;

            if (cryingClipsIndex >= cryingClips.Length)
            {
                cryingClipsIndex = 0;
            }

            cryingAudio.clip = cryingClips[cryingClipsIndex];
            cryingAudio.Play();
        }
    }
}
