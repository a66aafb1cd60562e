/*
 * Shows a player's chat line over a backing image, then fades it out and hides it. ShowChat
 * restarts the sequence each time: one second at the existing alpha, one second fully opaque, then
 * a two-second fade to transparent.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class PlayerChatView : MonoBehaviour {
    public Image back;
    public Text chatText;

    public void ShowChat(string text)
    {
        gameObject.SetActive(true);
        chatText.text = text;

        // A new message cancels the running fade, so each line gets its own full timing.
        StopAllCoroutines();
        StartCoroutine(chattingViewShowJob());
    }

    IEnumerator chattingViewShowJob()
    {
        yield return new WaitForSeconds(1f);
        // Until here the text keeps the alpha left by the previous run, which is 0 after a
        // completed fade.
        setAlpha(1f);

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

            float val = Helper.Easer.linear(timer, 1f, -1f, timerToGo);
            setAlpha(val);

            yield return new WaitForEndOfFrame();
        }

        this.gameObject.SetActive(false);
    }

    void setAlpha(float a)
    {
        Color c1 = back.color;
        Color c2 = chatText.color;
        back.color = new Color(c1.r, c1.g, c1.b, a);
        chatText.color = new Color(c2.r, c2.g, c2.b, a);
    }
}
