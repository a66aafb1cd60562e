/*
 * Notice list row showing an index and text; clicking it opens NoticePopup2 with the text
 * currently shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ListItem_Notice : MonoBehaviour 
{
  public Text text_Idx;
  public Text text_notice;

  public void Bind(int index, noticeInfo info)
  {
    text_Idx.text = index.ToString();
    text_notice.text = info.notice;
  }

  public void OnClick()
  {
    UIManager.Instance.NoticePopup2(text_notice.text);
  }

}
