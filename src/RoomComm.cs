/*
 * Turns each table action into a FreeNet CPacket headed by a PROTOCOL value and hands it to
 * netManager, logging the protocol name first. The action methods funnel into Send(PROTOCOL), or
 * into the private Send(PROTOCOL, int) for actions that carry one number, and both end in
 * Send(CPacket). setOnDisconnected stores its callback on netManager, so each call replaces the
 * one before.
 */
using UnityEngine;
using UnityEngine.Events;
using FreeNet;
using GameServerMI;

/// <summary>
/// The requests the table sends to the room server.
/// </summary>
public class RoomComm : MonoBehaviour {
	public NetManager netManager;
	public RoomMessageHandler msgHandler;

	// called on the frame loop when the connection closes; null for none
	public void setOnDisconnected(UnityAction onDisconnected) {
		netManager.onClosed = onDisconnected;
	}

	public void Disconnect() {
		netManager.disconnect();
	}

	public void Send(PROTOCOL protocol) {
		Send(CPacket.create((short)protocol));
	}

	public void Send(CPacket msg) {
		Debug.Log("to server >>> " + (PROTOCOL)msg.protocol_id);
		netManager.send(msg);
	}

	/// <summary>
	/// The int is pushed right after the protocol id; bets and the caught seat index travel this
	/// way.
	/// </summary>
	private void Send(PROTOCOL protocol, int value) {
		CPacket msg = CPacket.create((short)protocol);
		msg.push(value);
		Send(msg);
	}

	public void sendExit() {
		Send(PROTOCOL.CALL_EXIT_ROOM);
	}

	public void sendExitCancel() {
		Send(PROTOCOL.CANCEL_EXIT_ROOM);
	}

	public void sendStartGame() {
		Send(PROTOCOL.GAME_START);
	}

	public void sendNextGame() {
		Send(PROTOCOL.START_NEXT_GAME);
	}

	public void sendDealerBet(int bet) {
		Send(PROTOCOL.DEALER_BATTING, bet);
	}

	public void sendPlayerBet(int bet) {
		Send(PROTOCOL.USER_BATTING, bet);
	}

	// order 0, 1, 2: the first, second or third card
	public void requestCard(int order) {
		// Any order other than 0 or 1, such as 3 or -1, asks for the third card.
		Send(order == 0 ? PROTOCOL.CALL_FIRST_CARD : order == 1 ? PROTOCOL.CALL_SECOND_CARD : PROTOCOL.CALL_THIRD_CARD);
	}

	public void sendCardDone(int order) {
		Send(order == 0 ? PROTOCOL.FIRST_CARD_DONE : order == 1 ? PROTOCOL.SECOND_CARD_DONE : PROTOCOL.THIRD_CARD_DONE);
	}

	public void sendThirdCardCheck() {
		Send(PROTOCOL.CHECK_THIRD_CARD);
	}

	public void sendDealerChoiceReady() {
		Send(PROTOCOL.DEALER_CHOICE_READY);
	}

	// DEALER_CALL_THIRD_CARD, DEALER_CHECK_THIRD_CARD or DEALER_TURN_DONE
	public void sendDealerChoice(PROTOCOL choice) {
		Send(choice);
	}

	public void sendDealerChoiceCatch(int seat) {
		Send(PROTOCOL.DEALER_ONE_MATCHING_CHOICE, seat);
	}

	public void sendResultDone() {
		Send(PROTOCOL.GAME_DONE);
	}
}
