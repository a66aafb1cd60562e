using UnityEngine;
using UnityEngine.UI;

// The dealer's own two cards, face up, while the dealer chooses.
public class HandCheckOpened : MonoBehaviour {
	public Image card1;
	public Image card2;

	public void setCards(Card first, Card second) {
		card1.sprite = CardBase.instance.getSprite(first.number, first.shape);
		card2.sprite = CardBase.instance.getSprite(second.number, second.shape);
	}
}
