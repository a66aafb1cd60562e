/*
 * News ticker that moves a Text left at 100 units per second. Once the text has fully left the
 * screen, it fetches the next message from GCMMessageManager and puts the text back at the right.
 * The width is measured with a GUIStyle built from the Text's font settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_TextScroll : MonoBehaviour {
	private Text text;

	private float width;
	private float scale;

	void Start () {
        text = GetComponent<Text>();
        width = GetTextWidth();
        text.rectTransform.sizeDelta = new Vector2(width, text.rectTransform.sizeDelta.y);

        // Half the screen width in a 1280-tall frame. On 1920×1080 this is 1.777…×640, about 1138.
        scale = (float)Screen.width / (float)Screen.height * 1280 / 2;
	}

	void Update () {
        text.rectTransform.localPosition = new Vector3 (text.rectTransform.localPosition.x - 100 * Time.deltaTime, text.rectTransform.localPosition.y, text.rectTransform.localPosition.z);

		// Past the left edge by its width plus 50. Start stores the full width here, while SetText
		// stores half.
		if (text.rectTransform.localPosition.x <= -(width + scale) - 50) {
            SetText(GCMMessageManager.instance.GetMessage());
		}

	}

	private float GetTextWidth()
    {
        GUIStyle gui = new GUIStyle();
        gui.font = text.font;
        gui.fontStyle = text.fontStyle;
        gui.fontSize = text.fontSize;
        return gui.CalcSize(new GUIContent(text.text)).x;
    }

    public void SetText( string str ) {
        text.text = str;
		width = GetTextWidth();
		text.rectTransform.sizeDelta = new Vector2(width, text.rectTransform.sizeDelta.y);

		// The text is centred on its position, so starting at half its width plus scale places it
		// just off the right edge.
		width /= 2;
		text.rectTransform.localPosition = new Vector3(width+scale, text.rectTransform.localPosition.y, text.rectTransform.localPosition.z);
    }
}
