/*
 * xUnit tests of the Main scene, driven by command strings such as "click Roll", "type <path>
 * <text>", "select" and "key Escape". They cover the calculator keypad, rolls and their history
 * lines, formulas saved in memory, profiles with their dialogs, saving to files in the test's
 * folder across restarts, playing at a network table, and the settings screens. A ":N" after a
 * path picks the Nth object with that path, counted from 1. For example, ProfileRow:1 is Default
 * and ProfileRow/Delete:2 is Wizard.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MainSceneTests : Scene
{
	[Fact]
	public void KeypadRollShowsTotalBreakdownAndHistory()
	{
		Do("click 2", "click d", "click 6", "click +", "click 3");
		Assert.Equal("2d6+3", Text("lblFormula"));
		Assert.Equal("Manual", Text("Formula/Name"));
		Do("click Roll");
		// Two d6 plus 3 lies between 2 + 3 = 5 and 12 + 3 = 15.
		int total = int.Parse(Text("lblTotal"));
		Assert.InRange(total, 5, 15);
		Assert.StartsWith("Manual\n2d6:(", Text("lblResult"));
		Assert.Equal("Roll Again", Text("Roll/Label"));
		// The history line holds the formula in brackets and the total after the color tags.
		Assert.Contains(History(), p => p.Contains("[ 2d6+3 ] = [FFFFFF][b]" + total));

		// The first key after a roll starts a new formula.
		Do("click 7");
		Assert.Equal("7", Text("lblFormula"));
		Assert.Equal("=", Text("Roll/Label"));
	}

	[Fact]
	public void InvalidFormulaShowsItsError()
	{
		Do("type lblFormula (1+2", "click Roll");
		// The same unbalanced "(1+2" that gives DiceScanner error code 7 shows up here as its
		// message after a line break, with a total of 0.
		Assert.Equal("\nNesting Error", Text("lblResult"));
		Assert.Equal("0", Text("lblTotal"));
	}

	[Fact]
	public void AllClearEmptiesTheCalculator()
	{
		Do("click 4", "click Roll", "click AllClear");
		Assert.Equal("", Text("lblFormula"));
		Assert.Equal("", Text("lblTotal"));
		Assert.Equal("", Text("lblResult"));
		Assert.Equal("", Text("Formula/Name"));
		Assert.Equal("=", Text("Roll/Label"));
	}

	[Fact]
	public void ClearHistoryLeavesTheBanner()
	{
		Do("click 1", "click Roll", "click 2", "click Roll");
		// The welcome banner plus one line for each of the two rolls.
		Assert.Equal(3, History().Length);
		Do("click ClearHistory");
		Assert.Single(History());
		Assert.Contains("Welcome", History()[0]);
	}

	[Fact]
	public void SaveFormulaToMemory()
	{
		Do("click MemoryAdd");
		// Saving with an empty formula opens an error dialog instead of the add dialog.
		Assert.Equal("Ooops! You need to have a formula first.", Text("ErrorDialog/Message"));
		Do("click OK", "type lblFormula 3d8+1", "click MemoryAdd");
		Assert.Equal("3d8+1", Text("AddDialog/Background/Formula"));
		Do("click AddDialog/Add");
		// A blank name is refused and keeps the dialog open.
		Assert.Equal("Formula name cannot be blank.", Text("AddDialog/Background/Error"));
		Do("type AddDialog/Background/Name Fireball", "type Desc Eight dice", "type Type Spell", "click AddDialog/Add");
		// Row 2, because the default profile already holds Stat Roll in row 1.
		Assert.Equal("Fireball", Text("MemoryRow/Name:2"));
		Assert.Equal("3d8+1", Text("MemoryRow/Formula:2"));
		Assert.Contains("\"Formula\": \"3d8+1\"", Saved());

		// Escape closes the add dialog without saving, so "Other" never reaches the file.
		Do("type lblFormula 1", "click MemoryAdd", "type Background/Name Other", "key Escape");
		Assert.False(Active("AddDialog"));
		Assert.DoesNotContain("Other", Saved());
	}

	[Fact]
	public void SavedFormulaRollsWithATap()
	{
		Assert.Equal("Stat Roll", Text("MemoryRow/Name"));
		Do("click RollFormula");
		Assert.Equal("4d6k3", Text("lblFormula"));
		Assert.Equal("Stat Roll", Text("Formula/Name"));
		// The default formula 4d6k3 keeps three of four d6: from 3 * 1 = 3 to 3 * 6 = 18.
		Assert.InRange(int.Parse(Text("lblTotal")), 3, 18);
		Assert.Contains(">Keeping 3 dice", Text("lblResult"));
	}

	[Fact]
	public void DeleteSavedFormula()
	{
		Do("click MemoryRow/Delete");
		Assert.Equal("Stat Roll", Text("DeleteDialog/Background/Name"));
		Assert.Equal("4d6k3", Text("DeleteDialog/Background/Formula"));
		Do("click DeleteDialog/Cancel");
		Assert.True(Active("MemoryRow"));
		Do("click MemoryRow/Delete", "click DeleteDialog/Delete");
		Assert.False(Active("MemoryRow"));
	}

	[Fact]
	public void AddChooseAndDeleteProfiles()
	{
		Do("click ProfileButton", "click AddProfile", "click AddProfileDialog/Add");
		// A blank name is rejected first, then the existing name "Default". The new Wizard profile
		// becomes current and starts with no formulas.
		Assert.Equal("Profile name cannot be blank.", Text("AddProfileDialog/Background/Error"));
		Do("type Background/Input Default", "click AddProfileDialog/Add");
		Assert.Equal("Profile name already used.", Text("AddProfileDialog/Background/Error"));
		Do("type Background/Input Wizard", "click AddProfileDialog/Add");
		Assert.Equal("Wizard", Text("ProfileButton/Label"));
		Assert.False(Active("MemoryRow"));

		Do("click ProfileButton");
		// Rows are listed in the order the profiles were added.
		Assert.Equal(new[] { "Default", "Wizard" }, Engine.FindAll("ProfileRow/Name").Select(g => g.GetComponent<UILabel>().text));
		Do("click ProfileRow:1");
		Assert.Equal("Default", Text("ProfileButton/Label"));
		Do("select Profiles Wizard");
		Assert.Equal("Wizard", Text("ProfileButton/Label"));
		// Adding a name that already exists is expected to switch to that profile.
		GameObject.Find("Memory").SendMessage("OnAddProfile", "Default");
		Assert.Equal("Default", Text("ProfileButton/Label"));

		Do("click ProfileButton", "click ProfileRow/Delete:2");
		Assert.Equal("Wizard", Text("DeleteProfileDialog/Background/Name"));
		// Cancel keeps both profiles: the list still has two rows.
		Do("click DeleteProfileDialog/Cancel", "click ProfileButton");
		Assert.Equal(2, Engine.FindAll("ProfileRow").Count);
		Do("click ProfileRow/Delete:2", "click DeleteProfileDialog/Delete", "click ProfileButton");
		Assert.Single(Engine.FindAll("ProfileRow"));
		Assert.DoesNotContain("Wizard", Saved());

		// With the last one gone, a Default profile is built again.
		Do("click ProfileRow/Delete", "click DeleteProfileDialog/Delete");
		Assert.Equal("Default", Text("ProfileButton/Label"));
		Assert.Equal("Stat Roll", Text("MemoryRow/Name"));
	}

	[Fact]
	public void ProfilesAreKeptBetweenRuns()
	{
		// Quitting saves. Starting Main again must load the profile, with Dagger after Stat Roll.
		Do("type lblFormula 2d4", "click MemoryAdd", "type Background/Name Dagger", "click AddDialog/Add", "quit");
		Assert.True(Engine.Quitting);
		Player.Start("Main");
		Assert.Equal("Dagger", Text("MemoryRow/Name:2"));

		// A file holding JSON null, or cut-off JSON, gives a freshly built default profile. Only
		// the null case is checked for the logged error.
		File.WriteAllText(Path.Combine(folder, "Formulas.txt"), "null");
		Player.Start("Main");
		Assert.Equal("Stat Roll", Text("MemoryRow/Name"));
		Assert.Contains("Error: Problems loading formulas.  Building a default profile.", Engine.Log);

		File.WriteAllText(Path.Combine(folder, "Formulas.txt"), "[{\"Name\":");
		Player.Start("Main");
		Assert.Equal("Stat Roll", Text("MemoryRow/Name"));
	}

	[Fact]
	public void PlayAtATable()
	{
		// The first tap joins the lobby. The second opens the table dialog, which checks the table
		// name before the user name.
		Do("click JoinFriends");
		Assert.Contains("[00FF00]You are in the lobby.", History());
		Assert.Equal("JoinedLobby", Text("ConnectionStatus"));
		Assert.Equal("Join table", Text("JoinFriends/Label"));

		Do("click JoinFriends", "click Connect");
		Assert.Equal("Table name cannot be blank.", Text("Background/ErrorLabel"));
		Do("type TableName Tavern", "click Connect");
		Assert.Equal("User name cannot be blank.", Text("Background/ErrorLabel"));
		Do("type Username Ann", "click Connect");
		Assert.Contains("[0000FF]You joined Tavern as Ann", History());
		Assert.Contains("[0080FF]Ann: has joined the table.", History());
		Assert.Equal(new[] { "[00FF00]Ann" }, GameObject.Find("PlayerList").GetComponent<UITextList>().paragraphs);
		Assert.Equal("Leave table", Text("JoinFriends/Label"));

		Do("type lblFormula 2+2", "click Roll");
		// At a table, a roll is posted as a message from the user, with its breakdown line
		// "Add:2+2=4".
		Assert.Contains("[FFFFFF]Ann: [80C0FF][b][/b]\n [80FFC0][ 2+2 ] = [FFFFFF][b]4[/b]\n[A0A0A0]Add:2+2=4\n", History());

		Do("click JoinFriends");
		Assert.Contains("[FF8000]Ann: has left the table.", History());
		Assert.Equal("Join table", Text("JoinFriends/Label"));
	}

	[Fact]
	public void ShareProfileWithTheTable()
	{
		Do("click ProfileButton", "click Share");
		// Sharing before joining a table only posts an error line.
		Assert.Contains("[FF8080] Need to join a table to share!", History());
		Do("click Close", "click JoinFriends", "click JoinFriends", "type TableName T", "type Username Bo", "click Connect");
		Do("click ProfileButton", "click Share", "click Close");
		Assert.Contains("[80FF80] Profile Default shared with table.", History());

		// What another player sends when sharing a profile.
		string profile = "{\"Name\":\"Rogue\",\"Formulas\":[]}";
		string message = Newtonsoft.Json.JsonConvert.SerializeObject(new RollMessage { messageType = RollMessageType.ShareProfile, userName = "Cy", result = profile });
		GameObject.Find("History").GetPhotonView().RPC("OnReceiveRollMessage", PhotonTargets.All, message);
		Assert.Contains("[0080FF]Cy has shared a profile.", History());
		Assert.Contains("Rogue", Saved());
	}

	[Fact]
	public void SettingsAboutSiteAndBack()
	{
		Do("click Settings");
		Assert.True(Active("SettingsDialog"));
		Assert.False(Active("Calculator"));
		Do("click VisitSite");
		Assert.Contains("OpenURL: http://evvario.example", Engine.Log);
		Do("click About");
		Assert.True(Active("AboutDialog"));
		// About replaces Settings on screen.
		Assert.False(Active("SettingsDialog"));
		Do("key Escape");
		// The first Escape returns to the calculator; a second Escape there quits. Quitting saves
		// the formulas.
		Assert.True(Active("Calculator"));
		Assert.False(Engine.Quitting);
		Do("key Escape");
		Assert.True(Engine.Quitting);
		Assert.Contains("Stat Roll", Saved());
	}

	[Fact]
	public void MainScreenAtStartAndPanelsMoving()
	{
		var calculator = pelsara_PanelManager.GetPanel("MainScreen", "Calculator");
		Assert.True(calculator.m_Shown);
		Assert.Equal(new Vector3(), calculator.transform.localPosition);
		Assert.False(Active("ChooseProfileDialog"));
		Player.Do("click ProfileButton");
		var choose = pelsara_PanelManager.GetPanel("ProfileManagementScreen", "ChooseProfileDialog");
		Assert.True(choose.m_Shown);
		Assert.False(calculator.m_Shown);
		// Player.Do lets the move finish: the hidden calculator ends at (0, -1000, 0) and is
		// deactivated.
		Assert.Equal(new Vector3(0, -1000, 0), calculator.transform.localPosition);
		Assert.False(Active("Calculator"));

		Player.Find("ChooseProfileDialog/Close").SendMessage("OnClick");
		// Only two frames after Close, the calculator is active again but still moving, somewhere
		// between -1000 and 0. Engine.Busy reports the move in progress.
		Engine.Frame();
		Engine.Frame();
		Assert.True(Active("Calculator"));
		Assert.InRange(calculator.transform.localPosition.y, -950, -50);
		Assert.True(Engine.Busy);
	}
}
