/*
 * Starts the game scene: Awake has GameManager initialize and start the scene, and then Start
 * resets GameInfo and plays the "Game" background track.
 */
using UnityEngine;
using SimpleJSON;
using DigitalRuby.Tween;

public class Framework_Game : MonoBehaviour 
{
	private void Awake()
	{
		GameManager.Instance.Init ();
		GameManager.Instance.StartScene ();
	}

	private void Start ()
	{
		Init();
		SoundManager.Instance.PlayBGM("Game", false);

	}

	public void Init()
	{
		GameInfo.Init();
	}

	void Update () 
	{
	}

	
}
