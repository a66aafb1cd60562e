using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Opens the popup prefabs on the scene's Canvas and keeps the open ones, the last on top.
/// </summary>
public class UIManager : MonoBehaviour
{
	public static UIManager Instance;

	public List<GameObject> m_popupList = new List<GameObject>();

	void Awake()
	{
		Instance = this;
	}

	private GameObject Open(string prefab)
	{
		GameObject go = Instantiate(Resources.Load<GameObject>(prefab));
		go.transform.SetParent(GameObject.Find("Canvas").transform, false);
		m_popupList.Add(go);
		return go;
	}

	public void MessageBox(string message, string title, string positive = null, NoArgumentDelegate positiveAction = null, string negative = null, NoArgumentDelegate negativeAction = null)
	{
		Popup_MessageBox box = Open("Popup_MessageBox").GetComponent<Popup_MessageBox>();
		box.SetTitle(title);
		box.SetMessage(message);
		box.SetPositiveButton(positive, positiveAction);
		box.SetNegativeButton(negative, negativeAction);
		box.Show();
	}

	// A null title shows the error title, a null button the OK label.
	public void ErrorMessageBox(string message, string title = null, string button = null)
	{
		MessageBox(message, title, button);
	}

	/// <summary>
	/// One popup per notice, but those the user chose not to show again today.
	/// </summary>
	public void NoticePopup(List<noticeInfo> list)
	{
		foreach (noticeInfo info in list)
		{
			if (PlayerPrefs.GetInt("NoticeSkip" + info.index, 0) == System.DateTime.Today.Day)
				continue;
			Open("Popup_Notice").GetComponent<Popup_Notice>().Bind(info);
		}
	}

	public void NoticePopup2(string notice)
	{
		Open("Popup_Notice2").GetComponent<Popup_Notice2>().Bind(notice);
	}

	public void PrivateRoom()
	{
		Open("Popup_PrivateRoom");
	}

	public void Invite()
	{
		Open("Popup_Invite");
	}

	/// <summary>
	/// The lobby's rooms stay disabled while it waits; closing the popup enables them again.
	/// </summary>
	public void ReEnterWait(NoArgumentDelegate action)
	{
		Open("Popup_ReEnterWait").GetComponent<Popup_ReEnterWait>().Show(action);
		if (Framework_Lobby.instance != null)
			Framework_Lobby.instance.GetPanelMain().AllRoomInteractable(false);
	}

	/// <summary>
	/// The popup leaves the list at once and closes with its animation, which destroys it at the
	/// end; one without an animation is destroyed now.
	/// </summary>
	public void OffPopup(GameObject go)
	{
		RemovePopup(go);
		PopupEffAni ani = go.GetComponent<PopupEffAni>();
		if (ani != null)
			ani.Off(null);
		else
			Destroy(go);
	}

	public void OffLastPopup()
	{
		if (m_popupList.Count > 0)
			OffPopup(m_popupList[m_popupList.Count - 1]);
	}

	public void RemovePopup(GameObject go)
	{
		m_popupList.Remove(go);
	}
}
