/*
 * Runs a whole-second countdown with a radial fill and an animated number. startCountDown restarts
 * the coroutine, and countJob shows each second, fires any timed events whose trigger second has
 * been reached, and calls onDone when the count reaches zero. Update drains the fill image
 * smoothly from 1 to 0 over the same span, but only while counting is set. stopCountDown and
 * resetView halt both parts. Events are kept in descending trigger order, so they fire as the
 * count falls.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Collections;

public class CountDownTimer : MonoBehaviour
{
    public Text countText;
    public Image countCircle;
    int count;
    int countToGo;
    float timeCounter;
    bool counting;

    Coroutine work;

	private Vector3 initialScale = new Vector3(1, 1, 1);

    public void resetView()
    {
        this.countCircle.fillAmount = 0;
        this.countText.transform.localScale = Vector3.one;
        stopCountDown();
    }

    public void stopCountDown()
    {
        if (work != null)
        {
            StopCoroutine(work);
        }
        work = null;
        counting = false;
    }

    void Update()
    {
        if (counting)
        {
            timeCounter += Time.deltaTime;
            // Example: with countToGo 10, after 2.5 seconds the fill is 1 - 0.25 = 0.75. A zero
            // length is skipped to avoid dividing by zero.
            if (countToGo > 0)
                countCircle.fillAmount = 1 - (timeCounter / countToGo);
        }
    }

    public void addTimerEvent()
    {

    }

    public void startCountDown(int counttime, UnityAction onDone, CountDownTimerEvent[] TimerEvents)
    {
        countToGo = counttime;
        timeCounter = 0;
        if (work != null)
        {
            StopCoroutine(work);
        }
        // Any running countdown is stopped first, so only one coroutine ever writes the text and
        // the state.
        work = StartCoroutine(countJob(onDone, TimerEvents));
        counting = true;
    }

    private IEnumerator countJob(UnityAction onDone, CountDownTimerEvent[] TimerEvents)
    {
        int eventTime = countToGo;
        int eventPosition = 0;
        if (TimerEvents == null || TimerEvents.Length == 0)
        {
            eventTime = -999;
        }
        else
        {
            // CompareTo is negated, so the sort puts the largest trigger time first.
            Array.Sort(TimerEvents);
            // This skips past events above the starting count. Example: triggers 10, 5, 3 and
            // countToGo 8 leave eventPosition at 1, so the first event to fire is 5.
            for (int i = 0; i < TimerEvents.Length; i++)
            {
                int triggertime = TimerEvents[i].triggerTime;
                // 가장 가까운 시각 트리거 찾기
                if (triggertime <= countToGo)
                {
                }
                else
                    eventPosition = i + 1;
            }
            if (eventPosition < TimerEvents.Length)
                eventTime = TimerEvents[eventPosition].triggerTime;
            else
                eventTime = -999;
        }

        count = countToGo;
        while (count > 0)
        {
            // The event fires in the second its trigger count is shown. A trigger value of -999
            // can never match, so no event fires. With triggers 5 and 3, the events fire when the
            // display shows 5 and then 3.
            if (count <= eventTime)
            {
                TimerEvents[eventPosition].DoEvent();
                eventPosition++;
                if (eventPosition < TimerEvents.Length)
                    eventTime = TimerEvents[eventPosition].triggerTime;
                else // 이벤트가 없수다
                    eventTime = -999;
            }
            countText.text = count + string.Empty;
            StartCoroutine(countChangeAniJob());
            // Each number stays on screen for one second, so a count of n finishes after about n
            // seconds. onDone is skipped if the countdown is stopped first.
            yield return new WaitForSeconds(1f);
            count--;
        }
        if (onDone != null)
            onDone();
        work = null;
        counting = false;
    }

    private IEnumerator countChangeAniJob()
    {
        float timer = 0;
        float timeToGo = 0.5f;
        float scaleStart = 2.0f;
        float scaleEnd = 1.0f;

		// The sound is played only when an object named SEPlayer exists in the scene.
		GameObject seplayer = GameObject.Find("SEPlayer");
		if (seplayer != null){
			seplayer.GetComponent<SEPlayer>().play(23);
		}

        while (timer < timeToGo)
        {
            timer += Time.deltaTime;
            // Capping the timer makes the last frame evaluate the ease exactly at its duration,
            // which ends the scale at 1.
            if (timer >= timeToGo)
            {
                timer = timeToGo;
            }
            // The text starts at double size and springs back to normal over half a second.
            float scale = Helper.Easer.ElasticOut(timer, scaleStart, scaleEnd - scaleStart, timeToGo);
            this.countText.transform.localScale = new Vector3(scale, scale, 1);

            yield return new WaitForEndOfFrame();
        }
    }


    public class CountDownTimerEvent : IComparable
    {
        public int triggerTime;
        public UnityAction triggerEvent;

        public CountDownTimerEvent(int time, UnityAction triggeraction)
        {
            this.triggerTime = time;
            this.triggerEvent = triggeraction;
        }

        public void DoEvent()
        {
            if (triggerEvent != null)
                triggerEvent();
        }

        public int CompareTo(object obj)
        {
            CountDownTimerEvent other = obj as CountDownTimerEvent;
            if (other == null)
                return -1 * triggerTime.CompareTo(obj);
            return -1 * triggerTime.CompareTo(other.triggerTime);
        }

        public override string ToString()
        {
            return base.ToString() + " / Count down timer event : " + triggerTime;
        }
    }
}
