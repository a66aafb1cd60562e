using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Panel_Lobby_Shop : UI_Panel {
    /// <summary>
    /// Enforced only in CallWithdraw, after the user has confirmed.
    /// </summary>
    private const int MIN_WITHDRAW = 10000;
    public Text textClose;
    public Text textShop;
    public InputField m_inputDepositCoin;
    public InputField m_inputDepositInfo;
    public InputField m_inputWithdrawCoin;
    public Text m_textBInfo;
    public Text m_helpBankInfo;
    public Text m_textHaveCoin;
    public RectTransform m_container;
    public Toggle m_toggle;
    public GameObject listItme_inout;
    List<UI_ListItem_InOut> itemList;

    public UI_ToggleGroup m_tg;

    /**
     * 텍스트 초기화
     */ // Use this for initialization
    void Start() {
        textClose.text = Lang.Instance.getValue("Close");
        textShop.text = Lang.Instance.getValue("InOut");

    }

    /**
     * 지속적인 텍스트 관련 정보 갱신
     */
    void Update() {
        m_textBInfo.text = Lang.Instance.getValue("BInfo") + "\n" + USER.MyInfo.b_info;
        // Shows the balance left after the typed withdrawal. For example, 50000 coins minus 12000
        // shows "38,000". A field that holds no number shows the whole balance.
        long withdraw;
        if (long.TryParse(m_inputWithdrawCoin.text, out withdraw)) {
            m_textHaveCoin.text = string.Format("{0:N0}", (USER.MyInfo.money - withdraw));
        } else {
            m_textHaveCoin.text = string.Format("{0:N0}", USER.MyInfo.money);
        }
    }

    /**
     * 초기화 호출
     */
    void OnEnable() {
        //입금처 정보 출력
        if (string.IsNullOrEmpty(m_helpBankInfo.text)) {
            WebProtocolManager.Instance.HelpBankInfo(delegate(string info) {
                m_helpBankInfo.text = info;
            });
        }
        BreakdownRefresh();
    }

    /**
     * 화면을 닫음
     **/
    public void OnClickClose() {
        GameManager.Instance.GetFrameworkLobby().SetPanelPastMode();
    }

    /// <summary>
    /// Works when itemList is null. It always leaves an empty, non-null list for the callback to
    /// fill.
    /// </summary>
    public void BreakdwonClear() {
        if (itemList != null) {
            foreach (UI_ListItem_InOut item in itemList) {
                Destroy(item.gameObject);
            }
            itemList.Clear();
        }
        itemList = new List<UI_ListItem_InOut>();
    }

    public void BreakdownRefresh() {
        BreakdwonClear();
        WebProtocolManager.Instance.InOutList(0, delegate(InOut[] list) {
            BreakdwonClear(); // Callback과 Clear의 순서를 바로바로 보장받지 못함으로 한번더 불러줍니다.
            foreach (InOut i in list) {
                GameObject go = GameObject.Instantiate(listItme_inout);
                go.transform.SetParent(m_container);
                go.transform.localScale = Vector2.one;
                UI_ListItem_InOut item = go.GetComponent<UI_ListItem_InOut>();
                item.Bind(i);
                itemList.Add(item);
            }
            // Rows are 100 high, plus 10 of padding.
            m_container.sizeDelta = new Vector2(m_container.rect.width, list.Length * 100 + 10);
        });
    }

    public void OnClickBreakdown(Toggle btnBd) {
        // Toggles report both on and off. Only turning on refreshes the list.
        if (btnBd.isOn) {
            BreakdownRefresh();
        }
    }

    /**
     * 출금창이 뜰시 상황출력 출금창으로 변경
     **/
    public void SetBreakdown() {
        // Turning the toggle on fires its value-changed handlers.
        m_toggle.isOn = true;
    }

    /**
     * 입금버튼 누른 후 확인창. 정보가 없을 경우 Error 처리
     */
    public void OnClickDepositOk() {
        if (string.IsNullOrEmpty(m_inputDepositCoin.text)) {
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("InputDeposit"));
            return;
        }

        if (string.IsNullOrEmpty(m_inputDepositInfo.text)) {
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("DepositName"));
            return;
        }
        
    	UIManager.Instance.MessageBox (Lang.Instance.getValue ("DepositAsk"),
    	                               Lang.Instance.getValue ("Deposit"),
    	                               Lang.Instance.getValue ("OK"), CallDeposit,
                                       Lang.Instance.getValue("Cancel"),null);
    }

    /**
     * 출금버튼 누른 후 확인창. 정보가 없을 경우 Error 처리
     */
    public void OnClickWithdrawOk() {
        long withdraw;
        if (!long.TryParse(m_inputWithdrawCoin.text, out withdraw)) {
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("InputWithdraw"));
            return;
        }
        // Only the balance is checked before confirmation. The minimum is checked after.
        if (withdraw > USER.MyInfo.money) {
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("NotEnoughCoins"));
            return;
        }
    	UIManager.Instance.MessageBox (Lang.Instance.getValue ("WithdrawAsk"),
    	                               Lang.Instance.getValue ("Withdraw"),
    	                               Lang.Instance.getValue ("OK"), CallWithdraw,
                                       Lang.Instance.getValue("Cancel"),null);
    }

    /**
     * 출금창. ALL버튼누를시 전체금액이 들어감.
     */
    public void OnClickAll() {
        m_inputWithdrawCoin.text = USER.MyInfo.money.ToString();
    }

    /**
     * 입금 처리작업
     */
    public void CallDeposit() {
        WebProtocolManager.Instance.CallDeposit(m_inputDepositCoin.text, m_inputDepositInfo.text);
        // Inputs are cleared as soon as the request is sent, not when it succeeds.
        m_inputDepositCoin.text = string.Empty;
        m_inputDepositInfo.text = string.Empty;
    }

    /**
     * 출금 처리작업
     */
    public void CallWithdraw() {
        if (long.Parse(m_inputWithdrawCoin.text) < MIN_WITHDRAW) {
            UIManager.Instance.ErrorMessageBox(Lang.Instance.getValue("MinWithdraw"));
            return;
        }
        WebProtocolManager.Instance.CallWithdraw(m_inputWithdrawCoin.text);
        m_inputWithdrawCoin.text = string.Empty;
    }

    /**
     * 최대 금액보다 넘을경우 처리
     */
    public void InputWithdrawHandle() {
        long withdraw;
        if (long.TryParse(m_inputWithdrawCoin.text, out withdraw)) {
            // Clamps the typed amount to the current balance. It only runs when the text is a
            // number.
            if (withdraw > USER.MyInfo.money) {
                m_inputWithdrawCoin.text = USER.MyInfo.money.ToString();
            }
        }
    }

    /**
     * 0보다 작을경우 처리
     */
    public void InputDepositHandle() {
        long deposit;
        if (long.TryParse(m_inputDepositCoin.text, out deposit)) {
            if (deposit < 0) {
                m_inputDepositCoin.text = string.Empty;
            }
        }
    }

    /**
     * 숫자인지 체크
     */
    public bool isNum(string str) {
        // Only ASCII 0-9 pass. A sign, space or separator makes it false. A digit string past the
        // int range still passes.
        if (str == string.Empty) return false;
        for (int i = 0; i < str.Length; i++) {
            if (str[i] < '0' || str[i] > '9') {
                return false;
            }
        }
        return true;
    }
}
