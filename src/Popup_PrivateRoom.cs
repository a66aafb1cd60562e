using UnityEngine;
using UnityEngine.UI;

public class Popup_PrivateRoom : MonoBehaviour {
	public Button okButton;
	public InputField m_bankMoney;
	public InputField m_password;
	public Text text_alert;

	/// <summary>
	/// Deposit limits are 5000 to 1000000, and the deposit may never exceed USER.MyInfo.money.
	/// </summary>
	long min = 5000;
	long max = 1000000;

    int level = 99;

	void OnEnable()
    {
        ControlBankMoney();
    }

	private void Close()
	{
		UIManager.Instance.OffPopup(this.gameObject);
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

	public void OnClickEnter()
	{
		GameObject player = GameObject.Find("SEPlayer");
		if(player != null)
		{
			SEPlayer pl = player.GetComponent<SEPlayer>();
			pl.play(1);
		}

		// Empty, non-numeric and out-of-range deposits return without a message.
		int bank;
		if(!int.TryParse(m_bankMoney.text, out bank) || bank < min || bank > max || bank > USER.MyInfo.money){
			return;
		}

		string pass = m_password.text;
		if(string.IsNullOrEmpty(pass)){
			UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("InputPassword"), null);
			return;
		}

		Debug.Log("Private Bank Money : " + bank);

		RoomChannelInfo.instance.tryCreatePrivateRoom(level, bank, pass);

		USER.RoomInfo.SetPrivate();
	}

	/// <summary>
	/// Runs on every enable. The alert reflects only the range, while a deposit above
	/// USER.MyInfo.money just disables the button.
	/// </summary>
	public void ControlBankMoney()
    {
        long curBankMoney;
        long.TryParse(m_bankMoney.text, out curBankMoney);
        bool bValue = (curBankMoney >= min) && (curBankMoney <= max);
        okButton.interactable = bValue && (curBankMoney <= USER.MyInfo.money);
        text_alert.gameObject.SetActive(!bValue);
    }
}
