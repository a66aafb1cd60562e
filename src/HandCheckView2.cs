using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

/// <summary>
/// The local player's three cards after the draw: the first two face up, the third turns over.
/// </summary>
public class HandCheckView2 : MonoBehaviour {
	public Image card1;
	public Image card2;
	public Image card3;

	private Sprite thirdFace;

	public void setCards(Card third, Card first, Card second) {
		card1.sprite = CardBase.instance.getSprite(first.number, first.shape);
		card2.sprite = CardBase.instance.getSprite(second.number, second.shape);
		thirdFace = CardBase.instance.getSprite(third.number, third.shape);
		card3.sprite = CardBase.instance.CardBackSprite;
		card3.transform.localScale = Vector3.one;
	}

	// turns the third card over (onOpen when its face shows), holds it a moment, then onDone
	public void openHand(UnityAction onOpen, UnityAction onDone) {
		StartCoroutine(openJob(onOpen, onDone));
	}

	private IEnumerator openJob(UnityAction onOpen, UnityAction onDone) {
		Vector3 edge = new Vector3(0f, 1f, 1f);
		yield return StartCoroutine(HandCheckView.scaleJob(card3.transform, Vector3.one, edge, 0.15f));
		card3.sprite = thirdFace;
		yield return StartCoroutine(HandCheckView.scaleJob(card3.transform, edge, Vector3.one, 0.15f));
		if(onOpen != null) onOpen();
		yield return new WaitForSeconds(0.5f);
		if(onDone != null) onDone();
	}
}
