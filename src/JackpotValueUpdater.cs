/*
 * Polls the jackpot amount every updateTime seconds and shows it as a counter. The counter climbs
 * from the previous amount to the new one over half that interval. viewValue is what gets drawn
 * each frame, and realValue is the last amount received.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class JackpotValueUpdater : MonoBehaviour {
    public Text jackpotText;
    public long viewValue;
    public long realValue;
    public float updateTime = 10f;
    private Coroutine CJackpot;

    void Start()
    {
        startJackpotGet(0);
    }

    void Update()
    {
        jackpotText.text = "" + string.Format("{0:N0}", viewValue) + " " + Lang.Instance.getValue("Coin");
    }

    public void startJackpotGet(float startTime)
    {
        InvokeRepeating("CallJackpot", startTime, updateTime);
    }

    public void stopJackpotGet()
    {
        CancelInvoke("CallJackpot");
    }

    public void updateJackpotValueNow()
    {
        stopJackpotGet();
        WebProtocolManager.Instance.JackpotMoney(JackpotUpdate);
        // Restarts polling so the next request comes a full updateTime after this immediate one.
        startJackpotGet(updateTime);
    }

    public void CallJackpot()
    {
        WebProtocolManager.Instance.JackpotMoney(JackpotUpdate);
    }

    public void JackpotUpdate(long jackpot)
    {
        // The count restarts from the previously received amount, not from wherever the last
        // animation stopped. The first update counts up from 0.
        viewValue = realValue;
        realValue = jackpot;

        if(CJackpot != null)
        {
            StopCoroutine(CJackpot);
        }

        CJackpot = StartCoroutine(jackpotValueUpJob());
    }

    IEnumerator jackpotValueUpJob()
    {
        long viewValueSampled = viewValue;
        long upToGo = realValue - viewValue;
        float endTime = updateTime / 2;
        float now = 0;
        while (now < endTime)
        {
            now += Time.deltaTime;
            float soFar = now / endTime;
            if (soFar > 1)
            {
                soFar = 1f;
            }

            // Example with updateTime 10, going from 1,000 to 2,000: after 2.5 s of the 5 s run,
            // soFar is 0.5 and viewValue is 1,500.
            viewValue = (long)(upToGo * soFar) + viewValueSampled;

            yield return new WaitForEndOfFrame();
        }
    }
}
