/*
 * Drives the lobby's main panel, which shows the player's rank icon, a live coin and jackpot
 * readout and the room items for each betting level. Opening or resetting the panel recomputes the
 * rank from current money and calls Renew. Renew either binds the cached level data to the room
 * items or first fetches room info from the server and then binds it. The level list is static, so
 * once loaded it is shared by every instance and reused on later enables.
 */
using UnityEngine;
using UnityEngine.UI;

public class Panel_Lobby_Main : UI_Panel {
    private const int AdsMoney = 100000;

    public UI_ListItem_LevelInfo[] levelItem;

    public Text m_textCoin;
    public Text m_textJackpot;
    public Image m_MyLevelIcon;
    public Image m_MyProfile;
    /// <summary>
    /// Static cache filled by Bind; while it is null, Renew asks the server instead of binding
    /// items.
    /// </summary>
    private static LevelInfo[] m_levelList;
    private bool tempForBlink = false;

    /**
     * 기본 값 초기화.
     */
    void Awake() {
        GCMMessageManager.instance.Init();
    }

    /**
     * 딜레이하여 로비창을 초기화함.
     */
    public void resetLobbyPanelDelayed(float delay) {
        // Cancelling first keeps only the latest timer, so repeated calls reset the panel once,
        // delay seconds after the last call.
        CancelInvoke("resetLobbyPanel");
        Invoke("resetLobbyPanel", delay);
    }

    /**
     * 로비창을 초기화함.
     */
    public void resetLobbyPanel() {
        // The rank comes from money alone, and the level number is cast straight to DEF.Rank for
        // the icon lookup.
        int level = USER.UserLevel.getLevel(USER.MyInfo.money);
        m_MyLevelIcon.sprite = ImageManager.Instance.GetRankImage((DEF.Rank)level);
        m_MyLevelIcon.SetNativeSize();

        Renew();
    }

    /**
     * 초기화 호출
     */
    void OnEnable() {
        resetLobbyPanel();
    }

    /**
     * 프로필 이미지가 도착할때.
     */
    void ReceiveProfile(Sprite sp) {
        if (m_MyProfile == null) // scene is changed
            return;
        if (sp != null) {
            m_MyProfile.sprite = sp;
        }
    }

    /**
     * 초기화 호출
     */
    // Use this for initialization
    void Start() {
        Application.targetFrameRate = 30;

        //news popup
        if (USER.Notice.list == null) {
            WebProtocolManager.Instance.Notice(delegate {
                UIManager.Instance.NoticePopup(USER.Notice.list);
            });
        }
    }

    /**
     * 기본적으로 유저 코인은 지속적으로 업데이트되어야함으로 여기서 호출함.
     */
    void Update() {
        m_textCoin.text = string.Format("{0:N0}", USER.MyInfo.money);
        m_textJackpot.text = string.Format("{0:N0}", GameManager.Instance.GetFrameworkLobby().animJackpot) + " " + Lang.Instance.getValue("Coin");
    }

    /**
     * 배팅정보 초기화
     */
    public void Bind(LevelInfo[] list) {
        m_levelList = list;
        resetLobbyPanel();
    }

    /**
     * 배팅정보 초기화
     */
    public void Renew() {
        if (m_levelList == null) {
            // On first use the callback calls Bind, which runs resetLobbyPanel and so this method
            // again, now taking the else branch.
            WebProtocolManager.Instance.GetRoomInfo(delegate {
                Bind(USER.RoomInfo.List());
            });
        } else {
            for (int i = 0; i < m_levelList.Length; i++) {
                // Level 99 has no room item; level n fills levelItem[n - 1], so level 1 goes to
                // index 0 and the array needs one item per other level.
                if (m_levelList[i].level != 99) {
                    levelItem[m_levelList[i].level-1].Bind(m_levelList[i]);
                }
            }
        }
    }

    public void RenewDelayed() {
        // Each call schedules another run; earlier pending runs are not cancelled.
        Invoke("Renew", 5f);
    }

    public void OnClickProfile() {
        GameManager.Instance.GetFrameworkLobby().SetPanelMode(Framework_Lobby.PanelMode.UserInfo);
    }

    public void OnClickPrivate() {
        GameObject se = GameObject.Find("SEPlayer");
        if (se != null)
            se.GetComponent<SEPlayer>().play(1);
        // With fewer than 100 coins the private room does not open.
        if(USER.MyInfo.money < 100) {
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("NotEnoughCoins"));
        } else {
            UIManager.Instance.PrivateRoom();
        }
    }

    public void OnClickPrivateEnter() {
        GameObject se = GameObject.Find("SEPlayer");
        if (se != null)
            se.GetComponent<SEPlayer>().play(1);
        UIManager.Instance.Invite();
    }

    public void DebugMyCoin(InputField input) {
        USER.MyInfo.money = int.Parse(input.text);
        Renew();
    }

    public void AllRoomInteractable(bool isActive) {
        for (int i = 0; i < levelItem.Length; i++) {
            if (levelItem[i].btn_enter != null)
                levelItem[i].btn_enter.interactable = isActive;
        }
    }
}
