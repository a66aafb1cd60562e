/*
 * Configurable message box. Callers set the title, message and buttons first and then call Show.
 * Show turns each button's object on or off from the flags those setters leave behind. Each button
 * handler runs its stored callback, if there is one, then plays click sound 1 and asks UIManager
 * to remove the popup.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Callback with no arguments and no return value, shared by this popup, UI_Panel and
/// Popup_ReEnterWait.
/// </summary>
public delegate void NoArgumentDelegate();


public class Popup_MessageBox : MonoBehaviour {

    private NoArgumentDelegate onClickPositive = null;
    private NoArgumentDelegate onClickNegative = null;

    private bool isActivePositive = false;
    private bool isActiveNegative = false;

    public Text textTitle;
	public Text textDesc;
    public Text textPositive;
	public Text textNegative;
    public Button buttonPositive;
	public Button buttonNegative;
	public Button buttonClose;

    /// <summary>
    /// A null title falls back to the localized "Error" text.
    /// </summary>
    public void SetTitle(string msg)
    {
        if (msg == null)
            this.textTitle.text = Lang.Instance.getValue("Error");
        else
            this.textTitle.text = msg;
    }
    public void SetMessage(string msg) {
        if(msg == null) {
            this.textDesc.text = "";
        } else {
	        this.textDesc.text = msg;        
        }
    }
    /// <summary>
    /// Every call turns the positive button on. A null label uses the localized "OK".
    /// </summary>
    public void SetPositiveButton(string msg, NoArgumentDelegate listener = null) {
        if(msg == null) {
            this.textPositive.text = Lang.Instance.getValue("OK");
        } else {
            this.textPositive.text = msg;
        }
        this.isActivePositive = true;
		this.onClickPositive = listener;
    }

	/// <summary>
	/// A null label hides the negative button. A listener passed with a null label is still stored
	/// but cannot be clicked.
	/// </summary>
	public void SetNegativeButton(string msg, NoArgumentDelegate listener = null) {
		if(msg == null) {
			this.textNegative.text = "";
            this.isActiveNegative = false;
		} else {
            this.textNegative.text = msg;
            this.isActiveNegative = true;
		}
        this.onClickNegative = listener;
    }

    /// <summary>
    /// Reads the flags from the Set*Button calls, so it must come after them. With no negative
    /// button, the positive one is moved to x = 0 to centre it.
    /// </summary>
    public void Show()
    {
        this.buttonPositive.gameObject.SetActive(isActivePositive);

        buttonNegative.gameObject.SetActive(isActiveNegative);
        if (!isActiveNegative)
        {
            Vector3 p = buttonPositive.gameObject.GetComponent<RectTransform>().anchoredPosition;
            p.x = 0;
            buttonPositive.gameObject.GetComponent<RectTransform>().anchoredPosition = p;
        }

    }

    public void Close()
    {
        UIManager.Instance.OffPopup(this.gameObject);
    }

    /// <summary>
    /// The button is made non-interactable before the callback runs, so a second click can't start
    /// it again while the popup closes.
    /// </summary>
    public void OnClickPositive() {
        if(onClickPositive != null) {
            buttonPositive.interactable = false;
            onClickPositive();
		}

        GameObject player = GameObject.Find("SEPlayer");
        if (player != null)
        {
            SEPlayer pl = player.GetComponent<SEPlayer>();
            pl.play(1);
        }

        Close();
    }
	public void OnClickNegative() {
        if(onClickNegative != null) {
            buttonNegative.interactable = false;
			onClickNegative();
        }

        GameObject player = GameObject.Find("SEPlayer");
        if (player != null)
        {
            SEPlayer pl = player.GetComponent<SEPlayer>();
            pl.play(1);
        }

        Close();
    }
	/// <summary>
	/// Closes without calling either stored callback.
	/// </summary>
	public void OnClickClose() {
        GameObject player = GameObject.Find("SEPlayer");
        if (player != null)
        {
            SEPlayer pl = player.GetComponent<SEPlayer>();
            pl.play(1);
        }

        Close();
    }
}
