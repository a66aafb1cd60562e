/*
 * Chooses which game server address and port to connect to for a public or private room. setList
 * turns a JSON channel array into ChannelInfo entries and raises channelInfoReady. The try
 * coroutines clear that flag, call GetChannelInfo and wait on the flag. They then write their
 * choice into CommOptions.ServerDefine and call GameManager.ToRoom. GetChannelInfo also receives
 * its own callback, which goes straight to a room through createPrivateRoom or enterRoomNormal.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class RoomChannelInfo : MonoBehaviour
{
  public static RoomChannelInfo instance;

  public Toggle debugToggle;
  public InputField debugInput;


  private class ChannelInfo
  {
    public int idx { get; set; }
    public string ip { get; set; }
    public int port { get; set; }
    public int user_count { get; set; }
    public int table_bet { get; set; }
    public int level { get; set; }
    public int status { get; set; }
  }

  const int MaxUserPerChannel = 40;
  const int PrivateBank = 200;

  private List<ChannelInfo> infoList;
  private bool channelInfoReady = false;
  private Coroutine enterJob;
  
  void Awake()
  {
    // The first instance becomes the singleton; any later copy destroys its own GameObject and
    // skips the rest of Awake.
    if(instance == null){
      instance = this;
    } else if(instance != this){
      Destroy(gameObject);
      return;
    }

    if(debugToggle != null) debugToggle.gameObject.SetActive(false);
    if(debugInput != null) debugInput.gameObject.SetActive(false);
  }

  public void setList(JSONArray list)
  {
    if(infoList == null) infoList = new List<ChannelInfo>();
    // The list is reused and emptied on each call. If parsing throws, entries read before the
    // failure stay in it and the flag is still raised, so waiting coroutines do not hang.
    infoList.Clear();

    try
    {
      foreach(JSONNode i in list)
      {
        ChannelInfo info = new ChannelInfo();
        info.idx = i["idx"].AsInt;
        info.ip = (string)(i["ip"]);
        info.port = i["port"].AsInt;
        // Server keys user_num and table_batt feed user_count and table_bet.
        info.user_count = i["user_num"].AsInt;
        info.table_bet = i["table_batt"].AsInt;
        info.level = i["level"].AsInt;
        info.status = i["status"].AsInt;

        infoList.Add(info);
      }
    }catch
    {
      Debug.LogError("error while parsing room channel info !");
      channelInfoReady = true;
      return;
    }

    channelInfoReady = true;
  }

  public void tryCreatePrivateRoom(int level, int banksize, string password)
  {

    Debug.Log("tryCreatePrivateRoom");
    StartCoroutine(tryCreatePrivateJob(level, banksize, password));
  }

  private IEnumerator tryCreatePrivateJob(int level, int banksize, string password)
  {
    // Cleared first so the WaitUntil below passes only after setList runs again.
    channelInfoReady = false;
    WebProtocolManager.Instance.GetChannelInfo(() => createPrivateRoom(level, banksize, password));

    yield return new WaitUntil(() => channelInfoReady);

    createPrivateRoom(level, banksize, password);
  }

  public void createPrivateRoom(int privateLevel, int banksize, string password)
  {
    Debug.Log("CreatePrivateRoom");

    ChannelInfo channel = null;
    // Keeps the last channel in list order whose level matches and whose user_count is under 999;
    // with none, the defaults below are used.
    foreach(ChannelInfo c in infoList)
    {
      if(c.level == privateLevel && c.user_count < 999) channel = c;
    }

    CommOptions.ServerDefine.PrivateRoomBankSize = banksize;
    CommOptions.ServerDefine.PrivateRoomPassword = password;
    CommOptions.ServerDefine.connectionMode = CommOptions.ConnectionMode.OpenPrivate;

    if(channel == null)
    {
      CommOptions.ServerDefine.setAddressToDefault();
      CommOptions.ServerDefine.setPortPrivateDefault();
    }
    else
    {
      CommOptions.ServerDefine.Address = channel.ip;
      CommOptions.ServerDefine.Port = channel.port;
    }
    GameManager.Instance.ToRoom();
  }


  public void tryEnterRoom(int level, int banksize)
  {
    // A new request stops any pending one, so only one wait is active; the half-second delay comes
    // before the channel request.
    if(enterJob != null) StopCoroutine(enterJob);
    enterJob = StartCoroutine(tryEnterJob(level, banksize));
  }

  IEnumerator tryEnterJob(int level, int banksize)
  {
    yield return new WaitForSeconds(.5f);
    channelInfoReady = false;
    WebProtocolManager.Instance.GetChannelInfo(() => enterRoomNormal(level));

    yield return new WaitUntil(() => channelInfoReady);

    setConnectionInfoAuto(level, banksize);
    GameManager.Instance.ToRoom();
  }

  public void enterRoomNormal(int level)
  {
    setConnectionInfoDefault(level);
    GameManager.Instance.ToRoom();
  }

  /// <summary>
  /// Occupied channels ascend by user count and empty ones go last: counts [0, 5, 2] sort to [2, 5,
  /// 0].
  /// </summary>
  int compare1(ChannelInfo x, ChannelInfo y)
  {
    if(x.user_count != 0 && y.user_count  != 0) return x.user_count.CompareTo(y.user_count);
    return x.user_count == y.user_count ? 0 : x.user_count == 0 ? 1 : -1;
  }
  /// <summary>
  /// Channels under 8 users come first, fullest first, then the rest ascending: [3, 10, 7, 0, 12]
  /// sorts to [7, 3, 0, 10, 12]. compare16, compare24 and compare32 follow the same rule with their
  /// own limit.
  /// </summary>
  int compare8(ChannelInfo x, ChannelInfo y)
  {
    if(x.user_count < 8 && y.user_count < 8) return y.user_count.CompareTo(x.user_count);
    return x.user_count.CompareTo(y.user_count);
  }
  int compare16(ChannelInfo x, ChannelInfo y)
  {
    if(x.user_count < 16 && y.user_count < 16) return y.user_count.CompareTo(x.user_count);
    return x.user_count.CompareTo(y.user_count);
  }
  int compare24(ChannelInfo x, ChannelInfo y)
  {
    if(x.user_count < 24 && y.user_count < 24) return y.user_count.CompareTo(x.user_count);
    return x.user_count.CompareTo(y.user_count);
  }
  int compare32(ChannelInfo x, ChannelInfo y)
  {
    if(x.user_count < 32 && y.user_count < 32) return y.user_count.CompareTo(x.user_count);
    return x.user_count.CompareTo(y.user_count);
  }

  public void setConnectionInfoAuto(int level, int tablebetStart)
  {
    if(infoList == null || infoList.Count == 0)
    {
      setConnectionInfoDefault(level);
      return;
    }

    List<ChannelInfo> list = new List<ChannelInfo>();

    // num0 counts empty channels; every other counter counts only occupied ones.
    int num0  = 0; // 0명짜리 방
    int num1  = 0; // 1~3명 방
    int num16 = 0; // 16명이상 방
    int num8  = 0; // 8명 미만 방
    int numUnder16 = 0; // 16명 미만 방
    int num24 = 0; // 24명 미만 방
    int num32 = 0; // 32명 미만 방

    foreach(ChannelInfo channel in infoList)
    {
      // Only channels whose table_bet equals the requested value are counted or can be chosen.
      if(channel.table_bet != tablebetStart) continue;
      
      list.Add(channel);

      int num = channel.user_count;
      if(num == 0) num0++;
      if(num > 0) {
        if(num < 4) num1 ++;
        if(num < 8) num8 ++;
        if(num < 16) numUnder16 ++;
        if(num >= 16) num16 ++;
        if(num < 24) num24 ++;
        if(num < 32) num32 ++;
      }
    }
    

    // The first true test picks the sort, and list[0] is then used. Example with counts [0, 9,
    // 20]: there is no channel with 1 to 3 users or under 8, there is one with 16 or more, and
    // there is an empty one. So compare16 orders them [9, 0, 20] and the channel with 9 is chosen.
    if(num1 > 0)
    {
      list.Sort(compare1);
      Debug.Log("1~3명뿐인 방이 있음. 그쪽으로 들어감");
    }
    else if(num8 > 0)
    {
      list.Sort(compare8);
      Debug.Log("8명 안되는 방이 있음. 그쪽으로 들어감");
    }
    else if(num16 < 1)
    {
      list.Sort(compare16);
      Debug.Log("16명 채운 방이 없음. 그쪽으로 들어감");
    }
    else if(num0 > 0 ||  numUnder16 > 0)
    {
      list.Sort(compare16);
      Debug.Log("빈 채널이 있거나 16명이하인 방이 있음. 16명방을 만듬");
    }
    else if(num24 > 0)
    {
      list.Sort(compare24);
      Debug.Log("16명 방을 24명 방으로 업그레이드함");
    }
    else if(num32 > 0)
    {
      list.Sort(compare32);
      Debug.Log("24명 방을 32명 방으로 업그레이드함");
    }
    else
    {
      list.Sort((x,y)=>{return x.user_count.CompareTo(y.user_count);});
      Debug.Log("모든 채널이 혼잡함. 유저가 적은쪽으로 들어감");
    }

    // An empty list, meaning no channel with this table bet, falls back to the level's default
    // address and port.
    ChannelInfo selected = list.Count > 0 ? list[0] : null;

    if(selected == null)
    {
      setConnectionInfoDefault(level);
    }
    else
    {
      Debug.Log("selected ip " + selected.ip);
      Debug.Log("selected port " + selected.port);
      
      CommOptions.ServerDefine.connectionMode = CommOptions.ConnectionMode.OpenPublic;
      CommOptions.ServerDefine.setAddress(selected.ip);
      CommOptions.ServerDefine.Port = selected.port;
    }
  }

  public void setConnectionInfoDefault(int level)
  {
    CommOptions.ServerDefine.connectionMode = CommOptions.ConnectionMode.OpenPublic;
    CommOptions.ServerDefine.setAddressToDefault();
    CommOptions.ServerDefine.setPort(level);
  }
}
