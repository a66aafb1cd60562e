/*
 * Runs one client's side of a card round for up to eight seats. It turns server seat numbers into
 * eight client slots, with the local player always in slot 7. It takes room events as JSON strings
 * or plain calls and answers through roomComm, often after a short Invoke delay. A round runs in
 * this order: room and player info, dealer and dealer bet, betting, two dealt cards, a
 * draw-or-check choice, every player's cards and the third-card animation, the dealer's choice or
 * catches, then result parsing, a staggered settlement display and the next-game handshake. Shared
 * fields such as cardBuffer, dealerSeat, playerSeat, checkedDealerAuto, dealerHasChoice and
 * resultShown carry state between these steps. The same class also handles exits, disconnects, the
 * jackpot bonus and a debug autoplay mode.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using GameServerMI;

public class PlayManager : MonoBehaviour {

	public GameObject debugView;
	public GameObject debugButton1;
	public GameObject debugButton2;

	public GameObject connector;
	public RoomComm roomComm;
	public ChatComm chatComm;
	public DBComm dbComm;
	
	public Sprite[] profileImage;
	public Sprite profileBasic;

	public CardDeck mainDeck;

	public HandCheckView handCheckView;
	public HandCheckView2 handCheckView2;
	public HandCheckOpened handCheckOpened;
	public PlayerMeWinView meWin;
	
	public DrawChoiceView choiceView;
	
	public DealerChoiceView dealerChoiceView;
	
	public PopupBigAuto popupAuto;

	public JackpotWinView jackpotWin;

	public PopupActor popup2;
	public PopupActor popup1;
	public GameObject panel_wait;
	public GameObject panel_waitUser;
	public GameObject panel_waitNextAction;
	public PhaseMessageView phaseMsgView;

	public ExitReserver exitReserv;
	public ExitReserver exitReservDebug;

	public PlayerActor[] players;

	// betting
	public BettingView betView;
	public int betMin = 20;

	public string playerMeId;
	
	//indicators
	public string roomSerial;
	public bool roomSerialSafe;		//set true if room serial is checked and its validity is verified
	
	public int tableBetStarting;
	public int dealerBet;
	
	public int betMax;
	
	public bool botPlaying{
		get;
		set;
	}
	
	/// <summary>
	/// Maps a server seat (0–7) to a client slot in players. It stays the identity map until
	/// setPlayersInfo rebuilds it from playerSeat, after which the local seat always maps to slot
	/// 7.
	/// </summary>
	private int[] indexMap = new int[]{0,1,2,3,4,5,6,7};
	
	//delay timers
	private bool exitReserved = false;
	private int warningCount = 0;
	
	private bool isWaitingForGameEnd;			//set true for non-choose-able users 
	private bool sentGamestart = false;   //바로 게임 시작 여부
	
	private int currentBetting = -1;
	private bool dealerHasChoice = true;
	
	// 정산이 시작되면 TRUE
	private bool resultShown = false;
	
	private int playingUserCount;
	
	private int myTurn;
	
	/// <summary>
	/// Holds the local player's three cards in deal order, with 0 meaning not received yet. The
	/// draw choice, the dealer choice and the bot helpers read their sums and multipliers from this
	/// buffer.
	/// </summary>
	private int[] cardBuffer;

	/// <summary>
	/// Allocates the buffer on first use, then zeroes all three entries so the cards of a finished
	/// round cannot leak into the next round's checks.
	/// </summary>
	private void emptyCardBuffer(){
		if(cardBuffer == null){
			cardBuffer = new int[3];
		}
		cardBuffer[0] = 0;
		cardBuffer[1] = 0;
		cardBuffer[2] = 0;
	}
	
	/// <summary>
	/// Goes through indexMap, so it only points at slot 7 once setPlayersInfo has built the map
	/// from playerSeat.
	/// </summary>
	public PlayerActor playerMe{
		get{
			return players[ MappedIndex( playerSeat ) ];
		}
	}
	
	public PlayerActor playerDealer{
		get{
			return players[ MappedIndex( dealerSeat ) ];
		}
	}
	
	/// <summary>
	/// Checks the seats after seat in wrapping order, ending with seat itself. For seat 6 it tries
	/// 7, 0, 1, … 6. It returns the first occupied seat whose player is not flagged nonPlaying, or
	/// null if every seat fails.
	/// </summary>
	public PlayerActor playerNextOf(int seat){
		for( int i=0; i<8; i++){
			int nextSeat = (i + seat + 1) % 8;
			PlayerActor p = players[ MappedIndex( nextSeat ) ];
			if( p.nonPlaying || p.emptySeat ){
				continue;
			}
			return p;
		}
		return null;
	}

	#region 포지션 처리. 보여지는 포지션은 0~7이며 첫번째는 본인이다. 그러나 실제 seat 번호는 아무렇게나 나온다.
	
	public int playerSeat;
	public int dealerSeat;
	
	/// <summary>
	/// Assumes seat is 0–7, because indexMap has exactly eight entries.
	/// </summary>
	private int MappedIndex(int seat)
	{
		return indexMap[seat];
	}
	#endregion
	
	#region 플레이어 찾기
	/// <summary>
	/// Matches on playerName only, so the first slot with that name wins. It returns null when no
	/// slot matches, and callers must check for that.
	/// </summary>
	public PlayerActor playerWho( string loginName ){
		Debug.Log( "playerWho? : " + loginName );
		foreach (PlayerActor player in players){
			if( player.playerName == loginName ){
				return player;
			}
			Debug.Log( "I'm not : " + player.playerName );
		}
		return null;
	}

	#endregion
	
	//가드 게이트를 지나갈 수 있는지 알려주기 위해 천연덕스럽게 if(x==y)을 if(x!=y){ /* break */ }로 바꿨음
	public int computeMyTurn()
	{
		// Gives the local player's 1-based position in turn order after the dealer, or 0 when the
		// dealer seat is out of range, the local player is the dealer, or the seat is not reached
		// within playingUserCount steps. Example: dealer on seat 2, players on seats 4 and 6, me
		// on 6: step 0 lands on 4, step 1 lands on 6, so the result is 2. If playerNextOf returns
		// null, currentSeat stays where it was.
		if (dealerSeat > 8){
			return 0;
		}
		
		if (dealerSeat == playerSeat){
			return 0;
		}
		
		int prevSeat;
		int currentSeat = dealerSeat;
		for (int turn = 0; turn < playingUserCount; ++turn)
		{
			prevSeat = currentSeat;
			PlayerActor nextPlayer = playerNextOf (prevSeat);
			if (nextPlayer != null)
			{
					currentSeat = nextPlayer.seatIndex;
			}
			
			if (currentSeat != playerSeat)
			{
					continue;
			}
			return turn+1;
		}
		return 0;
	}

	#region 산하정 로비로 돌아가기 및 재접속 처리
	/// <summary>
	/// Any pending exit reservation is cancelled first, so confirming the popup sends a fresh exit
	/// to the server.
	/// </summary>
	public void promptExit(){
		if( exitReserved ){
			cancelReserveExit();
		}
		
		popup2.setTitle (Lang.Instance.getValue("BtnExitGame"));
		popup2.setContent (Lang.Instance.getValue("ExitGame")); 
		popup2.On (reserveExit, null);
	}

	/// <summary>
	/// The exit is sent to the server in every case. Leaving happens at once only when no round
	/// binds the player; otherwise the exit waits and an indicator is shown.
	/// </summary>
	public void reserveExit(){
		roomComm.sendExit();	//tell to the lobby server
		
		// Leaves at once when the connector panel is showing, the local player is not in the
		// round, they are the only one playing, or the dealer-fail flag is set. The reconnect
		// block is 4 seconds.
		if( connector.activeInHierarchy || !playerMe.imPlaying || playingUserCount==1|| isAllUserDealerFail){
			ExitToLobby(true, 4f);
		}else{
			exitReserved = true;
			if( Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer )
			{
				exitReservDebug.show ();
			}
			else
			{
				exitReserv.show ();
			}
		}
	}

	/// <summary>
	/// Undoes reserveExit: it tells the server and hides whichever indicator that platform showed.
	/// </summary>
	public void cancelReserveExit(){
		roomComm.sendExitCancel(); //tell to the lobby server

		exitReserved = false;
		if( Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer )
		{
			exitReservDebug.hide();
		}
		else
		{
			exitReserv.hide();
		}
	}
	#endregion
	
	#region init
	/// <summary>
	/// Caps the frame rate at 30. ShowCards raises it to 48 during the hand animation, and
	/// ShowCardsEnd lowers it back.
	/// </summary>
	private void Start(){
		Application.targetFrameRate = 30;
		
		bool setDebugButtons = false;
		
		// setDebugButtons is a constant false, so debugButton2 only turns on in Windows builds and
		// in the editor.
		if( Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || setDebugButtons)
		{
			debugButton2.SetActive (true);
		}
		
		botPlaying = false;

		betView.Off ();
		reset();
	}

	#region input
	/// <summary>
	/// With the popup open, Escape acts as that popup's cancel. Otherwise it offers the exit
	/// prompt, unless an exit is already reserved.
	/// </summary>
	private void Update () {
		if(Input.GetKeyDown (KeyCode.Escape)){
			if(popup2.gameObject.activeInHierarchy){
				popup2.onCancelPressed();
			}else{
				if(!exitReserved){
					promptExit();
				}
			}
		}
	}
	#endregion

	public void reset(){
		foreach( PlayerActor player in players ){
			player.reset();
			player.setProfileImageBasic();
		}
		
		prepare();
	}

	/// <summary>
	/// Registers this manager with the room message handler and shows the connector panel when the
	/// network is down. It then resets the phase to Preparing, clears all dealer tags and allocates
	/// a fresh card buffer.
	/// </summary>
	public void prepare(){
		roomComm.msgHandler.setPlayManager( this );
		
		if(!roomComm.netManager.is_connected()){
			connector.SetActive( true );
		}
		nowDoing = CommOptions.PlayPhase.Preparing;

		for( int i=0; i<players.Length; i++){
			players[i].SetDealer(false);
		}

		cardBuffer = new int[3];
	}

	/// <summary>
	/// Besides prepare, this cancels every pending Invoke and coroutine, which drops any queued
	/// sends such as sendStartGame, sendGameDone or the card-done acks.
	/// </summary>
	public void resetAll(){
		prepare();

		removeAllPlayerCards();

		CancelInvoke();
		StopAllCoroutines();
		
		meWin.hideResult ();
		
		betView.Off ();
		choiceView.Off ();
		dealerChoiceView.Off ();
		
		handCheckView.gameObject.SetActive (false);
		handCheckOpened.gameObject.SetActive (false);
	}

	/// <summary>
	/// Restores a round after reconnecting. Each entry in "data" is applied only if its name
	/// matches the player already in the mapped slot, and mismatches are just logged.
	/// </summary>
	public void reconnect( string info ){
		Debug.Log( "set reconnect : " + info );
		ShowWaitingNextAction(true);

		Dictionary<string, object> responsedata = Json.Deserialize( info ) as Dictionary<string, object>;

		List<object> playerData = responsedata["data"] as List<object>;
		for( int index=0; index < playerData.Count; index++){
			Debug.Log("pinfo[" + index + "]");
			Dictionary<string, object> myData = (Dictionary<string, object>)playerData[index];
			string name = myData["name"] as string;
			// MiniJSON returns whole numbers as boxed long, so they are unboxed to long before
			// narrowing to int. The same pattern appears in every parser in this class.
			int seatIndex = (int)(long)myData["idx"];
			int nowsBetting = (int)(long)myData["bat"];
			bool isDealer = (bool)myData["isD"];
			List<object> cards = myData["card_info"] as List<object>;
			
			int mappedIndex = MappedIndex( seatIndex );
			Debug.Log( "Original Name : " + players[mappedIndex].playerName + " // New Name : " + name);
			if( players[mappedIndex].playerName.Equals(name)){
				// The dealer's own bet is not a player bet, so it is skipped here.
				if( dealerSeat != seatIndex){
					players[mappedIndex].setBet( nowsBetting );
				}
				players[mappedIndex].dealer = isDealer;
				int[] sendcards = new int[3];
				for( int j=0; j<3; j++){
					int cardvalue = 0;
					if( j<cards.Count){
						cardvalue =  (int)(long)cards[j];
					}
					sendcards[j] = cardvalue;
					
					// Slot 7 is the local player, so their cards also go into cardBuffer and later
					// checks can see them. Missing cards stay 0.
					if( mappedIndex == 7 ){
						//내껀 버퍼에도 넣어둔다.
						cardBuffer[j] = cardvalue;
					}
				}
				players[mappedIndex].setDeck( sendcards, true);
				players[mappedIndex].setCardsInHandPositionNoAni();
			}else{
				Debug.LogError( "플레이어 정보 불일치" );
			}
		}
		// The other players keep their cards in hand position; only the local player's cards are
		// turned face up.
		playerMe.openAllCards();
		playerMe.setCardsOpenPosition();
		playerMe.setDeckVisible( true );
	}
	#endregion
	
	#region 채팅
	/// <summary>
	/// Expects at least four header characters. The first is the sender's seat digit, the second is
	/// the type: 't' for text, which starts at index 4, or 'e' for an emote.
	/// </summary>
	public void outChat(string chat){
		string header = chat.Substring(0, 4);
		int senderPosition = int.Parse(header.Substring(0, 1));
		string type = header.Substring(1, 1);
		
		if( type == "t"){
			string chatData = chat.Substring(4);
			players[MappedIndex(senderPosition)].sayChat(chatData);
			chatComm.outChat(players[MappedIndex(senderPosition)].playerName + " : " + chatData );
		}
		if( type == "e"){
			// The emote code is the two digits after the type minus 10, so the header "3e12" shows
			// emote 2 for seat 3.
			int emoData = int.Parse(header.Substring(2, 2)) - 10;
			players[MappedIndex(senderPosition)].sayEmo(emoData);
		}
	}
	#endregion
	
	public void onEnterRoom(int myposition){
		playerSeat = myposition;
	}
	
	/// <summary>
	/// Both popup buttons go to the lobby without calling disconnect, because the connection is
	/// already gone.
	/// </summary>
	public void onDisconnected(){
		GameObject seplayer = GameObject.Find( "SEPlayer" );
		if( seplayer != null){
			seplayer.GetComponent<SEPlayer>().play( 20 );
		}
		Debug.Log("disconnected");
		popup1.setTitle (Lang.Instance.getValue("NetworkError"));
		popup1.setContent (Lang.Instance.getValue("Disconnected"));
		popup1.On(delegate(){
			ExitToLobby(false, 4f);
		}
		,delegate(){
			ExitToLobby(false, 4f);
		});
	}

	public void disconnect(){
		roomComm.setOnDisconnected(null);
		roomComm.Disconnect();
	}
	
	/// <summary>
	/// ReconnectBlockTime is stored in ReconnectionTimeCounter.timeLeft before the scene switch;
	/// every caller in this class passes 4 seconds.
	/// </summary>
	public void ExitToLobby(bool callDisconnect, float ReconnectBlockTime){
		Debug.Log("exit to lobby called ..... ");
		
		if( callDisconnect ){
			disconnect();
		}
		ReconnectionTimeCounter.timeLeft = ReconnectBlockTime;
		BGMPlayer.player.changeMusicToLobby();
		
		GameManager.Instance.ToLobby();
	}
	
	public void ExitNow(){
		ExitToLobby(true, 4f);
	}
	
	/// <summary>
	/// Marks the local player as nonPlaying for the rest of the round, so openBetting skips them
	/// and the wait panel stays up.
	/// </summary>
	public void setWaiting(bool waiting)
	{
		isWaitingForGameEnd = waiting;
		playerMe.nonPlaying = waiting;
		panel_wait.SetActive(waiting);
	}
	
	/// <summary>
	/// Showing the message also cancels any queued start or next-game send, so a short-handed table
	/// does not begin a round.
	/// </summary>
	public void showWaitingUserMessage(bool show)
	{
		panel_waitUser.SetActive( show );
		if( show ){
			CancelInvoke("sendStartGame");
			CancelInvoke("sendNextGame");
		}
	}
	
	public void ShowWaitingNextAction(bool show){
		panel_waitNextAction.SetActive( show );
	}
	
	/// <summary>
	/// Only counts 1 to 3 show a phase message; other values just update warningCount.
	/// </summary>
	public void setWarningCount( int count ){
		Debug.Log( "-- warning count -- " + count );
		warningCount = count;
		
		switch( warningCount){
			case 1 :
				phaseMsgView.On( Lang.Instance.getValue("FirstRound") );
			break;
			case 2 :
				phaseMsgView.On( Lang.Instance.getValue("SecondRound") );
			break;
			case 3 :
				phaseMsgView.On( Lang.Instance.getValue("ThirdRound") );
			break;
		}
	}
	
	#region user manager
	/// <summary>
	/// The local player's own seat is left alone, because setPlayersInfo already filled it. After
	/// that the playing count and the all-dealer-fail popup are rechecked.
	/// </summary>
	public void OnEnterNewUser(string info){
		
		Dictionary<string, object> responsedata = Json.Deserialize( info ) as Dictionary<string, object>;
		
		int position = (int)(long)responsedata["user_position"];
		string name = responsedata["name"] as string;
		long money = (long)responsedata["coin"];
		
		int index = MappedIndex( position );
		
		// Relies on indexMap having been built, otherwise the new player lands in the wrong slot.
		if(position != playerMe.seatIndex){
			players[index].reset();
			players[index].setPlayerInfo( name, position, index, money);	
		}
		countPlayingUser();
		AllUserDealerCheck();
	}
	
	public void OnExitUser(string info){
		
		Dictionary<string, object> responsedata = Json.Deserialize( info ) as Dictionary<string, object>;
		int position = (int)(long)responsedata["user_position"];
		int index = MappedIndex( position );

		players[index].reset();
		countPlayingUser();
	}
	
	/// <summary>
	/// Must come after onEnterRoom, because setPlayersInfo builds indexMap from playerSeat.
	/// </summary>
	public void setRoomInfo( string roomInfoData ){
		Debug.Log( "set room info : " + roomInfoData );
		
		Dictionary<string, object> responsedata = Json.Deserialize( roomInfoData ) as Dictionary<string, object>;
		tableBetStarting = (int)(long)responsedata[ "tab_std" ];
		dealerBet = (int)(long)responsedata[ "tab" ];
		dealerSeat = (int)( long )( responsedata["dea_po"] );
		warningCount = (int)(long)responsedata[ "war_co" ];

		List<object> playerList = responsedata["players"] as List<object>;
		setPlayersInfo( playerList );
	}

	public void setPlayersInfo( List<object> playersList ){
		// 본인들의 포지션을 0으로 즉, 7로 잡았으므로
		//	서버 포지션 : mapped 포지션으로 변환하면된다.
		int posToZero = 7 - playerSeat; // 예를들어 7번 포지션일시 0, 0번 포지션일시 1

		// Example: playerSeat 3 gives posToZero 4, so seat 3 maps to slot 7, seat 0 to slot 4 and
		// seat 5 to slot 1.
		for(var i = 0; i < 8; i++ ){
			indexMap[i] = ( i + posToZero ) % 8;
		}

		// Starts with all eight slots; each slot filled from the list is removed, and whatever
		// remains is reset to an empty seat.
		List<int> fillerIndex = new List<int>();
		for( int i=0; i<8; i++ ){
			fillerIndex.Add( i );
		}

		
		foreach ( object player in playersList ){
			Dictionary<string, object> currentPlayerData = (Dictionary<string, object>)player;

			string name = currentPlayerData["name"] as string;
			int position = (int)(long)currentPlayerData["pos"];
			long money = (long)currentPlayerData["coin"];
			bool isDealer = (bool)currentPlayerData["is_d"];
			bool nonPlaying = (bool)currentPlayerData["wait"];

			int mappedIndex = MappedIndex(position);

			players[mappedIndex].setPlayerInfo(name, position, mappedIndex, money);
			players[mappedIndex].SetDealer( isDealer );
			
			players[mappedIndex].nonPlaying = nonPlaying;
			
			// If the list holds a slot twice, the second Remove finds nothing and does nothing.
			fillerIndex.Remove( mappedIndex );
		}

		//filler
		foreach( int index in fillerIndex ){
			players[index].reset();
		}

		countPlayingUser();
	}
	
	/// <summary>
	/// Counts imPlaying and non-empty seats separately, because the waiting message depends on
	/// both.
	/// </summary>
	public void countPlayingUser(){
		int count = 0;
		int seatCount = 0;
		foreach( PlayerActor player in players ){
			if( player.imPlaying ){
				count++;
			}
			if( !player.emptySeat ){
				seatCount++;
			}
		}
		playingUserCount = count;
		// && binds before ||, so the message shows when both counts are under 2, or whenever the
		// dealer-fail flag is set. Example: one playing and three seated gives false.
		showWaitingUserMessage(playingUserCount < 2 && seatCount < 2 || isAllUserDealerFail);
	}
	#endregion
	
	//delayed start
	public void callStartGame( float delayTime ){
		if(sentGamestart){  //성공 시 이 함수를 막는다.
			return;
		}
		
		// Only the dealer's client starts the round. The jackpot draw decides whether the bonus
		// packet goes out at once or the normal start goes out after delayTime.
		if( playerSeat == dealerSeat ){
			CancelInvoke("sendStartGame");
			if(JackpotTime())   //잭팟 당첨 일 시 잭팟 패킷을 날린다.
			{       
				Debug.Log("잭팟 성공");
				roomComm.Send(PROTOCOL.GAME_BONUS_START);    //잭팟 시 보낼 패킷
			}else                   //잭팟 당첨이 아닐 시 딜레이 후 기본 패킷을 날린다.
			{
				Debug.Log("잭팟 실패");
				Invoke( "sendStartGame" , delayTime);
			}
		}
		
		// Every client refreshes the jackpot display. This needs a scene object named JackpotView
		// with a JackpotValueUpdater.
		JackpotValueUpdater jvu = GameObject.Find ("JackpotView").GetComponent<JackpotValueUpdater>();
		jvu.updateJackpotValueNow();
	}
	
	private void sendStartGame(){
		roomComm.sendStartGame();
	}
	
	// delayed start for next game
	public void onWaitNextGame(){
		callNextGame( 3f );
	}
	
	/// <summary>
	/// Only the dealer's client queues the next-game send. showWaitingUserMessage can cancel that
	/// send before it fires.
	/// </summary>
	public void callNextGame( float delayTime ){
		if( playerSeat == dealerSeat ){
			if( debugview.view != null) {
				debugview.view.put("****** call next game 에서 send next game 인보크함 (딜러임)" + delayTime + "초후");
			}
			Invoke( "sendNextGame" , delayTime);
		}
	}
	
	private void sendNextGame(){
		if( debugview.view != null) {
			debugview.view.put("****** send next game 호출됨 / room comm 에서 send Next Game 패킷 보냄 + on starting new round 호출함");
		}
		roomComm.sendNextGame();
	}
	
	/// <summary>
	/// Cancels any queued settlement follow-up and game-done send, so a new round that starts early
	/// does not trigger them again.
	/// </summary>
	public void OnStartingNewRound(){
		phaseMsgView.On( Lang.Instance.getValue("NewRound") );
		setWaiting( false );
		if( debugview.view != null) {
			debugview.view.put("****** on starting new round 에서 procced next game 과 send game done 을 캔슬함");
		}
		// These names must match the Invoke calls in startResultShow and proccedNextGame exactly.
		CancelInvoke("proccedNextGame");
		CancelInvoke("sendGameDone");
		
		dealerHasChoice = true;
		
		setMainDeckFree();
		playerReadyForNextRound();
	}
	
	/// <summary>
	/// Seated players who sat out the last round join again, and every player's auto flag,
	/// multipliers, catch flags and view are reset.
	/// </summary>
	public void playerReadyForNextRound(){
		foreach( PlayerActor actor in players ){
			if( !actor.emptySeat && actor.nonPlaying ){
				actor.nonPlaying=false;
			}
			
			actor.auto = false;
			actor.multiplier = 1;
			
			actor.catched = false;
			actor.catchedMultiple = 1;
			
			actor.cleanView();
		}
		countPlayingUser();
	}
	public void setTablebetView( int tablebet ){
		dealerBet = tablebet;
		playerDealer.setBet( tablebet );
	}

	#region Dealer Tag Setting

	/// <summary>
	/// Dealer tags come from each slot's seatIndex, not its slot number. Setting a dealer also
	/// clears the all-dealer-fail flag.
	/// </summary>
	public void setDealer( int dealerIndex ){
		dealerSeat = dealerIndex;
		Debug.Log("setDealer 에서 딜러설정 =" + dealerSeat );
		for( int i=0; i<players.Length; i++){
			players[i].SetDealer( players[i].seatIndex == dealerSeat );
		}
		isAllUserDealerFail = false;
	}
	
	/// <summary>
	/// The dealer's stake starts at tableBetStarting.
	/// </summary>
	public void startDealerBet(){
		dealerBet = tableBetStarting;
		// Every client lowers the dealer's displayed money, but only the dealer's own client sends
		// the bet.
		playerDealer.money -= dealerBet;
		
		if( playerSeat == dealerSeat ){
			Debug.Log("+++++ start dealer bet 에서 room comm 으로 딜러베팅함 " + dealerBet);
			roomComm.sendDealerBet( dealerBet );
		}
	}
	#endregion
	
	#region start card batting
	
	/// <summary>
	/// Player money is a long, so it is clamped to int.MaxValue before the int comparison.
	/// </summary>
	public void setBetMinMax(){
		
		int canbet = playerMe.money > int.MaxValue ? int.MaxValue : (int)playerMe.money ;  

		// When the level's betting value is 99, betMin is a tenth of tableBetStarting, for example
		// 5000 gives 500. Otherwise betMin is that betting value.
		if( USER.RoomInfo.GetLevelInfoByEnter().betting == 99 ) 
		{
			betMin = tableBetStarting/10;
		}
		else{
			betMin = USER.RoomInfo.GetLevelInfoByEnter().betting; 
		}
		// A player can never stake more than the dealer's pot or their own money. Example:
		// dealerBet 3000 and money 1200 give betMax 1200. This can fall below betMin.
		betMax = Mathf.Min( dealerBet, canbet );
	}

	/// <summary>
	/// resultShown is cleared here, before the waiting check, so the next result packet is
	/// processed even for a player who is sitting out.
	/// </summary>
	public void openBetting(){
		resultShown = false;
		
		if(isWaitingForGameEnd){
			return;
		}
		setBetMinMax();
		// The same 14-second limit drives every player's wait marker and the local bet timer,
		// which calls confirmBetting when it runs out.
		int betTimeLimit = 14;
		
		foreach(PlayerActor player in players){
			if( player.imPlaying ){
				player.startBettingWait( betTimeLimit );
			}
		}
		
		// The dealer never bets against themselves; only a playing non-dealer gets the bet panel
		// and, in bot mode, an automatic bet after 3 seconds.
		if( !playerMe.dealer && playerMe.imPlaying ){
			betView.On( betMin , betMax );
			betView.startTimer( betTimeLimit, new UnityEngine.Events.UnityAction(confirmBetting) );
			if( botPlaying ){
				Invoke("botPlay_bet", 3f);
			}
		}
		
	}

	/// <summary>
	/// Called by the bet button, by the bet timer running out, or by botPlay_bet. The queued bot
	/// bet is cancelled so it cannot send a second bet.
	/// </summary>
	public void confirmBetting(){
		CancelInvoke("botPlay_bet");
		if(playerMe.imPlaying){
			currentBetting = betView.currentValue;
			playerMe.setBet(currentBetting, true );
			betView.Off(); //betMax = currentBetting 로 설정되면 버튼이 꺼지지 않아 명시적인 끄기 추가함. 기획서상 배팅은 무조건 사용
			roomComm.sendPlayerBet(currentBetting);
		}
		// The card buffer is cleared even when no bet was sent, ready for the deal that follows.
		emptyCardBuffer();
	}
	
	/// <summary>
	/// Looks the player up by login name. If no slot matches, an error is logged and no money
	/// changes.
	/// </summary>
	public void setPlayerBettingView( string loginId, int betSize ){
		
		Debug.Log( loginId + " /// " +  "가 베팅함 " + betSize );
		
		PlayerActor player = playerWho(loginId);
		if( player == null ){
			Debug.LogError("플레이어 정보 불일치.");
			return;
		}
		
		player.setBet(betSize, true );
		// The stake is taken from the displayed money at once. ResultMoneyBuffer later brings in
		// the server's final amount.
		player.money -= betSize; 
	}

	#endregion
	
	#region deck control
	/// <summary>
	/// Empties the shared deck and refills it with the same fixed card values at the start of each
	/// round.
	/// </summary>
	public void setMainDeckFree()
	{
		mainDeck.setEmpty();
		mainDeck.set(new int[]{11,12,13,14});
	}
	#endregion
	
	#region demanding cards
	/// <summary>
	/// Orders other than 0 and 1 are ignored. Order 0 starts a new deal, so it clears the buffer
	/// before asking for the first card. The third card is asked for from callThirdCard instead.
	/// </summary>
	public void waitForCardCall( int waitingCardOrder ){
		if( waitingCardOrder == 0){
			emptyCardBuffer();
			Invoke("callCard0", 0.2f);
		}
		if( waitingCardOrder == 1){
			Invoke("callCard1", 0.2f);
		}
	}
	
	public void callCard0(){
		if( !playerMe.imPlaying ){
			return;
		}
		roomComm.requestCard( 0 );
	}
	
	public void callCard1(){
		if( !playerMe.imPlaying ){
			return;
		}
		roomComm.requestCard( 1 );
	}
	
	public void callCard2(){
		if( !playerMe.imPlaying ){
			return;
		}
		roomComm.requestCard(2);
	}
	
	/// <summary>
	/// The server's reply to a card request. sentCardOrder is 0–2, and number 0 means no card was
	/// dealt.
	/// </summary>
	public void cardSent(int sentCardOrder, string shape, int number){
		// No card means the dealer's choice is over. The dealer ends the turn and other players
		// acknowledge order 2, each after 0.2 seconds.
		if( number == 0 ){
			dealerChoiceDone();
			
			if( playerSeat == dealerSeat){
				Invoke("sendDealerTurnEnd" , 0.2f);
			}else{
				Invoke("sendCardDone2", 0.2f);
			}
			return;
		}
		
		// Stores the converted card; an order above 2 would overflow the three-entry buffer.
		cardBuffer[sentCardOrder] = CardDefine.Converter.getCardIntFromServerdata(shape, number);
		
		// The first card clears checkedDealerAuto, so openDrawChoice waits for this round's
		// OnDealerAuto. Only the acknowledgement goes back.
		if( sentCardOrder == 0 ){
			checkedDealerAuto = false;
			Invoke("sendCardDone0", 0.2f);
		}
		
		// The second card triggers the deal animation for everyone, using the full two-card
		// buffer.
		if( sentCardOrder == 1){
			playerMe.cleanView();
			drawCards();
		}
		
		// The third card first shows in the hand view ahead of the first two. After it opens,
		// scores and marks are updated and the matching done message is sent.
		if( sentCardOrder == 2 ){
			playerMe.setDeck( cardBuffer, true );
			
			if( playerSeat == dealerSeat ){
				playerMe.StartThirdCardDrawAniMe(0f, delegate {
					// The dealer also closes their own choice and ends the turn, because drawing
					// the third card is the dealer's last action.
					handCheckView2.setCards( playerMe.myCards.Pick(2), playerMe.myCards.Pick(0), playerMe.myCards.Pick(1) );
					
					handCheckView2.gameObject.SetActive(true);
					handCheckView2.openHand(null, delegate {
						playerMe.judgeScores();
						playerMe.showAutoMark( true );
						playerMe.showScoreMultiMark( true );
						
						playerMe.onThirdCardDone();
						
						dealerChoiceDone();
						sendDealerTurnEnd();
						
						handCheckView2.gameObject.SetActive(false);
					});
				});
			}else{
				playerMe.StartThirdCardDrawAniMe(0f, delegate {
					handCheckView2.setCards( playerMe.myCards.Pick(2), playerMe.myCards.Pick(0), playerMe.myCards.Pick(1) );
					
					handCheckView2.gameObject.SetActive(true);
					handCheckView2.openHand(null, delegate {
						Debug.Log("세번재 카드를 받았고 third card done 을 보냄.");
						playerMe.judgeScores();
						playerMe.showScoreMultiMark( true );
						
						playerMe.onThirdCardDone();
						
						// 딜러가 아니므로 세번재 카드 수신 끝을 서버로 보낸다.
						sendCardDone2();
						handCheckView2.gameObject.SetActive(false);
					});
				});
			}
		}
	}
	
	/// <summary>
	/// Counts deal animations that have not finished. It is raised per player, doubled, then
	/// lowered by each completion callback.
	/// </summary>
	private int DrawingAniCounter;
	
	/// <summary>
	/// Deals in seat order starting after the dealer. Example with three players: first cards start
	/// at 0, 0.2 and 0.4 seconds, second cards at 0.6, 0.8 and 1.0, so every first card lands
	/// before any second card.
	/// </summary>
	public void drawCards(){
		DrawingAniCounter = 0;

		for ( int i = 0 ; i < 8; i++ ) {
				
			int seat = (dealerSeat + i + 1)%8;
			int index = MappedIndex( seat );
			
			if(players[index] != null && players[index].imPlaying){		//null check needed.
				
				// Only slot 7 gets real cards from the buffer; the other players get two
				// placeholder cards for the face-down animation.
				if(index == 7){
					players[index].setDeck(cardBuffer , false);
				}else{
					players[index].setDeck(new int[]{11,11}, false);
				}
				players[index].setCardsMainPosition();
				players[index].closeAllCards();
				players[index].StartDrawAni(0 , DrawingAniCounter*0.2f,false, delegate {
					DrawingAniCounter--;
				});
				players[index].StartDrawAni(1 , (DrawingAniCounter + playingUserCount) *0.2f, false, delegate {
					DrawingAniCounter--;
				});
				DrawingAniCounter++;
			}

		}

		// Each counted player started two animations, so the count becomes the number of
		// completion callbacks still to come.
		DrawingAniCounter *= 2;
		StartCoroutine(drawingAniCheck());
		
		// After 5 seconds AniTimeOut forces the counter to zero, so ShowCards still runs if a
		// callback never arrives.
		Invoke("AniTimeOut", 5f);
	}
	
	public void AniTimeOut(){
		Debug.LogError("animation stuck");
		DrawingAniCounter = 0;
	}
	
	/// <summary>
	/// Waits for every deal animation or the timeout, cancels the pending timeout and moves on to
	/// ShowCards.
	/// </summary>
	private IEnumerator drawingAniCheck(){
		yield return new WaitUntil( () => DrawingAniCounter <= 0);
		// wait for completing drawing animations.
		CancelInvoke ("AniTimeOut");
		ShowCards();
	}
	#endregion
	
	#region show cards (open and setcheck)
	/// <summary>
	/// Puts the other players' cards in hand position, then shows the local hand check view. What
	/// follows depends on role and auto status.
	/// </summary>
	public void ShowCards(){
		if( debugview.view != null) {
			debugview.view.put("Show Cards 시작");
		}
		
		// Raised for the hand animation; every ShowCardsEnd path sets the rate back to 30.
		Application.targetFrameRate = 48;
		foreach (PlayerActor player in players)
		{
			if(player.imPlaying && player.positionInClient != 7)
			{
				player.setCardsInHandPosition();
			}
		}
		
		if (!playerMe.imPlaying){
			return;
		}
		
		// Auto is worked out from the two buffered cards before the view opens, and it decides the
		// branch below.
		playerMe.auto = CardDefine.CardInt.isAuto(cardBuffer);
		
		handCheckView.gameObject.SetActive( true );
		handCheckView.setCards( playerMe.myCards.Pick(0) , playerMe.myCards.Pick(1));
		
		playerMe.setDeckVisible( false );
		
		// A dealer has no draw choice now. An auto dealer's hand opens after 5 seconds and the
		// auto popup closes it; otherwise the hand opens after 3 seconds and closes again. A
		// non-dealer goes to openDrawChoice.
		if( playerMe.dealer ){
			if( playerMe.auto ){
				
				if( debugview.view != null) {
					debugview.view.put("나는 오토임. 자동으로 카드를 펼거임");
				}
				handCheckView.callbackOnOpenDone = delegate {
					if( debugview.view != null) {
						debugview.view.put("카드가 펼쳐졌고 (1). 팝업마크를 띄우고 카드를 집어넣을거임.");
					}
					popupAuto.On(1f, delegate {
						ShowCardsEnd();	
					},1f);
				};

				handCheckView.showUp( delegate {
					if( debugview.view != null) {
						debugview.view.put("카드가 5초후 펼쳐질 것임. (2)");
					}
					handCheckView.openHandDelayed( 5f );
				});
				
			} else {
				if( debugview.view != null) {
					debugview.view.put("나는 오토가 아님.");
				}
				handCheckView.showUp( delegate {
					handCheckView.openHandDelayed( 3f , delegate {
						if( debugview.view != null) {
							debugview.view.put("카드를 펼침. (3) 펼쳤으니 다시 접을거임.");
						}
						
						ShowCardsEnd();
					});
				});
			} 
		} else {
			if( debugview.view != null) {
				debugview.view.put("나는 일반유저임. 카드애니메이션 시작함.");
			}
			handCheckView.showUp( delegate {
				StartCoroutine(openDrawChoice());
			});
			
		}
		
		// Card-done 1 is sent whatever the branch, but only by a playing local player, because the
		// return above skips non-players.
		Invoke("sendCardDone1",0.1f);
		
		// Other non-dealer players get a wait marker for the time the server allows for their
		// choice.
		foreach( PlayerActor player in players){
			if( player.imPlaying && player.seatIndex != playerSeat && !player.dealer ){
				
				player.startWaitMarker( CommOptions.ServerDefine.WaitTime_PlayerChoiceOther, null );
				
			}
		}
	}
	
	/// <summary>
	/// Cleared when the first card arrives and set by OnDealerAuto; openDrawChoice blocks until it
	/// is true.
	/// </summary>
	bool checkedDealerAuto = false;
	
	void sendCardDone0(){
		roomComm.sendCardDone(0);
	}
	
	void sendCardDone1(){
		roomComm.sendCardDone(1);
	}
	
	void sendCardDone2(){
		roomComm.sendCardDone(2);
	}
	
	/// <summary>
	/// A non-dealer's draw-or-check step. It waits for the dealer's auto status, then sorts the
	/// case: dealer auto forces a check, own auto forces a check through the auto popup, and a weak
	/// hand forces a draw.
	/// </summary>
	private IEnumerator openDrawChoice(){
		if( debugview.view != null) {
			debugview.view.put("카드 펼침 애니메이션 코루틴 시작. 딜러의 오토여부 기다리는중");
		}
		yield return new WaitUntil( ()=> checkedDealerAuto );
		
		if( debugview.view != null) {
			debugview.view.put("딜러 오토여부 왔음 : " + playerDealer.auto );
		}
		
		int forcedChoice = 0; //검사순서 딜>내>합,            0.합 1.딜.2.내 3.합
		
		if( playerDealer.auto ){ // 딜러 오토
			forcedChoice = 1;
		}else if( playerMe.auto ){
			forcedChoice = 2;
		}else{
			// The player may choose only when the sum is above 3, or exactly 3 with multiplier 2.
			// A sum of 2, or 3 with multiplier 1, forces a draw.
			int sKMtotal = CardDefine.CardInt.getSumSKM( cardBuffer );
			if( sKMtotal > 3  || (
						sKMtotal == 3 && CardDefine.CardInt.getMultiplier(cardBuffer) == 2
					) ){
				forcedChoice = 0;
			}else{
				forcedChoice = 3;
			}
		}
		
		if( debugview.view != null) {
			debugview.view.put("강제 룰 조건검사 결과 : " + forcedChoice );
		}

		bool isTimeUp=false;
		
		// In bot mode, when 4 seconds are left on the countdown the hand is opened automatically.
		CountDownTimer.CountDownTimerEvent[] playerTimerEvents = {
					// 다이얼로그가 나가는걸 4초 남기고 시작한다.
					new CountDownTimer.CountDownTimerEvent(4, delegate {
						if( debugview.view != null) {
							debugview.view.put("봇플레이 실행 : 카드 펼치기");
						}
						// 그리고 강제로 카드를 열게 한다.
						handCheckView.openHand();
					})
		};
		
		
		// The choice countdown runs 8 seconds. When it expires the hand opens and isTimeUp lets
		// the last wait below finish.
		choiceView.On( 8, delegate {
			if( debugview.view != null) {
				debugview.view.put("초이스 카운트다운 끝. 카드펼침.");
			}
			handCheckView.openHand();
			isTimeUp = true;
		}, botPlaying? playerTimerEvents : null );
		
		if( debugview.view != null) {
			debugview.view.put("카드 펼치기 애니메이션 끝나기를 기다림.");
		}
		
		// The hand must be open before any forced action or before the choice buttons unlock.
		yield return new WaitUntil( ()=> handCheckView.openDone );
		
		if( debugview.view != null) {
			debugview.view.put("카드 펼치기 애니메이션이 끝남.");
		}
		
		// Forced cases wait one second, act once and end the coroutine without waiting for the
		// countdown.
		if( forcedChoice > 0 ){
			if( debugview.view != null) {
				debugview.view.put("강제 선택룰 애니메이션 진행하기전 1초 쉼");
			}
			yield return new WaitForSeconds(1f);
			switch(forcedChoice){
			case 1:
				if( debugview.view != null) {
					debugview.view.put("강제 선택룰 딜러가 오토라서 체크함 : 1");
				}
				checkThirdCard();
				phaseMsgView.On( Lang.Instance.getValue("DealerAuto") );
				Debug.Log("딜러가 오토이므로 선택지를 열지않고 강제 체크.");
				break;
			case 2:
				if( debugview.view != null) {
					debugview.view.put("강제 선택룰 내가 오토라서 체크함  : 2");
				}
				popupAuto.On(checkThirdCard, 0f);
				Debug.Log("내가 오토이므로 선택지를 열지않고 강제 체크.");
				break;
			case 3:
				if( debugview.view != null) {
					debugview.view.put("강제 선택룰 합 3이하 드로우. : 3");
				}
				callThirdCard();
				Debug.Log("합 3이하라서 선택지를 열지않고 강제 드로우");
				break;
				
			}
			yield break;
		}
		
		// Unlocks both choice buttons. In bot mode botPlay_draw decides after 2 seconds and
		// cancels itself when the player acts first.
		if( forcedChoice == 0 ){
			if( debugview.view != null) {
				debugview.view.put("강제 선택이 아니라서 선택지를 오픈함");
			}
			choiceView.unblockChoice(true, true);
			
			if( botPlaying ){
				if( debugview.view != null) {
					debugview.view.put("봇플레이 인1보크함");
				}
				Invoke("botPlay_draw", 2f);
			}
		}

		if( debugview.view != null) {
			debugview.view.put("카운트다운이 끝나기를 기다림");
		}
		
		// If the countdown runs out without a choice, the player checks.
		yield return new WaitUntil( ()=> isTimeUp );
		
		if( debugview.view != null) {
			debugview.view.put("카운트다운이 끝남. 그냥 체크함");
		}
		
		checkThirdCard();
	}

	/// <summary>
	/// Setting checkedDealerAuto releases openDrawChoice, and the dealer's auto flag it reads is
	/// written first.
	/// </summary>
	public void OnDealerAuto( bool dealerIsAuto ){
		checkedDealerAuto = true;
		
		playerDealer.auto = dealerIsAuto;
		
		if(playerMe.dealer){
			return;
		}
	}

	/// <summary>
	/// The third card is requested only after the hand has closed, so the card view is back in
	/// place when the card arrives.
	/// </summary>
	public void callThirdCard(){
		if( debugview.view != null) {
			debugview.view.put("드로우 선택함 (일반유저)");
		}
		CancelInvoke("botPlay_draw");
		
		ShowCardsEnd(delegate {
			roomComm.requestCard(2);
		});
		choiceView.Off();
	}

	/// <summary>
	/// The check is sent after the close animation, through ShowCardsEnd's callback.
	/// </summary>
	public void checkThirdCard(){
		if( debugview.view != null) {
			debugview.view.put("체크선택함 (일반유저)");
		}
		CancelInvoke("botPlay_draw");
		
		choiceView.Off();
		ShowCardsEnd(roomComm.sendThirdCardCheck);
		
	}

	#region 세번재 카드 드로우 시작
	/// <summary>
	/// Animates the third card for every other playing player, one per second in seat order after
	/// the dealer. Example with three players: they start at 0.05, 1.05 and 2.05 seconds.
	/// </summary>
	public void drawThirdCardAni(){
		if( debugview.view != null) {
			debugview.view.put("세번재카드 드로우 애니를 시작함");
		}
		float drawDelayGap = 1f;
		
		int counter = 0;
		for (int i = 0 ; i < 8; ++i) {
			
			int seat = (dealerSeat + i + 1)%8;
			int index = MappedIndex( seat );
			
			if( players[index].imPlaying && seat != playerSeat ){
				
				players[index].setCardsInHandPositionNoAni();
				// Also moves their cards to hand position without animation first, so each third
				// card draws from the same layout.
				players[index].StartThirdCardDrawAni( counter * drawDelayGap + 0.05f);
				players[index].stopWaitingMarker();
				counter ++;
			}
		}
		if( playerSeat == dealerSeat ){
			// The dealer's client reports ready one second after the last animation starts, for
			// example at 4 seconds with three other players.
			Invoke("sendDealerChoiceReady",  counter * drawDelayGap + 1f );
		}
	}
	#endregion
	
	public void ShowCardsEnd(){
		ShowCardsEnd(null);
	}
	
	/// <summary>
	/// If the local player is not playing, nothing happens and onDone never runs, so a caller's
	/// follow-up send is skipped.
	/// </summary>
	public void ShowCardsEnd(UnityEngine.Events.UnityAction onDone){
		if( debugview.view != null) {
			debugview.view.put("카드 접기 애니메이션 진행" );
		}
		if (!playerMe.imPlaying){
			return;
		}
		
		handCheckView.closeHand(delegate {
			if( debugview.view != null) {
				debugview.view.put("카드 접기 애니메이션 끝났고 콜백 실행함." );
			}
			playerMe.setDeckVisible( true );
			playerMe.setCardsOpenPosition();
			handCheckView.gameObject.SetActive(false);
			popupAuto.gameObject.SetActive( false );
			if( onDone != null ){
				onDone();
			}
			// Sets back the frame rate that ShowCards raised.
			Application.targetFrameRate = 30;
		});
	}
	#endregion
	
	#region setAllUserCards
	/// <summary>
	/// Sets every player's cards, auto flag and multiplier from the server's card list, then starts
	/// the third-card animations.
	/// </summary>
	public void setAllUserCards( string allCardData ){
		if( debugview.view != null) {
			debugview.view.put("올카드 받음");
		}

		Debug.Log( allCardData );
		Dictionary<string, object> responsedata = Json.Deserialize( allCardData ) as Dictionary<string, object>;
		
		List<object> playersCards = responsedata["data"] as List<object>;

		foreach( object pCard in playersCards ){
			// Fixed at three slots; a player with more than three cards would overflow this array.
			int[] c = new int[3];
			
			Dictionary<string, object> myCards = pCard as Dictionary<string, object>;
			int position = (int)(long) myCards["user_position"];
			string userId = myCards["user_uid"] as string;
			bool isDealer = (bool)myCards["is_dealer"];
			
			List<object> cards = myCards[ "cards" ] as List<object>;

			int myindex = 0;
			foreach( object cardObject in cards ){
				Dictionary<string, object> card = cardObject as Dictionary<string, object>;

				c[myindex++] = CardDefine.Converter.getCardIntFromServerdata( card["card_pa"] as string , (int)(long)card["card_va"] );
			}

			int clientIndex = MappedIndex( position );
			players[clientIndex].setDeck(c, true);
			players[clientIndex].auto = CardDefine.CardInt.isAuto( c );

			if( players[clientIndex].auto ){
				Debug.Log( position + " 플레이어는 auto임");
			}
			
			int multi = CardDefine.CardInt.getMultiplier( c );
			players[clientIndex].multiplier = multi;
			if( multi > 1 ){
				Debug.Log( position + " 플레이어 배수 " + multi);
			}

			// An auto dealer gets no choice, so openDealerChoice will end the dealer's turn at
			// once.
			if( players[clientIndex].auto && isDealer ){
				dealerChoiceDone();
			}
		}
		
		// The third-card animations run after all card data is set.
		drawThirdCardAni();
	}
	#endregion
	
	#region dealer choice
	public void sendDealerChoiceReady(){
		roomComm.sendDealerChoiceReady();
	}
	
	/// <summary>
	/// On the dealer's client this either forces a draw, shows the choice panel or ends the turn.
	/// Other clients show a wait marker for the dealer.
	/// </summary>
	public void openDealerChoice(){
		
		if( debugview.view != null) {
			debugview.view.put("딜러 초이스 오픈 현재 dealerHasChoice " + dealerHasChoice );
		}
		
		if( playerSeat == dealerSeat ){

			if( dealerHasChoice ){
				//dealer code
				int sKMtotal = CardDefine.CardInt.getSumSKM( cardBuffer );
				// The dealer is forced to draw when the sum is under 3, or exactly 3 with
				// multiplier 2.
				if( sKMtotal == 3 && CardDefine.CardInt.getMultiplier(cardBuffer) == 2 || sKMtotal < 3 ){
					//강제 처리
					//팝업대신 바로 드로우 카드.
					if( debugview.view != null) {
						debugview.view.put("딜러 카드 3이하라서 강제 드로우함");
					}
					roomComm.sendDealerChoice( PROTOCOL.DEALER_CALL_THIRD_CARD );
					return;
				}
				
				//버튼 세팅...
				if( playingUserCount > 2 ){
					// With more than two playing users each slot's catch button follows its
					// catchable flag; otherwise every catch button stays off.
					for( int i=0 ; i<players.Length; i++ ){
						dealerChoiceView.setCatchButtonEnabled( i , players[i].catchable);
					}
				}else{
					for( int i=0 ; i<players.Length; i++ ){
						dealerChoiceView.setCatchButtonEnabled( i , false);
					}
				}
				
				if( debugview.view != null) {
					debugview.view.put("딜러 선택지를 염");
				}
				// The choice window depends on how many are playing, and when it runs out
				// dealerChoiceCheck runs.
				dealerChoiceView.On( CommOptions.ServerDefine.WaitTime_DealerChoice( playingUserCount ), dealerChoiceCheck );
				
				handCheckOpened.setCards(playerMe.myCards.Pick( 0 ), playerMe.myCards.Pick( 1 ));
				handCheckOpened.gameObject.SetActive(true);

				playerDealer.setDeckVisible(false);
				if(botPlaying){
					if( debugview.view != null) {
						debugview.view.put("봇플레이 딜러턴");
					}
					Invoke("botPlay_dealer",3f);
				}

			}else{
				if( debugview.view != null) {
					debugview.view.put("딜러 선택 false dealer turn end 보냄");
				}
				// Once dealerChoiceDone has run (no card came back, the third card was done, or
				// the dealer is auto), the dealer ends the turn.
				sendDealerTurnEnd();
				return;
			}
		}else{
			if( debugview.view != null) {
				debugview.view.put("딜러가 아니라서 딜러 선택을 기다림");
			}
			// The waiting message is skipped for an auto dealer, whose turn ends without a choice.
			playerDealer.startWaitMarker( CommOptions.ServerDefine.WaitTime_DealerChoiceOther( playingUserCount ), null );
			
			if(!playerDealer.auto){			
				phaseMsgView.On (Lang.Instance.getValue ("WaitingChoice"));		
			}
		}
	}
	
	public void dealerChoiceDone(){
		if( debugview.view != null) {
			debugview.view.put("딜러는 더이상 선택권이 없음");
		}
		dealerHasChoice = false;
	}
	
	public void sendDealerTurnEnd(){
		if( debugview.view != null) {
			debugview.view.put("딜러의 선택이 끝났음");
		}

		dealerChoiceView.Off();
		handCheckOpened.gameObject.SetActive(false);

		roomComm.sendDealerChoice(PROTOCOL.DEALER_TURN_DONE);	
	}
	
	/// <summary>
	/// Takes a client slot but sends that player's server seat. The caught player is flagged with
	/// the dealer's multiplier for settlement; slots not playing are ignored.
	/// </summary>
	public void dealerChoiceCatch( int targetPlayerInGameIndex ){
		if( players[targetPlayerInGameIndex].imPlaying ){
			int targetIndex = players[ targetPlayerInGameIndex ].seatIndex;
			roomComm.sendDealerChoiceCatch( targetIndex );

			players[ targetPlayerInGameIndex ].catched = true;
			players[ targetPlayerInGameIndex ].catchedMultiple = playerDealer.multiplier;

			dealerChoiceView.Off();
			handCheckOpened.gameObject.SetActive(false);
		}
	}
	
	public void dealerChoiceCheck(){
		if( debugview.view != null) {
			debugview.view.put("딜러 가 체크를 선택함");
		}
		
		CancelInvoke("botPlay_dealer");
		
		dealerChoiceView.Off();
		handCheckOpened.gameObject.SetActive(false);

		// The hand view is turned back on so closeHand can animate before the check is sent.
		handCheckView.gameObject.SetActive( true );
		
		ShowCardsEnd(delegate {
			handCheckOpened.gameObject.SetActive(false);
			roomComm.sendDealerChoice(PROTOCOL.DEALER_CHECK_THIRD_CARD);
		});
	}
	
	public void dealerChoiceDraw(){
		if( debugview.view != null) {
			debugview.view.put("딜러 가 드로우를 선택함");
		}
		
		CancelInvoke("botPlay_dealer");
		
		dealerChoiceView.Off();
		handCheckOpened.gameObject.SetActive(false);

		handCheckView.gameObject.SetActive( true );
		
		ShowCardsEnd(delegate {
			handCheckOpened.gameObject.SetActive(false);
			roomComm.sendDealerChoice(PROTOCOL.DEALER_CALL_THIRD_CARD);
		});
	}
	#endregion
	
	#region win toss
	public void showMeWin( bool show, bool win ){
		if( show ){
			meWin.showResult( win );
		}else{
			meWin.hideResult();
		}
	}
	#endregion
	
	#region 결과 처리
	/// <summary>
	/// resultShown blocks a repeated result packet until openBetting clears the flag.
	/// </summary>
	public void proccessResult(string resultRowData){
		if(resultShown){
			return;
		}
		// Marked at once, so a second packet that arrives during parsing is also ignored.
		resultShown = true;
		
		playerDealer.stopWaitingMarker();
		Debug.Log("game result : " + resultRowData );
		
		Dictionary<string, object> responsedata = Json.Deserialize( resultRowData ) as Dictionary<string, object>;
		
		List<object> usersResultData = responsedata["user"] as List<object>;
		
		Dictionary<string, object> dealerResultData = responsedata["dealer"] as Dictionary<string, object>;
		
		foreach(object userResult in usersResultData){
			Dictionary<string, object> resultData = userResult as Dictionary<string, object>;
			
			string name = resultData["name"] as string;
			int position = (int)(long)resultData["seat"];
			string result = resultData["result"] as string;
			int bet = (int)(long)resultData["bet"];
			long money = (long)resultData["money"];
			
			int[] cards = new int[3];
			
			List<object> ca = resultData["card"] as List<object>;
			
			// Fills at most three cards per player; fewer leaves trailing zeros.
			int i = 0;
			foreach(object c in ca){
				int card = (int)(long)c;
				
				cards[i] = card;
				i++;
			}
			
			PlayerActor player = players[MappedIndex(position)];
			if(player.playerName != name){
				Debug.Log("!!!!!! 플레이어 정보 불일치 !!!!!!! " + name);
			}
			
			player.betSize = bet;
			player.ResultMoneyBuffer = money;
			player.setDeck(cards, true);
			// The local player's cards, and those of auto or caught players, are shown open; the
			// rest stay in hand position.
			if( position == playerSeat || player.auto || player.catched ){
				player.setCardsOpenPosition();
			}else{
				player.setCardsInHandPositionNoAni();
			}
			
			bool iswin = result == "win";
			player.win = iswin;
		}
		
		int dealerbet = (int)(long)dealerResultData["dealerbet"];
		long dMoney = (long)dealerResultData["money"];
		
		playerDealer.ResultMoneyBuffer = dMoney;
		
		int[] dCards = new int[3];
		
		List<object> dCa = dealerResultData["card"] as List<object>;
		
		int t = 0;
		foreach(object c in dCa){
			int card = (int)(long)c;
			
			dCards[t] = card;
			t++;
		}
		
		// The dealer's pot for settlement starts at the pre-result dealerBet, which is then
		// replaced by the server's value so the two can be compared later.
		playerDealer.winMoneyBuffer = dealerBet;
		
		dealerBet = dealerbet;
		
		//dealer done
		if( playerSeat != dealerSeat ){
			// Other clients reveal the dealer's cards here; the dealer's own cards are already
			// visible.
			playerDealer.setDeck(dCards, true);
			playerDealer.setCardsInHandPositionNoAni();
			playerDealer.StartThirdCardDrawAni( 0f, playerDealer.openAllCards );
		}
		
		// Lists the playing players' client slots in slot order. WinMoneyOrder's result indexes
		// into this list, and catchedPlayers holds positions in it.
		int[] turnMap = new int[playingUserCount];
		int i2 = 0;
		foreach(PlayerActor p in players){
			if(p.imPlaying){
				turnMap[i2] = p.positionInClient;
				++i2;
			}
		}

		List<int[]> allCards = new List<int[]>() ;
		List<int> catchedPlayers = new List<int>();
		
		for(int i3=0; i3<turnMap.Length; ++i3){
			allCards.Add(players[turnMap[i3]].finalCards);
			if( players[turnMap[i3]].catched ){
				catchedPlayers.Add( i3 );
			}
		}
		
		//모든 유저들의 cardInt가 있으니 WinMoneyOrder를 호출한다.
		
		int[] res = CardDefine.CardInt.WinMoneyOrder(allCards, catchedPlayers);
		// Places go up from 1 in the order WinMoneyOrder returns, skipping the dealer.
		// startResultShow uses them to order the winners.
		int place = 1;
		foreach(int e in res){
			if(!players[turnMap[e]].dealer){
				Debug.Log( turnMap[e] + " 플레이어 순위 " + place);
				players[turnMap[e]].winPlace = place;
				place++;
				
			}
		}
		
		startResultShow();

	}

	
	/// <summary>
	/// Settles losers first, in slot order, so their payments are in the pot before winners are
	/// paid in place order. Each step is shown 2 seconds after the previous one.
	/// </summary>
	public void startResultShow(){
		List<int> winnerCounter = new List<int>();
		// Indexed by winPlace minus 1; -1 marks an unused place.
		int[] winnerIndex = new int[]{-1,-1,-1,-1,-1,-1,-1,-1};
		
		foreach( PlayerActor player in players ){
			if( player.imPlaying && !player.dealer ){
				if( player.win ){
					winnerIndex[ player.winPlace-1 ] = player.positionInClient;
				}else{
					winnerCounter.Add( player.positionInClient );
				}
			}
		}
		
		//승자들 등수에 맞춰 위치시키고 	
		foreach(int p in winnerIndex){
			// Winners are added after all losers, ordered by place.
			if(p>=0){
				winnerCounter.Add( p );
			}
		}
		
		Debug.Log("***\t\t      정산을 시작합니다.");
		
		float delayLength = 0f;
		int resultCounter = 0;
		foreach(int index in winnerCounter){
				
			// The first result shows at 2 seconds, then 4, 6 and so on; the last delay also
			// schedules proccedNextGame.
			delayLength = resultCounter*2f+2f;
			
			PlayerActor currentPlayer = players[index];
			
			Debug.Log( string.Format( "{0} : {1}", currentPlayer.playerName, currentPlayer.win?"승":"패" ) );
			int winMoney = 0;
			if( currentPlayer.win ){
				// A winner is paid bet × own multiplier, capped at what is left in the pot.
				// Example: pot 1400, bet 500 × 3 = 1500, so 1400 is paid and the pot is emptied.
				int multipliedBet = currentPlayer.betSize*currentPlayer.multiplier;
				int realPaidToWinner = 0;
				if( playerDealer.winMoneyBuffer >= multipliedBet ){  //승자 유저 수 만큼 나눠가질 판돈이 유저들이 딜러에게 걸은 돈 보다 크거나 같을 경우
						realPaidToWinner = multipliedBet;
				}else if(playerDealer.winMoneyBuffer > 0){
					realPaidToWinner = playerDealer.winMoneyBuffer;
				}else{
					realPaidToWinner = 0;
				}
				
				currentPlayer.winMoneyBuffer = realPaidToWinner;
				playerDealer.winMoneyBuffer -= realPaidToWinner;
				//약간의 버그는 있음.... 딜러가 오토일 경우에도 턴이 종료되어 정산단계에 들어가기 때문에.
				if(playerDealer.winMoneyBuffer < 0)
					playerDealer.winMoneyBuffer = 0;
				
				Debug.Log( string.Format("---- ---- 딜러가 {0}에게 패배, -{1} 손실", currentPlayer.playerName, realPaidToWinner ) );
				winMoney = -realPaidToWinner;
			}else{
				// A loser pays bet × the dealer's multiplier, or × catchedMultiple if caught.
				// Example: bet 200, multiplier 2 adds 400 to the pot.
				int multipliedBet = currentPlayer.betSize * playerDealer.multiplier;
				if( currentPlayer.catched ){
					multipliedBet = currentPlayer.betSize * currentPlayer.catchedMultiple;
				}
				
				int returnMoney = 0;
				// A loss is capped at the player's money plus their stake.
				if( multipliedBet > (currentPlayer.money+currentPlayer.betSize)){
					returnMoney = (int)(currentPlayer.money+currentPlayer.betSize);
				}else{
					returnMoney = multipliedBet;
				}
				
				currentPlayer.winMoneyBuffer = returnMoney;
				playerDealer.winMoneyBuffer += returnMoney;
				
				Debug.Log( string.Format("---- ---- 딜러가 {0}에게 승리, +{1} 획득", currentPlayer.playerName, returnMoney ) );
				winMoney = returnMoney;
			}
			
			currentPlayer.showResultDelayed( delayLength );
			playerDealer.ShowDealerResult( delayLength, winMoney );
			
			resultCounter++;
		}
		
		// Logs the settled pot against the server's dealerBet so the two can be compared.
		Debug.LogFormat("---- ---- 딜러벳 정산 계산값-서버값 : {0} : {1} ({2})", playerDealer.winMoneyBuffer, dealerBet, playerDealer.winMoneyBuffer == dealerBet );

		// With no results, delayLength stays 0 and the next step comes after 3 seconds.
		Invoke( "proccedNextGame", delayLength + 3.0f);
	}
	#region single user result

	/// <summary>
	/// Handles the result of one catch. It marks the target as caught with the dealer's multiplier
	/// and shows the outcome, then the dealer either finishes or chooses again.
	/// </summary>
	public void proccessResultOne( string result ){
		Debug.Log( result );
		
		playerDealer.showCatchMark();
		
		playerDealer.resetWaitingMarker( 0f );
		
		Dictionary<string, object> responsedata = Json.Deserialize( result ) as Dictionary<string, object>;
		
		int position = (int)(long)responsedata["index"];
		bool win = "win" == responsedata["result"] as string;
		
		players[MappedIndex(position)].win = win;
		players[MappedIndex(position)].catched = true;
		players[MappedIndex(position)].catchedMultiple = playerDealer.multiplier;
		
		// The local player gets the caught marker, a sound and, one second later, the win or lose
		// banner.
		if( position == playerSeat ){
			StartCoroutine(meCatchedResult( win ));
		}else{
			players[MappedIndex(position)].showCatchedWin();
		}
		
		// When nobody catchable is left, the dealer checks; otherwise the choice panel opens again
		// after 2.5 seconds.
		if(playerMe.dealer){
			int targetForChoice = 0;
			foreach(PlayerActor p in players){
				if( p.catchable ){
					targetForChoice++;
				}
			}
			
			if( targetForChoice == 0 ){
				dealerChoiceCheck();
			}else{
				Invoke("openDealerChoice", 2.5f );
			}
		}
	}
	
	private IEnumerator meCatchedResult( bool iswin ){
		playerMe.catchedMarker.SetActive( true );
		
		GameObject seplayer = GameObject.Find( "SEPlayer" );
		if( seplayer != null){
			seplayer.GetComponent<SEPlayer>().play( 15 );
		}
		
		yield return new WaitForSeconds( 1f );
		
		meWin.showResult( iswin );
	}
	#endregion
	
	/// <summary>
	/// Applies the round's money, clears the cards and checks funds. A non-dealer below betMin, or
	/// anyone below zero, leaves through OutOfMoney; otherwise game-done is sent after 2 seconds.
	/// </summary>
	public void proccedNextGame(){
		setTablebetView( dealerBet );
		playerDealer.SetDealerResultMoney();
		
		meWin.hideResult();
		
		removeAllPlayerCards();
		
		setBetMinMax();
		
		// The dealer is not held to betMin here; proccessDealerResult checks that on NEW_GAME.
		if( !playerMe.dealer ){
			if(playerMe.money < betMin ){
				OutOfMoney();
				return;
			}
		}
		
		if(playerMe.money < 0){
			OutOfMoney();
			return;
		}
		// OnStartingNewRound cancels this send if the next round starts first.
		Invoke("sendGameDone", 2f);
	}

	public void removeAllPlayerCards(){
		foreach( PlayerActor player in players ){
			if(player.imPlaying){
				player.sendAllCardsToDeck();
			}
			player.cleanView();
		}
	}

	/// <summary>
	/// Clearing sentGamestart lets callStartGame send again in the next round.
	/// </summary>
	public void sendGameDone(){
		Debug.Log("!!!   라운드 종료. RESULT_DONE 보냄.");
		Debug.Log("setting game is going false !!!!");
		sentGamestart = false;
		roomComm.sendResultDone();
	}
	
	/// <summary>
	/// Updates the table bet and dealer money from the server's dealer summary and reacts to the
	/// game state, then always acknowledges with GAME_DEALER_DONE.
	/// </summary>
	public void proccessDealerResult(string d_result){
		Debug.Log("*** *** *** dealer result +++ : "+d_result);
		
		Dictionary<string, object> packetJson = Json.Deserialize( d_result ) as Dictionary<string, object>;
		
		string game = packetJson["game"] as string;
		// This local hides the field of the same name; only the DEALER_THREE case passes it on
		// through setWarningCount.
		int warningCount = (int)(long)packetJson["warring_count"];
		
		int tableBatting = (int)(long)packetJson["table_batting"];
		long dealerMoney = (long)packetJson["dealer_money"];
		setTablebetView ( tableBatting );
		playerDealer.money = dealerMoney;
		
		switch(game){
			case "CONTINUE_GAME":
				break;
			case "DEALER_THREE":
				setWarningCount( warningCount );
				break;
			case "NEW_GAME":
				// An underfunded dealer leaves on NEW_GAME, but the acknowledgement below is still
				// sent.
				if( playerMe.dealer && playerMe.money<betMin ){
					OutOfMoney();
				}
				break;
		}
		
		roomComm.Send( PROTOCOL.GAME_DEALER_DONE );

		foreach(PlayerActor player in players){
			player.setDeckVisible(false);
		}
	}
	#endregion
	#region 소지금 소진
	/// <summary>
	/// Disconnects before showing the popup, so both buttons leave without disconnecting again.
	/// </summary>
	public void OutOfMoney(){
		GameObject seplayer = GameObject.Find( "SEPlayer" );
		if( seplayer != null){
			seplayer.GetComponent<SEPlayer>().play( 21 );
		}
		
		disconnect();
		popup1.setTitle (Lang.Instance.getValue("ExitGame"));
		popup1.setContent (Lang.Instance.getValue("LostAllMoney"));
		popup1.On(delegate(){
			ExitToLobby(false, 4f);
		}
		,delegate(){
			ExitToLobby(false, 4f);
		});
	}
	#endregion
	#region Jackpot Time
	/// <summary>
	/// Random.Range with int arguments excludes the upper bound, so JackpotCalc is 0–4 and the
	/// jackpot fires with a 1-in-5 chance.
	/// </summary>
	public bool JackpotTime()
	{
		Debug.Log("☆★☆★잭팟 계산☆★☆★");
		int JackpotCalc = Random.Range (0,5);   //이 부분에서 잭팟이 터질지 안터질지?
		Debug.Log("☆★☆★" + JackpotCalc + "☆★☆★");
		if(JackpotCalc == 0)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// The server sends a bare list, so it is wrapped as {"data": …} to parse as a dictionary.
	/// Every entry with win true passes its values to jackpotWin, then the show starts.
	/// </summary>
	public void onJackpotWinner(string winners)
	{
		string json = "{\"data\":" + winners + "}";
		Debug.Log("jackpot !!!!!!!!!!!!!!!! " + json);
		Dictionary<string, object> responsedata = Json.Deserialize( json ) as Dictionary<string, object>;

		List<object> data = responsedata ["data"] as List<object>;

		foreach( object dat in data ){
			Dictionary<string, object> myData = dat as Dictionary<string, object>;
			
			int position = (int)(long)myData["pos"];
			long bet = (long)myData["get_money"];
			long money = (long)myData["result_money"];
			bool win = (bool)myData["win"];
			if( win ){
				PlayerActor p = players[ MappedIndex( position ) ];
				jackpotWin.setValues(p.playerName, p.getProfileImage(), bet );
			}
		}
		jackpotWin.startShow(delegate {
			JackpotEnd(2.0f);
		});
	}
	
	/// <summary>
	/// Sends GAME_BONUS_DONE after delay seconds; onJackpotWinner passes 2 seconds.
	/// </summary>
	public void JackpotEnd(float delay)
	{
		Invoke("sendJackpotEnd" , delay);
	}

	public void sendJackpotEnd()
	{
		roomComm.Send( PROTOCOL.GAME_BONUS_DONE );
	}
	#endregion
	#region Sync
	/// <summary>
	/// Runs onPass once currentLock equals condition. Each call replaces passingLock, so every
	/// pending check waits for the newest condition.
	/// </summary>
	public void lock_try( CommOptions.LockingPhase condition, UnityEngine.Events.UnityAction onPass){
		passingLock = condition;
		StartCoroutine(lock_checking( onPass ));
	}
	
	/// <summary>
	/// Both fields become LOCK, so any lock_checking still waiting passes on its next frame.
	/// </summary>
	public void lock_reset(){
		currentLock = CommOptions.LockingPhase.LOCK;
		passingLock = CommOptions.LockingPhase.LOCK;
	}
	
	public CommOptions.LockingPhase currentLock;
	public CommOptions.LockingPhase passingLock;
	
	/// <summary>
	/// Checks once per frame; currentLock is public and is set from outside this class.
	/// </summary>
	private IEnumerator lock_checking( UnityEngine.Events.UnityAction onPass ){
		yield return new WaitUntil( delegate(){ return currentLock == passingLock;});
		
		if(onPass != null ){
			onPass();
		}
	}
	#endregion
	
	public CommOptions.PlayPhase nowDoing;
	public CommOptions.ServerPhase nowServerDoing;
	
	/// <summary>
	/// Pausing the app always leaves the room and disconnects.
	/// </summary>
	public void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			ExitToLobby(true, 4f);
		}
	}
	
	#region debugging
	
	public GameObject logger;
	public GameObject cheatView;
	
	private string cheatValue = string.Empty;
	private string cheatKey = "LLLRRR";
	private string cheatKey2 = "LLRRRL";
	
	public void onDebuggingButton(){
		if( logger.activeInHierarchy ){
			logger.SetActive(false);
		}else{
			logger.SetActive(true);
		}
	}
	
	/// <summary>
	/// Buttons 2 and 3 append L or R. A sequence over ten characters is dropped before the next
	/// letter, so it never grows past eleven.
	/// </summary>
	public void onDebuggingButton2(){
		if( cheatValue.Length > 10 ){
			cheatValue = string.Empty;
		}
		cheatValue += "L";
	}

	public void onDebuggingButton3(){
		if( cheatValue.Length > 10 ){
			cheatValue = string.Empty;
		}
		cheatValue += "R";
	}
	
	/// <summary>
	/// If bot mode is on, any call just turns it off. Otherwise a sequence equal to cheatKey turns
	/// bot mode on, one equal to cheatKey2 shows the debug view, and the sequence is always
	/// cleared.
	/// </summary>
	public void resetCheat(){
		if( botPlaying ){
			Debug.Log("bot play disabled ******************");
			botPlaying = false;
			cheatView.SetActive(false);
			return;
		}
		if( cheatValue == cheatKey){
			Debug.Log("bot play enabled *****************");
			cheatView.SetActive(true);
			botPlaying = true;
		}
		
		// The debug view closes on every call that gets this far; only a matching sequence opens
		// it again.
		if( debugView.activeInHierarchy ){
			debugView.SetActive(false);
		}
		if( cheatValue == cheatKey2){
			debugView.SetActive(true);
		}
		cheatValue = string.Empty;
	}
	
	/// <summary>
	/// Sets the slider to its maximum by SendMessage, then bets through the normal confirm path.
	/// </summary>
	public void botPlay_bet(){
		betView.SendMessage("setBetMax");
		confirmBetting();
	}
	
	/// <summary>
	/// Skipped when the local player is auto, because openDrawChoice forces that case. A sum above
	/// 4 checks; otherwise it draws.
	/// </summary>
	public void botPlay_draw(){
		if( !playerMe.auto ){
			if( CardDefine.CardInt.getSumSKM( cardBuffer ) > 4 ){
				checkThirdCard();
			} else {
				callThirdCard();
			}
		}
	}
	
	public void botPlay_dealer(){
		if( !playerMe.auto ){
			if( CardDefine.CardInt.getSumSKM( cardBuffer ) > 4 ){
				dealerChoiceCheck();
			} else {
				dealerChoiceDraw();
			}
		}
	}
	
	public void onAutoplay( bool on ){
		botPlaying = on;
		
		cheatView.SetActive(on);
	}
	
	public void onLog( bool on ){
		if( on ){
			debugView.SetActive(true);
		}else{
			if( debugView.activeInHierarchy ){
				debugView.SetActive(false);
			}
		}
	}
	#endregion
	
	#region 딜러 체크
	public bool isAllUserDealerFail = false;
	
	public void AllUserDealerFail(){
		isAllUserDealerFail = true;
	}
	
	public int GetSeatCount()
	{
		int seatCount = 0;
		foreach( var p in players ){
			if( !p.emptySeat ){
				seatCount++;
			}
		}
		return seatCount;
	}
	
	/// <summary>
	/// The popup appears only when the dealer-fail flag is set and all eight seats are filled.
	/// </summary>
	public void AllUserDealerCheck(){
		
		if(isAllUserDealerFail && GetSeatCount() == 8)
		{
			popup1.setTitle (Lang.Instance.getValue("Error"));
			popup1.setContent (Lang.Instance.getValue("AllUserDealerFail"));
			popup1.On(null, null);
		}
		
	}
	#endregion
}
