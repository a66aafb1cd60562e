/*
 * InOut holds one deposit or withdrawal request record, and UI_ListItem_InOut.Bind writes its
 * type, amount, date and status into a row as localized text.
 */
using UnityEngine;
using UnityEngine.UI;

public class InOut
{
  public int index; // 번호
  public string user_id;
  public int tag;
  public int money;
  public int status; // 0 : 요청 1 : 확인 2 : 승인 3 : 취소
  public string call_date;
}

public class UI_ListItem_InOut : MonoBehaviour
{
  public Text m_textTag;
  public Text m_textMoney;
  public Text m_textStatus;
  public Text m_textCallDate;


  public void Bind(InOut info)
  {
    // Tag 2 shows Deposit; any other tag shows Withdraw.
    m_textTag.text = info.tag == 2 ? Lang.Instance.getValue("Deposit") : Lang.Instance.getValue("Withdraw");
    m_textMoney.text = info.money.ToString();
    m_textCallDate.text = info.call_date;
    // Statuses outside 0 to 3 match no case and leave the previous status text in place.
    switch(info.status)
    {
    case 0:
      m_textStatus.text = Lang.Instance.getValue("Request");
      break;
    case 1:
      m_textStatus.text = Lang.Instance.getValue("Check");
      break;
    case 2:
      m_textStatus.text = Lang.Instance.getValue("Consent");
      break;
    case 3:
      m_textStatus.text = Lang.Instance.getValue("Cancel");
      break;
    }
  }

}
