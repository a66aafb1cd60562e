using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using FreeNet;
using GameServerMI;
using CommOptions;

/// <summary>
/// The connector: shown while the table is not connected. It connects to the room server, introduces the
/// user (USER_INIT) and asks for a seat the way ServerDefine.connectionMode says. The message handler
/// hides it once the seat is given.
/// </summary>
public class ConnectHelper : MonoBehaviour {
	public PlayManager playManager;

	public bool duplicationed;	// the server still holds a session of this id
	public int lockCount;		// retries since the last seat

	void OnEnable() {
		StartCoroutine(connectJob(0f));
	}

	private IEnumerator connectJob(float wait) {
		RoomComm comm = playManager.roomComm;
		yield return new WaitForSeconds(wait);

		int result = 0;
		comm.msgHandler.userInitialized = false;
		comm.setOnDisconnected(onDisconnected);
		comm.netManager.connect(ServerDefine.Address, ServerDefine.Port, delegate(bool ok) {
			result = ok ? 1 : -1;
		});
		yield return new WaitUntil(() => result != 0);
		if(result < 0) {
			onDisconnected();
			yield break;
		}

		CPacket msg = CPacket.create((short)PROTOCOL.USER_INIT);
		msg.push(USER.MyInfo.loginId);
		comm.Send(msg);

		yield return new WaitUntil(() => comm.msgHandler.userInitialized);

		if(ServerDefine.connectionMode == ConnectionMode.OpenPrivate) {
			msg = CPacket.create((short)PROTOCOL.CREATE_GAME_ROOM_REQ);
			msg.push(ServerDefine.PrivateRoomBankSize);
			msg.push(ServerDefine.PrivateRoomPassword);
		} else {
			msg = CPacket.create((short)PROTOCOL.ENTER_GAME_ROOM_REQ);
			msg.push(ServerDefine.targetRoomId);
			msg.push(ServerDefine.connectionMode == ConnectionMode.InvitePrivate ? ServerDefine.PrivateRoomPassword : "");
			ServerDefine.targetRoomId = "";
		}
		comm.Send(msg);
	}

	// the connection failed or closed before a seat was given
	public void onDisconnected() {
		toLobby("NetworkError", "Disconnected");
	}

	// ENTER_ROOM_ERROR: 1 no such room, 2 wrong password, 3 room full, 4 not enough coins
	public void onErrorCode(int code) {
		string[] keys = { "Error", "RoomNotExist", "WrongPassword", "RoomFull", "NotEnoughCoins" };
		toLobby("Error", code > 0 && code < keys.Length ? keys[code] : "Error");
	}

	public void lockRetryConnect() {
		retryConnect();
	}

	public void duplicationRetryConnect() {
		duplicationed = true;
		retryConnect();
	}

	// the server is still busy with this id: wait 2 s and try again, three times at most
	private void retryConnect() {
		StopAllCoroutines();
		playManager.roomComm.setOnDisconnected(null);
		playManager.roomComm.Disconnect();
		if(++lockCount > 3) {
			toLobby("NetworkError", "TimeOut");
			return;
		}
		StartCoroutine(connectJob(2f));
	}

	private void toLobby(string titleKey, string contentKey) {
		playManager.roomComm.setOnDisconnected(null);
		playManager.roomComm.Disconnect();
		PopupActor popup = playManager.popup1;
		popup.setTitle(Lang.Instance.getValue(titleKey));
		popup.setContent(Lang.Instance.getValue(contentKey));
		UnityAction exit = delegate() {
			playManager.ExitToLobby(false, 0f);
		};
		popup.On(exit, exit);
	}
}
