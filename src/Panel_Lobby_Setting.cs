/*
 * Runs the options panel with a sound toggle, a row of language toggles and sign-out and close
 * buttons. OnEnable syncs the toggles with the stored settings. Picking a language saves it,
 * reloads the text table and reopens the lobby so the labels are rebuilt in that language.
 */
using UnityEngine;
using UnityEngine.UI;

public class Panel_Lobby_Setting : UI_Panel {
    public Text textOption;
    public Text textClose;
    public Text m_signOut;
    public Text m_sound;
    public Text m_push;
    public Toggle m_soundButton;
    public Toggle[] m_languageList;
    public Text m_version;
    /// <summary>
    /// Set on each enable; the next language handler to run clears it and returns without acting,
    /// so exactly one language call after enabling is ignored.
    /// </summary>
    public bool isEnable;

    /**
     * 텍스트 초기화
     */ // Use this for initialization
    void Start() {
        textClose.text = Lang.Instance.getValue("Close");
        textOption.text = Lang.Instance.getValue("Option");
        m_version.text = "V. " + 10.ToString();
    }

    /**
     * 초기화 호출
     */
    void OnEnable() {
        isEnable = true;
        //sound
        m_soundButton.isOn = CFG.isEnableSFX;
        //language
        for (int i = 0; i < m_languageList.Length; i++) {
            // Only the toggle at the current language's enum index is switched on, so
            // m_languageList must follow the CountryLanguage order.
            if (i == (int)CFG.WhereLanguage) {
                m_languageList[i].isOn = true;
            } else {
                m_languageList[i].isOn = false;
            }
        }

        //language data
        m_signOut.text = Lang.Instance.getValue("SignOut");
        m_sound.text = Lang.Instance.getValue("Sound");
        m_push.text = Lang.Instance.getValue("Push");
    }

    /**
     * 사운드 온 오프
     */
    public void OnClickSound() {
        bool isCheck = m_soundButton.isOn;
        // The choice is saved before the music changes, and the music is touched only if an object
        // named BGMPlayer exists.
        PREF.SetSFX(isCheck);
        GameObject soundObj = GameObject.Find("BGMPlayer");
        if (soundObj != null) {
            if (isCheck) {
                soundObj.GetComponent<BGMPlayer>().startMusic();
            } else {
                soundObj.GetComponent<BGMPlayer>().stopMusic();
            }
        }
    }

    /**
     * 로그아웃 버튼
     */
    public void OnClickLogout() {
        GameManager.Instance.ToTitle();
    }

    /**
     * 닫기 버튼
     */
    public void OnClickClose() {
        GameManager.Instance.GetFrameworkLobby().SetPanelPastMode();

    }

    /**
     * 각 체크한 국가별로 처리
     */
    public void OnCheckEnglish() {
        if (isEnable) {
            isEnable = false;
            return;
        }
        // The preference, CFG and the text table are all updated before ToLobby, so the rebuilt
        // lobby reads the new language.
        PREF.SetLanguage(CountryLanguage.English);
        CFG.WhereLanguage = CountryLanguage.English;
        Lang.Instance.ReadTable();
        GameManager.Instance.ToLobby();
    }

    public void OnCheckBurmese() {
        if (isEnable) {
            isEnable = false;
            return;
        }
        PREF.SetLanguage(CountryLanguage.Burmese);
        CFG.WhereLanguage = CountryLanguage.Burmese;
        Lang.Instance.ReadTable();
        GameManager.Instance.ToLobby();
    }

    public void OnCheckThai() {
        if (isEnable) {
            isEnable = false;
            return;
        }
        PREF.SetLanguage(CountryLanguage.Thai);
        CFG.WhereLanguage = CountryLanguage.Thai;
        Lang.Instance.ReadTable();
        GameManager.Instance.ToLobby();
    }
}
