using UnityEngine;
using FreeNet;
using GameServerMI;

/// <summary>
/// The table chat: the chat button opens the input, the typed line goes to the room as
/// "{seat}t" + two spare characters + text, and every line said at the table goes to the log.
/// </summary>
public class ChatComm : MonoBehaviour {
	public ChatInputTaker chatInput;
	public PlayManager playManager;

	public void outChat(string line) {
		chatInput.outChat(line);
	}

	public void openChat() {
		chatInput.open(sendChat);
	}

	private void sendChat(string text) {
		if(string.IsNullOrEmpty(text)) return;
		CPacket msg = CPacket.create((short)PROTOCOL.SEND_ROOM_MESSAGE_REQ);
		msg.push(playManager.playerSeat + "t00" + text);
		playManager.roomComm.Send(msg);
	}
}
