using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Shared by every scene. Each framework's Awake calls Init, which makes the kept managers that
/// are missing (a destroyed one compares equal to null), then StartScene.
/// </summary>
public class GameManager
{
	public static readonly GameManager Instance = new GameManager();

	private bool initialized = false;

	public void Init()
	{
		if (!initialized)
		{
			initialized = true;
			PREF.Init();
			Lang.Instance.ReadTable();
		}

		if (WebProtocolManager.Instance == null) Keep<WebProtocolManager>("WebProtocolManager");
		if (UIManager.Instance == null) Keep<UIManager>("UIManager");
		if (GameObject.Find("SEPlayer") == null) Keep<SEPlayer>("SEPlayer");
		if (BGMPlayer.player == null) Keep<BGMPlayer>("BGMPlayer");
		if (Object.FindObjectOfType<WaitSpinner>() == null) Keep<WaitSpinner>("WaitSpinner");
		if (ImageManager.Instance == null) Keep<ImageManager>("ImageManager");
		if (RoomChannelInfo.instance == null) Keep<RoomChannelInfo>("RoomChannelInfo");
	}

	private static T Keep<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		Object.DontDestroyOnLoad(go);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// The popups of the scene before are gone with it. The Title and the Lobby play the lobby
	/// music; the Game scene starts its own. The Lobby shows the balance that a round left.
	/// </summary>
	public void StartScene()
	{
		UIManager.Instance.m_popupList.Clear();

		string scene = SceneManager.GetActiveScene().name;
		if (scene == "Title" || scene == "Lobby")
		{
			BGMPlayer.player.changeMusicToLobby();
		}
		if (scene == "Lobby")
		{
			WebProtocolManager.Instance.GetMyInfo();
		}
	}

	/// <summary>
	/// The lobby's tick: counts the time since the user's info was fetched.
	/// </summary>
	public void Process(float deltaTime)
	{
		USER.MyInfo.lastGetTime += deltaTime;
	}

	public void ToTitle()
	{
		SceneManager.LoadScene("Title");
	}

	public void ToLobby()
	{
		SceneManager.LoadScene("Lobby");
	}

	public void ToRoom()
	{
		SceneManager.LoadScene("Game");
	}

	// No ads are shown: the game quits at once.
	public void QuitGameAfterAd()
	{
		Application.Quit();
	}

	public Framework_Title GetFrameworkTitle()
	{
		return Framework_Title.instance;
	}

	public Framework_Lobby GetFrameworkLobby()
	{
		return Framework_Lobby.instance;
	}
}
