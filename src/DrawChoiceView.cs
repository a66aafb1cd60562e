using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// The player's draw-or-check choice with its countdown; the buttons stay blocked until unblockChoice.
/// </summary>
public class DrawChoiceView : MonoBehaviour {
	public CountDownTimer timer;
	public Button drawButton;
	public Button checkButton;

	public void On(int seconds, UnityAction onTimeUp, CountDownTimer.CountDownTimerEvent[] events) {
		gameObject.SetActive(true);
		unblockChoice(false, false);
		timer.resetView();
		timer.startCountDown(seconds, onTimeUp, events);
	}

	public void unblockChoice(bool draw, bool check) {
		drawButton.interactable = draw;
		checkButton.interactable = check;
	}

	// stops the countdown, so its time-up never comes after a choice
	public void Off() {
		timer.stopCountDown();
		unblockChoice(false, false);
		gameObject.SetActive(false);
	}
}
