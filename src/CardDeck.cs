/*
 * A deck keeps its cards in a list whose index 0 is the bottom and whose last index is the top,
 * and keeps the cards' sibling order in the hierarchy matching that list. Cards enter through
 * addToTop or addToBottom, which resize and reparent them. The get methods remove a card from the
 * list only, so it stays parented here until something moves it. The list is created in Awake, so
 * no method works before that.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CardDeck : MonoBehaviour {
	private List<Card> cards;
	public const int TOP = 0;
	public const int BOTTOM = 1;
	
	private int sizeW = VisualOptions.CARD_SIZE_W;
	private int sizeH = VisualOptions.CARD_SIZE_H;
	
	public int Count {
		get {
			return cards.Count;
		}
	}
	
	void Awake () {
		cards = new List<Card>();
	}
	
	public void setEmpty() {
		Card[] children = GetComponentsInChildren<Card>();
		foreach(Card card in children) {
			card.DestroySelf();
		}
		cards.Clear ();
	}
	
	public void setFull() {
		setEmpty();
		
		// Builds 52 cards: ranks 1 to 13, and for each rank shapes 4 down to 1. The last one
		// added, rank 13 with shape 1, ends on top.
		for(int i=1; i<=13; i++) {
			for(int j=4; j>=1; j--) {
				Card card = CardBase.instance.getNewCard (this.gameObject.transform, CardDefine.CardInt.intToValue(i), CardDefine.CardInt.intToShape(j), 1);
				addToTop (card);
			}			
		}
	}
	
	public void set(int[] CardInts) {
		Debug.Log("Card Set : " +CardInts);
		foreach(int input in CardInts) {
			Debug.Log ("Card Set(i) : " + input);
			if(input!=0) addToTop ( CardBase.instance.getNewCard(this.gameObject.transform, input, 1));
		}
	}
	
	public void change(int[] cardints) {
		// Index i of cardints maps to cards[i] counted from the bottom. Existing cards change in
		// place, extra ones go on top, and zeros are skipped. With two cards and {5,0,7}, cards[0]
		// becomes 5, cards[1] stays, and 7 is added as a third card.
		for(int i=0; i<cardints.Length; i++) {
			if(cardints[i] != 0) {
				if(i<cards.Count) {
					cards[i].change(cardints[i]);
				} else {
					addToTop(CardBase.instance.getNewCard (this.gameObject.transform, cardints[i], 1));
				}
			}
		}
	}
	
	public void addNewCardToTop(int cardint) {
		if(cardint != 0) {
			addToTop(CardBase.instance.getNewCard (this.gameObject.transform, cardint, 1));
		}
	}
	
	public void addNewCardToBottom(int cardint) {
		if(cardint != 0) {
			addToBottom(CardBase.instance.getNewCard (this.gameObject.transform, cardint, 1));
		}
	}
	
	//side-effect!
	public void addToTop (Card card) {
		card.setSize(sizeW, sizeH);
		card.transform.SetParent (this.transform);
		card.transform.SetAsLastSibling ();
		cards.Add (card);
	}
	
	//side-effect!
	public void addToBottom (Card card) {
		card.setSize(sizeW, sizeH);
		card.transform.SetParent (this.transform);
		card.transform.SetAsFirstSibling ();
		cards.Insert (0, card);
	}
	
	public void shuffle () {
		
		// Draws cards at random from a copy and makes each one the last sibling, so the final
		// sibling order equals the new list order.
		List<Card> copy = new List<Card> (cards);
		cards.Clear ();
		while ( copy.Count > 0 ) {
			int index = Random.Range (0, copy.Count);
			cards.Add (copy[index]);
			copy[index].transform.SetAsLastSibling ();
			copy.RemoveAt (index);
		}
	}
	
	public Card getFromTop() {
		// On an empty deck this throws, as do the other get and pick methods.
		Card card = cards[cards.Count - 1];
		cards.RemoveAt (cards.Count-1);
		return card;
	}
	
	public Card getFromBottom () {
		Card card = cards[0];
		cards.RemoveAt (0);
		return card;
	}
	
	public Card Pick ( int position ) {
		return cards[position];
	}
	
	public Card pickTop() {
		return cards[cards.Count -1];
	}
	
	public Card pickBottom () {
		return cards[0];
	}
	
	
	public void showAll(bool visible) {
		Card[] children = GetComponentsInChildren<Card>();
		foreach(Card card in children) {
			card.show (visible);
		}
	}
	
}
