/*
 * Plays line sounds driven by LineClearAnimator events: one sound when lines start flying, and a
 * clip chosen by how many lines were cleared.
 */
using UnityEngine;

[RequireComponent(typeof(LineClearAnimator))]
public class LineClearAudio : MonoBehaviour
{
    [SerializeField]
    AudioSource lineCleared;
    [SerializeField]
    AudioSource lineFly;

    [SerializeField]
    AudioClip[] lineClearAudio;

    void Awake()
    {
        var animator = GetComponent<LineClearAnimator>();

        animator.OnLineStartFly += PlayLineStartFly;
        animator.OnStartLineCleared += PlayLineCleared;
    }


    void PlayLineStartFly()
    {
        lineFly.Play();
    }

    /// <summary>
    /// lineAmount is 1-based and is clamped to the last clip. For example, with 4 clips, clearing 6
    /// lines plays lineClearAudio[3].
    /// </summary>
    void PlayLineCleared(int lineAmount)
    {
        lineAmount -= 1;

        if (lineAmount >= lineClearAudio.Length)
        {
            lineAmount = lineClearAudio.Length - 1;
        }

        lineCleared.clip = lineClearAudio[lineAmount];

        lineCleared.Play();
    }
}
