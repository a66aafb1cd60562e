/*
 * Plays the jackpot win presentation. setValues fills in the winner's name, picture and amount.
 * startShow activates the object, fires the animator's "Go" trigger and starts the sound effects
 * one second later. phaseShowMoney counts the amount up from zero and restarts jackpot polling.
 * Five seconds after the count finishes, it runs the onDone callback and hides the view.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class JackpotWinView : MonoBehaviour {
    public JackpotValueUpdater jackpotValueUpdater;
    public Image winnerProfile;
    public Text winnerName;
    public Text winMoneyText;
    private long winMoney;

    private Animator animator;
    private UnityAction onDoneCallback;


    public void setValues(string winner_Name, Sprite winner_Profile, long win_Money)
    {
        winnerName.text = winner_Name;
        winnerProfile.sprite = winner_Profile;
        // Starts at "0" because WinMoneyAniJob counts up from zero.
        winMoneyText.text = "0";
        winMoney = win_Money;
    }

    public void startShow(UnityAction onDone)
    {
        this.onDoneCallback = onDone;
        animator = GetComponent<Animator>();
        gameObject.SetActive(true);
        animator.SetTrigger("Go");

        // Effects 17 and 18 and the firework loop start one second after the trigger, and only if
        // an object named SEPlayer exists.
        Invoke("playJackpotSound", 1f);
    }

    public void playJackpotSound()
    {
        GameObject seplayer = GameObject.Find("SEPlayer");
        if (seplayer != null)
        {
            seplayer.GetComponent<SEPlayer>().play(17);
            seplayer.GetComponent<SEPlayer>().play(18);
        }

        StartCoroutine(playFireSound());
    }

    IEnumerator playFireSound()
    {
        int count = 0;

        GameObject seplayer = GameObject.Find("SEPlayer");
        if(seplayer == null)
        {
            yield break;
        }

        yield return new WaitForSeconds(1f);

        // count is pre-incremented, so effect 22 plays 49 times, with random gaps of 0.2 to 0.8
        // seconds and varied volume and pitch.
        while(++count < 50)
        {
            float nextTime = Random.Range(0.2f, 0.8f);
            float nextVol = Random.Range(0.25f, 0.8f);
            float nextPitch = Random.Range(0.95f, 1.05f);
            seplayer.GetComponent<SEPlayer>().play(22, nextVol, nextPitch);
            yield return new WaitForSeconds(nextTime);
        }
    }

    public void phaseShowMoney()
    {
        StartCoroutine(WinMoneyAniJob());

        jackpotValueUpdater.stopJackpotGet();
        // Cancels and restarts polling with no delay, so the ticker fetches the jackpot again
        // immediately.
        jackpotValueUpdater.startJackpotGet(0);

        GameObject seplayer = GameObject.Find("SEPlayer");
        if (seplayer != null)
        {
            seplayer.GetComponent<SEPlayer>().play(19);
        }
    }

    IEnumerator WinMoneyAniJob()
    {
        long showmoney = 0;
        float timer = 0f;
        float timeToGo = 3f;
        bool done = false;
        while(!done)
        {
            timer += Time.smoothDeltaTime;
            // Clamping timer to 3 s makes the last pass use the end of the easing range before the
            // loop exits.
            if(timer >= timeToGo)
            {
                timer = timeToGo;
                done = true;
            }

            float r = Helper.Easer.quint(timer, 0, 1f, timeToGo);
            showmoney = (long)(((double)winMoney) * r);
            winMoneyText.text = "" + string.Format("{0:N0}", showmoney);

            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(5f);

        if (onDoneCallback != null)
        {
            onDoneCallback.Invoke();
        }

        this.gameObject.SetActive(false);

        StopCoroutine("playFireSound");
    }
}
