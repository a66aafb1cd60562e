/*
 * Shows a chat panel above the on-screen keyboard and collects what the user types. open toggles
 * the panel; when it opens, it starts the keyboard and a coroutine that hands the finished text to
 * the caller. Every frame, Update measures the keyboard height in canvas units and moves and
 * shrinks the panel to stay clear of it. Escape or a cancelled keyboard closes the panel. outChat
 * appends incoming lines and keeps only the newest 1000 characters.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class ChatInputTaker : MonoBehaviour
{
    public Canvas canvas;
    public GameObject panel;
    public Text text;
    public int panelMargin;

    private Vector2 panelPosition, panelSize;
    private TouchScreenKeyboard keyboard;
    private int keyboardsize;

    void Update()
    {
        // 버그로 처리 되어버린 채팅 버튼 눌러짐. 취소 함수로 처리. 2019.08.01
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            closePanel();
            return;
        }
        int heightforwindow = getHeight();
        // The measured pixel height is enlarged by 1.3 and divided by the canvas scale. Example:
        // 600 px at scale 2 gives 390 units.
        keyboardsize = (int)(heightforwindow * 1.3f / canvas.scaleFactor);

        setPanelSize();
        RectTransform rect = panel.GetComponent<RectTransform>();
        rect.anchoredPosition = panelPosition;
        rect.sizeDelta = panelSize;

        if(keyboard != null && keyboard.wasCanceled)
        {
            closePanel();
        }
    }

    public void setPanelSize()
    {
        panelPosition.Set(0, keyboardsize / 2);
        // Negative sizeDelta shrinks the panel relative to its anchors. Raising it by half the
        // keyboard height while removing the full height lifts its bottom edge above the keyboard
        // when the pivot is centred.
        panelSize.Set(0 - panelMargin * 2, 0 - keyboardsize - panelMargin * 2);
    }

    public void outChat(string chattext)
    {
        if (string.IsNullOrEmpty(chattext)) return;
        // Example: if the combined text reaches 1005 characters, Substring(5, 1000) drops the
        // oldest 5.
        string total = (text.text += "\n" + chattext);
        if (total.Length > 1000)
            text.text = total.Substring(total.Length - 1000, 1000);
    }

    public void closePanel()
    {
        panel.SetActive(false);
        keyboard = null;
    }

    public void open(UnityAction<string> onDone)
    {
        // A second call while the panel is shown acts as a close, not a reopen.
        if(panel.activeInHierarchy)
        {
            closePanel();
            return;
        }
        panel.SetActive(true);
        keyboard = TouchScreenKeyboard.Open("");
        StartCoroutine(enterText(keyboard, onDone));
    }

    IEnumerator enterText(TouchScreenKeyboard k, UnityAction<string> onDone)
    {
        // The coroutine keeps its own keyboard reference, so closePanel clearing the field does
        // not stop this wait.
        yield return new WaitUntil(delegate ()
        {
            return k.done;
        });
        onDone(k.text);
    }

    public int getHeight()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // On iOS and every platform except Android the height is 0, so the panel keeps its
            // full size.
            return 0;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            return getHeightAndroid();
        }
        return 0;
    }

    public int getHeightAndroid()
    {
        using (AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject view = unity.GetStatic<AndroidJavaObject>("currentActivity").Get<AndroidJavaObject>("mUnityPlayer").Call<AndroidJavaObject>("getView");
            using (AndroidJavaObject r = new AndroidJavaObject("android.graphics.Rect"))
            {
                view.Call("getWindowVisibleDisplayFrame",r);
                // Android reports the visible window frame, and its shortfall from the screen
                // height is taken as the keyboard height.
                return Screen.height - r.Call<int>("height");
            }
        }
    }
}
