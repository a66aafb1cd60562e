/*
 * Presents one seat at the table: whether it is empty, the player's name, money, bet, cards,
 * dealer and catch markers, and results. Other game code sets the state through setPlayerInfo,
 * setBet, setDeck and the result buffers, and these methods drive the card animations and the
 * floating money text. Setting money or emptySeat also refreshes the view through their setters.
 * Seat position 7 gets special handling: it loads the user's own portrait, shows the coin word,
 * always opens its cards and hands its win display to PlayManager. Auto and the multiplier are
 * always derived from finalCards.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using CardDefine;

public class PlayerActor : MonoBehaviour
{
    public GameObject dealerMarker, dealerPanel;
    public GameObject catchMarker, catchedMarker;
    public Waitingtimer waitingMarker;
    public Text betText;
    public Transform mainDeck;
    public HandPosition handPosOpen, handPosClose;
    public Text allMoneyView;
    public GameObject autoMark, CheckMark,WinMoneyView;
    public PlayerChatView chatView;
    public EmoticonView emoView;
    public WinnerView winnerView;
    public ScoreMultiView scoreView;

    public bool dealer { get; set; }
    private bool _emptySeat = true;
    public bool emptySeat
    {
        get { return _emptySeat; }
        // Assigning goes through setSeatEmpty, so the panel fades as well.
        set { setSeatEmpty(value); }
    }
    public bool nonPlaying { get; set; }
    public string playerName { get; set; }
    public int seatIndex { get; set; }
    public int positionInClient { get; set; }
    private long _money;
    public long money
    {
        get { return _money; }
        set
        {
            _money = value;
            // Every assignment refreshes the money text, including the reset to 0 in reset.
            setMoneyView();
        }
    }
    public int betSize { get; set; }
    /// <summary>
    /// Counts only occupied seats that are taking part. Most card animations return early when this
    /// is false.
    /// </summary>
    public bool imPlaying { get { return !emptySeat && !nonPlaying; } }
    public bool auto { get; set; }
    public int multiplier { get; set; }// 배율
    public int winPlace { get; set; }
    public bool win { get; set; }
    private float betWaitTime;

    /// <summary>
    /// A seat can be caught only if it is playing, is not the dealer, has not been caught already
    /// and is not auto.
    /// </summary>
    public bool catchable { get { return imPlaying && !dealer && !catched && !auto; } }
    public bool catched { get; set; }
    public int catchedMultiple { get; set; }
    /// <summary>
    /// 결과창 투두용 
    /// </summary>
    // 차감 받은 돈or 딜러 배팅 돈 => 화면 돈등이 변할때 투두를 띄운다.
    public int winMoneyBuffer { get; set; }// 딜러 서버가 보내서
    // 초기화 되기 전에 띄워야 함으로 이값을 사용한다. (money가 되살아나므로 money로 정산 못함)
    public long ResultMoneyBuffer { get; set; }

    public CardDeck myCards;
    public int[] finalCards;        // 처음 지급 시 저장해 놓아서, 이모티콘에 바로 쓰기 위함
    /// <summary>
    /// Reset to 0 when the deck is emptied or changed, and raised by one each time a draw throw
    /// starts.
    /// </summary>
    public int cardHavingForAni;    // 처음 지급 시 저장해 놓아서, 이모티콘에 바로 쓰기 위함
    private bool isAutoOn;  //auto 빵사운드를 위함

    void Start()
    {
    }

    public void reset()
    {
        // emptySeat and money go through their setters, so the seat dims and its money text resets
        // here.
        this.emptySeat = true;
        this.nonPlaying = true;
        this.playerName = string.Empty;
        this.seatIndex = -1;
        this.money = 0;
        this.betSize = 0;
        this.SetDealer(false);
        this.setDeckVisible(false);
        myCards.setEmpty();
        winnerView.OffEffect();
        betText.text = string.Empty;
        transform.FindChild("NameView").gameObject.GetComponent<Text>().text = this.playerName;
        waitingMarker.gameObject.SetActive(false);
    }

    public void cleanView()
    {
        this.showWin(false);
        this.showAutoMark(false);
        this.showScoreMultiMark(false);
        this.catchMarker.GetComponent<CatchMark>().Hide();
        this.catchedMarker.SetActive(false);
        // Cleared here so the auto sound can play again in the next round.
        this.isAutoOn = false;
    }

    private void setSeatEmpty(bool value)
    {
        this._emptySeat = value;
        allMoneyView.gameObject.SetActive(!value);
        // An empty seat is drawn at half alpha, and its profile frame is hidden by alpha 0.
        transform.Find("MainPanel").GetComponent<Image>().color = new Color(1, 1, 1, value ? 0.5f : 1f);
        transform.Find("profile/profileImage").GetComponent<Image>().color = new Color(1, 1, 1, value ? 0.5f : 1f);// 내 이미지랑 색이 겹쳐서 겹치는 색으로 바꿨음 원래 color = 검은색.
        transform.Find("profile").GetComponent<Image>().color = new Color(1, 1, 1, value ? 0 : 1);
    }

    public void setMoneyView()
    {
        // The else belongs to the inner test, so nothing is written when allMoneyView is null.
        if (allMoneyView != null)
            if (positionInClient == 7)
                allMoneyView.text = string.Format("{0:N0}", money) + " " + Lang.Instance.getValue("Coin");
            else
                allMoneyView.text = string.Format("{0:N0}", money);
    }
    public void loadProfileImage(string profileImageUrl){
		if(string.IsNullOrEmpty(profileImageUrl)){
			this.setProfileImageBasic ();
		    return;
        }
		
		// The sprite arrives later through the callback. Any image shown meanwhile stays until
		// then.
		ImageManager.Instance.GetImageOfURL(profileImageUrl,
		    delegate(Sprite t) {
				this.setProfileImage(t);
				return;
			}
        );
	}

    public void setProfileImage()
    {
        // Only seat 7 loads a portrait here, from the user's own info.
        if (positionInClient == 7)// 자기만 돌리게
        {
            this.loadProfileImage(USER.MyInfo.portraitURL);
        }
        else
        {
            var DB = GameObject.Find("DBCommunicator").GetComponent<DBComm>();
        }
    }

    public void setProfileImageBasic(){
        this.setProfileImage(GameObject.Find ("PlayManager").GetComponent<PlayManager> ().profileBasic);
	}

	public void setProfileImage(Sprite spr){
		Transform profile = this.transform.Find ("profile").Find ("profileImage");
        profile.gameObject.GetComponent<Image>().sprite = spr;
    }

    public Sprite getProfileImage()
    {
        Transform profile = this.transform.Find("profile").Find("profileImage");
        return profile.gameObject.GetComponent<Image>().sprite;
    }

    public void setPlayerInfo(string pname, int seatIndex, int posInClient, long money)
    {
        // The emptySeat and money setters restore full alpha and update the money text.
        this.emptySeat = false;
        this.playerName = pname;
        this.seatIndex = seatIndex;
        this.positionInClient = posInClient;
        this.money = money;
        transform.FindChild("NameView").gameObject.GetComponent<Text>().text = pname;
    }

    public void SetDealer(bool ok)
    {
        if(ok) { Debug.Log(playerName + ": 만세 내가 딜러다 "); }
        dealer = ok;
        dealerMarker.SetActive(dealer);
        dealerPanel.SetActive(dealer);
    }

    public void sayChat(string text)
    {
        chatView.ShowChat(text);
    }

    public void sayEmo(int emo)
    {
        emoView.Show(emo);
    }

    public void startWaitMarker(float waitingTime, UnityAction onDone)
    {
        waitingMarker.gameObject.SetActive(true);
        waitingMarker.startCountDown(waitingTime, onDone);
    }

    public void stopWaitingMarker()
    {
        waitingMarker.stopCountDown();
    }

    public void resetWaitingMarker(float newTimeCount)
    {
        waitingMarker.resetCountTo(newTimeCount);
    }

    public void startBettingWait(float waitingTime)
    {
        // No wait marker is shown for the dealer or for seats that are not playing. No callback is
        // passed, so nothing runs when the wait ends.
        if (nonPlaying || emptySeat || dealer)
            return;
        betWaitTime = waitingTime;
        startWaitMarker(betWaitTime, null);
    }

    /// <summary>
    /// 베팅 뷰를 설정한다.
    /// </summary>
    public void setBet(int betting, bool SoundOn)
    {
        setBet(betting);
        if (SoundOn)
        {
            GameObject seplayer = GameObject.Find("SEPlayer");
            if (seplayer != null)
            {
                seplayer.GetComponent<SEPlayer>().play(9);
            }
        }
    }

    public void setBet(int betting) // + ani
    {
        // The bet has arrived, so the seat's wait timer is stopped before the amount is shown.
        stopWaitingMarker();
        betSize = betting;
        betText.text = CG.Numbers.NumberOut.ToLMB(betSize);
        StartCoroutine(startBetTextAni());
    }

    private IEnumerator startBetTextAni()
    {
        float timer = 0;
        float endtime = 0.3f;
        float scale = 0;
        float endScale = 1f;
        while (timer < endtime)
        {
            timer += Time.deltaTime;
            if (timer >= endtime)
            {
                timer = endtime;
            }
            // The bet text grows from 0 to full size over 0.3 seconds. The timer is capped so the
            // last frame lands at the end.
            scale = Helper.Easer.ElasticOut(timer, 0, endScale, endtime);
            betText.transform.localScale = new Vector3(scale, scale, 1f);
            yield return new WaitForEndOfFrame();
        }
    }

    // 지급

    public void emptyDeck()
    {
        cardHavingForAni = 0;
        myCards.setEmpty();
    }

    public void setDeck(int[] card, bool isJustChange)
    {
        // A change only replaces the cards in the deck. A fresh deal empties the deck first and
        // makes the cards visible.
        if (isJustChange)
        {
            cardHavingForAni = 0;
            myCards.change(card);
        }
        else
        {
            emptyDeck();
            myCards.set(card);
            setDeckVisible(true);
        }

        // The array is stored before judgeScores because auto and multiplier are computed from
        // finalCards.
        finalCards = card;

        judgeScores();
    }

    public void setDeckVisible(bool visible)
    {
        myCards.showAll(visible);
    }
	
	public void sendAllCardsToDeck(){
		// count is read once, so the loop runs for the starting number of cards even if Count
		// changes as cards move.
		for (int i = 0, count = myCards.Count; i < count; i++) {
			Card card = myCards.getFromTop();
			card.moveTo(this.mainDeck.GetComponent<CardDeck>(),CardDeck.TOP,null);//일단 반복 지급형으로 한장씩 더해 준다.
		}
	}

    public void judgeScores()
    {
        // 카드로 부터 뽑아냄
        this.auto = CardInt.isAuto(finalCards);
        this.multiplier = CardInt.getMultiplier(finalCards);
    }

    public void openAllCards()
    {
        // Each card i slides to open slot i in 0.2 seconds, and then the auto and multiplier marks
        // are refreshed.
        for (int i = 0; i < myCards.Count; i++)
        {
            myCards.Pick(i).show(true);
            Vector3 point = handPosOpen.get(i).position;
            Quaternion rot = handPosOpen.get(i).localRotation;
            myCards.Pick(i).OpenFast(point, rot, 0.2f, null);
        }
        this.judgeScores();
        showAutoMark(true);
        showScoreMultiMark(true);
    }

    public void setCardsInHandPosition()
    {
        for (int i = 0; i < myCards.Count; i++)
        {
            Vector3 point = handPosClose.get(i).position;
            Quaternion rot = handPosClose.get(i).localRotation;
            myCards.Pick(i).OpenFast(point, rot, 0.2f, null);
        }
    }

    public void setCardsInHandPositionNoAni()
    {
        for (int i = 0; i < myCards.Count; i++)
        {
            Vector3 point = handPosClose.get(i).position;
            Quaternion rot = handPosClose.get(i).localRotation;
            // These versions set positions directly with no animation, for example to restore a
            // table already in progress.
            myCards.Pick(i).transform.position = point;
            myCards.Pick(i).transform.localRotation = rot;
        }
    }

    public void setCardsOpenPosition()
    {
        for (int i = 0; i < myCards.Count; i++)
        {
            Vector3 point = handPosOpen.get(i).position;
            Quaternion rot = handPosOpen.get(i).localRotation;
            myCards.Pick(i).transform.position = point;
            myCards.Pick(i).transform.localRotation = rot;
        }
        this.judgeScores();
        showAutoMark(true);
        showScoreMultiMark(true);
    }

    public void setCardsMainPosition()
    {
        for (int i = 0; i < myCards.Count; i++)
        {
            // Stacks every card on the main deck with zero rotation.
            myCards.Pick(i).transform.position = mainDeck.position;
            myCards.Pick(i).transform.localEulerAngles = new Vector3(0, 0, 0);
        }
    }

    public void StartDrawAni(int cardindex, float delayTime, bool openAfterDone, UnityAction onDone)
    {
        if (!imPlaying)
            return;
        StartCoroutine(delayedDrawAni(cardindex, delayTime, openAfterDone, onDone));
    }

    // 3번째 카드 지급시의 처리
    public void StartThirdCardDrawAniMe(float delayTime, UnityAction onDone)
    {
        // There is no imPlaying check here, unlike the other draw starters. After the throw, the
        // caller's onDone runs first, and then scores and the auto mark are updated.
        StartCoroutine(
            delayedDrawAni(2, delayTime, false, delegate ()
            {
                if (onDone != null)
                    onDone();
                this.judgeScores();
                showAutoMark(true);
            }
        ));
    }


    // 3번째 카드 지급시의 처리
    public void StartThirdCardDrawAni(float delayTime, UnityAction onDone)
    {
        if (!imPlaying)
            return;

        // With fewer than three cards there is no third card to throw, so a check mark is shown
        // after the delay.
        if(myCards.Count < 3)
            StartCoroutine(delayedCheckAni(delayTime, onDone));
        else
            StartCoroutine(delayedDrawAni(2, delayTime, false, onDone));
    }

    public void StartThirdCardDrawAni(float delayTime)
    {
        if (!imPlaying)
            return;

        if (myCards.Count < 3)
            StartCoroutine(delayedCheckAni(delayTime, onThirdCardDone));
        else
            StartCoroutine(delayedDrawAni(2, delayTime, false, onThirdCardDone));
    }

    private IEnumerator delayedCheckAni(float delayTime, UnityAction onDone)
    {
        yield return new WaitForSeconds(delayTime);

        // Auto seats and the dealer never show the check mark.
        if (!auto && !dealer)
            showCheckMark();
        if (onDone != null)
            onDone();
    }

    /// <summary>
    /// 화창 버튼 활성화 직전까지 카드 지급 뒤집기 모두 올라가는데 시간 둘다 0.8초 
    /// </summary>
    private IEnumerator delayedDrawAni(int cardindex, float delayTime, bool openAfterDone, UnityAction onDone)
    {
        // The card is hidden through the delay so it does not appear before its throw starts.
        myCards.Pick(cardindex).show(false);
        myCards.Pick(cardindex).ShowingUp = false;
        yield return new WaitForSeconds(delayTime);
        myCards.Pick(cardindex).show(true);
        // Card.moveTo를 사용하면 카드 에니 플레이 시 끊겨서 테스트 해본 것. 
        myCards.Pick(cardindex).ThrowFast(mainDeck.position, myCards.transform.position, 0.8f, onDone);
        // The counter rises when the throw starts, not when it lands.
        cardHavingForAni++;   // 본인 플레이어는 딜러가 마지막 에니메이션 플레이어인지 이걸로 구해서 확인함.
    }

    public void onThirdCardDone()
    {
        if (auto)
        {
            Debug.Log(seatIndex + " : 나는 오토입니다.");
        }
        if (multiplier > 1)
        {
            Debug.Log(seatIndex + " : 나는 " + multiplier + " 배 입니다.");
        }
        setCardsInHandPosition();
        // Seat 7 and auto seats reveal their cards at once. Other seats stay face down in the
        // closed hand slots.
        if (positionInClient == 7|| auto)
		{
			openAllCards();
		}
    }

    public void closeAllCards()
    {
        for (int i = 0; i < myCards.Count; i++)
        {
            myCards.Pick(i).ShowingUp = false;
        }
    }
    
    public void showCheckMark()
    {
        CheckMark.GetComponent<Animator>().SetTrigger("Go");
        GameObject seplayer = GameObject.Find("SEPlayer");
        if (seplayer != null)
        {
            seplayer.GetComponent<SEPlayer>().play(25);
        }
    }

    public void showAutoMark(bool show)
    {
        if (show)
        {
            if (auto)
            {
                if (this.positionInClient != 7)
                {
                    // The auto sound plays once per round for seats other than 7. cleanView clears
                    // the flag.
                    if (this.isAutoOn == false)
                    {
                        GameObject seplayer = GameObject.Find("SEPlayer");
                        if (seplayer != null)
                        {
                            seplayer.GetComponent<SEPlayer>().play(24);
                        }
                        this.isAutoOn = true;
                    }
                }
            }
            autoMark.SetActive(auto);
        }
        else
            autoMark.SetActive(false);
    }

    public void showScoreMultiMark(bool show)
    {
        // The multiplier view is shown only for values of 2 or more. Otherwise it is hidden even
        // when show is true.
        if (show && multiplier > 1) // show면서 멀티플이 2 이상일 때
        {
            scoreView.gameObject.SetActive(true);
            scoreView.showScore(multiplier);
        }
        else
            scoreView.hideScore();
    }

    public void showWin(bool show)
    {
        // Seat 7's win display belongs to PlayManager, so this seat's own winner effect is not
        // used for it.
        if (positionInClient == 7)
            GameObject.Find("PlayManager").GetComponent<PlayManager>().showMeWin(show, this.win);
        else if (show)
        {
            winnerView.OnWinEffect(this.win);

            setDeckVisible(true);
            showAutoMark(false);
        }
        else
        {
            winnerView.OffEffect();
        }
    }

    public void showCatchedWin()
    {
        StartCoroutine(showCatchedWinJob());
    }
    private IEnumerator showCatchedWinJob()
    {
        // The steps run in order: catched marker and sound at 0.75 s, cards opened at 1.75 s, and
        // the win shown at 2.5 s.
        yield return new WaitForSeconds(0.75f);
        catchedMarker.SetActive(true);
        GameObject seplayer = GameObject.Find("SEPlayer");
        if (seplayer != null)
        {
            seplayer.GetComponent<SEPlayer>().play(15);
        }
        yield return new WaitForSeconds(1f);
        this.openAllCards();
        yield return new WaitForSeconds(0.75f);
        showWin(true);
    }

    public void showResultDelayed(float delay)
    {
        // Invoke looks the method up by name, so renaming showResult would break the delayed call.
        Invoke("showResult", delay);
    }

    private void showResult()
    {
        long moneyprior;
        if (win)
            moneyprior = money + this.betSize + this.winMoneyBuffer;
        else
            if (winMoneyBuffer <= money + this.betSize)
            moneyprior = money + this.betSize - this.winMoneyBuffer;
        else
            moneyprior = 0;
        // money is replaced with the buffered final balance, not computed from the bet and the win
        // amount.
        this.money = this.ResultMoneyBuffer; //초과형 배팅금을 보냄. 

        showWin(true);
        // Example: a win with winMoneyBuffer 1500 shows "+1,500" in gold, and a loss shows
        // "-1,500" in red. Zero shows nothing.
        if (winMoneyBuffer != 0)
        {

            if (win)
                ShowWinMoney("+" + string.Format("{0:N0}", winMoneyBuffer), new Color(0.94f, 0.76f, 0.27f));
            else
                ShowWinMoney("-" + string.Format("{0:N0}", winMoneyBuffer), Color.red);
        }

        betText.text = 0 + string.Empty;
        // 최종 자기 결말을 본다.
        openAllCards();
    }

    public void ShowWinMoney(string toOut, Color color)
    {
        // Each call creates a new floating text at the money label's position under this seat. Its
        // Animator trigger "Go" plays the effect.
        GameObject winMoney = Instantiate(WinMoneyView);
        winMoney.transform.SetParent(this.transform);
        winMoney.transform.localPosition = allMoneyView.transform.localPosition;
        winMoney.GetComponent<Text>().color = color;
        winMoney.GetComponent<Text>().text = toOut;
        winMoney.GetComponent<Animator>().SetTrigger("Go");
        winMoneyDoneAction();
    }

    private void winMoneyDoneAction()
    {
        GameObject seplayer = GameObject.Find("SEPlayer");
        if (seplayer != null)
        {
            seplayer.GetComponent<SEPlayer>().play(9);
        }
    }

    // 딜러용 결과 함수는 따로 뺄것. 턴의 끝에 딜러 전용으로 사용.
    public void ShowDealerResult(float delay, int getMoney)
    {
        StartCoroutine(DealerResultJob(delay,getMoney));
    }

    private IEnumerator DealerResultJob(float delay,int moneywin)
    {
        yield return new WaitForSeconds(delay);
        // A negative amount already carries its minus sign in N0 formatting, so only gains get a
        // "+".
        if (moneywin > 0)
            ShowWinMoney("+" + string.Format("{0:N0}", moneywin), new Color(0.94f, 0.76f, 0.27f));
        else
            ShowWinMoney(string.Format("{0:N0}", moneywin), Color.red);
        // The dealer's bet text shows the running total and never goes below 0. Example: 500 plus
        // -800 is -300, which is shown as 0.
        betSize += moneywin;
        if(betSize >= 0)
            betText.text = string.Format("{0:N0}", betSize);
        else
            betText.text = 0+string.Empty;

        StartCoroutine(startBetTextAni());
    }

    public void SetDealerResultMoney()
    {
        // Only the dealer seat takes the buffered balance here.
        if(dealer)
        {
            this.money = this.ResultMoneyBuffer;
        }
    }

    //술래 몬 기능 추가.
    public void showCatchMark()
    {
        // The catch marker appears only on the dealer's seat.
        if(dealer)
        {
            catchMarker.GetComponent<CatchMark>().Show();
        }
    }
}
