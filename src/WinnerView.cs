/*
 * Switches the win and lose visuals. OnWinEffect shows either Win with the sibling WinEffect or
 * Lose, and OffEffect hides all three.
 */
using UnityEngine;
using UnityEngine.UI;
using DigitalRuby.Tween;

public class WinnerView : MonoBehaviour 
{
	GameObject WinEffect;
	GameObject Win;
	GameObject Lose;

	void Start () 
	{
		// Find returns null for a missing object, and reading gameObject from that null throws.
		// The null checks below therefore only help for calls made before Start.
		WinEffect = transform.parent.Find("WinEffect").gameObject;
		Win = transform.Find("Win").gameObject;
		Lose = transform.Find("Lose").gameObject;
	}
	
	public void OnWinEffect(bool win)
	{
		if (Lose != null)
		{
			Lose.SetActive( !win );
		}

		if(Win != null )
		{
			Win.SetActive( win );
		}

		if(WinEffect != null)
		{
			WinEffect.SetActive( win );
		}
	}

	public void OffEffect()
	{
		if (Lose != null)
		{
			Lose.SetActive( false);
		}
		
		if(Win != null )
		{
			Win.SetActive( false );
		}
		
		if(WinEffect != null)
		{
			WinEffect.SetActive( false );
		}
	}
}
