/*
 * Receives room-server packets and turns each one into calls on the play manager, the connector or
 * the room connection. Start registers this object as the net manager's message receiver, and
 * setPlayManager must run before any room packet arrives, since most cases call playManager
 * directly. on_recv reads the protocol id, logs it, reports the packet to netKeeper, then switches
 * on the id, with each case popping its payload fields in order. Disconnects go to the connector
 * once the user is initialized, and to the play manager once a room is entered.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using data; //모듈이 들어가는 namespace


public class RoomMessageHandler : MonoBehaviour {
	
	public ConnectHelper connector;
	public RoomComm roomComm;
	private PlayManager playManager;
	public NetKeeper netKeeper;
	
	/// <summary>
	/// Counts every packet received. It is pre-incremented, so the first packet shows as 1 in the
	/// log and the status line.
	/// </summary>
	private int returncounter = 0;
	
	// Use this for initialization
	void Start () {
		roomComm.netManager.message_receiver = this;
		Debug.Log("# init - RoomMessageHandler - Room Message Handler registered to NetManager.message_receiver..");
	}
	
	public void setPlayManager(PlayManager target) {
		Debug.Log ("# init - RoomMessageHandler - Room Message Handler sets Play Manager..");
		this.playManager = target;
	}
	
	/// <summary>
	/// Becomes true on USER_INIT_DONE; nothing in this class sets it back.
	/// </summary>
	public bool userInitialized { get; set; }

	
	public void printServerState(string msg) {
		// Finds the view by name on each call and does nothing if it is absent.
		GameObject serverstat = GameObject.Find ("ServerStatusView");
		if(serverstat!=null) {
			serverstat.GetComponent<Text>().text = msg;
		}
	}
	
	void on_recv(FreeNet.CPacket msg)
	{			
		// The id must be popped before any payload field. Every case below then pops its fields in
		// the order the packet carries them, so reordering the pops misreads the packet.
		short raw_protocol_id = msg.pop_protocol_id();
		GameServerMI.PROTOCOL protocol = (GameServerMI.PROTOCOL)raw_protocol_id;
			
		Debug.Log("from server <<< - - - - - " + (++returncounter) + " : " +protocol.ToString() + " ("+raw_protocol_id+")");
		// Chat packets stay out of the debug view and room-info packets stay out of the status
		// line; both are still logged.
		if(protocol!=GameServerMI.PROTOCOL.SEND_ROOM_MESSAGE_REQ && debugview.view !=null) debugview.view.put("<<< --- recieve : ["+protocol+"]"); 
		if(protocol!=GameServerMI.PROTOCOL.GET_ROOM_INFO) printServerState("("+returncounter+") "+protocol.ToString());
		// Runs for every packet, before the switch, whatever its type.
		netKeeper.OnKeepPacket();
		// Cases that only break leave the payload unread.
		switch(protocol) {
			case GameServerMI.PROTOCOL.USER_INIT:
				break;
					
			case GameServerMI.PROTOCOL.USER_INIT_DONE:
				userInitialized = true;
				roomComm.setOnDisconnected(connector.onDisconnected);
				break;
					
			case GameServerMI.PROTOCOL.ROOM_REMOVED:
			case GameServerMI.PROTOCOL.ENTER_GAME_ROOM_REQ:
			case GameServerMI.PROTOCOL.EXIT_GAME_ROOM_REQ:
			case GameServerMI.PROTOCOL.CREATE_GAME_ROOM_REQ:
				break;
					
			case GameServerMI.PROTOCOL.ENTER_GAME_ROOM_DONE:
				// From here on, disconnects go to the play manager. The seat number goes to
				// onEnterRoom, then the connector's duplicate and lock state is reset before the
				// connector is hidden.
				roomComm.setOnDisconnected(playManager.onDisconnected);
				int LocalSeatNumber = msg.pop_int32();
				Debug.Log("enter room done : "+LocalSeatNumber);
				playManager.onEnterRoom(LocalSeatNumber);				
				connector.duplicationed = false;
				connector.lockCount = 0;
				connector.gameObject.SetActive(false);
				break;
			
			case GameServerMI.PROTOCOL.ENTER_ROOM_ERROR:
				// The error code is the only payload field and goes to connector.onErrorCode.
				int errcode = msg.pop_int32();
				connector.onErrorCode(errcode);

				break;
			
			case GameServerMI.PROTOCOL.WAIT_GAME_END :
				playManager.setWaiting(true);
				break;
			
			case GameServerMI.PROTOCOL.WAIT_GAME_USER :
				playManager.showWaitingUserMessage(true);
				playManager.resetAll ();
				break;
			
			case GameServerMI.PROTOCOL.KEEP_ALIVE :
				// Answers a keep-alive by sending the same protocol back.
				roomComm.Send(GameServerMI.PROTOCOL.KEEP_ALIVE);
				break;
				
			case GameServerMI.PROTOCOL.SEND_ROOM_MESSAGE_REQ:
				String m = msg.pop_string();
				Debug.Log("room message :"+m);
				playManager.outChat(m);
				break;
			
			case GameServerMI.PROTOCOL.SEND_ALL_MESSAGE_REQ:
			
			case GameServerMI.PROTOCOL.GET_ROOM_LIST:
			case GameServerMI.PROTOCOL.USER_LIST:
			case GameServerMI.PROTOCOL.USER_INFO:
			case GameServerMI.PROTOCOL.GAME_OVER:
			case GameServerMI.PROTOCOL.ENTER_GAME:
			case GameServerMI.PROTOCOL.GET_GAME_ROOM_POSITION:
			case GameServerMI.PROTOCOL.GAME_ROOM_POSITION:
			case GameServerMI.PROTOCOL.GET_USER_INFO:
			case GameServerMI.PROTOCOL.GET_ROOM_UID:
				break;
				
			case GameServerMI.PROTOCOL.ROOM_UID_INFO:
				String gameroom_uid = msg.pop_string();
				Debug.Log("room info (invite info):"+gameroom_uid);
				playManager.roomSerial = gameroom_uid;
				playManager.roomSerialSafe = true;
				break;
			
			case GameServerMI.PROTOCOL.GET_ROOM_INFO:
				String room_info = msg.pop_string();
				Debug.Log("room info (normal):"+room_info);
				playManager.setRoomInfo(room_info);
				break;
			
			case GameServerMI.PROTOCOL.ENTER_NEW_USER_INFO:
				String user_info = msg.pop_string();
				Debug.Log("room info (new user):"+user_info);
				playManager.OnEnterNewUser(user_info);
				break;
				
			case GameServerMI.PROTOCOL.EXIT_USER_INFO:
				String exituser_info = msg.pop_string();
				Debug.Log("room info (exit user):"+exituser_info);
				playManager.OnExitUser(exituser_info);
				break;

			case GameServerMI.PROTOCOL.WAIT_GAME_START :
				playManager.nowServerDoing = CommOptions.ServerPhase.WaitForPlayersReady;
				playManager.callStartGame(3f);
				break;
				
			case GameServerMI.PROTOCOL.GAME_START:
				Debug.Log("****\t\t\tGAME START 받음. 게임을 시작합니다.");
				Debug.Log("****\t\t\t플레이어 정보 청소");
				// Clears player state first, then pops and applies the room info carried in the
				// same packet.
				playManager.OnStartingNewRound();
				Debug.Log("****\t\t\t룸 정보 다시 설정함.");
				String room_info_2 = msg.pop_string();
				playManager.setRoomInfo(room_info_2);
				playManager.ShowWaitingNextAction(false);
				break;
				
			case GameServerMI.PROTOCOL.WAIT_NEXT_GAME:
				// Both this and WAIT_GAME_START set the phase to WaitForPlayersReady before
				// calling the play manager.
				playManager.nowServerDoing = CommOptions.ServerPhase.WaitForPlayersReady;
				//게임 종료후 다음게임 진행 일정 대기 알림
				playManager.onWaitNextGame();
				break;
				
			case GameServerMI.PROTOCOL.START_NEXT_GAME:
				
				break;
				
			case GameServerMI.PROTOCOL.DEALER_SELECT :
				// The dealer is an int32 passed on as read; the waiting indicator is then hidden,
				// as after most packets that finish a step.
				int	dealer = msg.pop_int32();
				Debug.Log("서버가 알려준 딜러 = "+dealer);
				playManager.setDealer(dealer);
				playManager.ShowWaitingNextAction(false);
				break;
			
			case GameServerMI.PROTOCOL.WAIT_DEALER_BATTING :
				playManager.startDealerBet();
				break;
				
			case GameServerMI.PROTOCOL.DEALER_BATTING :

				break;
				
			case GameServerMI.PROTOCOL.DEALER_BATTING_DONE :
				
				int latebet = msg.pop_int32();
				playManager.setTablebetView(latebet);
				playManager.ShowWaitingNextAction(false);
				break;
				
			case GameServerMI.PROTOCOL.WAIT_USER_BATTING :
				playManager.nowServerDoing = CommOptions.ServerPhase.WaitForPlayersBet;

				playManager.openBetting();
				
				break;
				
			case GameServerMI.PROTOCOL.USER_BATTING :

				String loginId = msg.pop_string();
				// In the payload, the login id comes before the bet amount.
				int latebet_user = msg.pop_int32();
				playManager.setPlayerBettingView(loginId, latebet_user);
				
				break;
				
			case GameServerMI.PROTOCOL.USER_BATTING_DONE :
				playManager.ShowWaitingNextAction(false);
				
				break;
				
			case GameServerMI.PROTOCOL.WAIT_FIRST_CARD :
				// Cards are numbered 0, 1 and 2 for first, second and third, and the same index
				// goes to cardSent when the card itself arrives.
				playManager.waitForCardCall(0);
				
				break;
				
			case GameServerMI.PROTOCOL.CALL_FIRST_CARD :
				break;
				
			case GameServerMI.PROTOCOL.FIRST_CARD :
				// The payload is the suit string, then the card number as an int32.
				String shape = msg.pop_string();
				int card = msg.pop_int32();
				playManager.cardSent(0,shape,card);
				
				playManager.ShowWaitingNextAction(false);
				break;
				
			case GameServerMI.PROTOCOL.FIRST_CARD_DONE :
				break;
				
			case GameServerMI.PROTOCOL.WAIT_SECOND_CARD :
				playManager.waitForCardCall(1);
				
				break;
				
			case GameServerMI.PROTOCOL.CALL_SECOND_CARD :
				break;
				
			case GameServerMI.PROTOCOL.SECOND_CARD :

				String shape1 = msg.pop_string();
				int card1 = msg.pop_int32();
				playManager.cardSent(1,shape1,card1);
				
				playManager.ShowWaitingNextAction(false);
				break;
				
			case GameServerMI.PROTOCOL.SECOND_CARD_DONE :
				break;

			case GameServerMI.PROTOCOL.WAIT_THIRD_CARD :
				// Only the third-card wait moves the phase, to WaitForPlayersHit.
				playManager.nowServerDoing = CommOptions.ServerPhase.WaitForPlayersHit;
				
				playManager.waitForCardCall(2);
				
				break;
				
			case GameServerMI.PROTOCOL.THIRD_CARD :
				String shape2 = msg.pop_string();
				int card2 = msg.pop_int32();
				playManager.cardSent(2,shape2,card2);
				
				playManager.ShowWaitingNextAction(false);
				break;
			
			case GameServerMI.PROTOCOL.CALL_THIRD_CARD :
				break;
			
			case GameServerMI.PROTOCOL.CHECK_THIRD_CARD :
				break;
			
			case GameServerMI.PROTOCOL.THIRD_CARD_DONE :
				break;
							
			case GameServerMI.PROTOCOL.CARD_DONE :
				break;
			
			case GameServerMI.PROTOCOL.ALL_CARD : //카드 결과 처리
				playManager.setAllUserCards(msg.pop_string());
				
				playManager.ShowWaitingNextAction(false);
				break;
			
			case GameServerMI.PROTOCOL.DEALER_CHOICE_READY :
				break;
			
			case GameServerMI.PROTOCOL.WAIT_DEALER_CHOICE :
				//딜러가 판정 선택 대기중 알림
				playManager.openDealerChoice();
				playManager.ShowWaitingNextAction(false);
				break;

			case GameServerMI.PROTOCOL.DEALER_ONE_MATCHING_CHOICE:
				break;
			
			case GameServerMI.PROTOCOL.DEALER_OPEN_CHOICE :
				break;
			
			case GameServerMI.PROTOCOL.DEALER_TURN_DONE :
				break;
			
			case GameServerMI.PROTOCOL.DEALER_AUTO :	//딜러님이 입력시간 초과 됐습니다 알림 (서버에서 딜러님을 자동으로 판정함)

				// Read as int16, unlike the int32 fields elsewhere. 0 passes true and any other
				// value passes false, so 1 gives false.
				int auto = msg.pop_int16();
				Boolean auto_b = false;
				if(auto==0) auto_b = true;
				else auto_b = false;
				playManager.OnDealerAuto(auto_b);
				playManager.ShowWaitingNextAction(false);
				break;
			
			case GameServerMI.PROTOCOL.ONE_RESULT:
				// ONE_RESULT, RESULT and DEALER_RESULT each carry one string for their own
				// playManager method; only RESULT also hides the waiting indicator.
				String one_result = msg.pop_string();
				playManager.proccessResultOne(one_result);
				break;
			
			case GameServerMI.PROTOCOL.RESULT :
				String scoreresult = msg.pop_string();	//점수결과
				playManager.proccessResult(scoreresult);
				playManager.ShowWaitingNextAction(false);
				break;

			case GameServerMI.PROTOCOL.DEALER_RESULT :
				String dealer_result = msg.pop_string();	//점수결과
				playManager.proccessDealerResult(dealer_result);
				break;
			
			case GameServerMI.PROTOCOL.REQ_JACKPOT :
				break;
			
			case GameServerMI.PROTOCOL.JACKPOT_REFUSE :
				playManager.JackpotEnd(1f);
				break;
			
			case GameServerMI.PROTOCOL.JACKPOT_WINNER :
				String jackpot_winners = msg.pop_string();
				playManager.onJackpotWinner(jackpot_winners);
				break;
			
			case GameServerMI.PROTOCOL.JACKPOT_END :
				break;
		
			case GameServerMI.PROTOCOL.GAME_DONE :
				break;

			case GameServerMI.PROTOCOL.END :
				break;
				
			case GameServerMI.PROTOCOL.USER_INIT_FAIL_LOCK:
				// USER_INIT_FAIL_LOCK and USER_INIT_FAIL_DUPLICATION_ID each start their own retry
				// on the connector.
				connector.lockRetryConnect();
				break;

			case GameServerMI.PROTOCOL.USER_INIT_FAIL_DUPLICATION_ID:
				connector.duplicationRetryConnect();
				break;
				
			case GameServerMI.PROTOCOL.GAME_INFO:
				String info = msg.pop_string();
				playManager.reconnect(info); 
				break;
				
			case GameServerMI.PROTOCOL.CALL_EXIT_ROOM:
				break;
			
			case GameServerMI.PROTOCOL.CANCEL_EXIT_ROOM:
				break;
				
			case GameServerMI.PROTOCOL.EXIT_ROOM_SUCCESS:
				playManager.ExitToLobby(true, 3f);
				break;
			
			case GameServerMI.PROTOCOL.ALL_USER_DEALER_FAIL:
				// Shows the waiting-user message before AllUserDealerFail runs, the same message
				// WAIT_GAME_USER shows before resetAll.
				playManager.showWaitingUserMessage(true);
				playManager.AllUserDealerFail();
				break;
				
		}
	}
}
