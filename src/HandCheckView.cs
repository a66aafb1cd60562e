using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

/// <summary>
/// The local player's first two cards shown big, face up and stacked: opening (the open button, a delay,
/// or forced) slides the second card out beside the first.
/// </summary>
public class HandCheckView : MonoBehaviour {
	public Image card1;
	public Image card2;
	public GameObject openButton;

	public bool openDone { get; private set; }
	// called once, when the cards have opened
	public UnityAction callbackOnOpenDone;

	private bool opening;
	private UnityAction closing;
	private bool spreadKept;
	private Vector3 spreadPosition;

	public void setCards(Card first, Card second) {
		card1.sprite = CardBase.instance.getSprite(first.number, first.shape);
		card2.sprite = CardBase.instance.getSprite(second.number, second.shape);
		if(!spreadKept) {
			spreadPosition = card2.transform.localPosition;
			spreadKept = true;
		}
		card2.transform.localPosition = card1.transform.localPosition;
		opening = false;
		openDone = false;
		openButton.SetActive(true);
	}

	public void showUp(UnityAction onDone) {
		gameObject.SetActive(true);
		StartCoroutine(animate(new Vector3(0f, 0f, 1f), Vector3.one, onDone));
	}

	public void openHand() {
		if(opening) return;
		opening = true;
		openButton.SetActive(false);
		if(gameObject.activeInHierarchy) {
			StartCoroutine(openJob());
		} else {
			opened();
		}
	}

	public void openHandDelayed(float seconds, UnityAction onDone = null) {
		StartCoroutine(delayedOpenJob(seconds, onDone));
	}

	// a close asked for while one runs waits for it, so that both callbacks run
	public void closeHand(UnityAction onDone) {
		if(!gameObject.activeInHierarchy) {
			if(onDone != null) onDone();
		} else if(closing != null) {
			closing += onDone;
		} else {
			closing = delegate {};
			closing += onDone;
			StartCoroutine(animate(transform.localScale, new Vector3(0f, 0f, 1f), delegate {
				UnityAction done = closing;
				closing = null;
				done();
			}));
		}
	}

	void OnDisable() {
		closing = null;
	}

	private IEnumerator animate(Vector3 from, Vector3 to, UnityAction onDone) {
		yield return StartCoroutine(scaleJob(transform, from, to, 0.3f));
		if(onDone != null) onDone();
	}

	private IEnumerator openJob() {
		Transform t = card2.transform;
		Vector3 from = t.localPosition;
		for(float time = 0f; time < 0.3f; ) {
			yield return null;
			time = Mathf.Min(time + Time.deltaTime, 0.3f);
			t.localPosition = from + (spreadPosition - from) * (time / 0.3f);
		}
		opened();
	}

	private void opened() {
		card2.transform.localPosition = spreadPosition;
		openDone = true;
		UnityAction callback = callbackOnOpenDone;
		callbackOnOpenDone = null;
		if(callback != null) callback();
	}

	private IEnumerator delayedOpenJob(float seconds, UnityAction onDone) {
		yield return new WaitForSeconds(seconds);
		openHand();
		yield return new WaitUntil(() => openDone);
		if(onDone != null) onDone();
	}

	// scales target from one size to another over time seconds (the table views' show and hide)
	public static IEnumerator scaleJob(Transform target, Vector3 from, Vector3 to, float time) {
		target.localScale = from;
		for(float t = 0f; t < time; ) {
			yield return null;
			t = Mathf.Min(t + Time.deltaTime, time);
			target.localScale = from + (to - from) * (t / time);
		}
	}
}
