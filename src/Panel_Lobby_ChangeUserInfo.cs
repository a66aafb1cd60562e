/*
 * Lets the user change their password, phone number or b_info. Each click handler runs its checks
 * in order against the inputs and USER.MyInfo, and stops at the first failure with a localized
 * error box. Otherwise it builds a ChangeUserInfo request whose update_info names the one field
 * being changed. It then disables the buttons and sends the request through
 * WebProtocolManager.EditInfo, with SetButtonInteractable as the bool callback.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Request payload; only user_id, update_info and the fields for that one update are set, the rest
/// stay null.
/// </summary>
public class ChangeUserInfo
{
  public string update_info { get; set; }
  public string user_id { get; set; }
  public string now_password { get; set; }
  public string new_password { get; set; }
  public string b_info { get; set; }
  public string hp_num { get; set; }
}

public class Panel_Lobby_ChangeUserInfo : UI_Panel
{
  public Text m_txtCurrentPassword;
  public Text m_txtPassword;
  public Text m_txtPasswordConfirm;
  public Text m_txtBInfo;
  public Text m_txtPhone;

  public InputField m_inputCurrentPassword;
  public InputField m_inputPassword;
  public InputField m_inputPasswordConfirm;
  public InputField m_inputBInfo;
  public InputField m_inputPhone;

  public Button m_btnPassword;
  public Button m_btnEmail;
  public Button m_btnPhone;

  void Start()
  {
    m_txtCurrentPassword.text = Lang.Instance.getValue("Password");
    m_txtPassword.text = Lang.Instance.getValue("Password");
    m_txtPasswordConfirm.text = Lang.Instance.getValue("ConfirmPassword");
    m_txtBInfo.text = Lang.Instance.getValue("BInfo");
    m_txtPhone.text = Lang.Instance.getValue("Phone");
  }

  public override void SetVisible(bool isVisible)
  {
    base.SetVisible(isVisible);

    // Password fields are cleared, but b_info and phone are refilled from USER.MyInfo, so
    // submitting either unchanged fails its equality check until the user edits it.
    if(isVisible)
    {
      m_inputCurrentPassword.text = string.Empty;
      m_inputPassword.text = string.Empty;
      m_inputPasswordConfirm.text = string.Empty;
      m_inputBInfo.text = USER.MyInfo.b_info;
      m_inputPhone.text = USER.MyInfo.phone;
    }
  }

  public void OnClickPassword()
  { 

    // Plain-text comparison with the stored login password; a mismatch stops before any other
    // check.
    if(!m_inputCurrentPassword.text.Equals(USER.MyInfo.loginPw))
    {
      UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("NowPwFail"), null, Lang.Instance.getValue("OK"));
      return;
    }

    if(m_inputPassword.text != m_inputPasswordConfirm.text)
    {
      UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("NewPwFail"), null, Lang.Instance.getValue("OK"));
      return;
    }

    // Allowed new length is 6 to 16 characters inclusive: 5 characters gives PasswordShort, 16
    // passes, 17 gives PasswordLong.
    if(m_inputPassword.text.Length < 6)
    {
      UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("PasswordShort"), null, Lang.Instance.getValue("OK"));
      return;
    }

    if(m_inputPassword.text.Length > 16)
    {
      UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("PasswordLong"), null, Lang.Instance.getValue("OK"));
      return;
    }

    if(m_inputPassword.text.Equals(USER.MyInfo.loginPw))
    {
      UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("NowPwMatch"), null, Lang.Instance.getValue("OK"));
      return;
    }

    // Disabled before sending; within this class only the callback handed to EditInfo can turn the
    // buttons back on.
    SetButtonInteractable(false);

    ChangeUserInfo info = new ChangeUserInfo();
    info.update_info = "password";
    info.user_id = USER.MyInfo.loginId;
    info.now_password = m_inputCurrentPassword.text;
    info.new_password = m_inputPassword.text;

    WebProtocolManager.Instance.EditInfo(info, SetButtonInteractable);
  }

  public void OnClickPhone()
  {
    // Phone must be 8 to 30 characters inclusive and differ from the stored number; its characters
    // are not checked.
    if(m_inputPhone.text.Length < 8)
    {
      UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("PhoneShort"), null, Lang.Instance.getValue("OK"));
      return;
    }

    if(m_inputPhone.text.Length > 30)
    {
      UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("PhoneLong"), null, Lang.Instance.getValue("OK"));
      return;
    }

    if(m_inputPhone.text.Equals(USER.MyInfo.phone))
    {
      UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("PhoneMatchFail"), null, Lang.Instance.getValue("OK"));
      return;
    }

    ChangeUserInfo info = new ChangeUserInfo();
    info.update_info = "hp_num";
    info.user_id = USER.MyInfo.loginId;
    info.hp_num = m_inputPhone.text;

    SetButtonInteractable(false);
    WebProtocolManager.Instance.EditInfo(info, SetButtonInteractable);
  }

  public void OnClickBInfo()
  {
    // b_info must be 10 to 200 characters inclusive and differ from the stored value.
    if(m_inputBInfo.text.Length < 10)
    {
      UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("BInfoShort"), null, Lang.Instance.getValue("OK"));
      return;
    }

    if(m_inputBInfo.text.Length > 200)
    {
      UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("BInfoLong"), null, Lang.Instance.getValue("OK"));
      return;
    }

    if(m_inputBInfo.text.Equals(USER.MyInfo.b_info))
    {
      UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("BIfnoMatchFail"), null, Lang.Instance.getValue("OK"));
      return;
    }

    ChangeUserInfo info = new ChangeUserInfo();
    info.update_info = "b_info";
    info.user_id = USER.MyInfo.loginId;
    info.b_info = m_inputBInfo.text;

    SetButtonInteractable(false);
    WebProtocolManager.Instance.EditInfo(info, SetButtonInteractable);
  }

  public void OnClickClose()
  {
    GameManager.Instance.GetFrameworkLobby().SetPanelMode(Framework_Lobby.PanelMode.UserInfo);
  }

  /// <summary>
  /// All three buttons are toggled together, so one pending request blocks every kind of update.
  /// </summary>
  public void SetButtonInteractable(bool isEnable)
  {
    Debug.Log("setbutton called !!!!!!!!!!! " + isEnable);
    m_btnPassword.interactable = isEnable;
    m_btnEmail.interactable = isEnable;
    m_btnPhone.interactable = isEnable;
  }
}
