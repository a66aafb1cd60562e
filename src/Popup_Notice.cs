/*
 * Shows one server notice in a scrollable popup. Bind stores the notice and calls startShow.
 * startShow sets the text, grows the text box to fit it and hides the loading indicator. The
 * "don't show" toggle writes or deletes a PlayerPrefs key built from the notice index.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

/// <summary>
/// Holds one notice. index also builds the skip key, so each notice is skipped separately.
/// </summary>
public class noticeInfo
{
    public int index { get; set; }
    public string notice { get; set; }
    public int status { get; set; }
}

public class Popup_Notice : MonoBehaviour {

	public Text noticeText;

	public GameObject loadingText;

	public Toggle noticeSkipButton;

	public ScrollRect scroll;

	noticeInfo info;

	private void Close()
	{
		UIManager.Instance.OffPopup(this.gameObject);
	}

	public void OnClickClose()
	{
		GameObject player = GameObject.Find("SEPlayer");
		if(player != null)
		{
			SEPlayer pl = player.GetComponent<SEPlayer>();
			pl.play(1);
		}

		Close();
	}

	/// <summary>
	/// Saves today's day of the month (1 to 31) under the key, not a full date. Clearing the toggle
	/// deletes the key.
	/// </summary>
	public void OnDontShowClick(bool dontshow)
	{
		string key = "NoticeSkip" + info.index;

        if (dontshow)
        {
            PlayerPrefs.SetInt(key, System.DateTime.Today.Day);
			PlayerPrefs.Save();
        }else{
			PlayerPrefs.DeleteKey(key);
            PlayerPrefs.Save();
        }
	}

	public void Bind(noticeInfo info)
	{
		this.info = info;
		startShow();
	}

	public void startShow()
	{
		// The toggle is reset each time a notice is shown.
		noticeSkipButton.isOn = false;

		if (noticeText == null)
        {
            // Returns before the loading indicator is hidden, so it stays visible.
            return;
        }

		noticeText.text = info.notice;

		// The text box grows only when the text is taller than the popup. The scroll is then set
		// to 1, which is the top.
		float height = UTIL.GetTextHeight(noticeText);
		if(height > gameObject.GetComponent<RectTransform>().rect.height)
		{
			noticeText.rectTransform.sizeDelta = new Vector2(noticeText.rectTransform.sizeDelta.x, height);
			scroll.verticalNormalizedPosition = 1;
		}

		loadingText.SetActive(false);
	}
}
