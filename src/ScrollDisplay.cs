/*
 * Moves content left at speed units per second and wraps its world x from -width back to +width,
 * which makes a looping scroll.
 */
using UnityEngine;

public class ScrollDisplay : MonoBehaviour {

	public GameObject content;
	public float width;
	public float speed;

	void Update () {
		content.transform.Translate (-speed * Time.deltaTime, 0, 0);
		Vector2 temp = content.transform.position;
		if(temp.x <= -width)
		{
			temp.x = width;
			content.transform.position = temp;
		}
	}
}
