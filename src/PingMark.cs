/*
 * Shows network quality as an icon by pinging the server address every five seconds, starting one
 * second after Start. Each ping gets three seconds to answer. A timeout or a round trip of 500 ms
 * or more counts as disconnected, which starts a blinking icon and a throttled warning message.
 * overridePingState pins a chosen state and stops polling until releaseOverride restarts it.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PingMark : MonoBehaviour {
    const int STATE_DISCONNECTED = 0;
    const int STATE_BAD = 1;
    const int STATE_NORMAL = 2;
    const int STATE_GOOD = 3;
    const int STATE_VERYGOOD = 4;

    public Sprite[] Icon;

    /// <summary>
    /// A disconnect warning appears at most once per this many seconds; badmessagedelayend holds
    /// the next time one is allowed.
    /// </summary>
    float badmessagedelay = 20f;
    float badmessagedelayend = 0f;
    /// <summary>
    /// -1 means no reply has arrived yet, or the last reply had a negative time. The next positive
    /// reply then counts as a restore.
    /// </summary>
    int lastPing = -1;
    public int overridedPingState;
    public bool stateOverrided = false;
    public UnityAction onNetworkRestored;
    Coroutine disconnectAni;

    public void setOnNetWorkRestored(UnityAction onReconnect)
    {
        onNetworkRestored = onReconnect;
    }

    void Start()
    {
        startWork();
    }

    void startWork()
    {
        badmessagedelayend = 0;
        stateOverrided = false;
        InvokeRepeating("sendPing", 1f, 5f);
    }

    void sendPing()
    {
        // Coroutines cannot start on an inactive object, so pings are skipped while it is hidden.
        if (this.gameObject.activeInHierarchy == true)
        {
            StartCoroutine(pingUpdate());
        }
    }

    IEnumerator pingUpdate()
    {
        Ping ping = new Ping(CommOptions.ServerDefine.DBip);

        float timer = Time.realtimeSinceStartup;
        yield return new WaitUntil(() => { return ping.isDone || Time.realtimeSinceStartup - timer >= 3f; });

        // Pings started before an override still finish their wait, then leave the icon alone.
        if (stateOverrided)
        {
            yield break;
        }

        if (Time.realtimeSinceStartup - timer >= 3f)
        {
            setPingState(STATE_DISCONNECTED);
        }
        else if (ping.isDone)
        {
            int p = ping.time;

            // Timeouts do not touch lastPing, so only a reply with a negative time arms the
            // restore callback again.
            if (lastPing < 0)
            {
                if (p > 0)
                {
                    if (onNetworkRestored != null)
                    {
                        onNetworkRestored.Invoke();
                    }
                }
            }

            lastPing = p;


            if (p < 0 || p >= 500)
            {
                setPingState(STATE_DISCONNECTED);
            }
            else
            {
                // Examples: 450 ms maps to STATE_BAD, 350 ms to STATE_NORMAL and 199 ms to
                // STATE_VERYGOOD.
                if (p >= 400)
                {
                    setPingState(STATE_BAD);
                }
                else if (p >= 300)
                {
                    setPingState(STATE_NORMAL);
                }
                else if (p >= 200)
                {
                    setPingState(STATE_GOOD);
                }
                else
                {
                    setPingState(STATE_VERYGOOD);
                }
            }
        }
    }

    void setPingState(int state)
    {
        Image iconimg = this.GetComponent<Image>();
        if (iconimg != null)
        {
            if (state == STATE_DISCONNECTED)
            {
                if (Time.realtimeSinceStartup >= badmessagedelayend)
                {
                    badmessagedelayend = Time.realtimeSinceStartup + badmessagedelay;
                    GCMMessageManager.instance.AddMessage(Lang.Instance.getValue("NetNotGood"));
                }

                // Disconnected has no sprite of its own. The bad icon shows first, then
                // pingDisconnectAni alternates between Icon[0] and Icon[1].
                iconimg.sprite = Icon[STATE_BAD];
                if (disconnectAni != null)
                {
                    StopCoroutine(disconnectAni);
                }
                disconnectAni = StartCoroutine(pingDisconnectAni());
            }
            else
            {
                if (disconnectAni != null)
                {
                    StopCoroutine(disconnectAni);
                }
                // States beyond the sprite array are ignored, leaving the current icon in place.
                if (state < Icon.Length)
                {
                    iconimg.sprite = Icon[state];
                }
            }
        }
    }

    public void overridePingState(int state)
    {
        // Cancels every Invoke on this component, which in this class is only the repeating
        // sendPing.
        CancelInvoke();
        stateOverrided = true;
        setPingState(state);
    }

    public void releaseOverride()
    {
        if (stateOverrided)
        {
            startWork();
        }
    }

    IEnumerator pingDisconnectAni()
    {
        // Ten half-second steps take about five seconds, after which the icon keeps the last
        // sprite it was given.
        int i = 0;
        while (i < 10)
        {
            yield return new WaitForSeconds(0.5f);
            Image iconimg = this.GetComponent<Image>();
            if (iconimg != null)
            {
                iconimg.sprite = Icon[i % 2];
            }

            i++;
        }
    }
}
