// Stand-in for the Unity player: the prefabs that the game loads with Resources.Load, built in
// code (popups, the card, the list items and the floating win label).
using UnityEngine;
using UnityEngine.UI;

static class Prefabs
{
	/// <summary>
	/// Builds and registers the prefabs once. Scene builders call it, so that the prefabs are made
	/// while a scene loads and get no messages, as assets don't.
	/// </summary>
	public static void Ensure()
	{
		// Unity's Resources has no registry to fill at run time, as it loads assets from Resources
		// folders. Here a non-null Card, which is only registered after the popups, serves as the
		// sign that every prefab has already been built.
		if (Resources.Load<GameObject>("Card") != null) return;
		Popup("Popup_MessageBox", (go, close) =>
		{
			Popup_MessageBox p = go.AddComponent<Popup_MessageBox>();
			p.textTitle = Ui.Text(go.transform, "Title");
			p.textDesc = Ui.Text(go.transform, "Message");
			p.buttonPositive = Ui.Button(go.transform, "Positive", p, "OnClickPositive");
			p.textPositive = Ui.Text(p.buttonPositive.transform, "Text");
			p.buttonNegative = Ui.Button(go.transform, "Negative", p, "OnClickNegative");
			p.textNegative = Ui.Text(p.buttonNegative.transform, "Text");
			p.buttonClose = close(p);
		});
		Popup("Popup_Notice", (go, close) =>
		{
			Popup_Notice p = go.AddComponent<Popup_Notice>();
			p.scroll = Ui.Add<ScrollRect>("Scroll", go.transform);
			p.noticeText = Ui.Text(p.scroll.transform, "Notice");
			p.loadingText = Ui.Loc(go.transform, "Loading", "Waiting").gameObject;
			p.noticeSkipButton = Ui.Toggle(go.transform, "DontShowToday", p, "OnDontShowClick");
			close(p);
		});
		Popup("Popup_Notice2", (go, close) =>
		{
			Popup_Notice2 p = go.AddComponent<Popup_Notice2>();
			p.scroll = Ui.Add<ScrollRect>("Scroll", go.transform);
			p.m_textNotice = Ui.Text(p.scroll.transform, "Notice");
			close(p);
		});
		Popup("Popup_PrivateRoom", (go, close) =>
		{
			Popup_PrivateRoom p = go.AddComponent<Popup_PrivateRoom>();
			Ui.Loc(go.transform, "Title", "Private");
			p.m_bankMoney = Ui.Input(go.transform, "BankMoney", "5000");
			Ui.OnChanged(p.m_bankMoney, p, "ControlBankMoney");
			p.text_alert = Ui.Loc(go.transform, "Alert", "BankSize");
			p.m_password = Ui.Input(go.transform, "Password");
			p.okButton = Ui.Button(go.transform, "Enter", "Enter", p, "OnClickEnter");
			close(p);
		});
		Popup("Popup_Invite", (go, close) =>
		{
			Popup_Invite p = go.AddComponent<Popup_Invite>();
			Ui.Loc(go.transform, "Title", "PrivateEnter");
			p.m_name = Ui.Input(go.transform, "Name");
			p.m_password = Ui.Input(go.transform, "Password");
			Ui.Button(go.transform, "OK", "OK", p, "OnClickOk");
			close(p);
		});
		Popup("Popup_ReEnterWait", (go, close) =>
		{
			Popup_ReEnterWait p = go.AddComponent<Popup_ReEnterWait>();
			p.textTime = Ui.Text(go.transform, "Time");
			close(p);
		});

		GameObject card = Ui.Go("Card", null);
		card.AddComponent<Card>().card = Ui.Image(card.transform, "Face");
		// Unity's Resources has no Register method. In this stub, registering is what makes the
		// built object the result of a later Resources.Load with the same name.
		Resources.Register("Card", card);

		GameObject level = Ui.Go("ListItem_LevelInfo", null);
		UI_ListItem_LevelInfo li = level.AddComponent<UI_ListItem_LevelInfo>();
		li.Level = Ui.Text(level.transform, "Level");
		li.Betting = Ui.Text(level.transform, "Betting");
		li.txt_betValue = Ui.Text(level.transform, "BetValue");
		li.BanckMoney = Ui.Text(level.transform, "BankMoney");
		li.txt_bankValue = Ui.Text(level.transform, "BankValue");
		li.Limit = Ui.Text(level.transform, "Limit");
		li.txt_limit = Ui.Text(level.transform, "LimitValue");
		li.img_lock = Ui.Image(level.transform, "Lock", "Lobby/lock");
		li.btn_enter = Ui.Button(level.transform, "Enter", li, "go");
		li.Enter = Ui.Text(li.btn_enter.transform, "Text");
		Resources.Register("ListItem_LevelInfo", level);

		GameObject notice = Ui.Go("ListItem_Notice", null);
		UI_ListItem_Notice ni = notice.AddComponent<UI_ListItem_Notice>();
		ni.text_Idx = Ui.Text(notice.transform, "Index");
		Button open = Ui.Button(notice.transform, "Notice", ni, "OnClick");
		ni.text_notice = open.gameObject.AddComponent<Text>();
		Resources.Register("ListItem_Notice", notice);

		GameObject inout = Ui.Go("ListItem_InOut", null);
		UI_ListItem_InOut io = inout.AddComponent<UI_ListItem_InOut>();
		io.m_textTag = Ui.Text(inout.transform, "Kind");
		io.m_textMoney = Ui.Text(inout.transform, "Money");
		io.m_textStatus = Ui.Text(inout.transform, "Status");
		io.m_textCallDate = Ui.Text(inout.transform, "Date");
		Resources.Register("ListItem_InOut", inout);

		GameObject win = Ui.Go("WinMoney", null);
		win.AddComponent<Text>();
		win.AddComponent<WinMoneyView>();
		win.AddComponent<Animator>().AddEvent("Go", 1.5f, "destroyMe");
		Resources.Register("WinMoney", win);
	}

	/// <summary>
	/// A popup prefab: the given component and controls, a close button and the scale animation
	/// that removes the popup from UIManager and destroys it when it closes.
	/// </summary>
	static void Popup(string name, System.Action<GameObject, System.Func<MonoBehaviour, Button>> build)
	{
		GameObject go = Ui.Go(name, null);
		build(go, target => Ui.Button(go.transform, "Close", "Close", target, "OnClickClose"));
		Popup_ScaleAnimation ani = go.AddComponent<Popup_ScaleAnimation>();
		ani.animationTarget = go;
		ani.OnAniLength = ani.OffAniLength = 0.2f;
		ani.OnAniFrom = 0.5f;
		Resources.Register(name, go);
	}
}
