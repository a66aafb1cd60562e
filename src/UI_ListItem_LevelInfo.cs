/*
 * LevelInfo describes one room level with its bets and balance limits, and works out whether the
 * user may enter. UI_ListItem_LevelInfo shows it as a row with a lock icon. Clicking go asks the
 * server for connect info. A returned server_ip joins that server directly; otherwise goJob
 * refreshes the user's info, rechecks the lock and hands entry to RoomChannelInfo. Failure paths
 * re-enable every room button in the lobby main panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LevelInfo
{

  /// <summary>
  /// Only refreshLock sets this.
  /// </summary>
  public bool isOpen;
  public int level { get; set; }
  public int tableBet { get; set; }
  public int betting { get; set; }
  public int limitMin { get; set; }
  public int limitMax { get; set; }
  /// <summary>
  /// Open when the balance in USER.MyInfo.money lies within the limits; levels from GetRoomCount
  /// upward have no upper limit. Example: limits 1,000 to 10,000 and a balance of 12,000 lock a
  /// capped level but open a top one.
  /// </summary>
  public void refreshLock()
  {
    long money = USER.MyInfo.money;
    if(level >= USER.RoomInfo.GetRoomCount())
    {
      // 이상이면
      isOpen = money >= limitMin;
    } else {
      isOpen = money >= limitMin && money <= limitMax;
    }
  }
}

public class UI_ListItem_LevelInfo : MonoBehaviour
{
  public Text Level;
  public Text Betting;
  public Text BanckMoney;
  public Text Limit;
  public Text Enter;

  private LevelInfo info;

  void Start()
  {
    if(Betting != null)
    {
      Betting.text = Lang.Instance.getValue("Betting");
      BanckMoney.text = Lang.Instance.getValue("BankMoney");
      Limit.text = Lang.Instance.getValue("Limit");
      Enter.text = Lang.Instance.getValue("Enter");


    }
  }

  public Text txt_betValue;
  public Text txt_bankValue;
  public Text txt_limit;
  public Image img_lock;
  public Button btn_enter;

  public void Bind(LevelInfo levelinfo)
  {
    info = levelinfo;
    // A level-99 item is stored, but nothing in the row is written, including the lock icon.
    if(levelinfo.level != 99)
    {
      Level.text = Lang.Instance.getValue("level") + " " + info.level;
      // "{0:N0}" adds group separators and drops decimals, so 10000 shows as "10,000" in an
      // English culture.
      txt_betValue.text = string.Format("{0:N0}",  levelinfo.betting) + "~";
      txt_bankValue.text = string.Format("{0:N0}", levelinfo.tableBet) + "~";

      // Same rule as LevelInfo.refreshLock: levels from GetRoomCount upward show only the minimum,
      // like "1,000~".
      if(levelinfo.level >= USER.RoomInfo.GetRoomCount())
      {
        txt_limit.text = string.Format("{0:N0}", levelinfo.limitMin) + "~";
      } else {
        txt_limit.text = string.Format("{0:N0}", levelinfo.limitMin) + "~" + string.Format("{0:N0}", levelinfo.limitMax);
      }
      refreshLock();
    }
  }

  public void go()
  {
    // Locked rows ignore the click.
    if(!info.isOpen) return;

    GameObject se = GameObject.Find("SEPlayer");
    if(se != null)
    {
      SEPlayer player = se.GetComponent<SEPlayer>();
      player.play(5);
    }

    WebProtocolManager.Instance.GetConnectInfo(USER.MyInfo.loginId, string.Empty, (str) =>
        {
          // A null reply is the error path.
          if(str == null) { // error
            if(Framework_Lobby.instance != null) Framework_Lobby.instance.GetPanelMain().AllRoomInteractable(true);
            return;
          }

          SimpleJSON.JSONNode node = SimpleJSON.JSON.Parse(str);

          // Without a server_ip, the normal balance check and channel selection run.
          if(string.IsNullOrEmpty((string)node["server_ip"]))
          {
            StartCoroutine(goJob());
            USER.RoomInfo.Enter(info.level);
            return;
          }

          Debug.Log("~~~~~Heyyyyy Sorayaaaa " + str);
          Debug.Log("~~~~~Heyyyyy Sorayaaaa " + (string)node["level"]);
          // Otherwise the reply decides the server, port, target room id and level, ignoring this
          // row's level.
          CommOptions.ServerDefine.connectionMode = CommOptions.ConnectionMode.OpenPublic;
          CommOptions.ServerDefine.Address = (string)node["server_ip"];
          CommOptions.ServerDefine.Port = node["port"].AsInt;
          CommOptions.ServerDefine.targetRoomId = (string)node["user_id"];
          USER.RoomInfo.Enter(node["level"].AsInt);
          GameManager.Instance.ToRoom();

        });
  }

  /// <summary>
  /// Skips the server lookup and goes straight to the balance check and channel entry.
  /// </summary>
  public void goTest()
  {
    StartCoroutine(goJob());
  }

  IEnumerator goJob()
  {
    yield return StartCoroutine(
        WebProtocolManager.Instance.GetMyInfoJob((success) =>
          {
            refreshLock();
            // The lock is checked before success, so a failed refresh with too little stored money
            // shows NotEnoughCoins rather than NetworkError.
            if(!info.isOpen)
            {
              UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("NotEnoughCoins"), null);
              if(Framework_Lobby.instance != null) Framework_Lobby.instance.GetPanelMain().AllRoomInteractable(true);
            }
            else if(success)
            {
              // While the reconnection countdown runs, the same entry call is deferred through
              // ReEnterWait.
              if(ReconnectionTimeCounter.reconnectOk) {
                RoomChannelInfo.instance.tryEnterRoom(info.level, info.tableBet);
              } else {
                UIManager.Instance.ReEnterWait(() =>
                {
                  RoomChannelInfo.instance.tryEnterRoom(info.level, info.tableBet);
                });
              }
            } else {
              UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("NetworkError"), null);
              Framework_Lobby.instance.GetPanelMain().AllRoomInteractable(true);
            }
          }
          )
        );
  }

  public void refreshLock()
  {
    info.refreshLock();
    img_lock.gameObject.SetActive(!info.isOpen);
  }
}
