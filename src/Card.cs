/*
 * A card view that holds a suit and rank, keeps a front and a back sprite, and each frame shows
 * the face its Y rotation turns toward the viewer. The set overloads take card data, fetch both
 * sprites from CardBase.instance and turn the card face down, while change swaps the data without
 * turning it. Moves run as DigitalRuby tweens keyed by mySerial plus a suffix, and DestroySelf
 * stops those keys before destroying the object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DigitalRuby.Tween;

public class Card : MonoBehaviour {
	public CardDefine.Shape shape; //클연용
	public CardDefine.Number number; //클연용
	
	public int mySerial { get; private set; } //카드별 시리얼 넘버 - 화면 연출에서 고도화 된 작업이 필요할 경우 서버에게 알려줄 시리얼 번호
	
	private Sprite front; //클연용
	private Sprite back; //클연용
	
	public Image card;
	
	private bool moving = false;
	
	
	/// <summary>
	/// Setting it turns the card at once through Flip; reading it gives the last value set, not
	/// whatever angle a tween may have left the card at.
	/// </summary>
	public bool ShowingUp { //클연용
		get {
			return _ShowingUp;
		}
		set {
			_ShowingUp = value;
			Flip (value);
		}
	}
	
	private bool _ShowingUp;
	
	private void Start() {
		mySerial = VisualOptions.SerialNumber;
	}
	
	private void Update() {
		float angle = transform.eulerAngles.y;
		// The cosine of the Y angle is positive only short of 90 degrees either way, so 30 shows
		// the front, 180 shows the back and 300 (cosine 0.5) shows the front again.
		bool isFront = Mathf.Cos (angle * Mathf.Deg2Rad) > 0;
		
		if (isFront) {
			card.sprite = front;
		}
		else {
			card.sprite = back;
		}
	}
	
	public float getAngleY() {
		return transform.localEulerAngles.y;
	}
	
	public void show (bool visible) {
		// A blank suit or rank always hides the image, whatever visible asks for.
		if(shape == CardDefine.Shape.blank || number == CardDefine.Number.blank) visible = false;
		card.gameObject.SetActive(visible);
	}
	
	/**
	 * 0도 회전 : front (rotateVector=0)
	 * 180도회전 : back (rotateVector=180)
	 * */
	private void Flip ( bool front ) {
		transform.localRotation = Quaternion.AngleAxis(front ? 0 : 180, transform.up);
	}

	public void setSize(float w, float h) {
		card.rectTransform.sizeDelta = new Vector2 (w,h);
	}
	
	//카드 데이터 주입 (From 으로 부터 카드정보 복사)
	public void set (Card from) {
		// Only rank and suit are copied; the sprites are fetched anew and the card ends face down.
		set (from.number, from.shape);
	}
	
	//카드 데이터 주입 (cardInt로 부터)
	public void set (int cardInt) {
		set (CardDefine.CardInt.ToValue(cardInt), CardDefine.CardInt.ToShape(cardInt));
	}
	
	//카드 데이터 주입 (Number 및 Shape 로부터)
	public void set (CardDefine.Number value, CardDefine.Shape shape) {
		this.number = value;
		this.shape = shape;
		
		front = CardBase.instance.getSprite(value, shape);
		back = CardBase.instance.CardBackSprite;
		
		ShowingUp = false;
	}
	
	/// <summary>
	/// Unlike set, this leaves ShowingUp and the current rotation as they were.
	/// </summary>
	public void change(int cardint) {
		this.number = CardDefine.CardInt.ToValue(cardint);
		this.shape = CardDefine.CardInt.ToShape(cardint);
		
		front = CardBase.instance.getSprite(number, shape);
		back = CardBase.instance.CardBackSprite;
	}
	
	//positionInDeck : 0 - Top /1 - Bottom
	public void moveTo ( CardDeck Destination, int positionInDeck, UnityAction onDone ) {
		// Any value other than CardDeck.TOP means bottom. The card joins the destination and is
		// reparented before the tween starts, and because SetParent keeps world position by
		// default, the throw starts from where the card was.
		if(positionInDeck==CardDeck.TOP) Destination.addToTop (this);
		else Destination.addToBottom (this);
		
		TweenThrowStart(this.gameObject.transform.position, Destination.gameObject.transform.position, onDone);
	}
	
	private void TweenThrowStart(Vector3 from, Vector3 to, UnityAction onDoneCallback) {
		GameObject soundplayer = GameObject.Find("SEPlayer");
		// The sound is optional; without an object named SEPlayer the throw still runs.
		if(soundplayer!=null) soundplayer.GetComponent<SEPlayer>().play(8);
		
		// ThrowFast uses the same key, so stopping that key in DestroySelf covers both kinds of
		// throw.
		TweenFactory.Tween(mySerial+"_pos", from, to, 0.5f, TweenScaleFunctions.QuinticEaseOut, delegate(ITween<Vector3> t)
		                                        {
			transform.position = t.CurrentValue;
		},
		                                        delegate(ITween<Vector3> t)
		                                        {
			if( onDoneCallback != null)  onDoneCallback();
		});
	}
	
	public void ThrowFast (Vector3 from, Vector3 to, float time, UnityAction onDone) {
		GameObject soundplayer = GameObject.Find("SEPlayer");
		if(soundplayer!=null) soundplayer.GetComponent<SEPlayer>().play(8);
		
		TweenFactory.Tween(mySerial+"_pos", from, to, time, TweenScaleFunctions.QuinticEaseOut, delegate(ITween<Vector3> t)
		                                        {
			transform.position = t.CurrentValue;
		},
		                                        delegate(ITween<Vector3> t)
		                                        {
			if( onDone != null)  onDone();
		});
	}
	
	public void OpenFast (Vector3 toV, Quaternion toQ, float time, UnityAction onDone) {
		
		// Both tweens run for the same time, but only the position tween's completion calls
		// onDone.
		TweenFactory.Tween(mySerial+"OpenRot", transform.rotation, toQ, time, TweenScaleFunctions.Linear, delegate(ITween<Quaternion> t)
		                                            {
			transform.rotation = t.CurrentValue;
		},
		null);
		
		TweenFactory.Tween(mySerial+"_OpenPos", transform.position, toV, time, TweenScaleFunctions.Linear, delegate(ITween<Vector3> t)
		                                        {
			transform.position = t.CurrentValue;
		},
		delegate(ITween<Vector3> t)
		{
			if( onDone != null)  onDone();
		});
	}
	
	
	public void DestroySelf(){
		// Stops every key this card uses, so no tween is left writing to the destroyed transform.
		TweenFactory.RemoveTweenKey(mySerial+"_pos", TweenStopBehavior.Complete);
		TweenFactory.RemoveTweenKey(mySerial+"OpenRot", TweenStopBehavior.Complete);
		TweenFactory.RemoveTweenKey(mySerial+"_OpenPos", TweenStopBehavior.Complete);
		GameObject.Destroy(this.gameObject);
	}
}
