using UnityEngine;
using UnityEngine.UI;

// The pay multiplier of a seat's hand, e.g. "x2".
public class ScoreMultiView : MonoBehaviour {
	public Text scoreText;

	public void showScore(int multiplier) {
		gameObject.SetActive(true);
		scoreText.text = "x" + multiplier;
	}

	public void hideScore() {
		gameObject.SetActive(false);
	}
}
