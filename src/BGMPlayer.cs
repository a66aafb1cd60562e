using UnityEngine;

/// <summary>
/// Plays the music "Sound/BGM_" + name. Scene music plays only while music and sound are on;
/// startMusic and stopMusic are the user's own requests.
/// </summary>
public class BGMPlayer : MonoBehaviour
{
	public static BGMPlayer player;

	private AudioSource source;
	private string music = "Lobby";
	private bool loop = true;

	void Awake()
	{
		player = this;
		source = gameObject.AddComponent<AudioSource>();
	}

	public void startMusic()
	{
		source.clip = Resources.Load<AudioClip>("Sound/BGM_" + music);
		source.loop = loop;
		source.Play();
	}

	public void stopMusic()
	{
		source.Stop();
	}

	public void changeMusicToLobby()
	{
		playScene("Lobby", true);
	}

	// The same music already playing goes on.
	public void playScene(string name, bool loop)
	{
		if (name == music && source.isPlaying)
			return;
		music = name;
		this.loop = loop;
		if (CFG.isEnableBGM && CFG.isEnableSFX)
			startMusic();
		else
			stopMusic();
	}
}
