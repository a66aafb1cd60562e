/*
 * Shows the player's profile: name, coin count, rank icon, portrait and a progress bar toward the
 * next level. The rank icon and the portrait request are handled on enable, and the portrait
 * arrives later through ReceiveProfile. Update rebinds the text and recomputes the bar every frame
 * from current money.
 */
using UnityEngine;
using UnityEngine.UI;

/**
 * 유저 정보창
 */
public class Panel_Lobby_UserInfo : UI_Panel {
    public Text m_btnClose;
    public Text m_textMyInfo;

    public Text m_textCoin;
    public Text m_textLevel;
    public Text m_textNext;

    public Text m_btnEditInfo;

    public Text m_UserName;
    public Text m_Coin;

    public Image m_expBar;
    public Text m_textMin;
    public Text m_textMax;
    public Image m_LevelIcon;

    public Image m_MyProfile;

    public Button m_facebook;

    /**
     * 초기화 호출
     */
    void OnEnable() {
        int level = USER.UserLevel.getLevel(USER.MyInfo.money);
        m_LevelIcon.sprite = ImageManager.Instance.GetRankImage((DEF.Rank)level);
        m_LevelIcon.SetNativeSize();

        // The portrait is delivered later to ReceiveProfile, which keeps the old sprite when none
        // arrives.
        ImageManager.Instance.GetImageOfURL(USER.MyInfo.portraitURL, new ImageManager.SendSprite(ReceiveProfile));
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
     * 텍스트 초기화
     */ // Use this for initialization
    void Start() {
        m_btnClose.text = Lang.Instance.getValue("Close");
        m_textMyInfo.text = Lang.Instance.getValue("MyInfo");

        m_textCoin.text = Lang.Instance.getValue("Coin");
        m_textLevel.text = Lang.Instance.getValue("level");
        m_textNext.text = Lang.Instance.getValue("Next");

        m_btnEditInfo.text = Lang.Instance.getValue("EditInfo");
    }

    /**
     * 지속적인 정보 갱신
     */
    void Update() {
        Bind();
        float progress = 0;
        long levelminMoney = 0;
        // Any level outside the three cases below keeps these defaults: labels of 0 and 1,000 and
        // an empty bar.
        long leveMaxMoney = 1000;

        int level = USER.UserLevel.getLevel(USER.MyInfo.money);

        // Middle levels show progress inside the level's money band; with a band of 1000 to 5000
        // and 3000 coins the bar is (3000 - 1000) / 4000 = 0.5.
        if (level > 0 && level < USER.UserLevel.levelSize) {
            levelminMoney = USER.UserLevel.getLevelMoneyMin(level);
            leveMaxMoney = USER.UserLevel.getLevelMoneyMax(level);

            long dif1 = USER.MyInfo.money - levelminMoney;
            long dif2 = leveMaxMoney - levelminMoney;
            progress = (float)dif1 / (float)dif2;
        } else if (level == USER.UserLevel.levelSize) { //게임 승리 한경우
            levelminMoney = USER.UserLevel.getLevelMoneyMin(level);
            leveMaxMoney = USER.UserLevel.getLevelMoneyMax(level);
            // At the top level both labels show the level's minimum and the bar is full.
            leveMaxMoney = levelminMoney;
            progress = 1;
        } else if (level == 0) { //게임을 클리어하지 못하고 코인을 잃어 챌린저로 돌아간 경우
            levelminMoney = 0;
            leveMaxMoney = USER.UserLevel.getLevelMoneyMax(level);
            // Level 0 measures from zero, so 250 coins against a maximum of 1000 fill a quarter of
            // the bar.
            progress = (float)USER.MyInfo.money / (float)leveMaxMoney;
        }

        m_textMin.text = string.Format("{0:N0}", levelminMoney);
        m_textMax.text = string.Format("{0:N0}", leveMaxMoney);

        m_expBar.fillAmount = progress;
    }

    /**
     * 정보 출력
     */
    void Bind() {
        // Double quotes are stripped from the name before display.
        m_UserName.text = USER.MyInfo.name.Replace("\"",string.Empty);
        m_Coin.text = UTIL.GetNumberString(USER.MyInfo.money);
    }

    public override void SetVisible(bool isVisible) {
        base.SetVisible(isVisible);
        if (isVisible) {
            Bind();
        }
    }

    public void OnClickClose() {
        // Closing always returns to the main panel rather than to the previous mode.
        GameManager.Instance.GetFrameworkLobby().SetPanelMode(Framework_Lobby.PanelMode.Main);
    }

    public void OnClickChange() {
        GameManager.Instance.GetFrameworkLobby().SetPanelMode(Framework_Lobby.PanelMode.ChangeUserInfo);
    }
}
