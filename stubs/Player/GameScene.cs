// Stand-in for the Unity player: the Game scene (the card table), built in code with just the
// objects the game looks up by name or binds through its public fields.
using UnityEngine;
using UnityEngine.UI;

static class GameScene
{
	public static void Build()
	{
		Prefabs.Ensure();
		Ui.Add<Framework_Game>("Framework", null);
		PlayManager pm = Ui.Add<PlayManager>("PlayManager", null);
		Ui.Add<CardBase>("CardBase", null);
		pm.dbComm = Ui.Add<DBComm>("DBCommunicator", null);
		pm.profileBasic = Resources.Load<Sprite>("Game/profile");
		pm.profileImage = new Sprite[8];
		for (int i = 0; i < 8; i++) pm.profileImage[i] = Resources.Load<Sprite>("Game/profile" + i);

		GameObject room = Ui.Go("RoomComm", null);
		RoomComm comm = pm.roomComm = room.AddComponent<RoomComm>();
		RoomMessageHandler handler = comm.msgHandler = room.AddComponent<RoomMessageHandler>();
		NetKeeper keeper = handler.netKeeper = room.AddComponent<NetKeeper>();
		comm.netManager = keeper.netManager = room.AddComponent<NetManager>();
		handler.roomComm = comm;
		ConnectHelper connector = handler.connector = Ui.Add<ConnectHelper>("Connector", null, false);
		connector.playManager = pm;
		pm.connector = connector.gameObject;

		Transform canvas = Ui.Canvas();
		JackpotValueUpdater jackpot = Ui.Add<JackpotValueUpdater>("JackpotView", canvas);
		jackpot.jackpotText = jackpot.gameObject.AddComponent<Text>();
		Ui.Text(canvas, "ServerStatusView");
		pm.mainDeck = Ui.Add<CardDeck>("Deck", canvas);
		Transform seats = Ui.Go("Seats", canvas).transform;
		pm.players = new PlayerActor[8];
		for (int i = 0; i < 8; i++) pm.players[i] = Seat(seats, i, pm.mainDeck.transform);

		pm.panel_wait = Ui.Loc(canvas, "Wait", "WaitNextGame").gameObject;
		pm.panel_waitUser = Ui.Loc(canvas, "WaitUser", "Waiting").gameObject;
		pm.panel_waitNextAction = Ui.Image(canvas, "WaitNextAction", "Game/loading").gameObject;
		foreach (GameObject wait in new[] { pm.panel_wait, pm.panel_waitUser, pm.panel_waitNextAction }) wait.SetActive(false);

		BettingView bet = pm.betView = Ui.Add<BettingView>("Betting", canvas, false);
		Scale(bet.gameObject);
		Transform b = bet.transform;
		bet.TitleText = Ui.Text(b, "Title");
		bet.timerView = Timer(b);
		bet.betSelect = Ui.Add<Slider>("Slider", b);
		bet.minText = Ui.Text(Ui.Button(b, "Min", bet, "setBetMin").transform, "Text");
		bet.maxText = Ui.Text(Ui.Button(b, "Max", bet, "setBetMax").transform, "Text");
		int[] steps = { 10, 20, 50, 100, 1000 };
		Text[] labels = new Text[5];
		for (int i = 0; i < 5; i++) labels[i] = Ui.Text(Ui.Button(b, "" + steps[i], bet, "AddValue", steps[i]).transform, "Text");
		bet.m_text10 = labels[0];
		bet.m_text20 = labels[1];
		bet.m_text50 = labels[2];
		bet.m_text100 = labels[3];
		bet.m_text1000 = labels[4];
		bet.betText = Ui.Text(b, "Value");
		bet.betButton = Ui.Button(b, "Bet", "Bet", pm, "confirmBetting");

		HandCheckView hand = pm.handCheckView = Ui.Add<HandCheckView>("Hand", canvas, false);
		hand.card1 = Ui.Image(hand.transform, "Card1");
		hand.card2 = Ui.Image(hand.transform, "Card2");
		hand.card2.transform.localPosition = new Vector3(120, 0, 0);
		hand.openButton = Ui.Button(hand.transform, "Open", hand, "openHand").gameObject;
		HandCheckView2 hand3 = pm.handCheckView2 = Ui.Add<HandCheckView2>("Hand3", canvas, false);
		hand3.card1 = Ui.Image(hand3.transform, "Card1");
		hand3.card2 = Ui.Image(hand3.transform, "Card2");
		hand3.card3 = Ui.Image(hand3.transform, "Card3");
		HandCheckOpened opened = pm.handCheckOpened = Ui.Add<HandCheckOpened>("HandOpened", canvas, false);
		opened.card1 = Ui.Image(opened.transform, "Card1");
		opened.card2 = Ui.Image(opened.transform, "Card2");
		PlayerMeWinView meWin = pm.meWin = Ui.Add<PlayerMeWinView>("MeWin", canvas, false);
		meWin.winMark = Ui.Image(meWin.transform, "Win", "Game/win").gameObject;
		meWin.loseMark = Ui.Image(meWin.transform, "Lose", "Game/lose").gameObject;
		PopupBigAuto auto = pm.popupAuto = Ui.Add<PopupBigAuto>("BigAuto", canvas, false);
		auto.mark = Ui.Image(auto.transform, "Mark", "Game/bigAuto").gameObject;

		DrawChoiceView choice = pm.choiceView = Ui.Add<DrawChoiceView>("Choice", canvas, false);
		choice.timer = Timer(choice.transform);
		choice.drawButton = Ui.Button(choice.transform, "Draw", "Draw", pm, "callThirdCard");
		choice.checkButton = Ui.Button(choice.transform, "Check", "Check", pm, "checkThirdCard");
		DealerChoiceView dealer = pm.dealerChoiceView = Ui.Add<DealerChoiceView>("DealerChoice", canvas, false);
		dealer.timer = Timer(dealer.transform);
		dealer.catchButtons = new Button[8];
		for (int i = 0; i < 8; i++) dealer.catchButtons[i] = Ui.Button(dealer.transform, "Catch" + i, "Catch", pm, "dealerChoiceCatch", i);
		Ui.Button(dealer.transform, "Check", "Check", pm, "dealerChoiceCheck");
		Ui.Button(dealer.transform, "Draw", "Draw", pm, "dealerChoiceDraw");

		JackpotWinView win = pm.jackpotWin = Ui.Add<JackpotWinView>("JackpotWin", canvas, false);
		// Unity's Animator has no AddEvent, because animation events belong to animation clips
		// there. In this stub the call names a state, a time in seconds and a method
		// (phaseShowMoney at 2 seconds into Go), where Unity would carry that event in an asset.
		win.gameObject.AddComponent<Animator>().AddEvent("Go", 2f, "phaseShowMoney");
		win.jackpotValueUpdater = jackpot;
		Ui.Loc(win.transform, "Title", "Jackpot");
		win.winnerProfile = Ui.Image(win.transform, "Profile");
		win.winnerName = Ui.Text(win.transform, "Name");
		win.winMoneyText = Ui.Text(win.transform, "Money");

		PhaseMessageView phase = pm.phaseMsgView = Ui.Add<PhaseMessageView>("PhaseMessage", canvas, false);
		phase.back = phase.gameObject.AddComponent<Image>();
		phase.messageText = Ui.Text(phase.transform, "Text");
		pm.exitReserv = ExitReserve(canvas, "ExitReserve", pm);
		pm.exitReservDebug = ExitReserve(canvas, "ExitReserveDebug", pm);

		GameObject chatGo = Ui.Go("Chat", canvas);
		ChatComm chat = pm.chatComm = chatGo.AddComponent<ChatComm>();
		ChatInputTaker input = chat.chatInput = chatGo.AddComponent<ChatInputTaker>();
		chat.playManager = pm;
		// In Unity a UnityEvent has no AddPersistentListener method of its own. Persistent
		// listeners are saved with the scene from the editor, whereas this stub binds the target
		// and the method name in code while the scene is built.
		chatGo.AddComponent<Button>().onClick.AddPersistentListener(chat, "openChat");
		Ui.Loc(chatGo.transform, "Text", "Chat");
		input.canvas = canvas.GetComponent<Canvas>();
		input.panel = Ui.Go("ChatPanel", canvas, false);
		input.text = Ui.Text(input.panel.transform, "Log");
		input.panelMargin = 10;

		// Debug buttons: 1 holds the hidden cheat buttons, 2 (shown on Windows) the switches.
		pm.debugButton1 = Ui.Go("Debug1", canvas);
		Transform d1 = pm.debugButton1.transform;
		Ui.Button(d1, "L", pm, "onDebuggingButton2");
		Ui.Button(d1, "R", pm, "onDebuggingButton3");
		Ui.Button(d1, "Reset", pm, "resetCheat");
		Ui.Button(d1, "Logger", pm, "onDebuggingButton");
		pm.debugButton2 = Ui.Go("Debug2", canvas, false);
		Ui.Toggle(pm.debugButton2.transform, "Autoplay", pm, "onAutoplay");
		Ui.Toggle(pm.debugButton2.transform, "Log", pm, "onLog");
		pm.cheatView = Ui.Image(canvas, "Cheat", "Game/botPlay", false).gameObject;
		pm.logger = Ui.Image(canvas, "Logger", "Game/logger", false).gameObject;
		debugview log = Ui.Add<debugview>("DebugView", canvas, false);
		log.text = Ui.Text(log.transform, "Text");
		pm.debugView = log.gameObject;

		pm.popup1 = Popup(canvas, "Popup");
		pm.popup2 = Popup(canvas, "Confirm");

		MenuController menu = Ui.Add<MenuController>("MenuButton", canvas);
		menu.gameObject.AddComponent<Button>().onClick.AddPersistentListener(menu, "openMenu");
		Ui.Loc(menu.transform, "Text", "Menu");
		menu.playManager = pm;
		menu.popup2 = pm.popup2;
		menu.panelExitReserve = pm.exitReserv.gameObject;
		GameObject m = menu.popupMenu = Ui.Go("Menu", canvas, false);
		Scale(m);
		menu.button_musicOn = Ui.Button(m.transform, "MusicOn", "MusicOn", menu, "MusicOnOff", true).gameObject;
		menu.button_musicOff = Ui.Button(m.transform, "MusicOff", "MusicOff", menu, "MusicOnOff", false).gameObject;
		menu.button_home = Ui.Button(m.transform, "Home", "EXIT", menu, "onExitPressed").gameObject;
		Ui.Button(m.transform, "Close", "Close", m, "SetActive", false);

		// The friend invitation: nothing in the game fills its list, so its button stays hidden.
		InviteFriendController invite = Ui.Add<InviteFriendController>("Invite", canvas, false);
		Scale(invite.gameObject);
		invite.dbComm = pm.dbComm;
		invite.popup = pm.popup1;
		invite.playManager = pm;
		invite.listViewContainer = Ui.Go("List", invite.transform);
		Ui.Button(invite.transform, "Close", "Close", invite, "closePanel");
		menu.panelInvite = invite.gameObject;
		menu.button_invite = Ui.Button(m.transform, "Invite", invite.gameObject, "SetActive", true, false).gameObject;
	}

	/// <summary>A seat: the children PlayerActor finds by name and the parts it binds.</summary>
	static PlayerActor Seat(Transform parent, int i, Transform deck)
	{
		PlayerActor p = Ui.Add<PlayerActor>("Seat" + i, parent);
		Transform s = p.transform;
		float a = (i + 1) * Mathf.PI / 4;
		s.localPosition = new Vector3((float)System.Math.Sin(a) * 500, -(float)System.Math.Cos(a) * 280, 0);
		Ui.Image(s, "MainPanel", "Game/seatPanel");
		Ui.Image(Ui.Image(s, "profile", "Game/profileFrame").transform, "profileImage");
		Ui.Text(s, "NameView");
		p.allMoneyView = Ui.Text(s, "Money");
		p.betText = Ui.Text(s, "Bet");
		p.dealerMarker = Ui.Image(s, "Dealer", "Game/dealer", false).gameObject;
		p.dealerPanel = Ui.Image(s, "DealerPanel", "Game/dealerPanel", false).gameObject;
		p.catchMarker = Ui.Image(s, "Catch", "Game/catch", false).gameObject;
		p.catchMarker.AddComponent<CatchMark>();
		// Unity's Animation component has no settable length, since a clip's length comes from the
		// clip itself. This stub sets a one-second length directly on the component.
		p.catchMarker.AddComponent<Animation>().length = 1f;
		p.catchedMarker = Ui.Image(s, "Catched", "Game/catched", false).gameObject;
		Image gauge = Ui.Image(s, "WaitTimer", "Game/gauge", false);
		p.waitingMarker = gauge.gameObject.AddComponent<Waitingtimer>();
		p.waitingMarker.countGauge = gauge;
		p.autoMark = Ui.Image(s, "Auto", "Game/auto", false).gameObject;
		p.CheckMark = Ui.Go("CheckMark", s);
		p.CheckMark.AddComponent<Animator>();
		p.WinMoneyView = Resources.Load<GameObject>("WinMoney");
		p.chatView = Ui.Add<PlayerChatView>("Chat", s, false);
		p.chatView.back = p.chatView.gameObject.AddComponent<Image>();
		p.chatView.chatText = Ui.Text(p.chatView.transform, "Text");
		p.emoView = Ui.Image(s, "Emoticon", null, false).gameObject.AddComponent<EmoticonView>();
		p.emoView.emoticons = new Sprite[10];
		for (int e = 0; e < 10; e++) p.emoView.emoticons[e] = Resources.Load<Sprite>("Game/emoticon" + e);
		p.winnerView = Ui.Add<WinnerView>("Winner", s);
		Ui.Image(p.winnerView.transform, "Win", "Game/win", false);
		Ui.Image(p.winnerView.transform, "Lose", "Game/lose", false);
		Ui.Image(s, "WinEffect", "Game/winEffect", false);
		p.scoreView = Ui.Add<ScoreMultiView>("Score", s, false);
		p.scoreView.scoreText = p.scoreView.gameObject.AddComponent<Text>();
		p.myCards = Ui.Add<CardDeck>("Cards", s);
		p.mainDeck = deck;
		p.handPosOpen = Slots(s, "HandOpen", 40, 0);
		p.handPosClose = Slots(s, "HandClose", 12, 180);
		return p;
	}

	/// <summary>Three card slots, gap apart, under the seat's cards: face up (turn 0) or down (180).</summary>
	static HandPosition Slots(Transform seat, string name, float gap, float turn)
	{
		HandPosition h = Ui.Add<HandPosition>(name, seat);
		h.transform.localPosition = new Vector3(0, -70, 0);
		for (int i = 0; i < 3; i++)
		{
			Transform slot = Ui.Go("Slot" + i, h.transform).transform;
			slot.localPosition = new Vector3(i * gap, 0, 0);
			slot.localRotation = Quaternion.Euler(0, turn, 0);
		}
		return h;
	}

	/// <summary>A countdown: the number and the shrinking circle.</summary>
	static CountDownTimer Timer(Transform parent)
	{
		Image circle = Ui.Image(parent, "Timer", "Game/timer");
		CountDownTimer t = circle.gameObject.AddComponent<CountDownTimer>();
		t.countCircle = circle;
		t.countText = Ui.Text(t.transform, "Count");
		return t;
	}

	/// <summary>The scale animation of a table popup.</summary>
	static void Scale(GameObject go)
	{
		PopupEffScaleAni ani = go.AddComponent<PopupEffScaleAni>();
		ani.animationTarget = go;
		ani.OnAniLength = ani.OffAniLength = 0.2f;
		ani.OnAniFrom = 0.5f;
	}

	static PopupActor Popup(Transform canvas, string name)
	{
		PopupActor p = Ui.Add<PopupActor>(name, canvas, false);
		p.title = Ui.Text(p.transform, "Title");
		p.content = Ui.Text(p.transform, "Content");
		Ui.Button(p.transform, "OK", "OK", p, "onOkPressed");
		Ui.Button(p.transform, "Cancel", "Cancel", p, "onCancelPressed");
		return p;
	}

	static ExitReserver ExitReserve(Transform canvas, string name, PlayManager pm)
	{
		ExitReserver r = Ui.Add<ExitReserver>(name, canvas, false);
		Ui.Loc(r.transform, "Text", "EXIT");
		Ui.Button(r.transform, "Cancel", "Cancel", pm, "cancelReserveExit");
		return r;
	}
}
