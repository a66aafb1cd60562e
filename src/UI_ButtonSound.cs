/*
 * Adds a listener to the Button on this object that plays the chosen sound effect on every click.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ButtonSound : MonoBehaviour {
	private Button button;

	public SoundSFX sound;

	void Awake()
	{
		// A Button on the same GameObject is needed. It is looked up once, in Awake.
		button = this.gameObject.GetComponent<Button>();
		button.onClick.AddListener(OnClick);
	}

	private void OnClick()
	{
		SoundManager.Instance.PlaySound(sound);
	}
}
