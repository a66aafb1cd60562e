/*
 * Help panel: labels are localized once in Start, and each enable requests the help text again and
 * writes it into m_textHelp when WebProtocolManager calls back.
 */
using UnityEngine;
using UnityEngine.UI;

public class Panel_Lobby_Help : UI_Panel
{
  public Text textClose;
  public Text textHelp;
  public Text m_textHelp;

  void Start()
  {
    textClose.text = Lang.Instance.getValue("Close");
    textHelp.text = Lang.Instance.getValue("Help");
  }

  void OnEnable()
  {
    WebProtocolManager.Instance.HelpInfo((info) =>
    {
      m_textHelp.text = info;
    });
  }

  public void OnClickClose()
  {
    GameManager.Instance.GetFrameworkLobby().SetPanelPastMode();
  }
}
