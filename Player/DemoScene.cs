// The second scene: the components of src/ that a scene places, outside the app's main scene.
using UnityEngine;

public static class DemoScene
{
	/// <summary>
	/// Player.Start registers this as the "Demo" scene. Engine.LoadScene runs it after destroying
	/// every root that DontDestroyOnLoad did not keep.
	/// </summary>
	public static void Build()
	{
		// As a prefab, the cube is left out of Engine.SceneObjects, so it is neither found by path
		// nor run by frames. It is only handed to the allocator below.
		GameObject cube = MainScene.Prefab("Cube");
		cube.AddComponent<OnClickDestroy>();
		cube.AddComponent<MoveByKeys>();
		ManualPhotonViewAllocator allocator = MainScene.Obj("Allocator", null).AddComponent<ManualPhotonViewAllocator>();
		allocator.Prefab = cube;
		MainScene.Button("Spawn", null, "Spawn", allocator.AllocateManualPhotonView).transform.position = new Vector3(2, 0, 0);
		GameObject sceneCube = MainScene.Obj("SceneCube", null);
		// View id 2 gives ownerId 2 / 1000 = 0, so PhotonView treats it as a scene view and isMine
		// is true.
		sceneCube.AddComponent<OnClickDestroy>().photonView.viewID = 2;

		GameObject pointer = MainScene.Obj("InputToEvent", null);
		pointer.AddComponent<PointedAtGameObjectInfo>();
		pointer.AddComponent<ServerTime>();

		OnClickLoadSomething load = MainScene.Button<OnClickLoadSomething>("LoadDemo", null, "Load Demo").GetComponent<OnClickLoadSomething>();
		load.ResourceToLoad = "Demo";
		OnClickLoadSomething web = MainScene.Button<OnClickLoadSomething>("OpenSite", null, "Open site").GetComponent<OnClickLoadSomething>();
		web.ResourceTypeToLoad = OnClickLoadSomething.ResourceTypeOption.Web;
		web.ResourceToLoad = "http://evvario.example";
		MainScene.Obj("Keeper", null).AddComponent<TestDontDestroyOnLoad>();

		MainScene.Obj("MainCamera", null).AddComponent<Camera>();
		// The viewport's corners sit at (-2, 3, 0) and (2, -1, 0), which spans an area 4 units
		// wide and 4 high.
		UIViewport viewport = MainScene.Obj("ViewportCamera", null).AddComponent<UIViewport>();
		(viewport.topLeft = MainScene.Obj("TopLeft", null).transform).position = new Vector3(-2, 3, 0);
		(viewport.bottomRight = MainScene.Obj("BottomRight", null).transform).position = new Vector3(2, -1, 0);

		GameObject caller = MainScene.Obj("Caller", null);
		caller.AddComponent<CallStuffDemo>();
		GameObject screen = MainScene.Screen("DemoScreen");
		foreach (string name in new[] { "PanelA", "PanelB" })
		{
			// Panel aims the callbacks at the panel's own object. These lines redirect all four to
			// the CallStuffDemo object, and only PanelB starts with m_ExtraToggleState set.
			pelsara_Panel panel = MainScene.Panel(name, screen, "OnShow", "AfterShow").GetComponent<pelsara_Panel>();
			panel.m_CallTarget = caller;
			panel.m_CallOnHide = "OnHide";
			panel.m_CallAfterHide = "AfterHide";
			panel.m_PositionToggleOff = new Vector3(300, 0, 0);
			panel.m_ExtraToggleState = name == "PanelB";
		}
		MainScene.Button("ShowQueued", null, "Show queued", () => pelsara_PanelManager.ShowScreen("DemoScreen", "all", true, true, true, false));
		MainScene.Button("Hide", null, "Hide", () => pelsara_PanelManager.HideScreen("DemoScreen", "all", false, false, false));
		MainScene.Button("TogglePanelA", null, "Toggle A", () => pelsara_PanelManager.TogglePanel("DemoScreen", "PanelA", true, false, false));
		MainScene.Button("TogglePanelB", null, "Toggle B", () => pelsara_PanelManager.TogglePanel("DemoScreen", "PanelB", true, false, false));
		// This must run after both panels exist, since it calls GetPanels on each screen that
		// MainScene.Screen queued and then empties that queue.
		MainScene.Manager();

		MainScene.Button<ButtonTest>("TestButton", null, "Test");
		GameObject mainView = MainScene.Obj("MainView", null);
		GameObject memoryView = MainScene.Obj("MemoryView", null);
		MemoryRead read = MainScene.Button<MemoryRead>("ShowMemory", mainView, "Memory").GetComponent<MemoryRead>();
		read.mainPanel = mainView;
		read.memoryPanel = memoryView;
		// Button<T> adds no Wire, so this one is added to route taps to ShowMemoryPanel.
		read.gameObject.AddComponent<Wire>().call = read.ShowMemoryPanel;
		memoryView.AddComponent<HardwareButtonHandler>().parentObject = mainView;
		MainScene.Label("Text", memoryView, "Saved formulas");
		// While inactive, the memory view and its label drop out of SceneObjects and FindAll until
		// something activates it.
		memoryView.SetActive(false);
	}
}
