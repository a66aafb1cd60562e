/*
 * Shows a countdown gauge. startCountDown scales the object in, and Update drains
 * countGauge.fillAmount from 1 to 0 over the given seconds. When the count reaches zero, the
 * optional delegate runs once, and stopCountDown hides the object and tweens its scale down to 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DigitalRuby.Tween;

public class Waitingtimer : MonoBehaviour {

	public Image countGauge;

	public float initialScale = 1.0f;

	private float countToGo = 0.0f;
	private float timeCounter = 0.0f;
	private bool counting = false;
	private UnityAction onDoneDelegate;


	public void resetView()
	{
		countGauge.fillAmount = 0;
		this.stopCountDown ();
	}

	public void stopCountDown()
	{
		if (counting) 
		{
			counting = false;
			gameObject.SetActive (false);
			
			TweenFactory.Tween
			(
				null, 1.0f * initialScale, 0f, 0.3f, TweenScaleFunctions.QuadraticEaseOut,
				(t) =>
				{
					// called repeatedly until the tween finishes
					gameObject.transform.localScale = new Vector3(t.CurrentValue, t.CurrentValue, 1f);
				},
				(t) =>
				{
					// Hides the object again only if no new countdown started while the shrink
					// tween was running.
					if (!counting) gameObject.SetActive (false);
				}
			);
		}
	}
	
	void Update () 
	{
		if (counting) 
		{
			timeCounter += Time.deltaTime;
			if (timeCounter >= countToGo) 
			{
				timeCounter = countToGo;
				// The delegate runs before stopCountDown clears counting, and the gauge is still
				// set to exactly 0 on this frame.
				if(onDoneDelegate != null)
				{
					onDoneDelegate();
				}
				this.stopCountDown();
			}

			countGauge.fillAmount = 1.0f - timeCounter / countToGo;
		}
	}

	public void startCountDown(float counttime, UnityAction onDone = null)
	{
		countToGo = counttime;
		timeCounter = 0;
		counting = true;

		onDoneDelegate = onDone;
		
		TweenFactory.Tween
		(
			null, 0, 1.0f * initialScale, 0.3f, TweenScaleFunctions.QuadraticEaseOut,
			(t) =>
			{
				// called repeatedly until the tween finishes
				gameObject.transform.localScale = new Vector3(t.CurrentValue, t.CurrentValue, 1f);
			},
			null
		);
	}

	public void resetCountTo(float counttime)
	{
		// Sets the elapsed time, not the remaining time: resetCountTo(2) on a 5-second count
		// leaves 3 seconds and a fill of 0.6.
		timeCounter = counttime; 
	}
}
