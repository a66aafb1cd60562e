using UnityEngine;

/// <summary>
/// Plays the sound effect "Sound/SE_" + index while sound is on.
/// </summary>
public class SEPlayer : MonoBehaviour
{
	private AudioSource source;

	void Awake()
	{
		source = gameObject.AddComponent<AudioSource>();
	}

	public void play(int index)
	{
		play(index, 1f, 1f);
	}

	public void play(int index, float volume, float pitch)
	{
		if (!CFG.isEnableSFX)
			return;
		source.pitch = pitch;
		source.PlayOneShot(Resources.Load<AudioClip>("Sound/SE_" + index), volume);
	}
}
