/*
 * Keeps the shared pause, end and game-state flags. Init returns all three to None and false for a
 * fresh round.
 */
using UnityEngine;

public static class GameInfo
{
	public static bool isPause = false;
	public static bool isEnd = false;

	public enum GameState
	{
		None,
		Idle,
		Intro,
		Play,
		Outro,
		End
	}

	public static GameState gameState = GameState.None;

	public static void Init()
	{
		gameState = GameState.None;
		isPause = false;
		isEnd = false;
	}
}
