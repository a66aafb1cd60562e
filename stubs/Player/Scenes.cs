// Stand-in for the Unity player: the Logo, Title and Lobby scenes, built in code with just the
// objects the game looks up by name or binds through its public fields.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

static class Scenes
{
	public static void Register()
	{
		// Unity's SceneManager has no RegisterScene, because scenes are assets listed in the build
		// settings. Here each scene name is tied to a method that builds the scene's objects in
		// code when SceneManager.LoadScene is given that name.
		SceneManager.RegisterScene("Logo", Logo);
		SceneManager.RegisterScene("Title", Title);
		SceneManager.RegisterScene("Lobby", Lobby);
		SceneManager.RegisterScene("Game", GameScene.Build);
	}

	static void Logo()
	{
		Prefabs.Ensure();
		Transform canvas = Ui.Canvas();
		Ui.Image(canvas, "Logo", "Logo/logo");
		Ui.Add<Framework_Logo>("Framework", null);
	}

	static void Title()
	{
		Prefabs.Ensure();
		Framework_Title fw = Ui.Add<Framework_Title>("Framework", null);
		Transform canvas = Ui.Canvas();

		Panel_Title_Main main = Ui.Add<Panel_Title_Main>("Main", canvas, false);
		Transform m = main.transform;
		main.m_textID = Ui.Text(m, "IDLabel");
		main.m_inputID = Ui.Input(m, "ID");
		main.m_textPassword = Ui.Text(m, "PasswordLabel");
		main.m_inputPassword = Ui.Input(m, "Password");
		main.m_ButtonSignIn = Ui.Button(m, "SignIn", main, "OnClickLogin");
		main.m_btnSignIn = Ui.Text(main.m_ButtonSignIn.transform, "Text");
		main.m_btnRegister = Ui.Text(Ui.Button(m, "Register", main, "OnClickRegister").transform, "Text");
		Ui.Button(m, "Facebook", main, "OnClickLoginFacebook");
		main.m_inputServer = Ui.Input(m, "Server", "", false);
		main.m_inputWebServer = Ui.Input(m, "WebServer", "", false);

		Panel_Title_Register reg = Ui.Add<Panel_Title_Register>("Register", canvas, false);
		Transform r = reg.transform;
		reg.m_txtTitle = Ui.Text(r, "Title");
		reg.m_txtUserID = Ui.Text(r, "IDLabel");
		reg.m_inputID = Ui.Input(r, "ID");
		reg.m_txtPassword = Ui.Text(r, "PasswordLabel");
		reg.m_inputPassword = Ui.Input(r, "Password");
		reg.m_txtPasswordConfirm = Ui.Text(r, "PasswordConfirmLabel");
		reg.m_inputPasswordConfirm = Ui.Input(r, "PasswordConfirm");
		reg.m_txtName = Ui.Text(r, "NameLabel");
		reg.m_inputName = Ui.Input(r, "Name");
		reg.m_txtPhone = Ui.Text(r, "PhoneLabel");
		reg.m_inputPhone = Ui.Input(r, "Phone");
		reg.m_txtManagerCode = Ui.Text(r, "ManagerCodeLabel");
		reg.m_inputManagerCode = Ui.Input(r, "ManagerCode");
		reg.m_txtBankInfo = Ui.Text(r, "BankInfoLabel");
		reg.m_inputBInfo = Ui.Input(r, "BankInfo");
		reg.m_textError = Ui.Text(r, "Error");
		reg.m_btnSignUp = Ui.Text(Ui.Button(r, "SignUp", reg, "OnClickSignup").transform, "Text");
		reg.m_btnClose = Ui.Text(Ui.Button(r, "Close", reg, "OnClickClose").transform, "Text");
		foreach (InputField blank in new[] { reg.m_inputID, reg.m_inputPassword, reg.m_inputPasswordConfirm, reg.m_inputPhone })
			Ui.OnChanged(blank, reg, "CheckBlank", blank);
		Ui.OnChanged(reg.m_inputName, reg, "CheckName", reg.m_inputName);
		// As with the other persistent listeners in these builders, Unity would store this
		// end-of-edit binding in the scene from the editor, not add it through a method on the
		// event at run time.
		reg.m_inputName.onEndEdit.AddPersistentListener(reg, "CheckBlankNameLast", reg.m_inputName);
		Ui.OnChanged(reg.m_inputManagerCode, reg, "CheckManagerCode", reg.m_inputManagerCode);
		PopupEffScaleAni notice = Ui.Add<PopupEffScaleAni>("Notice", r, false);
		notice.animationTarget = notice.gameObject;
		notice.OnAniLength = notice.OffAniLength = 0.2f;
		reg.m_popup = notice.gameObject;
		reg.m_notice = Ui.Text(notice.transform, "Text");
		Ui.Button(notice.transform, "Close", "Close", reg, "PopupClose");

		fw.m_panelList = new UI_Panel[] { main, reg };
	}

	static void Lobby()
	{
		Prefabs.Ensure();
		Framework_Lobby fw = Ui.Add<Framework_Lobby>("Framework", null);
		Ui.Add<ReconnectionTimeCounter>("ReconnectionTimeCounter", null);
		Transform canvas = Ui.Canvas();
		UI_Panel[] panels = fw.m_panelList = new UI_Panel[8];

		Panel_Lobby_Main main = Ui.Add<Panel_Lobby_Main>("Main", canvas, false);
		panels[(int)Framework_Lobby.PanelMode.Main] = main;
		Transform m = main.transform;
		main.m_MyProfile = Ui.Button(m, "Profile", main, "OnClickProfile").gameObject.AddComponent<Image>();
		main.m_MyProfile.sprite = Resources.Load<Sprite>("Lobby/profile");
		main.m_MyLevelIcon = Ui.Image(m, "Rank");
		main.m_textCoin = Ui.Text(m, "Coin");
		main.m_textJackpot = Ui.Text(m, "Jackpot");
		ScrollRect rooms = Ui.Add<ScrollRect>("UI_GroupRoom", m);
		rooms.horizontal = true;
		UI_GroupRoom carousel = rooms.gameObject.AddComponent<UI_GroupRoom>();
		main.levelItem = new UI_ListItem_LevelInfo[4];
		carousel.screenObjects = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject item = Object.Instantiate(Resources.Load<GameObject>("ListItem_LevelInfo"));
			item.name = "Level" + (i + 1);
			item.transform.SetParent(rooms.transform, false);
			Button enter = item.transform.Find("Enter").GetComponent<Button>();
			enter.onClick.AddPersistentListener(enter.gameObject.AddComponent<UI_ButtonAni>(), "OnClick");
			main.levelItem[i] = item.GetComponent<UI_ListItem_LevelInfo>();
			carousel.screenObjects[i] = item;
		}
		Ui.Button(m, "Private", "Private", main, "OnClickPrivate");
		Ui.Button(m, "PrivateEnter", "PrivateEnter", main, "OnClickPrivateEnter");
		Ui.Text(m, "News").gameObject.AddComponent<UI_TextScroll>();
		PingMark ping = Ui.Image(m, "PingMark").gameObject.AddComponent<PingMark>();
		ping.Icon = new Sprite[5];
		for (int i = 0; i < 5; i++) ping.Icon[i] = Resources.Load<Sprite>("Lobby/ping" + i);
		UI_Shine shine = Ui.Add<UI_Shine>("Shine", m);
		UI_ShineEffect effect = Ui.Add<UI_ShineEffect>("Effect", shine.transform, false);
		effect.timeLength = 1f;
		effect.rotationAmount = 90f;
		effect.scaleAmountMin = 0.5f;
		effect.scaleAmountMax = 1f;
		shine.shineEffect = effect.gameObject;
		shine.shineEffPositions = Ui.Go("Positions", shine.transform);
		for (int i = 0; i < 3; i++) Ui.Go("Position" + i, shine.shineEffPositions.transform).transform.localPosition = new Vector3(i * 100, 0, 0);
		shine.waitingTimeMin = 2f;
		shine.waitingTimeMax = 5f;

		Panel_Lobby_Bottom bottom = Ui.Add<Panel_Lobby_Bottom>("Bottom", canvas);
		Transform b = bottom.transform;
		Ui.Button(b, "Setting", "Option", bottom, "OnClickSetting").gameObject.AddComponent<UI_ButtonSound>();
		Ui.Button(b, "Shop", "InOut", bottom, "OnClickShop").gameObject.AddComponent<UI_ButtonSound>();
		Ui.Button(b, "Notice", "Notice", bottom, "OnClickNotice").gameObject.AddComponent<UI_ButtonSound>();
		bottom.m_ImgMessage = Ui.Button(b, "Help", "Help", bottom, "OnClickMessage").gameObject.AddComponent<Image>();
		bottom.m_ImgAskFriend = Ui.Image(b, "AskFriend");

		Panel_Lobby_UserInfo info = Ui.Add<Panel_Lobby_UserInfo>("UserInfo", canvas, false);
		panels[(int)Framework_Lobby.PanelMode.UserInfo] = info;
		Transform u = info.transform;
		info.m_textMyInfo = Ui.Text(u, "Title");
		info.m_MyProfile = Ui.Image(u, "Profile", "Lobby/profile");
		info.m_LevelIcon = Ui.Image(u, "Rank");
		info.m_UserName = Ui.Text(u, "Name");
		info.m_textCoin = Ui.Text(u, "CoinLabel");
		info.m_Coin = Ui.Text(u, "Coin");
		info.m_textLevel = Ui.Text(u, "LevelLabel");
		info.m_expBar = Ui.Image(u, "LevelBar", "Lobby/bar");
		info.m_textMin = Ui.Text(u, "Min");
		info.m_textNext = Ui.Text(u, "NextLabel");
		info.m_textMax = Ui.Text(u, "Max");
		info.m_facebook = Ui.Add<Button>("Facebook", u, false);
		info.m_btnEditInfo = Ui.Text(Ui.Button(u, "Edit", info, "OnClickChange").transform, "Text");
		info.m_btnClose = Ui.Text(Ui.Button(u, "Close", info, "OnClickClose").transform, "Text");

		Panel_Lobby_ChangeUserInfo change = Ui.Add<Panel_Lobby_ChangeUserInfo>("ChangeUserInfo", canvas, false);
		panels[(int)Framework_Lobby.PanelMode.ChangeUserInfo] = change;
		Transform c = change.transform;
		change.m_txtCurrentPassword = Ui.Text(c, "CurrentPasswordLabel");
		change.m_inputCurrentPassword = Ui.Input(c, "CurrentPassword");
		change.m_txtPassword = Ui.Text(c, "PasswordLabel");
		change.m_inputPassword = Ui.Input(c, "Password");
		change.m_txtPasswordConfirm = Ui.Text(c, "PasswordConfirmLabel");
		change.m_inputPasswordConfirm = Ui.Input(c, "PasswordConfirm");
		change.m_btnPassword = Ui.Button(c, "ChangePassword", "EditInfo", change, "OnClickPassword");
		change.m_txtPhone = Ui.Text(c, "PhoneLabel");
		change.m_inputPhone = Ui.Input(c, "Phone");
		change.m_btnPhone = Ui.Button(c, "ChangePhone", "EditInfo", change, "OnClickPhone");
		change.m_txtBInfo = Ui.Text(c, "BankInfoLabel");
		change.m_inputBInfo = Ui.Input(c, "BankInfo");
		change.m_btnEmail = Ui.Button(c, "ChangeBankInfo", "EditInfo", change, "OnClickBInfo");
		Ui.Button(c, "Close", "Close", change, "OnClickClose");

		Panel_Lobby_Setting setting = Slide<Panel_Lobby_Setting>(canvas, "Setting", panels, Framework_Lobby.PanelMode.Setting);
		Transform s = setting.transform;
		setting.textOption = Ui.Text(s, "Title");
		setting.m_sound = Ui.Text(s, "SoundLabel");
		setting.m_soundButton = Ui.Toggle(s, "Sound", setting, "OnClickSound");
		setting.m_push = Ui.Text(s, "PushLabel");
		Ui.Loc(s, "LanguageLabel", "Language");
		ToggleGroup languages = s.gameObject.AddComponent<ToggleGroup>();
		string[] names = { "English", "Burmese", "Thai" };
		setting.m_languageList = new Toggle[3];
		for (int i = 0; i < 3; i++)
		{
			setting.m_languageList[i] = Ui.Toggle(s, names[i], setting, "OnCheck" + names[i]);
			setting.m_languageList[i].group = languages;
			Ui.Loc(setting.m_languageList[i].transform, "Text", names[i]);
		}
		setting.m_version = Ui.Text(s, "Version");
		setting.m_signOut = Ui.Text(Ui.Button(s, "SignOut", setting, "OnClickLogout").transform, "Text");
		setting.textClose = Ui.Text(Ui.Button(s, "Close", setting, "OnClickClose").transform, "Text");

		Panel_Lobby_Shop shop = Slide<Panel_Lobby_Shop>(canvas, "Shop", panels, Framework_Lobby.PanelMode.Shop);
		Transform sh = shop.transform;
		shop.textShop = Ui.Text(sh, "Title");
		shop.m_tg = shop.gameObject.AddComponent<UI_ToggleGroup>();
		ToggleGroup tabs = shop.gameObject.AddComponent<ToggleGroup>();
		GameObject deposit = Ui.Go("DepositView", sh), withdraw = Ui.Go("WithdrawView", sh, false), list = Ui.Go("ListView", sh, false);
		shop.m_tg.m_view = new[] { deposit, withdraw, list };
		string[] tabKeys = { "Deposit", "Withdraw", "InOut" };
		for (int i = 0; i < 3; i++)
		{
			Toggle tab = Ui.Toggle(sh, tabKeys[i] + "Tab", shop.m_tg, "onValueChange", shop.m_tg.m_view[i]);
			Ui.Loc(tab.transform, "Text", tabKeys[i]);
			tab.isOn = i == 0;
			tab.group = tabs;
			if (i == 2)
			{
				tab.onValueChanged.AddPersistentListener(shop, "OnClickBreakdown", tab);
				shop.m_toggle = tab;
			}
		}
		shop.m_helpBankInfo = Ui.Text(deposit.transform, "BankInfo");
		shop.m_inputDepositCoin = Ui.Input(deposit.transform, "Coin");
		Ui.OnChanged(shop.m_inputDepositCoin, shop, "InputDepositHandle");
		shop.m_inputDepositInfo = Ui.Input(deposit.transform, "Name");
		Ui.Button(deposit.transform, "OK", "Deposit", shop, "OnClickDepositOk");
		shop.m_textBInfo = Ui.Text(withdraw.transform, "BankInfo");
		shop.m_textHaveCoin = Ui.Text(withdraw.transform, "CoinLeft");
		shop.m_inputWithdrawCoin = Ui.Input(withdraw.transform, "Coin");
		Ui.OnChanged(shop.m_inputWithdrawCoin, shop, "InputWithdrawHandle");
		Ui.Button(withdraw.transform, "All", "All", shop, "OnClickAll");
		Ui.Button(withdraw.transform, "OK", "Withdraw", shop, "OnClickWithdrawOk");
		shop.m_container = Ui.Go("List", list.transform).GetComponent<RectTransform>();
		shop.listItme_inout = Resources.Load<GameObject>("ListItem_InOut");
		shop.textClose = Ui.Text(Ui.Button(sh, "Close", shop, "OnClickClose").transform, "Text");

		Panel_Lobby_NoticeList notices = Slide<Panel_Lobby_NoticeList>(canvas, "NoticeList", panels, Framework_Lobby.PanelMode.NoticeList);
		notices.m_Notice = Ui.Text(notices.transform, "Title");
		notices.m_container = Ui.Go("List", notices.transform).GetComponent<RectTransform>();
		notices.ListItem_Notice = Resources.Load<GameObject>("ListItem_Notice");
		notices.m_close = Ui.Text(Ui.Button(notices.transform, "Close", fw, "SetPanelPastMode").transform, "Text");

		Panel_Lobby_Help help = Slide<Panel_Lobby_Help>(canvas, "Help", panels, Framework_Lobby.PanelMode.Help);
		help.textHelp = Ui.Text(help.transform, "Title");
		help.m_textHelp = Ui.Text(help.transform, "Text");
		help.textClose = Ui.Text(Ui.Button(help.transform, "Close", help, "OnClickClose").transform, "Text");
	}

	/// <summary>A lobby panel that slides in and out with Panel_Animation.</summary>
	static T Slide<T>(Transform canvas, string name, UI_Panel[] panels, Framework_Lobby.PanelMode mode) where T : UI_Panel
	{
		T panel = Ui.Add<T>(name, canvas, false);
		Panel_Animation ani = panel.gameObject.AddComponent<Panel_Animation>();
		ani.timeLength = 0.3f;
		ani.panel = panel;
		panels[(int)mode] = panel;
		return panel;
	}
}
