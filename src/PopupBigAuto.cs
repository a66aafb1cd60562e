using UnityEngine;
using UnityEngine.Events;
using System.Collections;

/// <summary>
/// The big "auto" mark of the local player's hand: after delay it pops up, stays hold seconds, then onDone.
/// The table hides it.
/// </summary>
public class PopupBigAuto : MonoBehaviour {
	public GameObject mark;

	public void On(UnityAction onDone, float delay) {
		On(delay, onDone, 1f);
	}

	public void On(float delay, UnityAction onDone, float hold) {
		gameObject.SetActive(true);
		mark.SetActive(false);
		StartCoroutine(showJob(delay, onDone, hold));
	}

	private IEnumerator showJob(float delay, UnityAction onDone, float hold) {
		yield return new WaitForSeconds(delay);
		mark.SetActive(true);
		yield return StartCoroutine(HandCheckView.scaleJob(mark.transform, new Vector3(0f, 0f, 1f), Vector3.one, 0.3f));
		yield return new WaitForSeconds(hold);
		if(onDone != null) onDone();
	}
}
