/*
 * Plays a click sound when the Button on the same object is pressed. The sound comes from its own
 * AudioSource object, routed to the SndFx mixer group.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonAudio : MonoBehaviour
{
    [SerializeField]
    AudioClip buttonAudio;

    AudioSource audioSource;

    private void Awake()
    {
        Button button = GetComponent<Button>();

        button.onClick.AddListener(PlayAudio);

        // The source lives on a separate new root object, so the sound can keep playing after this
        // button's object is destroyed.
        audioSource = new GameObject(gameObject.name + "Audio").AddComponent<AudioSource>();
        audioSource.playOnAwake = false;
        audioSource.clip = buttonAudio;
        audioSource.outputAudioMixerGroup = AudioManager.GetAudioMixerGroup("SndFx");
    }

    void PlayAudio()
    {
        audioSource.Play();
    }

    private void OnDestroy()
    {
        if (audioSource != null)
        {
            if (audioSource.isPlaying)
            {
                // If the sound is still playing, the source object is destroyed after the clip's
                // full length, not just its remaining time.
                Destroy(audioSource.gameObject, audioSource.clip.length);
            }
            else
            {
                Destroy(audioSource.gameObject);
            }
        }
    }
}
