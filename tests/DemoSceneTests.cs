using System.Linq;
using System.Threading;
using ExitGames.Client.DemoParticle;
using UnityEngine;
using Xunit;

public class DemoSceneTests : Scene
{
	public DemoSceneTests() : base("Demo")
	{
	}

	static Vector3 Position(string path)
	{
		return Player.Find(path).transform.position;
	}

	[Fact]
	public void SpawnAboveTheTapAndDestroyWithATap()
	{
		Do("click Spawn");
		Assert.Equal(new Vector3(2, 5, 0), Position("Cube(Clone)"));
		// The spawned cube is expected to get view ID 1001. After it is destroyed, the next spawn
		// is expected to get 1001 again.
		Assert.Equal(1001, Player.Find("Cube(Clone)").GetPhotonView().viewID);
		Assert.True(Player.Find("Cube(Clone)").GetComponent<OnClickDestroy>().DestroyByRpc);
		Do("click Cube(Clone)");
		Assert.False(Active("Cube(Clone)"));
		Do("click Spawn");
		Assert.Equal(1001, Player.Find("Cube(Clone)").GetPhotonView().viewID);

		// A cube placed in the scene, not spawned, must also go away with a tap.
		Do("click SceneCube");
		Assert.False(Active("SceneCube"));
	}

	[Fact]
	public void MoveOwnObjectWithKeys()
	{
		Do("click Spawn", "hold W 5", "hold A 3");
		// Each held frame moves one unit. From the spawn point (2, 5, 0), 5 frames of W give z = 5
		// and 3 frames of A give x = 2 - 3 = -1. Then S 2 gives z = 3 and D 2 gives x = 1.
		Assert.Equal(new Vector3(-1, 5, 5), Position("Cube(Clone)"));
		Do("hold S 2", "hold D 2");
		Assert.Equal(new Vector3(1, 5, 3), Position("Cube(Clone)"));
	}

	[Fact]
	public void PointedAtViewAndServerTime()
	{
		// The offset reads exactly 0 before any fetch. After "gui fetch" it must read something
		// other than 0.
		Assert.Contains("Time Offset: 0", Engine.GuiTexts);
		Player.Do("click Allocator");
		Assert.Contains("ViewID 0 InstID -1 Lvl -1 scene", Engine.GuiTexts);
		Do("gui fetch");
		Assert.DoesNotContain("Time Offset: 0", Engine.GuiTexts);
		Assert.Contains(Engine.GuiTexts, t => t.StartsWith("Time Offset: "));
	}

	[Fact]
	public void LoadSceneOrOpenPage()
	{
		Do("click OpenSite");
		Assert.Contains("OpenURL: http://evvario.example", Engine.Log);
		Do("click Spawn", "click LoadDemo");
		Assert.False(Active("Cube(Clone)"));
		// After the load, a second object named Keeper is expected, besides the one kept from
		// before.
		Assert.NotNull(Player.Find("/Keeper:2"));
		Do("click ShowQueued");
		Assert.Equal(new Vector3(0, 0, 0), Position("PanelA"));
		Assert.Equal(new Vector3(300, 0, 0), Position("PanelB"));
	}

	[Fact]
	public void ViewportFittedBetweenCorners()
	{
		Camera camera = Player.Find("ViewportCamera").GetComponent<Camera>();
		// On the 480 by 800 screen the viewport runs from x 80 to 400 and y 320 to 640, a 320
		// pixel square: 80/480, 0.4 = 320/800, 320/480 and 0.4. The values are compared to 4
		// decimal places.
		Assert.Equal(80 / 480f, camera.rect.x, 4);
		Assert.Equal(0.4f, camera.rect.y, 4);
		Assert.Equal(320 / 480f, camera.rect.width, 4);
		Assert.Equal(0.4f, camera.rect.height, 4);
		Assert.Equal(0.4f, camera.orthographicSize, 4);
	}

	[Fact]
	public void PanelCallsWithTheirCallbacks()
	{
		Do("click ShowQueued");
		Assert.True(Active("PanelA") && Active("PanelB"));
		// Both panels, A and B, log each callback once.
		Assert.Equal(2, Engine.Log.Count(l => l.StartsWith("AfterShow")));
		Do("click Hide");
		Assert.False(Active("PanelA") || Active("PanelB"));
		Assert.Equal(2, Engine.Log.Count(l => l.StartsWith("OnHide")));
		Assert.Equal(2, Engine.Log.Count(l => l.StartsWith("AfterHide")));

		// The extra toggle state: first to the toggle pose, then on screen.
		Do("click TogglePanelB");
		Assert.Equal(new Vector3(300, 0, 0), Position("PanelB"));
		Assert.True(pelsara_PanelManager.GetPanel("DemoScreen", "PanelB").m_ToggleState);
		Do("click TogglePanelB");
		Assert.Equal(new Vector3(0, 0, 0), Position("PanelB"));
	}

	[Theory]
	[InlineData(1, 0)]
	[InlineData(2, -500)]
	public void ToggleWhileMovingTurnsBackFromWhereThePanelIs(float duration, float offX)
	{
		pelsara_Panel panel = pelsara_PanelManager.GetPanel("DemoScreen", "PanelA");
		panel.m_Duration = duration;
		panel.m_PositionOffScreen = new Vector3(offX, -1000, 0);
		Player.Find("TogglePanelA").SendMessage("OnClick");
		Engine.Frame();
		Engine.Frame();
		Engine.Frame();
		Vector3 at = Position("PanelA");
		Assert.InRange(at.y, -950, -50);
		Player.Find("TogglePanelA").SendMessage("OnClick");
		Engine.Frame();
		// One frame after the second toggle, the panel must still be where it was, to 2 decimal
		// places. The move back starts from the panel's current spot, not from an end.
		Assert.Equal(at.x, Position("PanelA").x, 2);
		Assert.Equal(at.y, Position("PanelA").y, 2);
		Player.Do("show");
		Assert.False(Active("PanelA"));
		Assert.False(panel.m_Shown);
	}

	[Fact]
	public void TwoManagersInASceneLeaveOneForTheMenus()
	{
		Engine.Reset();
		Engine.LoadScene("Demo");
		new GameObject("PanelManager").AddComponent<pelsara_PanelManager>();
		Engine.Frame();
		// FindObjectsOfTypeAll counts inactive objects too. So after one frame exactly one manager
		// must be left anywhere.
		Assert.Single(Resources.FindObjectsOfTypeAll(typeof(pelsara_PanelManager)));
		Do("click ShowQueued");
		Assert.Equal(new Vector3(300, 0, 0), Position("PanelB"));
	}

	[Fact]
	public void QueuedShowWaitsForTheOneBefore()
	{
		Player.Find("ShowQueued").SendMessage("OnClick");
		Engine.Frame();
		Engine.Frame();
		// Two frames in, panel A has left its off-screen y of -1000 while panel B has not moved,
		// since B waits for A.
		Assert.NotEqual(-1000, Position("PanelA").y);
		Assert.Equal(-1000, Position("PanelB").y);
		Player.Do("show");
		Assert.Equal(new Vector3(), Position("PanelA"));
		Assert.Equal(new Vector3(300, 0, 0), Position("PanelB"));
	}

	[Fact]
	public void ViewsSwitchedByButtonAndBack()
	{
		Do("click TestButton");
		Assert.Contains("Click Received", Engine.Log);
		Do("click ShowMemory");
		Assert.True(Active("MemoryView"));
		Assert.False(Active("MainView"));
		Do("key Escape");
		Assert.True(Active("MainView"));
		Assert.False(Active("MemoryView"));
		// Escape from the memory view goes back to the main view instead of quitting.
		Assert.False(Engine.Quitting);
	}

	[Fact]
	public void TimeKeeperTellsWhenDue()
	{
		// TimeKeeper with a 50 ms interval. It is not due at first or just after Reset, but it is
		// due after sleeping 80 ms, longer than the interval. While disabled it is never due, even
		// after being set.
		var keeper = new TimeKeeper(50);
		Assert.False(keeper.ShouldExecute);
		keeper.ShouldExecute = true;
		Assert.True(keeper.ShouldExecute);
		keeper.Reset();
		Assert.False(keeper.ShouldExecute);
		Thread.Sleep(80);
		Assert.True(keeper.ShouldExecute);
		keeper.IsEnabled = false;
		keeper.ShouldExecute = true;
		Assert.False(keeper.ShouldExecute);
	}
}
