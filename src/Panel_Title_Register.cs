/*
 * Runs the sign-up form. Start fills the labels from the language table, SetVisible clears the
 * inputs and shows the popup, and the typing handlers trim or filter text as it is entered.
 * OnClickSignup runs IsValidForm, and only on success copies every field into USER.MyInfo and
 * calls SignUp. Missing or mismatched fields are reported in the inline error label, which clears
 * itself after five seconds. Every other check uses an error popup.
 */
using UnityEngine;
using UnityEngine.UI;

/**
 * 로비의 Register
 */
public class Panel_Title_Register : UI_Panel 
{

    public Text m_txtTitle;      //회원가입 Title    
    public Text m_txtUserID;     //아이디 라벨
    public Text m_txtPassword;   //비밀번호 라벨
    public Text m_txtPasswordConfirm;    //비밀번호 확인 라벨
    public Text m_txtName;       //이름 라벨
    public Text m_txtPhone;      //전화번호 라벨
    public Text m_txtManagerCode; //총판코드 라벨
    public Text m_txtBankInfo;    //은행정보 라벨
    public Text m_btnSignUp;     //가입버튼
    public Text m_btnClose;      //닫기버튼
    public Text m_notice;        // 주의사항 출력

    public InputField m_inputID;  //아이디 From
    public InputField m_inputName;    //이름정보 From
    public InputField m_inputPassword;    //패스워드 From
    public InputField m_inputPasswordConfirm; //패스워드 확인 From
    public InputField m_inputPhone;   //전화번호 From
    public InputField m_inputManagerCode;   //총판코드 From
    public InputField m_inputBInfo;   //은행정보 From
    public Text m_textError;      //에러메시지 라벨

    public GameObject m_popup; //등록버튼시


    /**
     * 텍스트 초기화 세팅
     */ // Use this for initialization
    void Start() {
        m_txtTitle.text = Lang.Instance.getValue("CreateID");
        m_txtUserID.text = Lang.Instance.getValue("UserID");
        m_txtPassword.text = Lang.Instance.getValue("Password");
        m_txtPasswordConfirm.text = Lang.Instance.getValue("ConfirmPassword");
        m_txtName.text = Lang.Instance.getValue("Nickname");
        m_txtPhone.text = Lang.Instance.getValue("Phone");
        m_btnSignUp.text = Lang.Instance.getValue("SignUp");
        m_btnClose.text = Lang.Instance.getValue("Close");
        m_txtManagerCode.text = Lang.Instance.getValue("ManagerCode");
        m_txtBankInfo.text = Lang.Instance.getValue("BInfo");
        m_notice.text = Lang.Instance.getValue("RegisterCheckMessage");
    }

    /**
     * 입력값 초기화 처리
     **/
    void Bind() {
        m_inputID.text = string.Empty;
        m_inputName.text = string.Empty;
        m_inputPassword.text = string.Empty;
        m_inputPasswordConfirm.text = string.Empty;
        m_inputPhone.text = string.Empty;
        m_inputBInfo.text = string.Empty;
        SetErrorMessage(string.Empty);
        // The manager code field is not cleared here, so a code typed earlier stays.
        m_popup.SetActive(true); 
    }

    /**
     * 화면 보여질시 Bind 호출
     */
    public override void SetVisible(bool isVisible) {
        base.SetVisible(isVisible);
        if (isVisible) {
            Bind();
        }
    }

    /// <summary>
    /// 에러 메세지 출력
    /// </summary>
    /// <param name="text"></param>
    public void SetErrorMessage(string text) 
    {
        // Cancelling first restarts the timer, so the latest message stays the full five seconds
        // instead of being cleared early by an older timer.
        CancelInvoke("RemoveErrorMessage");

        this.m_textError.text = text;

        Invoke("RemoveErrorMessage", 5f);
    }

    /// <summary>
    /// 에러 메세지 제거처리
    /// </summary>
    public void RemoveErrorMessage()
    {
        this.m_textError.text = string.Empty;
    }

    bool IsValidForm() {
        // The manager code and bank info are not part of this blank check; the manager code is
        // checked last on its own, and bank info may be empty.
        if (this.m_inputID.text == string.Empty ||
            this.m_inputPassword.text == string.Empty ||
            this.m_inputPasswordConfirm.text == string.Empty ||
            this.m_inputPhone.text == string.Empty ||
            this.m_inputName.text == string.Empty
            ) {
            this.SetErrorMessage(Lang.Instance.getValue("FillBlank"));
            return false;
        }
        // Checks run in order and stop at the first failure, so the user sees one error at a time.
        if (this.m_inputPassword.text != this.m_inputPasswordConfirm.text) {
            this.SetErrorMessage(Lang.Instance.getValue("CheckPassword"));
            return false;
        }

        //길이 검사
        if (this.m_inputID.text.Length < 6) {
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("IDShort"));
            return false;
        }

        if (this.m_inputID.text.Length > 16) {
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("IDLong"));
            return false;
        }

        // Checked after the length bounds, so an ID must be 6 to 16 ASCII letters or digits.
        if (!isLettersOrDigits(m_inputID.text)) {
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("InputLetterOrNumber"));
            return false;
        }

        //길이 검사
        if (this.m_inputPassword.text.Length < 6) {
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("PasswordShort"));
            return false;
        }

        if (this.m_inputPassword.text.Length > 16) {
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("PasswordLong"));
            return false;
        }

        //길이 검사
        if (this.m_inputPhone.text.Length < 6) {
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("PhoneShort"));
            return false;
        }

        // The phone number may run to 20 characters, more than the 16 allowed for the ID, password
        // and name.
        if (this.m_inputPhone.text.Length > 20) {
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("PhoneShort"));
            return false;
        }

        //길이 검사
        if (this.m_inputName.text.Length < 6) {
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("NameShort"));
            return false;
        }

        if (this.m_inputName.text.Length > 16) {
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("NameLong"));
            return false;
        }
        //길이 검사
        if (this.m_inputBInfo.text.Length > 0 && this.m_inputBInfo.text.Length < 10) {
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("BInfoShort"));
            return false;
        }

        if (this.m_inputBInfo.text.Length > 200) {
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("BInfoLong"));
            return false;
        }
        if (string.IsNullOrEmpty(m_inputManagerCode.text)) {
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("FillBlank") + " (" +Lang.Instance.getValue("ManagerCode") + ")");
            return false;
        }
        return true;
    }

    /// <summary>
    /// 회원가입 실행
    /// </summary>
    public void OnClickSignup() {
        if (IsValidForm()) {
            // Every field is copied into USER.MyInfo before SignUp, which takes no arguments.
            USER.MyInfo.loginId = m_inputID.text;
            USER.MyInfo.loginPw = m_inputPassword.text;
            USER.MyInfo.name = m_inputName.text;
            USER.MyInfo.phone = m_inputPhone.text;
            USER.MyInfo.manager_code = m_inputManagerCode.text;
            USER.MyInfo.b_info = m_inputBInfo.text;
            WebProtocolManager.Instance.SignUp();
        }
    }

    /// <summary>
    /// 닫기버튼 누를시 처리
    /// </summary>
    public void OnClickClose() 
    {
        GameManager.Instance.GetFrameworkTitle().SetPanelMode(Framework_Title.PanelMode.Main);
    }

    /// <summary>
    /// Accepts only ASCII 0-9, a-z and A-Z, so other letters such as accented ones fail; an empty
    /// string returns true.
    /// </summary>
    public bool isLettersOrDigits(string str) {
        for (int i = 0; i < str.Length; i++) {
            if (str[i] < '0' || str[i] > '9') {
                if (str[i] < 'a' || str[i] > 'z') {
                    if (str[i] < 'A' || str[i] > 'Z') {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /* type handle started */
    public void CheckBlank(InputField input) {
        int idx = 0;
        int idx2 = 0;
        string str = input.text;
        // Removes one space per pass, rebuilding the text around it, until none remain, so "a b c"
        // ends as "abc"; only the space character is removed.
        while (str.IndexOf(" ") >= 0) {
            idx2 = str.IndexOf(" ");
            string tmp = str.Substring(0, idx2);
            idx = idx2 + 1;
            tmp += str.Substring(idx2 + 1);
            str = tmp;
        }
        input.text = str;
    }

    public void CheckName(InputField input) {
        string str = input.text;
        // Collapses runs of spaces to one, which leaves at most one leading space for the next
        // step to drop; "  ab   c" becomes "ab c" after both steps.
        while (str.Contains("  ")) {
            str = str.Replace("  ", " ");
        }

        if (str.IndexOf(" ") == 0) {
            if (str.Length < 1) {
                str = string.Empty;
            } else {
                str = str.Substring(1, str.Length - 1);
            }
        }

        // Strips every character other than ASCII letters, digits and spaces.
        str = System.Text.RegularExpressions.Regex.Replace(str, @"[^a-zA-Z0-9 - ]", string.Empty, System.Text.RegularExpressions.RegexOptions.Singleline);
        input.text = str;
    }

    public void CheckBlankNameLast(InputField input) {
        string str = input.text;
        // Drops one trailing space only when the text is longer than 2 characters: "ab " becomes
        // "ab", while "a " stays.
        if (str.Length > 2) {
            if (str[str.Length - 1].Equals(' ')) {
                str = str.Substring(0, str.Length - 1);
            }
        }
        input.text = str;
    }

    public void CheckManagerCode(InputField input) {
        string str = input.text;
        for (int i = 0; i < str.Length; i++) {
            // Digits and capitals pass, a lowercase letter uppercases the whole code, and any
            // other character cuts the text off at that point. For "ab1-x", the first letter makes
            // it "AB1-X", and then "-" cuts it to "AB1".
            if (str[i] < '0' || str[i] > '9') {
                if (str[i] < 'A' || str[i] > 'Z') {
                    if (str[i] >= 'a' && str[i] <= 'z') {
                        str = str.ToUpper();
                    } else {
                        str = str.Remove(i);
                    }
                }
            }
        }
        input.text = str;
    }

    /* type handle finished */

    /**
     * 닫기 버튼 누를시 처리. SE처리.
     **/
    public void PopupClose() {
        GameObject se = GameObject.Find("SEPlayer");
        if (se != null)
            se.GetComponent<SEPlayer>().play(1);
        // Plays the click sound, then hands the closing to the popup's PopupEffScaleAni component.
        m_popup.GetComponent<PopupEffScaleAni>().Off ();
    }
}
