/*
 * Shows a short message on a backing image and holds it fully opaque for one second. It then fades
 * both to transparent over two seconds and deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class PhaseMessageView : MonoBehaviour {
    public Image back;
    public Text messageText;

    public void On(string Message)
    {
        gameObject.SetActive(true);
        messageText.text = Message;

        // Stopping the running fade lets a new message restart the full one-second hold instead of
        // inheriting a half-finished fade.
        StopAllCoroutines();
        StartCoroutine(fadeTime());
    }

    IEnumerator fadeTime()
    {
        setAlpha(1);

        yield return new WaitForSeconds(1f);

        float timer = 0f;
        float timerToGo = 2f;
        bool go = true;
        while (go)
        {
            timer += Time.deltaTime;
            if (timer >= timerToGo)
            {
                timer = timerToGo;
                go = false;
            }

            // The easing arguments are start 1 and change -1 over 2 seconds, taking alpha from 1
            // to 0.
            float val = Helper.Easer.linear(timer, 1f, -1f, timerToGo);
            setAlpha(val);

            yield return new WaitForEndOfFrame();
        }

        this.gameObject.SetActive(false);
    }

    void setAlpha(float a)
    {
        Color c1 = back.color;
        Color c2 = messageText.color;
        back.color = new Color(c1.r, c1.g, c1.b, a);
        messageText.color = new Color(c2.r, c2.g, c2.b, a);
    }
}
