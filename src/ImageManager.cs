/*
 * Gives sprites: a URL's picture is fetched over HTTP in a coroutine and handed to the callback
 * later, or null at once when the URL is empty; a failed load also gives null. Rank pictures load
 * from Resources by the rank's name.
 */
using UnityEngine;
using System.Collections;

public class ImageManager : MonoBehaviour
{
	public static ImageManager Instance;

	public delegate void SendSprite(Sprite s);

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Loads a picture over HTTP. No URL or a failure gives null.
	/// </summary>
	public void GetImageOfURL(string url, SendSprite callback)
	{
		if (string.IsNullOrEmpty(url))
		{
			callback(null);
			return;
		}
		StartCoroutine(LoadJob(url, callback));
	}

	IEnumerator LoadJob(string url, SendSprite callback)
	{
		WWW www = new WWW(url);
		yield return www;

		if (www.error != null)
		{
			callback(null);
		}
		else
		{
			Texture2D tex = www.texture;
			// The sprite covers the whole texture, with its pivot at the centre.
			callback(Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)));
		}
		www.Dispose();
	}

	public Sprite GetRankImage(DEF.Rank rank)
	{
		return Resources.Load<Sprite>("Rank/" + rank);
	}
}
