/*
 * Shows or hides this marker object; showing restarts its animation when already playing,
 * otherwise activates the object, then plays sound effect 14.
 */
using UnityEngine;

public class CatchMark : MonoBehaviour {

    public void Show()
    {
        Animation ani = GetComponent<Animation>();
        if (ani.isPlaying)
        {
            ani.Rewind();
            ani.Play();
        }
        else
        {
            gameObject.SetActive(true);
        }
            
        // GameObject.Find returns null when no active object with this name exists, so the sound
        // is skipped.
        GameObject go = GameObject.Find("SEPlayer");
        if (go != null)
        {
            go.GetComponent<SEPlayer>().play(14);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
