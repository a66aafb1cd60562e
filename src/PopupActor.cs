using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// The table's message popup: a title, a text and two buttons; either button hides it and runs its action.
/// </summary>
public class PopupActor : MonoBehaviour {
	public Text title;
	public Text content;

	private UnityAction okAction;
	private UnityAction cancelAction;

	public void setTitle(string text) {
		title.text = text;
	}

	public void setContent(string text) {
		content.text = text;
	}

	public void On(UnityAction ok, UnityAction cancel) {
		okAction = ok;
		cancelAction = cancel;
		gameObject.SetActive(true);
	}

	public void onOkPressed() {
		close(okAction);
	}

	public void onCancelPressed() {
		close(cancelAction);
	}

	private void close(UnityAction action) {
		gameObject.SetActive(false);
		if(action != null) action();
	}
}
