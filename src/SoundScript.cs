using UnityEngine;

/// <summary>
/// A looping sound on an item whose loudness follows the item's effect.
/// </summary>
public class SoundScript : MonoBehaviour
{
	/// <summary>
	/// Sets the loudness of this object's sound, from 0 (silent) to 1.
	/// </summary>
	public void SetVolume(float volume)
	{
		if (audio != null)
		{
			audio.volume = volume;
		}
	}
}
