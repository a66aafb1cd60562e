/*
 * Button click effect that runs the scale once from AniSize down to 1 with the chosen easing. Each
 * click restarts it.
 */
using UnityEngine;
using System.Collections;

public class UI_ButtonAni : MonoBehaviour {
	private float timer = 0.0f;
	public float AniTime = 0.5f;
	public Helper.EASING AniEasing = Helper.EASING.ELASTICOUT;
	public float AniSize = 1.1f;

	void Start () {
	
	}
	
	void Update () {
	
	}

	/// <summary>
	/// Each click restarts the animation.
	/// </summary>
	public void OnClick()
	{
		StopAllCoroutines();
		StartCoroutine(buttonAniJob());
	}
	
	IEnumerator buttonAniJob() {
	

		timer = 0;
		while(timer < AniTime) {
			timer += Time.deltaTime;
			if(timer >= AniTime) {
				timer = AniTime;
			}
			
			// The change is 1-AniSize. With the default 1.1 it is -0.1, so the button shrinks back
			// to normal size.
			float val = Helper.Easer.getCurrent(AniEasing, timer, AniSize, 1-AniSize, AniTime);
			
			this.transform.localScale = new Vector3(val, val, 1);
			yield return new WaitForEndOfFrame();
		}
	}

	void OnDisable()
	{
		// Leaves the timer at its end value when the object is disabled.
		timer = AniTime;
	}
}
