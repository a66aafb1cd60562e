/*
 * Runs the sign-in screen. SetVisible prefills the last saved login ID. OnClickLogin copies the
 * inputs into USER.MyInfo, checks them, applies any server address overrides and starts the login,
 * disabling the button until OnLoginFail turns it back on. The server address inputs appear only
 * in debug mode or on Windows editor and player builds, and their values are applied just before
 * logging in.
 */
using UnityEngine;
using UnityEngine.UI;

public class Panel_Title_Main : UI_Panel {
    public Text m_btnSignIn;
    public Text m_btnRegister;
    public Text m_textID;
    public Text m_textPassword;
    public Button m_ButtonSignIn;
    public InputField m_inputID;
    public InputField m_inputPassword;
    public InputField m_inputServer;
    public InputField m_inputWebServer;
    public bool debugMode;

    /**
    * FPS 초기화.
    */
    void Awake() {
        Application.targetFrameRate = 30;
        // Reset in Awake, so a value set in the Inspector does not reach Start.
        debugMode = false;
    }

    /**
    * 로비의 InfoPanel의 대한 텍스트 내용. 디버그 모드시 서버 인풋창 활성화.
    */
    void Start() {
        if (debugMode || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer){
            m_inputServer.gameObject.SetActive(true);
            m_inputWebServer.gameObject.SetActive(true);
        }
        //init label
        m_btnSignIn.text = Lang.Instance.getValue("SignIn");
        m_btnRegister.text = Lang.Instance.getValue("Register");
        m_textID.text     = Lang.Instance.getValue("UserID");
        m_textPassword.text = Lang.Instance.getValue("Password");
        m_ButtonSignIn.interactable = true;
    }

    void Update() {
    }

    /**
     * 내부처리. PlayerPrefs의 이름으로 초기화.
     */
    void Bind() {
        // Falls back to empty text when no ID has been saved; the password is never prefilled.
        string username = PlayerPrefs.GetString(PREF.LastLoginId, string.Empty);
        m_inputID.text = username;
        m_inputPassword.text = string.Empty;
    }

    /**
     * 출력시 Bind함수로 호출
     */
    public override void SetVisible(bool isVisible) {
        base.SetVisible(isVisible);
        if (isVisible) {
            Bind();
        }
    }

    /**
     * 폼안에 아이디, 비밀번호가 만족하는지 처리
     **/
    bool IsValidForm() {
        // Reads the values in USER.MyInfo, not the input fields, so they must be copied there
        // first; both need at least 6 characters.
        if (USER.MyInfo.loginId.Length < 6 || USER.MyInfo.loginPw.Length < 6) {
            return false;
        }

        return true;
    }

    /**
     * 로그인 버튼 처리
     **/
    public void OnClickLogin() {
        OnSubmitID(m_inputID.text);
        OnSubmitPassword(m_inputPassword.text);
        if (!IsValidForm()) {
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("CheckIDPassword"));
            return;
        }

        setDebugingModeData();

        //LOGIN => Entry
        WebProtocolManager.Instance.Login();
        // Stays disabled until OnLoginFail re-enables it, which blocks repeated submits while a
        // login is pending.
        m_ButtonSignIn.interactable = false;
    }

    /**
     * 디버그 상황의 서버데이터 처리.
     */
    void setDebugingModeData() {
        // Only fields shown in Start are active, so on other platforms the default addresses stay.
        if (m_inputServer.gameObject.activeInHierarchy) {
            CommOptions.ServerDefine.AddressDefault = m_inputServer.text;
        }
        if (m_inputWebServer.gameObject.activeInHierarchy) {
            CommOptions.ServerDefine.DBAddress = "http://" + m_inputWebServer.text;
            WebProtocolManager.WEB_URL = "http://" + m_inputWebServer.text + "/";
        }
    }

    /**
     * 로그인 성공시
     **/
    public void OnLoginSuccess() {
        // The ID is saved only after a successful login, so Bind can prefill it next time.
        PREF.SetLastLoginId(m_inputID.text);
    }

    /**
     * 로그인 실패시
     **/
    public void OnLoginFail() {
        m_ButtonSignIn.interactable = true;
    }

    /**
     * 페이스북 로그인 버튼 누를시 처리
     */
    public void OnClickLoginFacebook() {
        // Only plays the click sound.
        GameObject se = GameObject.Find("SEPlayer");
        if (se != null)
            se.GetComponent<SEPlayer>().play(1);
    }

    /**
     * 가입버튼 누를시 처리
     */
    public void OnClickRegister() {
        GameObject se = GameObject.Find("SEPlayer");
        if (se != null)
            se.GetComponent<SEPlayer>().play(1);

        GameManager.Instance.GetFrameworkTitle().SetPanelMode(Framework_Title.PanelMode.Register);
    }

    /**
     * ID의 처리
     */
    void OnSubmitID(string text) {
        if (text != string.Empty || text != null) {
            // Copied into USER.MyInfo, where IsValidForm reads it.
            USER.MyInfo.loginId = text;
        }
    }

    /**
     * 비밀번호의 처리
     */
    void OnSubmitPassword(string text) {
        if (text != string.Empty || text != null) {
            USER.MyInfo.loginPw = text;
        }
    }
}
