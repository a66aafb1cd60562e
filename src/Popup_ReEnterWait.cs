/*
 * Countdown popup shown while waiting to reconnect. Show stores an action and starts the wait.
 * Each frame, Update shows the seconds left from ReconnectionTimeCounter. Once reconnectOk is set,
 * it stops waiting and runs the action once.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup_ReEnterWait : MonoBehaviour {

	public Text textTime;
	
	private NoArgumentDelegate reserved;

	private bool isWaiting = false;

    void Update()
	{
		if(!isWaiting)
		{
			return;
		}
		
		// Rounds up for display. 0.4 shows 1, 2.3 shows 3, and exactly 2.0 also shows 3. Zero or
		// negative time shows 1.
		int time;
		if(ReconnectionTimeCounter.timeLeft > 0.0f && ReconnectionTimeCounter.timeLeft < 1.0f)
		{
			time = 1;
		}else{
			time = (int)ReconnectionTimeCounter.timeLeft + 1;
		}

		textTime.text = string.Format(Lang.Instance.getValue("WaitSeconds"), time);

		// The action fires once because isWaiting is cleared first. The popup does not close
		// itself here.
		if(ReconnectionTimeCounter.reconnectOk)
		{
			isWaiting = false;
			if(reserved != null)
			{
				reserved();
			}
		}
	}

	public void Show(NoArgumentDelegate reservedAction)
	{
		isWaiting = true;
		reserved = reservedAction;
	}

	public void Close()
	{
		UIManager.Instance.OffPopup(gameObject);
	}

	/// <summary>
	/// Closing by hand also makes every lobby room button interactable again, if a lobby exists.
	/// </summary>
	public void OnClickClose()
    {		
        GameObject player = GameObject.Find("SEPlayer");
        if (player != null)
        {
            SEPlayer pl = player.GetComponent<SEPlayer>();
            pl.play(1);
        }

		Close();

		if( Framework_Lobby.instance != null ){
			Framework_Lobby.instance.GetPanelMain().AllRoomInteractable(true);
		}
	}
}
