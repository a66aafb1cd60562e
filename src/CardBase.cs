using UnityEngine;

/// <summary>
/// Makes the cards of the Game scene from the "Card" prefab; the art is named after the card.
/// </summary>
public class CardBase : MonoBehaviour
{
	public static CardBase instance;

	void Awake()
	{
		instance = this;
	}

	public Card getNewCard(Transform parent, CardDefine.Number number, CardDefine.Shape shape, int scale)
	{
		Card card = newCard(parent, scale);
		card.set(number, shape);
		return card;
	}

	public Card getNewCard(Transform parent, int cardInt, int scale)
	{
		Card card = newCard(parent, scale);
		card.set(cardInt);
		return card;
	}

	private Card newCard(Transform parent, int scale)
	{
		GameObject go = Instantiate(Resources.Load<GameObject>("Card"));
		go.transform.SetParent(parent, false);
		go.transform.localScale = new Vector3(scale, scale, 1);
		return go.GetComponent<Card>();
	}

	public Sprite getSprite(CardDefine.Number number, CardDefine.Shape shape)
	{
		return Resources.Load<Sprite>("Cards/" + shape + "_" + number);
	}

	public Sprite CardBackSprite
	{
		get { return Resources.Load<Sprite>("Cards/back"); }
	}
}
