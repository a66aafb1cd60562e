/*
 * One shine flash: over timeLength seconds it rotates linearly by rotationAmount and grows then
 * shrinks to a random peak scale, and at the end it turns itself off. OnEnable resets it for every
 * new flash.
 */
using UnityEngine;

public class UI_ShineEffect : MonoBehaviour
{
    Vector2 myPos;

    public float timeLength;
    public float rotationAmount;
    public float scaleAmountMin;
    public float scaleAmountMax;

    float timeCounter;

    float rotation;
    float scale;
    float scaleAmount;

    void OnEnable()
    {
        timeCounter = 0;
        rotation = 0;
        scale = 0;
        scaleAmount = Random.Range(scaleAmountMin, scaleAmountMax);
    }

    void Update()
    {
        timeCounter += Time.deltaTime;
        // Turning itself off here ends the flash. UI_Shine waits for this through
        // activeInHierarchy before it schedules the next one.
        if (timeCounter >= timeLength)
        {
            timeCounter = timeLength;
            this.gameObject.SetActive(false);
            return;
        }

        rotation = Helper.Easer.linear(timeCounter, 0, rotationAmount,timeLength);

        // sinvalue goes from 0 to 2×scaleAmount, and PingPong folds it into a rise and fall. With
        // scaleAmount 1 and timeLength 2, t = 0.5, 1 and 1.5 give scales 0.5, 1 and 0.5.
        float sinvalue = Mathf.Lerp(0, scaleAmount * 2, timeCounter / timeLength);
		scale = Mathf.PingPong(sinvalue, scaleAmount);

        this.transform.localEulerAngles = new Vector3(0, 0, rotation);
        this.transform.localScale = new Vector3(scale, scale, 1);
    }
}
