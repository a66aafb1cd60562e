/*
 * Forwards scene music to BGMPlayer and plays button sounds through the scene's SEPlayer object,
 * doing nothing when that object is absent.
 */
using UnityEngine;

public class SoundManager
{
	public static readonly SoundManager Instance = new SoundManager();

	// Scene music: see BGMPlayer.playScene.
	public void PlayBGM(string name, bool loop)
	{
		BGMPlayer.player.playScene(name, loop);
	}

	public void PlaySound(SoundSFX sound)
	{
		GameObject go = GameObject.Find("SEPlayer");
		if (go != null)
			go.GetComponent<SEPlayer>().play((int)sound);
	}
}
