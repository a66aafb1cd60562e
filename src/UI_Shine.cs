/*
 * Repeatedly places a shine effect at a random child of shineEffPositions. After each wait of
 * random length it turns the effect on. A new wait starts only once the effect has turned itself
 * off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_Shine : MonoBehaviour 
{
    public GameObject shineEffect;
    public GameObject shineEffPositions;

    public float waitingTimeMin;
    public float waitingTimeMax;

    bool waitingForNexttime;

    // Use this for initialization
    void OnEnable ()
    {
        waitingForNexttime = false;
	}

	// Update is called once per frame
	void Update () 
	{
	    // Nothing is scheduled while a wait is pending or while the effect is still playing.
	    if(waitingForNexttime || shineEffect.activeInHierarchy)       
            return;

        StartCoroutine(spawnEffect());
    }

    IEnumerator spawnEffect()
    {
        // The flag is set before yielding, so Update doesn't start another coroutine on every
        // frame of the wait.
        waitingForNexttime = true;
        float waitingTime = Random.Range(waitingTimeMin, waitingTimeMax);
        // Adds 0.1 s, so even a zero range waits a little.
        waitingTime += 0.1f;
        yield return new WaitForSeconds(waitingTime);

        // The integer Random.Range excludes the upper bound, so any child index can come up.
        int nextPos = Random.Range(0, shineEffPositions.transform.childCount);
        shineEffect.transform.position = shineEffPositions.transform.GetChild(nextPos).position;
        shineEffect.SetActive(true);
        waitingForNexttime = false;
    }
}
