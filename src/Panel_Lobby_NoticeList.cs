/*
 * Lists notices in a scrolling panel, fetching them from the server on first need and building one
 * list item per notice. Bind instantiates the items under the container, and Resize sets the
 * container height from the item count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Panel_Lobby_NoticeList : UI_Panel {
    public Text m_close;
    public Text m_Notice;
    public GameObject ListItem_Notice;
    public RectTransform m_container;
    List<UI_ListItem_Notice> m_noticeList;

    /**
     * 텍스트 출력 테스트
     */
    void Start() {
        m_close.text = Lang.Instance.getValue("Close");
        m_Notice.text = Lang.Instance.getValue("Notice");
    }

    /**
     * 초기화 호출
     */
    void OnEnable() {
        //LestList => get notice
        if (USER.Notice.list == null) {
            WebProtocolManager.Instance.Notice(delegate {
                Bind(USER.Notice.list);
            });
        } else if (m_noticeList == null) {
            Bind(USER.Notice.list);
        }
    }

    /**
     * 리스트에 들어있는 공지 목록 출력
     **/
    public void Bind(List<noticeInfo> list) {
        m_noticeList = new List<UI_ListItem_Notice>();
        for (int i = 0; i < list.Count; i++) {
            GameObject go = GameObject.Instantiate(ListItem_Notice);
            go.transform.SetParent(m_container);
            go.transform.localScale = Vector2.one;
            UI_ListItem_Notice item = go.GetComponent<UI_ListItem_Notice>();
            // Items are numbered from 1, not 0.
            item.Bind(i + 1, list[i]);
            m_noticeList.Add(item);
        }
        Resize();
    }

    /**
     * 리스트에 들어있는 친구 목록과 오브젝트를 모두 지움.
     **/
    public void Clear() {
        // Needs Bind to have run first, since m_noticeList is only created there.
        foreach (UI_ListItem_Notice info in m_noticeList) {
            Destroy(info.gameObject);
        }
        m_noticeList.Clear();
        USER.MyInfo.ClearFriendList();
    }

    /**
     * 화면크기를 재 조정함
     **/
    public void Resize() {
        // Height is 100 per item plus 10, so 3 notices give 310; the width stays as laid out.
        m_container.sizeDelta = new Vector2(m_container.rect.width, m_noticeList.Count * 100 + 10);
    }
}
