using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// The dealer's choice with its countdown: catch a seat (one button per client position 0-7), check or draw.
/// </summary>
public class DealerChoiceView : MonoBehaviour {
	public CountDownTimer timer;
	public Button[] catchButtons;

	public void On(int seconds, UnityAction onTimeUp) {
		gameObject.SetActive(true);
		timer.resetView();
		timer.startCountDown(seconds, onTimeUp, null);
	}

	public void Off() {
		timer.stopCountDown();
		gameObject.SetActive(false);
	}

	public void setCatchButtonEnabled(int index, bool on) {
		catchButtons[index].gameObject.SetActive(on);
	}
}
