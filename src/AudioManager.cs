/*
 * Keeps two mute flags in PlayerPrefs as 0/1 ints and writes them to the mixer's SndFxVolume and
 * MusicVolume parameters whenever Initialize runs or a flag is toggled.
 */
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Sound effect and music mute settings, kept in PlayerPrefs and applied to the mixer's exposed
/// volumes.
/// </summary>
public static class AudioManager
{
	private const string SndfxMutedKey = "SndfxMuted";
	private const string MusicMutedKey = "MusicMuted";
	/// <summary>
	/// Mixer volumes are in decibels: -80 is silent and 0 is unchanged.
	/// </summary>
	private const float MutedVolume = -80f;
	private const float FullVolume = 0f;

	private static AudioMixer mixer;

	public static bool SndfxMuted
	{
		get { return PlayerPrefs.GetInt(SndfxMutedKey, 0) == 1; }
	}

	public static bool MusicMuted
	{
		get { return PlayerPrefs.GetInt(MusicMutedKey, 0) == 1; }
	}

	private static AudioMixer Mixer
	{
		get
		{
			// The mixer asset is loaded from Resources only on first use and then cached.
			if (mixer == null)
			{
				mixer = Resources.Load<AudioMixer>("MainMixer");
			}
			return mixer;
		}
	}

	public static void Initialize()
	{
		ApplyVolumes();
	}

	public static void ToggleSndfxVolume()
	{
		// The flag is written as the opposite of its stored value, so a key that was never set
		// (read as 0) becomes 1, muted.
		PlayerPrefs.SetInt(SndfxMutedKey, SndfxMuted ? 0 : 1);
		ApplyVolumes();
	}

	public static void ToggleMusicVolume()
	{
		PlayerPrefs.SetInt(MusicMutedKey, MusicMuted ? 0 : 1);
		ApplyVolumes();
	}

	public static AudioMixerGroup GetAudioMixerGroup(string groupName)
	{
		// Takes the first matching group; a name that matches none throws on the [0] index.
		return Mixer.FindMatchingGroups(groupName)[0];
	}

	private static void ApplyVolumes()
	{
		Mixer.SetFloat("SndFxVolume", SndfxMuted ? MutedVolume : FullVolume);
		Mixer.SetFloat("MusicVolume", MusicMuted ? MutedVolume : FullVolume);
	}
}
