using UnityEngine;

// The "leaving after this round" notice.
public class ExitReserver : MonoBehaviour {
	public void show() {
		gameObject.SetActive(true);
	}

	public void hide() {
		gameObject.SetActive(false);
	}
}
