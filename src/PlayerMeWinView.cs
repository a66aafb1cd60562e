using UnityEngine;

// The local player's own win or lose mark.
public class PlayerMeWinView : MonoBehaviour {
	public GameObject winMark;
	public GameObject loseMark;

	public void showResult(bool win) {
		gameObject.SetActive(true);
		winMark.SetActive(win);
		loseMark.SetActive(!win);
	}

	public void hideResult() {
		gameObject.SetActive(false);
	}
}
