/*
 * Builds a PlayManager through Table with the room address set to port 1 on the loopback, then
 * calls its parts directly. Bet steps go through BettingView, seat placement and turns through
 * onEnterRoom and setRoomInfo, countdowns through DrawChoiceView and a seat's wait gauge, and chat
 * through outChat. Choice deals two cards, sets the dealer's auto and opens the hand, returning
 * what the canvas then shows.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Harness;

// The rules a round rests on, on the Game scene as the Player builds it (with no room server to
// reach): bet steps, seat mapping and turns, countdown events and the chat lines.
public class GameRulesTests
{
	static PlayManager Table()
	{
		CommOptions.ServerDefine.Address = "127.0.0.1";
		CommOptions.ServerDefine.Port = 1;
		Start("Game");
		return GameObject.Find("PlayManager").GetComponent<PlayManager>();
	}

	[Fact]
	public void BetsSnapToStepsOfTenWithinTheLimits()
	{
		BettingView bet = Table().betView;
		bet.On(100, 3000);
		Assert.Equal(100, bet.currentValue);
		// fixValue rounds to the nearest ten with halves going up (234 to 230, 235 to 240), and
		// every value is held within the bounds: 99999 added stops at 3000, and 7 rises to 100.
		bet.fixValue(234);
		Assert.Equal(230, bet.currentValue);
		bet.fixValue(235);
		Assert.Equal(240, bet.currentValue);
		bet.AddValue(99999);
		Assert.Equal(3000, bet.currentValue);
		bet.fixValue(7);
		Assert.Equal(100, bet.currentValue);
		// Starting again with a top of 50, below the earlier 100, leaves both the value and the
		// slider at 50 after a frame.
		bet.On(0, 50);
		Run(0.1f);
		Assert.Equal(50, bet.currentValue);
		Assert.Equal(50, bet.betSelect.value);
	}

	[Fact]
	public void SeatsTurnSoTheUserSitsSeventhAndTurnsCountFromTheDealer()
	{
		PlayManager pm = Table();
		// The user sits at pos 5, and every case below fits seat = (pos + 2) mod 8: pos 5 to
		// Seat7, 6 to Seat0, 1 to Seat3, and bob at pos 3 in players[5].
		pm.onEnterRoom(5);
		string players = "[{\"name\":\"amy\",\"pos\":1,\"coin\":10,\"is_d\":false,\"wait\":false},{\"name\":\"bob\",\"pos\":3,\"coin\":10,\"is_d\":true,\"wait\":false}," +
			"{\"name\":\"me\",\"pos\":5,\"coin\":10,\"is_d\":false,\"wait\":false},{\"name\":\"cid\",\"pos\":6,\"coin\":10,\"is_d\":false,\"wait\":false}]";
		pm.setRoomInfo("{\"tab_std\":5000,\"tab\":5000,\"dea_po\":3,\"war_co\":0,\"players\":" + players + "}");
		Assert.Contains("NameView \"me\"", Show("Canvas/Seats/Seat7"));
		Assert.Contains("NameView \"cid\"", Show("Canvas/Seats/Seat0"));
		Assert.Contains("NameView \"amy\"", Show("Canvas/Seats/Seat3"));
		Assert.Same(pm.players[5], pm.playerWho("bob"));
		// Turns count from the dealer's pos among seated players. With dealer 3 the user at 5 has
		// turn 1; after setDealer(6) the order runs 6, 1, 3, 5, giving turn 3; as dealer the user
		// has turn 0.
		Assert.Equal(1, pm.computeMyTurn());
		pm.setDealer(6);
		Assert.Equal(3, pm.computeMyTurn());
		pm.setDealer(5);
		Assert.Equal(0, pm.computeMyTurn());
	}

	[Fact]
	public void CountdownFiresEachEventAtItsSecondThenEndsUnlessStopped()
	{
		DrawChoiceView choice = Table().choiceView;
		List<string> fired = new List<string>();
		// Each event fires when the count reaches its second; the one at 15 lies above the start
		// of 10 and never fires.
		CountDownTimer.CountDownTimerEvent[] events = {
			new CountDownTimer.CountDownTimerEvent(3, () => fired.Add("3")),
			new CountDownTimer.CountDownTimerEvent(15, () => fired.Add("15")),
			new CountDownTimer.CountDownTimerEvent(8, () => fired.Add("8")) };
		choice.On(10, () => fired.Add("end"), events);
		// After 1.5 s the display reads 9 and nothing has fired; the 8 event fires by 2.5 s, then
		// the 3 event and the end call by 10.5 s.
		Run(1.5f);
		Assert.Empty(fired);
		Assert.Contains("Count \"9\"", Show("Canvas/Choice"));
		Run(1);
		Assert.Equal(new[] { "8" }, fired);
		Run(8);
		Assert.Equal(new[] { "8", "3", "end" }, fired);
		// Off before the count ends drops the end call.
		choice.On(2, () => fired.Add("late"), null);
		choice.Off();
		Run(3);
		Assert.DoesNotContain("late", fired);
		// A 2 s count with an event at 5 only makes its end call.
		choice.On(2, () => fired.Add("short"), new[] { new CountDownTimer.CountDownTimerEvent(5, () => fired.Add("5")) });
		Run(2.5f);
		Assert.Equal(new[] { "8", "3", "end", "short" }, fired);
		// a seat's wait gauge started again while its stop tween still runs stays up
		PlayerActor seat = Table().players[0];
		// Stopping the gauge and starting it again within 0.1 s must leave WaitTimer visible half
		// a second later.
		seat.startWaitMarker(5, null);
		seat.stopWaitingMarker();
		Run(0.1f);
		seat.startWaitMarker(5, null);
		Run(0.5f);
		Assert.True(Shown("Canvas/Seats/Seat0/WaitTimer"), Show("Canvas/Seats/Seat0"));
	}

	[Fact]
	public void ChatLinesGoToTheSendersSeatAndEmoticonsShowTheirPicture()
	{
		PlayManager pm = Table();
		pm.onEnterRoom(5);
		pm.setRoomInfo("{\"tab_std\":5000,\"tab\":5000,\"dea_po\":6,\"war_co\":0,\"players\":[{\"name\":\"cid\",\"pos\":6,\"coin\":10,\"is_d\":true,\"wait\":false}]}");
		// A line from pos 6 shows over Seat0 and goes into the log as "name : text"; the e form
		// shows an emoticon picture on the same seat.
		pm.outChat("6t00hello there");
		Assert.Contains("Text \"hello there\"", Show("Canvas/Seats/Seat0/Chat"));
		Assert.Contains("cid : hello there", pm.chatComm.chatInput.text.text);
		pm.outChat("6e12");
		Assert.Contains("Emoticon (Game/emoticon2)", Show("Canvas/Seats/Seat0"));
	}

	/// <summary>
	/// Deals the user's two cards and the dealer's auto on an unconnected table and opens the hand:
	/// what the draw/check choice then shows.
	/// </summary>
	static string Choice(int first, int second, bool dealerAuto)
	{
		PlayManager pm = Table();
		pm.onEnterRoom(5);
		pm.setRoomInfo("{\"tab_std\":5000,\"tab\":5000,\"dea_po\":6,\"war_co\":0,\"players\":[{\"name\":\"me\",\"pos\":5,\"coin\":10,\"is_d\":false,\"wait\":false},{\"name\":\"cid\",\"pos\":6,\"coin\":10,\"is_d\":true,\"wait\":false}]}");
		pm.cardSent(0, "spade", first);
		pm.cardSent(1, "heart", second);
		// The dealer's auto flag is set after the hand can be opened and before the click that
		// opens it.
		Assert.True(RunUntil(() => Shown("Canvas/Hand/Open")), Show());
		pm.OnDealerAuto(dealerAuto);
		Do("click Canvas/Hand/Open");
		Run(2);
		return Show("Canvas");
	}

	[Fact]
	public void ForcedRulesTakeTheDrawOrCheckChoiceAway()
	{
		// Two and three make 5 and keep both buttons; the same cards against a dealer auto show
		// DealerAuto and no Draw button; 4 and 5 (auto 9) show BigAuto; 1 and 2 (sum 3) remove
		// Draw with neither auto message.
		string free = Choice(2, 3, false);
		Assert.Contains("Draw [button]", free);
		Assert.Contains("Check [button]", free);
		string dealerAuto = Choice(2, 3, true);
		Assert.Contains(L("DealerAuto"), dealerAuto);
		Assert.DoesNotContain("Draw [button]", dealerAuto);
		string ownAuto = Choice(4, 5, false);
		Assert.Contains("BigAuto", ownAuto);
		Assert.DoesNotContain("Draw [button]", ownAuto);
		string low = Choice(1, 2, false);
		Assert.DoesNotContain("Draw [button]", low);
		Assert.DoesNotContain("BigAuto", low);
		Assert.DoesNotContain(L("DealerAuto"), low);
	}
}
