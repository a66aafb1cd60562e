/*
 * Sends the game's web requests as HTTP POSTs from one persistent MonoBehaviour, using one
 * coroutine per request. Each public method starts a matching Job coroutine. The Job turns on a
 * WaitSpinner if the scene has one and builds a body: SimpleJSON text, usually run through
 * AesBase64Wrapper.encrypt, or a single space. It posts the body with the shared text/plain header
 * and waits in TimeOut for about five seconds. A request that is still running after that wait, or
 * that reports an error, counts as failed. Otherwise the reply is decrypted or parsed where needed
 * and written into USER state, UI panels or the caller's delegate.
 */
using FreeNet;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using delme;

/// <summary>
/// Only one instance is kept, reached through Instance. Every request runs as a coroutine on this
/// component, so destroying it stops all requests in progress.
/// </summary>
public class WebProtocolManager : MonoBehaviour
{
	/// <summary>
	/// Seconds TimeOut waits before giving up. It is compared against summed frame times, so the
	/// cutoff falls on the first frame after 5.0 s have passed.
	/// </summary>
	private const float TIMEOUT = 5.0f;

	/// <summary>
	/// Set by the first Awake and kept across scene loads; later copies remove themselves.
	/// </summary>
	public static WebProtocolManager Instance;
	/// <summary>
	/// Base address for every endpoint. The URL properties below are recomputed on each read, so
	/// reassigning this at run time redirects all later requests.
	/// </summary>
	public static string WEB_URL = "http://203.0.113.10:8080/";
	static string URL_SIGNUP => WEB_URL + "Game/user/signup";
	static string URL_LOGIN => WEB_URL + "Game/user/login";
    static string URL_DEPOSIT => WEB_URL + "Game/event/in_call_money";
    static string URL_WITHDRAW => WEB_URL + "Game/event/out_call_money";
    static string URL_INOUTLIST => WEB_URL + "Game/event/in_out_list";
    static string URL_JACKPOTMONEY => WEB_URL + "Game/info/jackpot_money";
    static string URL_MYINFO => WEB_URL + "Game/info/myinfo";

    static string URL_ROOM => WEB_URL + "Game/room/get_info";

    static string URL_CHANEL => WEB_URL + "Game/ip_status/get_ip_info";

    static string URL_CONNECTINFO => WEB_URL + "Game/in_game/server_info";

    static string URL_HELPBANK => WEB_URL + "Game/help/bank_info";

    static string URL_HELPINFO => WEB_URL + "Game/help/info";

    static string URL_NOTICE => WEB_URL + "Adm/event/get_valid_notice";

    static string URL_EDITINFO => WEB_URL + "Game/user/update_info";

    /// <summary>
    /// Headers shared by every post. The dictionary stays empty until Start adds Content-Type, so a
    /// request made before Start runs is sent without that header.
    /// </summary>
    Dictionary<string, string> text_headers = new Dictionary<string,string>();

	void Awake()
	{
		// The first instance registers itself and is kept through scene changes by
		// DontDestroyOnLoad.
		if (Instance == null) {
			Instance = this;
			DontDestroyOnLoad (this);
		}
		else if (Instance != this) {
			// A later copy, such as one created when the scene holding this object loads again,
			// destroys its whole GameObject so Instance stays unique.
			Destroy (gameObject);
		}
	}

	void Start()
	{
        // Dictionary.Add throws on a duplicate key. Start runs once per component, so the entry is
        // added only once.
        text_headers.Add( "Content-Type", "text/plain");
	}

	IEnumerator TimeOut(WWW www, bool isMessage)
	{
		float timer = 0f;
		bool failed = false;
		while (!www.isDone)
		{
			if (timer > TIMEOUT)
			{
				failed = true;
				break;
			}
			// Time.deltaTime is scaled game time. With Time.timeScale at zero the timer never
			// advances, so the loop waits until the request completes.
			timer += Time.deltaTime;
			// The check runs once per frame, after rendering.
			yield return new WaitForEndOfFrame();
		}

		if (failed && isMessage)
		{
			UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("TimeOut"));
		}
	}

    /// <summary>
    /// Every field comes from USER.MyInfo, so the sign-up form must fill it in before this call.
    /// </summary>
    public void SignUp()
    {
        StartCoroutine( SignUpJob() );
    }

    IEnumerator SignUpJob()
    {
        Debug.Log("SignUp");

        // Finds any WaitSpinner in the scene; without one, the request runs with no busy
        // indicator. The 0.1 s wait gives the spinner time to appear before the work starts. Every
        // Job below follows this same pattern.
        WaitSpinner pleaseWait = GameObject.FindObjectOfType<WaitSpinner>();
        if (pleaseWait != null)
        {
            pleaseWait.On();
            yield return new WaitForSeconds(0.1f);
        }

        SimpleJSON.JSONNode node = new SimpleJSON.JSONClass();

        node["user_id"] = (USER.MyInfo.loginId);
        node["password"] = (USER.MyInfo.loginPw);
        node["manager_code"] = (USER.MyInfo.manager_code);
        // AsInt stores the number as a string, so ToString writes "money":"0"; the Replace before
        // encryption turns it back into a bare number.
        node["money"].AsInt = 0;
        node["b_info"] = (USER.MyInfo.b_info);
        node["phone_nm"] = (USER.MyInfo.phone);
        node["nick_name"] = (USER.MyInfo.name);
        node["login_en"].AsInt = 0;
        node["login_st"].AsInt = 0;
        node["fcm_key"] = (AndroidManager.instance.regId);
        node["datetime"] = (string.Empty);

        Debug.Log("Send  : " + USER.MyInfo.loginId);

        // Every JSON string "0" becomes 0, for example "login_st":"0" becomes "login_st":0. A text
        // field whose value is exactly "0", such as a manager code, is unquoted as well. The
        // result is encrypted and then sent as the UTF-8 bytes of the encrypted text.
        string encrypted = AesBase64Wrapper.encrypt(node.ToString().Replace("\"0\"", "0"));
        byte[] sending = Encoding.UTF8.GetBytes(encrypted);

        WWW www = new WWW(URL_SIGNUP, sending, text_headers);
        // This coroutine pauses until TimeOut ends. With isMessage true, a wait that expires also
        // shows the timeout message.
        yield return StartCoroutine(TimeOut(www, true));

        // A request still running after the wait fails exactly like a transport error. Dispose
        // releases the request either way.
        if (!www.isDone || www.error != null)
        {
            Debug.Log("SignUp Fail");
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("NetworkError"));
            www.Dispose();
            www = null;
        }
        else
        {
            Debug.Log("SignUp result : " + www.text);

            // The server replies with a bare code string, and each known code maps to a localized
            // message. A reply that matches none of them only reaches the log, and the spinner is
            // still turned off.
            switch (www.text)
            {
                case "121":
                    Debug.Log("USER_ID_DUPLICATION");
                    UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("IDDuplicate"), Lang.Instance.getValue("Error"));
                    break;

                case "122":
                    Debug.Log("USER_NICKNAME_DUPLICATION");
                    UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("NicknameDuplicate"), Lang.Instance.getValue("Error"));
                    break;

                case "123":
                    Debug.Log("USER_PHONENUMBER_DUPLICATION");
                    UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("PhoneDuplicate"), Lang.Instance.getValue("Error"));
                    break;

                case "124":
                    Debug.Log("MANAGER_CODE_NOT_MATCHING");
                    UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("NoMatchManagerCode"), Lang.Instance.getValue("Error"));
                    break;

                case "125":
                    Debug.Log("USER_SIGN_UP_FAIL");
                    UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("SignUpFail"), Lang.Instance.getValue("Error"));
                    break;

                case "100":
                    Debug.Log("USER_SIGN_UP_SUCCESS");
                    // On success the title screen returns to its main panel before the
                    // confirmation box opens.
                    GameManager.Instance.GetFrameworkTitle().SetPanelMode(Framework_Title.PanelMode.Main);
                    UIManager.Instance.MessageBox(Lang.Instance.getValue("Registered"), Lang.Instance.getValue("Register"));
                    break;
            }
        }

        if (pleaseWait != null)
        {
            pleaseWait.Off();
        }
    }

    /// <summary>
    /// Sends the stored login id and password together with the device's FCM registration id.
    /// </summary>
    public void Login()
    {
        StartCoroutine(LoginJob());
    }

    IEnumerator LoginJob()
    {
        Debug.Log("Login");

        WaitSpinner pleaseWait = GameObject.FindObjectOfType<WaitSpinner>();
        if (pleaseWait != null)
        {
            pleaseWait.On();
            yield return new WaitForSeconds(0.1f);
        }

        SimpleJSON.JSONNode node = new SimpleJSON.JSONClass();
        node["user_id"] = (USER.MyInfo.loginId);
        node["password"] = (USER.MyInfo.loginPw);
        node["fcm_key"] = (AndroidManager.instance.regId);

        Debug.Log("Send  : " + USER.MyInfo.loginId);

        // No quoted-zero rewrite is applied here, since all three fields are plain strings.
        string encrypted = AesBase64Wrapper.encrypt(node.ToString());
        byte[] sending = Encoding.UTF8.GetBytes(encrypted);

        WWW www = new WWW(URL_LOGIN, sending, text_headers);
        yield return StartCoroutine(TimeOut(www, true));

        if (!www.isDone || www.error != null)
        {
            Debug.Log("USER_LOGIN_FAIL : " + www.error);
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("LoginFail"), Lang.Instance.getValue("Error"));
            // After a failure, the sign-in button on the main title panel is re-enabled so the
            // user can try again. The cast expects the Main panel to be a Panel_Title_Main.
            Panel_Title_Main panel = (Panel_Title_Main)GameManager.Instance.GetFrameworkTitle().GetPanel(Framework_Title.PanelMode.Main);
            if(panel != null)
            {
                panel.m_ButtonSignIn.interactable = true;
            }
            www.Dispose();
            www = null;
        }
        else
        {
            // The decrypted reply carries nested objects as quoted strings. Removing the quote
            // before each { and after each } turns "key":"{...}" into "key":{...}, so the whole
            // text parses as one object.
            String json = AesBase64Wrapper.decrypt(www.text).Replace("\"{","{").Replace("}\"","}");
            Debug.Log("Login result : " + json);

            // Any reply that arrives is treated as a successful login: MyInfo is overwritten, the
            // id is saved as the last login, and the game moves to the lobby.
            USER.MyInfo.Deserealize(json);
            

            PREF.SetLastLoginId(USER.MyInfo.loginId);
            GameManager.Instance.ToLobby();
        }

        if (pleaseWait != null)
        {
            pleaseWait.Off();
        }
    }

    public void CallDeposit(string coin, string info)
    {
        StartCoroutine( CallDepositJob(coin,info) );
    }

    /// <summary>
    /// Public, so a caller can yield on it and continue only after the deposit request has
    /// finished.
    /// </summary>
    public IEnumerator CallDepositJob(string coin, string info)
    {
        Debug.Log("CallDeposit");

        WaitSpinner pleaseWait = GameObject.FindObjectOfType<WaitSpinner>();
        if (pleaseWait != null)
        {
            pleaseWait.On();
            yield return new WaitForSeconds(0.1f);
        }

        SimpleJSON.JSONNode node = new SimpleJSON.JSONClass();

        node["user_id"] = (USER.MyInfo.loginId);
        node["money"] = (coin);
        node["info"] = (info);

        Debug.Log("Send  : " + node.ToString());


        // Unquotes the money value. For example, coin "5000" turns "money":"5000" into
        // "money":5000. Any other field whose value is exactly the same text as coin is unquoted
        // too.
        string encrypted = AesBase64Wrapper.encrypt(node.ToString().Replace("\"" + coin + "\"", coin));
        byte[] sending = Encoding.UTF8.GetBytes(encrypted);

        WWW www = new WWW(URL_DEPOSIT, sending, text_headers);
        yield return StartCoroutine(TimeOut(www, true));

        Debug.Log("CallDeposit result : " + (www.isDone ? www.text : string.Empty));

        if (!www.isDone || www.error != null)
        {
            Debug.Log("Deposit fail");
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("DepositError"), Lang.Instance.getValue("Error"));
            www.Dispose();
            www = null;
        }
        else
        {
            Debug.Log("CallDeposit success");
            // Pressing OK on the success box refreshes the shop panel's breakdown list. GetMyInfo
            // starts at once, without waiting for OK, to reload the account data.
            UIManager.Instance.MessageBox(Lang.Instance.getValue("Success"),
                                            Lang.Instance.getValue("Deposit"),
                                            Lang.Instance.getValue("OK"),
                                            () => {
                                                Panel_Lobby_Shop panel = (Panel_Lobby_Shop)GameManager.Instance.GetFrameworkLobby().GetPanel(Framework_Lobby.PanelMode.Shop);
                                                panel.SetBreakdown();
                                            });
            GetMyInfo();
        }

        if (pleaseWait != null)
        {
            pleaseWait.Off();
        }
    }

    public void CallWithdraw(string coin)
    {
        StartCoroutine(CallWithdrawJob(coin));
    }

    /// <summary>
    /// Public like CallDepositJob, so callers can wait for the withdraw request to end.
    /// </summary>
    public IEnumerator CallWithdrawJob(string coin)
    {
        Debug.Log("CallWithdraw");

        WaitSpinner pleaseWait = GameObject.FindObjectOfType<WaitSpinner>();
        if (pleaseWait != null)
        {
            pleaseWait.On();
            yield return new WaitForSeconds(0.1f);
        }

        SimpleJSON.JSONNode node = new SimpleJSON.JSONClass();

        node["user_id"] = (USER.MyInfo.loginId);
        node["money"] = (coin);

        Debug.Log("Send  : " + node.ToString());

        // Unquotes the withdraw amount in the same way as the deposit body.
        string encrypted = AesBase64Wrapper.encrypt(node.ToString().Replace("\"" + coin + "\"", coin));
        byte[] sending = Encoding.UTF8.GetBytes(encrypted);

        WWW www = new WWW(URL_WITHDRAW, sending, text_headers);
        yield return StartCoroutine(TimeOut(www, true));

        if (!www.isDone || www.error != null)
        {
            Debug.Log("Withdraw fail : " + www.error);
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("WithdrawError"), Lang.Instance.getValue("Error"));
            www.Dispose();
            www = null;
        }
        else
        {
            Debug.Log("CallWithdraw success");
            UIManager.Instance.MessageBox(Lang.Instance.getValue("Success"), Lang.Instance.getValue("Withdraw"),
                                                                            Lang.Instance.getValue("OK"), 
                                                                            ()=>
                                                                            {
                                                                                Panel_Lobby_Shop panel = (Panel_Lobby_Shop)GameManager.Instance.GetFrameworkLobby().GetPanel(Framework_Lobby.PanelMode.Shop);
                                                                                panel.SetBreakdown();
                                                                            });
            // Reloads account info so USER.MyInfo reflects the withdrawal.
            GetMyInfo();
        }

        if (pleaseWait != null)
        {
            pleaseWait.Off();
        }
    }

    /// <summary>
    /// offset is sent as a number, and dele receives the parsed rows.
    /// </summary>
    public void InOutList(int offset, InOutDelegate dele)
    {
        StartCoroutine(InOutListJob(offset, dele));
    }

    IEnumerator InOutListJob(int offset, InOutDelegate dele)
    {
        Debug.Log("InOutList");

        WaitSpinner pleaseWait = GameObject.FindObjectOfType<WaitSpinner>();
        if (pleaseWait != null)
        {
            pleaseWait.On();
            yield return new WaitForSeconds(0.1f);
        }

        SimpleJSON.JSONNode node = new SimpleJSON.JSONClass();
        node["user_id"] = (USER.MyInfo.loginId);
        node["offset"].AsInt = offset;

        Debug.Log("Send  : " + node.ToString());

        // AsInt leaves the value quoted, and the Replace writes it bare; offset 20 gives
        // "offset":20.
        string encrypted = AesBase64Wrapper.encrypt(node.ToString().Replace("\"" + offset + "\"", offset.ToString()) );
        byte[] sending = Encoding.UTF8.GetBytes(encrypted);

        WWW www = new WWW(URL_INOUTLIST, sending, text_headers);
        yield return StartCoroutine(TimeOut(www, true));
        Debug.Log("InOutList recevie");

        if (!www.isDone || www.error != null)
        {
            Debug.Log("InOutList fail : " + www.error);
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("BreakdownError"), Lang.Instance.getValue("Error"));
            www.Dispose();
            www = null;
        }
        else
        {
            String json = AesBase64Wrapper.decrypt(www.text).Replace("\"{", "{").Replace("}\"", "}");
            Debug.Log("InOutList result : " + json);

            // The decrypted reply must be a JSON array. Each element becomes one InOut, in the
            // same order.
            SimpleJSON.JSONArray array = SimpleJSON.JSON.Parse(json).AsArray;
            InOut[] data = new InOut[array.Count];
            for (int i = 0; i < array.Count; i++)
            {
                SimpleJSON.JSONNode j = array[i];

                Debug.Log( j );

                data[i] = new InOut();
                data[i].index = j["index"].AsInt;
                data[i].user_id = (string)j["user_id"];
                data[i].tag = j["tag"].AsInt;
                data[i].money = j["money"].AsInt;
                data[i].status = j["status"].AsInt;
                data[i].call_date = (string)j["call_date"];
            }

            // The callback is optional here; without one, the parsed rows are dropped.
            if (dele != null)
            {
                dele(data);
            }
        }

        if (pleaseWait != null)
        {
            pleaseWait.Off();
        }
    }

    /// <summary>
    /// Fetches the jackpot amount without a spinner and without any message on failure.
    /// </summary>
    public delegate void JackpotMoneyDelegate(long money);
    public void JackpotMoney(JackpotMoneyDelegate dele)
    {
        StartCoroutine(JackpotMoneyJob(dele));
    }

    IEnumerator JackpotMoneyJob(JackpotMoneyDelegate dele)
    {
        Debug.Log("JackpotMoney");

        // The parameterless endpoints get a body of a single space, so the request still carries
        // post data.
        byte[] sending = Encoding.UTF8.GetBytes(" ");

        WWW www = new WWW(URL_JACKPOTMONEY, sending, text_headers);
        // isMessage is false, so a timeout passes silently.
        yield return StartCoroutine(TimeOut(www, false));

        if (!www.isDone || www.error != null)
        {
            Debug.Log("Jackpot Money fail : " + www.error);
            www.Dispose();
            www = null;
        }
        else
        {
            Debug.Log("JackpotMoney success");
            // The reply is parsed as a long. Text that is not a number makes long.Parse throw,
            // which ends the coroutine before dele runs. dele is called without a null check, so
            // callers must pass one.
            dele(long.Parse(www.text));
        }
    }

    public delegate void BoolArgumentDelegate(bool b);
    /// <summary>
    /// Refreshes account data without a callback. Callers that need to know the outcome start
    /// GetMyInfoJob themselves with a delegate.
    /// </summary>
    public void GetMyInfo()
    {
        StartCoroutine( GetMyInfoJob(null) );
    }

    /// <summary>
    /// Calls dele with true after MyInfo is reloaded, and with false when the request fails.
    /// </summary>
    public IEnumerator GetMyInfoJob(BoolArgumentDelegate dele)
    {
        Debug.Log("GetMyInfo");

        WaitSpinner pleaseWait = GameObject.FindObjectOfType<WaitSpinner>();
        if (pleaseWait != null)
        {
            pleaseWait.On();
            yield return new WaitForSeconds(0.1f);
        }

        SimpleJSON.JSONNode node = new SimpleJSON.JSONClass();
        node["user_id"] = (USER.MyInfo.loginId);
        Debug.Log("Send  : " + node.ToString());

        string encrypted = AesBase64Wrapper.encrypt(node.ToString());
        byte[] sending = Encoding.UTF8.GetBytes(encrypted);

        WWW www = new WWW(URL_MYINFO, sending, text_headers);
        yield return StartCoroutine(TimeOut(www, true));

        if (!www.isDone || www.error != null)
        {
            Debug.Log("Get My Info fail : " + www.error);
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("MyInfoFail"), Lang.Instance.getValue("Error"));
            www.Dispose();
            www = null;
            if (dele != null)
            {
                dele(false);
            }
        }
        else
        {
            String json = AesBase64Wrapper.decrypt(www.text).Replace("\"{", "{").Replace("}\"","}");
            Debug.Log("GetMyInfo result : " + json);

            USER.MyInfo.Deserealize(json);

            // The lobby's main panel is redrawn only while the lobby framework exists; on other
            // screens only USER.MyInfo changes.
            if(Framework_Lobby.instance != null)
            {
                Framework_Lobby.instance.GetPanelMain().resetLobbyPanel();
            }
            

            if (dele != null)
            {
                dele(true);
            }
        }

        if (pleaseWait != null)
        {
            pleaseWait.Off();
        }
    }

    public void Notice(NoArgumentDelegate dele)
    {
        StartCoroutine(NoticeJob(dele));
    }

    /// <summary>
    /// The notice reply is parsed as plain JSON without decryption. A failure shows no network
    /// error box, only the timeout message if the wait ran out, and dele is not called.
    /// </summary>
    IEnumerator NoticeJob(NoArgumentDelegate dele)
    {
        Debug.Log("Notice");

        WaitSpinner pleaseWait = GameObject.FindObjectOfType<WaitSpinner>();
        if (pleaseWait != null)
        {
            pleaseWait.On();
            yield return new WaitForSeconds(0.1f);
        }

        byte[] sending = Encoding.UTF8.GetBytes(" ");

        WWW www = new WWW(URL_NOTICE, sending, text_headers);
        yield return StartCoroutine(TimeOut(www, true));

        if (!www.isDone || www.error != null)
        {
            Debug.Log("Notice fail : " + www.error);
            www.Dispose();
            www = null;
        }
        else
        {
            Debug.Log("Notice success");

            SimpleJSON.JSONArray array = SimpleJSON.JSON.Parse(www.text).AsArray;
            List<noticeInfo> notice = new List<noticeInfo>();
            
            foreach(SimpleJSON.JSONNode info in array){
                int idx = info["idx"].AsInt;
                SimpleJSON.JSONNode noticeContents = info["notice"];
                int status = info["status"].AsInt;

                // Entries with empty or missing notice text are skipped, so the list can be
                // shorter than the array.
                if (!string.IsNullOrEmpty(noticeContents))
                {
                    noticeInfo temp = new noticeInfo();
                    temp.index = idx; 
                    temp.notice = noticeContents;
                    temp.status = status;
                    notice.Add(temp);
                }
            }

            // Each successful call replaces the stored notices with this list.
            USER.Notice.Init(notice);
            if (dele != null)
            {
                dele();
            }
        }

        if (pleaseWait != null)
        {
            pleaseWait.Off();
        }
    }

    public void GetRoomInfo(NoArgumentDelegate dele)
    {
        StartCoroutine(GetRoomInfoJob(dele));
    }

    IEnumerator GetRoomInfoJob(NoArgumentDelegate dele)
    {
        Debug.Log("GetRoomInfo");

        WaitSpinner pleaseWait = GameObject.FindObjectOfType<WaitSpinner>();
        if (pleaseWait != null)
        {
            pleaseWait.On();
            yield return new WaitForSeconds(0.1f);
        }

        byte[] sending = Encoding.UTF8.GetBytes(" ");

        WWW www = new WWW(URL_ROOM, sending, text_headers);
        yield return StartCoroutine(TimeOut(www, true));


        if (!www.isDone || www.error != null)
        {
            Debug.Log("RoomInfo fail : " + www.error);
            www.Dispose();
            www = null;
        }
        else
        {
            Debug.Log("RoomInfo success : " + www.text );

            SimpleJSON.JSONArray array = SimpleJSON.JSON.Parse(www.text).AsArray;
            LevelInfo[] data = new LevelInfo[array.Count];

            // levels holds the table_batting of every entry except level 99. It is sized Count -
            // 1, which matches exactly one level-99 entry; for example, 6 entries with one level
            // 99 give 5 values in reply order.
            long[] levels = new long[array.Count - 1];
            int levelsIndex = 0;
            for (int i = 0; i < array.Count; i++)
            {
                SimpleJSON.JSONNode j = array[i];
                data[i] = new LevelInfo();

                data[i].level = j["level"].AsInt;
                // Reply fields map by position in the code, not by name: table_batting to
                // tableBet, batting_min to betting, and enter_min and enter_max to the entry
                // limits.
                data[i].tableBet = j["table_batting"].AsInt;
                data[i].betting = j["batting_min"].AsInt;
                data[i].limitMin = j["enter_min"].AsInt;
                data[i].limitMax = j["enter_max"].AsInt;
                if (data[i].level != 99)
                {
                    levels[levelsIndex++] = j["table_batting"].AsInt;
                }
            }

            // RoomInfo receives every entry, including level 99; UserLevel receives only the
            // filtered bets.
            USER.RoomInfo.Init(data);
            USER.UserLevel.setLevels(levels);

            if (dele != null)
            {
                dele();
            }
        }

        if (pleaseWait != null)
        {
            pleaseWait.Off();
        }
    }

    public void GetChannelInfo(NoArgumentDelegate onTimeout)
    {
        StartCoroutine(GetChannelInfoJob(onTimeout));
    }

    IEnumerator GetChannelInfoJob(NoArgumentDelegate onTimeout)
    {
        Debug.Log("GetChannelInfo");

        WaitSpinner pleaseWait = GameObject.FindObjectOfType<WaitSpinner>();
        if (pleaseWait != null)
        {
            pleaseWait.On();
            yield return new WaitForSeconds(0.1f);
        }

        byte[] sending = Encoding.UTF8.GetBytes(" ");

        WWW www = new WWW(URL_CHANEL, sending, text_headers);
        yield return StartCoroutine(TimeOut(www, true));

        if (!www.isDone || www.error != null)
        {
            Debug.Log("GetChannelInfo fail : " + www.error);
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("NetworkError") );
            www.Dispose();
            www = null;
        }
        else
        {
            Debug.Log("GetChannelInfo success : " + www.text);
            SimpleJSON.JSONArray array = SimpleJSON.JSON.Parse(www.text).AsArray;
            // The parsed array is passed whole to RoomChannelInfo.instance; nothing is returned to
            // the caller.
            RoomChannelInfo.instance.setList(array);
        }

        if (pleaseWait != null)
        {
            pleaseWait.Off();
        }
    }

    public delegate void StringArgumentDelegate(string str);
    public void GetConnectInfo(string roomName, string password, StringArgumentDelegate dele)
    {
        StartCoroutine( GetConnectInfoJob(roomName, password, dele) );
    }

    IEnumerator GetConnectInfoJob(string roomName, string password, StringArgumentDelegate dele)
    {
        Debug.Log("GetConnectInfo");

        WaitSpinner pleaseWait = GameObject.FindObjectOfType<WaitSpinner>();
        if (pleaseWait != null)
        {
            pleaseWait.On();
            yield return new WaitForSeconds(0.1f);
        }

        SimpleJSON.JSONNode node = new SimpleJSON.JSONClass();
        // The body is plain JSON that is not passed through encrypt, and the room name travels in
        // the user_id field.
        node["user_id"] = (roomName);

        byte[] sending = Encoding.UTF8.GetBytes(node.ToString());

        WWW www = new WWW(URL_CONNECTINFO, sending, text_headers);
        yield return StartCoroutine(TimeOut(www, true));

        if (!www.isDone || www.error != null)
        {
            Debug.Log("GetConnectInfo fail : " + www.error);
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("NetworkError"));
            www.Dispose();
            www = null;
            if (dele != null)
            {
                // dele gets null on failure and the raw reply text on success, so callers can tell
                // the two apart.
                dele(null);
            }
        }
        else
        {
            Debug.Log("GetConnectInfo success : " + www.text);
            // The password is not sent. It is stored for the later connection, and only when the
            // lookup succeeds.
            CommOptions.ServerDefine.PrivateRoomPassword = password;
            if (dele != null)
            {
                dele(www.text);
            }
        }

        if (pleaseWait != null)
        {
            pleaseWait.Off();
        }
    }

    public void HelpBankInfo(StringArgumentDelegate dele)
    {
        StartCoroutine( HelpBankInfoJob(dele) );
    }

    IEnumerator HelpBankInfoJob(StringArgumentDelegate dele)
    {
        Debug.Log("HelpBankInfo");

        WaitSpinner pleaseWait = GameObject.FindObjectOfType<WaitSpinner>();
        if (pleaseWait != null)
        {
            pleaseWait.On();
            yield return new WaitForSeconds(0.1f);
        }

        byte[] sending = Encoding.UTF8.GetBytes(" ");
        WWW www = new WWW(URL_HELPBANK, sending, text_headers);
        yield return StartCoroutine(TimeOut(www, true));

        if (!www.isDone || www.error != null)
        {
            Debug.Log("HelpBankInfo fail : " + www.error);
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("NetworkError"));
            www.Dispose();
            www = null;
        }
        else
        {
            Debug.Log("HelpBankInfo success : " + www.text);
            // The raw reply text goes straight to dele, with no null check, so callers must supply
            // one.
            dele(www.text);
        }

        if (pleaseWait != null)
        {
            pleaseWait.Off();
        }
    }

    public void HelpInfo(StringArgumentDelegate dele)
    {
        StartCoroutine(HelpInfoJob(dele));
    }

    IEnumerator HelpInfoJob(StringArgumentDelegate dele)
    {
        Debug.Log("HelpInfo");

        WaitSpinner pleaseWait = GameObject.FindObjectOfType<WaitSpinner>();
        if (pleaseWait != null)
        {
            pleaseWait.On();
            yield return new WaitForSeconds(0.1f);
        }

        byte[] sending = Encoding.UTF8.GetBytes(" ");
        WWW www = new WWW(URL_HELPINFO, sending, text_headers);
        yield return StartCoroutine(TimeOut(www, true));

        if (!www.isDone || www.error != null)
        {
            Debug.Log("HelpInfo fail : " + www.error);
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("NetworkError"));
            www.Dispose();
            www = null;
        }
        else
        {
            Debug.Log("HelpInfo success : " + www.text);
            // Like HelpBankInfo, passes the raw reply text to dele without a null check.
            dele(www.text);
        }

        if (pleaseWait != null)
        {
            pleaseWait.Off();
        }
    }

    public void EditInfo(ChangeUserInfo info, BoolArgumentDelegate dele)
    {
        StartCoroutine(EditInfoJob(info, dele));
    }

    IEnumerator EditInfoJob(ChangeUserInfo info, BoolArgumentDelegate dele)
    {
        Debug.Log("EditInfo");

        WaitSpinner pleaseWait = GameObject.FindObjectOfType<WaitSpinner>();
        if (pleaseWait != null)
        {
            pleaseWait.On();
            yield return new WaitForSeconds(0.1f);
        }

        SimpleJSON.JSONNode node = new SimpleJSON.JSONClass();

        // All six fields are sent whichever one update_info names.
        node["update_info"] = (info.update_info);
        node["user_id"] = (info.user_id);
        node["now_password"] = (info.now_password);
        node["new_password"] = (info.new_password);
        node["b_info"] = (info.b_info);
        node["hp_num"] = (info.hp_num);

        Debug.Log("Send  : " + info.user_id + " " + info.update_info);

        string encrypted = AesBase64Wrapper.encrypt(node.ToString());
        byte[] sending = Encoding.UTF8.GetBytes(encrypted);

        WWW www = new WWW(URL_EDITINFO, sending, text_headers);
        yield return StartCoroutine(TimeOut(www, true));

        if (!www.isDone || www.error != null)
        {
            Debug.Log("EditInfo fail : " + www.error);
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("NetworkError"));
            www.Dispose();
            www = null;
        }
        else
        {
            Debug.Log("EditInfo success : " + www.text);

            // Only "123" counts as a rejection. Every other reply, including an unexpected one,
            // shows the success box and updates the local copy.
            switch (www.text)
            {
                case "123":
                    Debug.Log("USER_PHONENUMBER_DUPLICATION");
                    UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("PhoneDuplicate"), Lang.Instance.getValue("Error"));
                    break;

                default:
                    Debug.Log("USER_SIGN_UP_SUCCESS");
                    UIManager.Instance.MessageBox(Lang.Instance.getValue("Success"), Lang.Instance.getValue("EditInfo"));

                    // Mirrors the change into USER.MyInfo so the client matches without fetching
                    // again. An update_info other than the three listed changes nothing locally.
                    switch (info.update_info)
                    {
                        case "password":
                            USER.MyInfo.loginPw = info.new_password;
                            break;
                        case "b_info":
                            USER.MyInfo.b_info = info.b_info;
                            break;
                        case "hp_num":
                            USER.MyInfo.phone = info.hp_num;
                            break;

                    }
                    break;
            }
        }

        if (pleaseWait != null)
        {
            pleaseWait.Off();
        }

        // dele(true) runs on every path, including a network failure and the duplicate-phone
        // reply, so it signals that the request finished rather than that it succeeded.
        if (dele != null)
        {
            dele(true);
        }
    }
}
