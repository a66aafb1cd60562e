/*
 * Scales a popup's animationTarget in when the object is enabled and out when Off is called,
 * following Easer curves set in the inspector. On and Off both stop the coroutine held in work
 * before they start popupAniJob, so only one animation runs at a time. isReady becomes true only
 * after the show animation ends, and only while the object is active. An optional dark screen is
 * shown on open and hidden on close only if this popup was the one that turned it on.
 */
using data;
using Helper;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class PopupEffScaleAni : PopupEffAni
{
    public bool showDarkScreen;
    public GameObject darkScreen;

    public float OnAniLength;
    public EASING OnAniEasing;
    public float OnAniFrom;

    public float OffAniLength;
    public EASING OffAniEasing;
    public float OffAniTo;

    Coroutine work = null;

    bool ShouldCloseDarkScreen;
    public bool isReady
    {
        get { return _isReady && gameObject.activeInHierarchy; }
        private set { _isReady = value; }
    }
    bool _isReady;

    void OnEnable()
    {
        On();
    }

    public override void On()
    {
        isReady = false;

        GameObject obj = GameObject.Find("SEPlayer");
        if (obj != null)
        {
            obj.GetComponent<SEPlayer>().play(data.SE.ePopup);
        }

		if(showDarkScreen)
		{
			// Records whether the dark screen was off before. If another popup already showed it,
			// this popup leaves it on when it closes.
			ShouldCloseDarkScreen = !darkScreen.activeInHierarchy;
			darkScreen.SetActive (true);
		}
        if (work != null) StopCoroutine(work);
        work = StartCoroutine(popupAniJob(true, null));
    }

    public override void Off(UnityAction offDelegate)
    {
        // An inactive object cannot start coroutines, so Off returns early and offDelegate is
        // never called.
        if (!gameObject.activeInHierarchy) return;

        isReady = false;

        if (showDarkScreen && ShouldCloseDarkScreen)
		{
			darkScreen.SetActive (false);
		}
        if (work != null) StopCoroutine(work);
        work = StartCoroutine(popupAniJob(false, offDelegate));

    }

    IEnumerator popupAniJob(bool on, UnityAction onDone)
    {
        float timer = 0;

        float timeToGo = on ? OnAniLength : OffAniLength;
        float from = on ? OnAniFrom : 1;
        float to = on ? 1 : OffAniTo;

        while (timer < timeToGo)
        {
            timer += Time.deltaTime;
			// Clamping timer makes the last frame land exactly on the end value, for example a
			// scale of 1 at the end of the show animation.
			if (timer >= timeToGo) 
			{
				timer = timeToGo;
			}

			float value = Easer.getCurrent(on?OnAniEasing:OffAniEasing, timer, from, to-from, timeToGo);
			animationTarget.transform.localScale = new Vector3 (value, value, 1.0f);

            yield return new WaitForEndOfFrame();
        }

        if(on)
        {
            isReady = true;
        }
        if(onDone != null)
        {
            onDone();
        }

        work = null;

        if (!on)
        {
            // Deactivation comes after onDone, so the callback still runs while the popup is
            // active.
            this.gameObject.SetActive(false);

            if (showDarkScreen && ShouldCloseDarkScreen)
            {
                darkScreen.SetActive(false);
            }
        }
    }
}
