/*
 * Scales a popup's animationTarget in on enable and out on Off. One coroutine does both, and
 * starting a new one stops the running one. After an Off animation, a prefab popup is removed from
 * UIManager and destroyed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class Popup_ScaleAnimation : PopupEffAni
{
	public float OnAniLength;
	public Helper.EASING OnAniEasing;
	public float OnAniFrom;

	public float OffAniLength;
	public Helper.EASING OffAniEasing;
	public float OffAniTo;

	private Coroutine work = null;

    public bool isPrefeb = true;

    void OnEnable()
    {
        On();
    }

	public override void On() {
        if (work != null)
            StopCoroutine(work);

        work = StartCoroutine(popupAniJob(true));
	}

	public override void Off(UnityEngine.Events.UnityAction offDelegate) {
		if(work != null) StopCoroutine( work );

        work = StartCoroutine( popupAniJob(false, offDelegate) );

	}


    /// <summary>
    /// Scales from OnAniFrom to 1 when showing, and from 1 to OffAniTo when hiding. The easing
    /// takes a start, a change (to-from) and a duration. With OnAniFrom 0.5 the change is 0.5. The
    /// timer is clamped so the last frame lands exactly on the target. A zero duration skips the
    /// loop and leaves the scale unchanged.
    /// </summary>
    IEnumerator popupAniJob(bool on, UnityEngine.Events.UnityAction onDone = null) {

		float timer = 0;
		float timeToGo = on ? OnAniLength : OffAniLength;
		float from = on ? OnAniFrom : 1;
		float to = on ? 1 : OffAniTo;
		while(timer < timeToGo) {
			timer += Time.deltaTime;
			if(timer >= timeToGo) {
				timer = timeToGo;
			}

			float val = Helper.Easer.getCurrent((on?OnAniEasing:OffAniEasing), timer, from , to-from, timeToGo);
            this.animationTarget.transform.localScale = new Vector3(val, val, 1);


			yield return new WaitForEndOfFrame();
		}

        if (on && onDone != null) onDone();
        work = null;

        // The Off callback runs before the object is destroyed below.
        if (onDone != null)
        {
            if (!on) onDone();
        }

        if (isPrefeb && !on)
        {
            UIManager.Instance.RemovePopup(this.gameObject);
            Destroy(this.gameObject);
        }
    }


}
