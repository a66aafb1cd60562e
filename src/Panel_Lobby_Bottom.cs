/*
 * Bottom lobby bar whose click handlers each switch the lobby framework to one panel mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class Panel_Lobby_Bottom : UI_Panel 
{
  public Image m_ImgAskFriend;
  public Image m_ImgMessage;

  public void OnClickSetting()
  {
    GameManager.Instance.GetFrameworkLobby().SetPanelMode(Framework_Lobby.PanelMode.Setting);
  }

  public void OnClickShop()
  {
    GameManager.Instance.GetFrameworkLobby().SetPanelMode(Framework_Lobby.PanelMode.Shop);

  }

  public void OnClickNotice()
  {
    GameManager.Instance.GetFrameworkLobby().SetPanelMode(Framework_Lobby.PanelMode.NoticeList);
    
  }

  public void OnClickMessage()
  {
    // The message button opens Help mode; no message mode is used here.
    GameManager.Instance.GetFrameworkLobby().SetPanelMode(Framework_Lobby.PanelMode.Help);
  }
}
