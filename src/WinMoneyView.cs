/*
 * Gives callers a single method that destroys this view's GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinMoneyView : MonoBehaviour
{
	public void destroyMe()
	{
		Destroy (gameObject);
	}
}
