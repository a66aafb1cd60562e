/*
 * Popup that joins a private room by name and password. It checks the input locally, asks the web
 * service for that room's connection info, and either shows an error or stores the server address,
 * port and room id before moving to the room.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class Popup_Invite : MonoBehaviour
{
	public InputField m_name;
	public InputField m_password;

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

	public void OnClickOk(){
		// A name shorter than 6 characters or an empty password stops here, and no request is
		// sent.
		if(m_name.text.Length < 6){
			UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("IDShort"), null);
			return;
		}
		if(string.IsNullOrEmpty(m_password.text)){
			UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("InputPassword"), null);
			return;
		}

		WebProtocolManager.StringArgumentDelegate action = (string str)=>{
			// Every null in the response becomes the string "null", so a missing server_ip can be
			// found by the string comparison below.
			JSONNode rn = JSON.Parse(str.Replace("null", "\"null\""));

			if(rn["server_ip"].Equals("null")){
				UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("RoomNotExist"), null);
			}
			else{
				CommOptions.ServerDefine.connectionMode = CommOptions.ConnectionMode.InvitePrivate;
				CommOptions.ServerDefine.Address = rn["server_ip"];
				CommOptions.ServerDefine.Port = rn["port"].AsInt;
				CommOptions.ServerDefine.targetRoomId = rn["user_id"];
				GameManager.Instance.ToRoom();
			}
		};

		WebProtocolManager.Instance.GetConnectInfo (m_name.text,m_password.text, action);
		// Marks the room as private right after the request is issued, whatever the response turns
		// out to contain.
		USER.RoomInfo.SetPrivate();
	}
}
