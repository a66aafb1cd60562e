/*
 * Popup that shows a plain string in a scroll view, grows the text box when the text is taller
 * than the popup, and closes with a click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup_Notice2 : MonoBehaviour {
	
	public Text	m_textNotice;
	public ScrollRect scroll;

	public void Bind(string str)
	{
		m_textNotice.text = str;

		// Same sizing as Popup_Notice: a taller text box, scrolled to the top (1).
		float height = UTIL.GetTextHeight(m_textNotice);
		if(height > gameObject.GetComponent<RectTransform>().rect.height)
		{
			m_textNotice.rectTransform.sizeDelta = new Vector2(m_textNotice.rectTransform.sizeDelta.x, height);
			scroll.verticalNormalizedPosition = 1;
		}
	}

	private void Close()
	{
		UIManager.Instance.OffPopup(gameObject);
	}
	
	public void OnClickClose() {
		GameObject player = GameObject.Find("SEPlayer");
		if(player != null)
		{
			SEPlayer pl = player.GetComponent<SEPlayer>();
			pl.play(1);
		}

		Close();
	}
}
