// Stand-in for the Unity player: helpers that build a scene's objects in code, as the editor's
// scene files would, and wire controls to handlers as the Inspector would.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds scene objects in code: Go makes a named GameObject, parents it keeping its local values
/// and deactivates it if asked. Each other helper adds one component to such an object and sets its
/// text, sprite, language key or a handler given by target and method name.
/// </summary>
static class Ui
{
	public static GameObject Go(string name, Transform parent, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		if (!active) go.SetActive(false);
		return go;
	}

	public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
	{
		return Go(name, parent, active).AddComponent<T>();
	}

	public static Transform Canvas()
	{
		GameObject canvas = Go("Canvas", null);
		canvas.AddComponent<Canvas>();
		canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);
		return canvas.transform;
	}

	public static Text Text(Transform parent, string name, string text = "")
	{
		Text t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	/// <summary>A label whose text comes from the language table.</summary>
	public static Text Loc(Transform parent, string name, string key)
	{
		Text t = Add<Text>(name, parent);
		t.gameObject.AddComponent<TextLocalizer>().stringKey = key;
		return t;
	}

	public static Image Image(Transform parent, string name, string sprite = null, bool active = true)
	{
		Image i = Add<Image>(name, parent, active);
		if (sprite != null) i.sprite = Resources.Load<Sprite>(sprite);
		return i;
	}

	public static Button Button(Transform parent, string name, Object target, string method, object arg = null, bool active = true)
	{
		Button b = Add<Button>(name, parent, active);
		if (target != null) b.onClick.AddPersistentListener(target, method, arg);
		return b;
	}

	/// <summary>A button with a child label "Text" showing a language key.</summary>
	public static Button Button(Transform parent, string name, string key, Object target, string method, object arg = null)
	{
		Button b = Button(parent, name, target, method, arg);
		Loc(b.transform, "Text", key);
		return b;
	}

	public static Toggle Toggle(Transform parent, string name, Object target, string method, object arg = null)
	{
		Toggle t = Add<Toggle>(name, parent);
		if (target != null) t.onValueChanged.AddPersistentListener(target, method, arg);
		return t;
	}

	public static InputField Input(Transform parent, string name, string text = "", bool active = true)
	{
		InputField i = Add<InputField>(name, parent, active);
		i.text = text;
		return i;
	}

	public static void OnChanged(InputField i, Object target, string method, object arg = null)
	{
		i.onValueChanged.AddPersistentListener(target, method, arg);
	}
}
