// The app's main scene, built in code under the names that the scripts look up, with the fields
// and click events that the inspector would set.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds scenes in code. The helpers make named objects whose paths the scripts and Player's
/// commands look up, Screen and Panel set the fields of the panel system, and Manager hands the
/// screens made so far to one pelsara_PanelManager. Build makes the main scene, and DemoScene uses
/// the same helpers.
/// </summary>
public static class MainScene
{
	/// <summary>
	/// Holds the screens queued by Screen since the last Manager call. It is static, so all of a
	/// scene's screens must be made before that scene's Manager call.
	/// </summary>
	static readonly List<pelsara_Screen> screens = new List<pelsara_Screen>();

	/// <summary>
	/// With a null parent the object is a root, the level at which LoadScene destroys objects and
	/// SceneObjects starts its walk.
	/// </summary>
	internal static GameObject Obj(string name, GameObject parent)
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		return go;
	}

	internal static UILabel Label(string name, GameObject parent, string text)
	{
		UILabel label = Obj(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// The label and the UIInput share one object, so setting UIInput.value also sets this label's
	/// text, which is what Show prints.
	/// </summary>
	internal static UIInput Input(string name, GameObject parent)
	{
		GameObject go = Label(name, parent, string.Empty).gameObject;
		return go.AddComponent<UIInput>();
	}

	// A button with a caption, and the script that takes its taps (a Wire when call is given).
	internal static GameObject Button(string name, GameObject parent, string caption, Action call)
	{
		GameObject go = Obj(name, parent);
		// Without a call no Wire is added, which lets Button<T> leave taps to its T alone.
		if (call != null)
			go.AddComponent<Wire>().call = call;
		// The caption lives on a child named Label, so the = key shows as
		// MainScreen/Calculator/Roll/Label.
		Label("Label", go, caption);
		return go;
	}

	internal static GameObject Button<T>(string name, GameObject parent, string caption) where T : Component
	{
		GameObject go = Button(name, parent, caption, null);
		go.AddComponent<T>();
		return go;
	}

	/// <summary>
	/// Makes a root screen object and queues it for Manager. Build marks only MainScreen as main.
	/// </summary>
	internal static GameObject Screen(string name, bool main = false)
	{
		GameObject go = Obj(name, null);
		pelsara_Screen screen = go.AddComponent<pelsara_Screen>();
		screen.RefeshName();
		screen.m_MainScreen = main;
		screen.m_CallOnShow = screen.m_CallOnHide = string.Empty;
		screens.Add(screen);
		return go;
	}

	// A panel, its callbacks going to its own scripts.
	internal static GameObject Panel(string name, GameObject screen, string onShow = "", string afterShow = "")
	{
		GameObject go = Obj(name, screen);
		pelsara_Panel panel = go.AddComponent<pelsara_Panel>();
		panel.m_PanelName = name;
		panel.m_PositionOffScreen = new Vector3(0, -1000, 0);
		panel.m_CallFunctions = true;
		// Callback names refer to methods of scripts that Build adds to this same object, such as
		// OnShow of FormulaAddDialog on AddDialog.
		panel.m_CallTarget = go;
		panel.m_CallOnShow = onShow;
		panel.m_CallAfterShow = afterShow;
		// Hide callbacks stay empty here, and DemoScene sets them after the call.
		panel.m_CallOnHide = panel.m_CallAfterHide = string.Empty;
		return go;
	}

	internal static void Manager()
	{
		// GetPanels runs on every queued screen before the manager receives them, so every Panel
		// call for a screen has to come before Manager.
		foreach (pelsara_Screen s in screens)
			s.GetPanels();
		Obj("PanelManager", null).AddComponent<pelsara_PanelManager>().m_Screens = screens.ToArray();
		// Clearing gives the next scene an empty queue, so a second Manager call would get none of
		// these screens.
		screens.Clear();
	}

	/// <summary>
	/// The prefab flag keeps this root out of SceneObjects, so Find cannot reach it and its scripts
	/// never get Start or Update.
	/// </summary>
	internal static GameObject Prefab(string name)
	{
		GameObject go = new GameObject(name);
		Engine.MakePrefab(go);
		return go;
	}

	public static void Build()
	{
		// Builds a formula row template with four empty labels and Roll and Delete buttons, given
		// to FormulaListManager as its prefab.
		GameObject row = Prefab("MemoryRow");
		foreach (string name in new[] { "Name", "Desc", "Type", "Formula" })
			Label(name, row, string.Empty);
		Button<MemoryRollHandler>("RollFormula", row, "Roll");
		Button<MemoryDeleteHandler>("Delete", row, "Delete");
		Obj("FormulaListManager", null).AddComponent<FormulaListManager>().prefab = row;

		GameObject main = Screen("MainScreen", true);
		GameObject calculator = Panel("Calculator", main);
		calculator.AddComponent<HardwareButtonHandler>();
		GameObject formula = Obj("Formula", calculator);
		formula.AddComponent<UIWidget>();
		FormulaInput input = formula.AddComponent<FormulaInput>();
		// lblFormula is an input, so the type command on it shows the text in this label, which
		// AllClear also gets.
		UILabel lblFormula = Input("lblFormula", formula).GetComponent<UILabel>();
		Label("Name", formula, string.Empty);
		UILabel lblTotal = Label("lblTotal", calculator, string.Empty);
		UILabel lblResult = Label("lblResult", calculator, string.Empty);
		Button("Roll", calculator, "=", input.OnCalculate);
		// Splitting on spaces gives 23 keys. Each becomes a button named after its caption, except
		// "/", which is named Divide because "/" separates names in PathOf and FindAll paths.
		foreach (string key in "7 8 9 / 4 5 6 x 1 2 3 - 0 . ( ) + d % F k l h".Split(' '))
			Button<ButtonHandler>(key == "/" ? "Divide" : key, calculator, key);
		AllClear clear = Button<AllClear>("AllClear", calculator, "AC").GetComponent<AllClear>();
		clear.lblOutput = lblTotal;
		clear.lblFormula = lblFormula;
		clear.lblResult = lblResult;
		Button<MemoryAddHandler>("MemoryAdd", calculator, "M+");
		Button<SettingsHandler>("Settings", calculator, "Settings");

		GameObject memory = Panel("Memory", main, "", "OnAfterShow");
		MemoryPanel memoryPanel = memory.AddComponent<MemoryPanel>();
		Button<DialogLaunchHandler>("ProfileButton", memory, string.Empty);
		// A popup gets no tap. Player's select command sets value and then calls this Wire, which
		// reaches MemoryPanel.OnProfileChange.
		Obj("Profiles", memory).AddComponent<UIPopupList>().gameObject.AddComponent<Wire>().call = memoryPanel.OnProfileChange;
		Obj("Grid", memory).AddComponent<UIGrid>();

		GameObject history = Panel("History", main);
		RollHistory rollHistory = history.AddComponent<RollHistory>();
		// View id 1 has ownerId 0, a scene view that isMine counts as this client's. RPC on it
		// looks for [RPC] methods among this object's scripts, such as RollHistory.
		history.AddComponent<PhotonView>().viewID = 1;
		rollHistory.textList = Obj("TextList", history).AddComponent<UITextList>();
		rollHistory.playerList = Obj("PlayerList", history).AddComponent<UITextList>();
		Label("ConnectionStatus", history, string.Empty);
		Button<JoinFriendsHandler>("JoinFriends", history, "Connect");
		Button<ClearHistoryHandler>("ClearHistory", history, "Clear");

		GameObject profiles = Screen("ProfileManagementScreen");
		// This is the row template for the profile list, given to ChooseProfileDialog, and the row
		// itself carries ProfileButtonHandler.
		GameObject profileRow = Prefab("ProfileRow");
		Label("Name", profileRow, string.Empty);
		profileRow.AddComponent<ProfileButtonHandler>();
		Button<ShareProfileHandler>("Share", profileRow, "Share");
		Button<DeleteProfileHander>("Delete", profileRow, "Delete");
		GameObject choose = Panel("ChooseProfileDialog", profiles, "", "OnAfterShow");
		ChooseProfileDialog chooseDialog = choose.AddComponent<ChooseProfileDialog>();
		chooseDialog.prefab = profileRow;
		Obj("Grid", choose).AddComponent<UIGrid>();
		Button<AddProfileHandler>("AddProfile", choose, "Add");
		Button("Close", choose, "Close", chooseDialog.Close);
		GameObject addProfile = Panel("AddProfileDialog", profiles, "OnShow");
		ProfileAddDialog addProfileDialog = addProfile.AddComponent<ProfileAddDialog>();
		GameObject background = Obj("Background", addProfile);
		Input("Input", background);
		Label("Error", background, string.Empty);
		Button("Add", addProfile, "Add", addProfileDialog.OnAdd);
		Button("Cancel", addProfile, "Cancel", addProfileDialog.OnHide);
		GameObject deleteProfile = Panel("DeleteProfileDialog", profiles, "OnShow");
		ProfileDeleteDialog deleteProfileDialog = deleteProfile.AddComponent<ProfileDeleteDialog>();
		Label("Name", Obj("Background", deleteProfile), string.Empty);
		Button("Delete", deleteProfile, "Delete", deleteProfileDialog.OnDelete);
		Button("Cancel", deleteProfile, "Cancel", deleteProfileDialog.OnCancel);

		GameObject memoryManagement = Screen("MemoryManagementScreen");
		GameObject error = Panel("ErrorDialog", memoryManagement, "OnShow");
		DialogHandler errorDialog = error.AddComponent<DialogHandler>();
		Label("Message", error, string.Empty);
		Button("OK", error, "OK", errorDialog.OnHide);
		GameObject add = Panel("AddDialog", memoryManagement, "OnShow");
		FormulaAddDialog addDialog = add.AddComponent<FormulaAddDialog>();
		// FormulaAddDialog finds Background/Formula, Name, Desc, Type and Error by these exact
		// paths. A renamed child makes its transform.Find return null.
		background = Obj("Background", add);
		Label("Formula", background, string.Empty);
		Input("Name", background);
		Input("Desc", background);
		Input("Type", background);
		Label("Error", background, string.Empty);
		Button("Add", add, "Add", addDialog.OnAdd);
		Button("Cancel", add, "Cancel", addDialog.OnHide);
		// Here OnShow goes into m_CallAfterShow, unlike the other dialogs, which use m_CallOnShow.
		GameObject delete = Panel("DeleteDialog", memoryManagement, "", "OnShow");
		MemoryDeleteDialog deleteDialog = delete.AddComponent<MemoryDeleteDialog>();
		background = Obj("Background", delete);
		Label("Name", background, string.Empty);
		Label("Formula", background, string.Empty);
		Button("Delete", delete, "Delete", deleteDialog.OnDelete);
		Button("Cancel", delete, "Cancel", deleteDialog.OnCancel);

		GameObject settings = Screen("SettingsScreen");
		GameObject settingsPanel = Panel("SettingsDialog", settings, "OnShow");
		SettingDialog settingDialog = settingsPanel.AddComponent<SettingDialog>();
		Button<AboutDialog>("About", settingsPanel, "About");
		Button<VisitSiteHandler>("VisitSite", settingsPanel, "Visit site");
		Button("Close", settingsPanel, "Close", settingDialog.OnHide);
		GameObject about = Panel("AboutDialog", settings, "OnShow");
		AboutDialog aboutDialog = about.AddComponent<AboutDialog>();
		Label("Text", about, "Dice Calculator");
		Button("Close", about, "Close", aboutDialog.OnHide);

		GameObject connection = Screen("ConnectionScreen");
		GameObject connectionPanel = Panel("ConnectionsDialog", connection, "", "OnAfterShow");
		ConnectionSettingsHandler connectionDialog = connectionPanel.AddComponent<ConnectionSettingsHandler>();
		background = Obj("Background", connectionPanel);
		Input("TableName", background);
		Input("Username", background);
		Label("ErrorLabel", background, string.Empty);
		Button("Connect", connectionPanel, "Connect", connectionDialog.OnConnect);
		Button("Cancel", connectionPanel, "Cancel", connectionDialog.OnHide);

		// One manager takes all five screens made above.
		Manager();
	}
}
