using UnityEngine;

/// <summary>
/// Plays sound effects: a clip, or the clip the scene assigned to a SoundType, on an AudioSource of
/// a GameObject or of a new object at a position, after a delay in seconds. The manager is kept
/// across scenes.
/// </summary>
public class SoundManagerScript : MonoBehaviour
{
	public enum SoundType
	{
		None,
		InterceptAlert,
		DeflectorShieldHit,
		MedalReveal,
		SHOW_DIALOG,
		Info_Open,
		FIRE_SIZE,
		ST_WindowPopup,
		UIVictoryFlyIn,
		MenuPop,
	}

	/// <summary>
	/// The clip of each SoundType, indexed by its value. A type with no clip plays nothing.
	/// </summary>
	public AudioClip[] soundClips;

	private static SoundManagerScript instance;

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public static void PlaySound(GameObject target, SoundType type, float delay = 0f)
	{
		AudioClip clip = GetClip(type);
		if (clip != null)
		{
			PlaySound(target, clip, delay);
		}
	}

	/// <summary>
	/// Plays the clip once on a new AudioSource of the target, which is removed when the clip ends.
	/// </summary>
	public static void PlaySound(GameObject target, AudioClip clip, float delay = 0f)
	{
		if (target == null || clip == null)
		{
			return;
		}
		AudioSource source = PlayOn(target.AddComponent<AudioSource>(), clip, false, true, 1f, delay);
		Destroy(source, delay + clip.length);
	}

	/// <summary>
	/// Plays the clip once on a new object at the position, which is removed when the clip ends.
	/// </summary>
	public static void PlaySound(Vector3 position, AudioClip clip, float delay = 0f)
	{
		if (clip == null)
		{
			return;
		}
		GameObject soundObject = new GameObject();
		soundObject.transform.position = position;
		PlayOn(soundObject.AddComponent<AudioSource>(), clip, false, true, 1f, delay);
		Destroy(soundObject, delay + clip.length);
	}

	/// <summary>
	/// Returns the target's AudioSource that holds the clip, or a new one, set up with the clip; it
	/// plays after the delay when play is set, and stays on the target for the caller to play and
	/// stop.
	/// </summary>
	public static AudioSource PlaySound(GameObject target, AudioClip clip, bool loop, bool play, float volume, float delay)
	{
		foreach (AudioSource existing in target.GetComponents<AudioSource>())
		{
			if (existing.clip == clip)
			{
				return PlayOn(existing, clip, loop, play, volume, delay);
			}
		}
		return PlayOn(target.AddComponent<AudioSource>(), clip, loop, play, volume, delay);
	}

	private static AudioSource PlayOn(AudioSource source, AudioClip clip, bool loop, bool play, float volume, float delay)
	{
		source.playOnAwake = false;
		source.clip = clip;
		source.loop = loop;
		source.volume = volume;
		if (play && clip != null)
		{
			// Unity 4 takes the delay as a number of samples at 44100 Hz.
			source.Play((ulong)(delay * 44100));
		}
		return source;
	}

	private static AudioClip GetClip(SoundType type)
	{
		if (instance == null || instance.soundClips == null || (int)type >= instance.soundClips.Length)
		{
			return null;
		}
		return instance.soundClips[(int)type];
	}
}
