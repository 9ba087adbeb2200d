using UnityEngine;
using Xunit;

/// <summary>
/// Menus driven through the 3-D GUI (credits, rate-my-app prompt, scroll slider, paged menu) and taps on
/// a level's touchable objects (bomb, bubble trap, wheel, cartographer fish).
/// </summary>
public class MenuAndTouchTests : SceneTest
{
	static readonly int GuiLayer = LayerMask.NameToLayer("GUI");
	static readonly int TouchableLayer = LayerMask.NameToLayer("Touchable");

	//--- GUI scenes ---------------------------------------------------------------------------

	/// <summary>The orthographic GUI camera (5 units up from the centre) and a GUIInputController as main input.</summary>
	static Camera GuiCamera()
	{
		Camera cam = Make("GUICamera", new Vector3(0, 0, -10), typeof(Camera), typeof(GUI3DCamera)).GetComponent<Camera>();
		cam.orthographic = true;
		Make("GUIInput", Vector3.zero, typeof(GUIInputController));
		return cam;
	}

	/// <summary>A GUI3DItem of type T on the GUI layer with a box collider.</summary>
	static T Button<T>(string name, Vector3 position, Vector3 size) where T : GUI3DItem
	{
		GameObject go = Make(name, position, typeof(BoxCollider));
		go.layer = GuiLayer;
		go.GetComponent<BoxCollider>().size = size;
		return go.AddComponent<T>();
	}

	static void AssertClean()
	{
		Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions));
	}

	static void AssertNear(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", was " + actual);
	}

	static Vector3 ScreenPoint(Camera cam, Vector3 world)
	{
		Vector3 s = cam.WorldToScreenPoint(world);
		return new Vector3(s.x, s.y, 0);
	}

	/// <summary>Press and release the mouse (the GUI's stand-in finger) over an item seen by the GUI camera.</summary>
	static void Click(GUI3DItem item)
	{
		Input.mousePosition = ScreenPoint(Object.FindObjectOfType<GUI3DCamera>().GetCamera(), item.transform.position);
		Input.SetMouseButton(0, true);
		EngineHost.Step();
		Input.SetMouseButton(0, false);
		EngineHost.Step();
	}

	/// <summary>Hold the mouse at from, move it to to in steps, and release it there.</summary>
	static void Drag(Vector3 from, Vector3 to, int steps)
	{
		Input.mousePosition = from;
		Input.SetMouseButton(0, true);
		EngineHost.Step();
		for (int i = 1; i <= steps; i++)
		{
			Input.mousePosition = Vector3.Lerp(from, to, i / (float)steps);
			EngineHost.Step();
		}
		Input.SetMouseButton(0, false);
		EngineHost.Step();
	}

	//--- Level scenes -------------------------------------------------------------------------

	/// <summary>
	/// A disabled holder for prefabs: what lies under it runs nothing and is found by nothing, and
	/// Instantiate gives an active copy, as with a prefab asset.
	/// </summary>
	static GameObject Prefab(string name, params System.Type[] components)
	{
		GameObject holder = new GameObject("Prefabs");
		holder.SetActive(false);
		GameObject go = new GameObject(name, components);
		go.transform.parent = holder.transform;
		return go;
	}

	static GameObject Child(Component parent, string name, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		return go;
	}

	static T Window<T>(string name) where T : EndLevelWindow
	{
		T window = Make(name, Vector3.zero).AddComponent<T>();
		window.menuButton = Child(window, "Menu", Vector3.zero).AddComponent<GUI3DItem>();
		window.restartButton = Child(window, "Restart", Vector3.zero).AddComponent<GUI3DItem>();
		return window;
	}

	/// <summary>
	/// A ring: a body on the FullRings layer with its two stack checkers (small triggers at its
	/// sides).
	/// </summary>
	static Ring MakeRing(string name, Vector3 position)
	{
		GameObject go = Make(name, position, typeof(SphereCollider), typeof(Rigidbody));
		go.layer = LayerMask.NameToLayer("FullRings");
		Ring ring = go.AddComponent<Ring>();
		ring.checkCollider1 = Checker(ring, new Vector3(-0.6f, 0, 0));
		ring.checkCollider2 = Checker(ring, new Vector3(0.6f, 0, 0));
		return ring;
	}

	static RingChecker Checker(Ring ring, Vector3 localPosition)
	{
		GameObject go = Child(ring, "Checker", localPosition);
		go.layer = ring.gameObject.layer;
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.radius = 0.2f;
		c.isTrigger = true;
		return go.AddComponent<RingChecker>();
	}

	/// <summary>
	/// The plainest level whose GameController wakes and steps clean: the main camera, the
	/// GameController object with its InputController, the windows (end of level, pause,
	/// confirmation), clock, music and loading courtain that GameController.Awake looks up, with
	/// what their own Start needs, and one ring left off any peg far away, since a level without
	/// rings counts as lost at once.
	/// </summary>
	static Camera Level(Vector3 cameraPosition)
	{
		Physics.gravity = Vector3.zero;
		Camera cam = Make("MainCamera", cameraPosition, typeof(Camera)).GetComponent<Camera>();
		Make("GameController", Vector3.zero, typeof(GameController), typeof(InputController));

		LoadingCourtain courtain = Make("LoadingCourtain", Vector3.zero).AddComponent<LoadingCourtain>();
		courtain.children = Child(courtain, "Courtain", Vector3.zero);

		VictoryWindow victory = Window<VictoryWindow>("VictoryWindow");
		victory.nextButton = Child(victory, "Next", Vector3.zero).AddComponent<GUI3DItem>();
		victory.facebookShareButton = Child(victory, "Share", Vector3.zero).AddComponent<GUI3DItem>();
		TitleSelector titles = Make("TitleObject", Vector3.zero).AddComponent<TitleSelector>();
		titles.T1S = titles.T2S = titles.T3S = new GameObject[0];
		Make("FacebookManager", Vector3.zero, typeof(FacebookManager));
		Window<TryAgainWindow>("TryAgainWindow");
		ConfirmationWindow confirmation = Make("ConfirmationWindow", Vector3.zero).AddComponent<ConfirmationWindow>();
		confirmation.acceptButton = Child(confirmation, "Accept", Vector3.zero).AddComponent<GUI3DItem>();
		confirmation.cancelButton = Child(confirmation, "Cancel", Vector3.zero).AddComponent<GUI3DItem>();

		PauseMenu pause = Make("PauseMenu", Vector3.zero).AddComponent<PauseMenu>();
		pause.resumeButton = Child(pause, "Resume", Vector3.zero).AddComponent<GUI3DItem>();
		pause.restartButton = Child(pause, "Restart", Vector3.zero).AddComponent<GUI3DItem>();
		pause.quitButton = Child(pause, "Quit", Vector3.zero).AddComponent<GUI3DItem>();
		VolumeControlButton volume = Make("Volume", Vector3.zero).AddComponent<VolumeControlButton>();
		volume.soundOnRender = Child(volume, "On", Vector3.zero);
		volume.soundOffRender = Child(volume, "Off", Vector3.zero);

		TimeVisualControl clock = Make("Clock", Vector3.zero, typeof(GUI3DItem)).AddComponent<TimeVisualControl>();
		clock.forwardDisplay = Child(clock, "Forward", Vector3.zero);
		clock.forwardDisplay.AddComponent<TimeDisplayForward>();
		clock.backwardDisplay = Child(clock, "Backward", Vector3.zero);
		clock.backwardDisplay.AddComponent<TimeDisplayBackward>();
		Make("Music", Vector3.zero, typeof(MainGameMusic));

		MakeRing("IdleRing", new Vector3(-40, -40, 0));
		return cam;
	}

	/// <summary>A finger tapping a world point seen by the main camera; frames run until InputController has consumed it.</summary>
	static void Tap(Vector3 world)
	{
		Vector3 s = ScreenPoint(Camera.main, world);
		Vector2 p = new Vector2(s.x, s.y);
		Input.SetTouches(new Touch(1, p, TouchPhase.Began));
		EngineHost.Step();
		Input.SetTouches(new Touch(1, p, TouchPhase.Ended));
		EngineHost.Step();
		Input.SetTouches();
		EngineHost.Step();
		EngineHost.Step();
	}

	//--- Credits and rate my app -------------------------------------------------------------

	[Fact]
	public void CreditsScrollByThemselvesFollowADragAndTheRateButtonShowsTheRateWindow()
	{
		CreditsObject credits = null;
		GameObject ratePrompt = null;
		EngineHost.Build(() =>
		{
			GuiCamera();
			credits = Make("Credits", Vector3.zero).AddComponent<CreditsObject>();
			credits.speed = 100f;
			credits.startPosition = Child(credits, "Start", new Vector3(0, 10, 0));
			credits.endPosition = Child(credits, "End", new Vector3(0, -2000, 0));
			credits.rateButton = Button<GUI3DItem>("RateButton", new Vector3(3, -3, 0), new Vector3(2, 1, 1));

			credits.rateWindow = Make("RateWindow", Vector3.zero);
			RateMyAppController rate = credits.rateWindow.AddComponent<RateMyAppController>();
			rate.isCreditScene = true;
			ratePrompt = Child(rate, "Prompt", Vector3.zero);
			rate.controllerContainer = ratePrompt;
			credits.rateWindow.SetActive(false);
		});

		EngineHost.Run(1f);
		Assert.Equal(100f, credits.transform.position.y, 0);

		// While the finger is down the list only follows it; the first two samples start the drag.
		float before = credits.transform.position.y;
		Input.SetMouseButton(0, true);
		foreach (float y in new[] { 100f, 140f, 180f, 220f })
		{
			Input.mousePosition = new Vector3(200, y, 0);
			EngineHost.Step();
		}
		Assert.Equal(before + 80f, credits.transform.position.y, 2);
		Input.SetMouseButton(0, false);
		EngineHost.Step();

		Assert.False(ratePrompt.activeInHierarchy);
		Click(credits.rateButton);
		Assert.True(credits.rateWindow.activeSelf);
		Assert.True(ratePrompt.activeInHierarchy);
		AssertClean();
	}

	GameObject prompt;
	GUI3DItem acceptButton, laterButton;

	/// <summary>
	/// The Intro scene holds the loader (prompt after 2 launches or 3 days, Android store id), the
	/// MainMenu scene the controller with its prompt and the accept and later buttons.
	/// </summary>
	void RateMyAppScenes()
	{
		EngineHost.RegisterScene("Intro", () =>
		{
			RateMyAppLoader loader = Make("RateMyApp", Vector3.zero).AddComponent<RateMyAppLoader>();
			loader.platform = RateMyAppLoader.platformType.Android;
			loader.id = "com.example.rings";
			loader.numLaunchesToDeploy = 2;
			loader.numDaysToDeploy = 3;
		});
		EngineHost.RegisterScene("MainMenu", () =>
		{
			GuiCamera();
			prompt = Make("RatePrompt", Vector3.zero);
			acceptButton = Button<GUI3DItem>("Accept", new Vector3(-2, 0, 0), new Vector3(2, 1, 1));
			acceptButton.transform.parent = prompt.transform;
			acceptButton.gameObject.AddComponent<AcceptButtonScript>().parentObject = prompt;
			laterButton = Button<GUI3DItem>("Later", new Vector3(2, 0, 0), new Vector3(2, 1, 1));
			laterButton.transform.parent = prompt.transform;
			laterButton.gameObject.AddComponent<LaterButtonScript>().parentObject = prompt;
			Make("RateController", Vector3.zero).AddComponent<RateMyAppController>().controllerContainer = prompt;
		});
	}

	static void Launch()
	{
		EngineHost.LoadScene("Intro");
		EngineHost.Step();
		EngineHost.LoadScene("MainMenu");
		EngineHost.Step();
	}

	[Fact]
	public void RateMyAppPromptsOnceTheLaunchesReachTheThresholdAndAcceptOpensTheStore()
	{
		RateMyAppScenes();
		Launch();
		Assert.Equal(1, PlayerPrefs.GetInt("_RateMyApp_launches"));
		Assert.False(prompt.activeSelf);

		Launch();
		Assert.Equal(2, PlayerPrefs.GetInt("_RateMyApp_launches"));
		Assert.True(prompt.activeSelf);

		Click(acceptButton);
		Assert.Equal(new[] { "market://details?id=com.example.rings" }, EngineHost.OpenedURLs);
		Assert.Equal(1, PlayerPrefs.GetInt("_RateMyApp_voted"));

		// A second later the menu reloads, and a player who voted is not asked again.
		EngineHost.Run(1.2f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.False(prompt.activeSelf);
		Launch();
		Launch();
		Assert.False(prompt.activeSelf);
		AssertClean();
	}

	[Fact]
	public void RateMyAppLaterHidesThePromptAndDoublesTheThresholds()
	{
		RateMyAppScenes();
		Launch();
		Launch();
		Assert.True(prompt.activeSelf);

		Click(laterButton);
		Assert.False(prompt.activeSelf);
		Assert.Equal(4, PlayerPrefs.GetInt("_RateMyApp_numLaunchesToDeploy"));
		Assert.Equal(6, PlayerPrefs.GetInt("_RateMyApp_numDaysToDeploy"));

		Launch();
		Assert.False(prompt.activeSelf);
		Launch();
		Assert.True(prompt.activeSelf);
		AssertClean();
	}

	//--- Touchables ---------------------------------------------------------------------------

	static BreakableObject Breakable(string name, Vector3 position)
	{
		GameObject go = Make(name, position, typeof(BoxCollider));
		go.layer = LayerMask.NameToLayer("BreakableObject");
		BreakableObject wall = go.AddComponent<BreakableObject>();
		wall.hitPoints = 1;
		return wall;
	}

	[Fact]
	public void ATapOnABombExplodesItAndBreaksABreakableObjectInRange()
	{
		Bomb bomb = null;
		BreakableObject near = null, far = null;
		EngineHost.Build(() =>
		{
			Level(new Vector3(0, 0, -20));
			GameObject bombObject = Make("Bomb", Vector3.zero, typeof(SphereCollider), typeof(Rigidbody));
			bombObject.layer = LayerMask.NameToLayer("Items");
			bomb = bombObject.AddComponent<Bomb>();
			bomb.explosion = Prefab("Explosion", typeof(Explosion)).GetComponent<Explosion>();
			GameObject touchArea = Child(bomb, "TouchArea", Vector3.zero);
			touchArea.layer = TouchableLayer;
			touchArea.AddComponent<SphereCollider>().isTrigger = true;
			touchArea.AddComponent<BombTouchListener>();

			near = Breakable("NearWall", new Vector3(1.5f, 0, 0));
			far = Breakable("FarWall", new Vector3(-6f, 0, 0));
		});
		EngineHost.Run(0.5f);
		Assert.True(bomb);

		Tap(Vector3.zero);
		Assert.False(bomb);
		Assert.True(near.IsBroken());
		Assert.False(near.collider.enabled);
		Assert.False(far.IsBroken());
		AssertClean();
	}

	[Fact]
	public void ATapOnABubbleTrapBurstsItAndFreesItsRing()
	{
		BubbleTrap bubble = null;
		Ring ring = null;
		EngineHost.Build(() =>
		{
			Level(new Vector3(0, 0, -20));
			Make("Particles", Vector3.zero).AddComponent<ParticleController>().balloonFishEmitter =
				Prefab("BubblesBurst", typeof(ParticleEmitter)).GetComponent<ParticleEmitter>();

			GameObject bubbleObject = Make("Bubble", Vector3.zero, typeof(SphereCollider), typeof(Rigidbody));
			bubble = bubbleObject.AddComponent<BubbleTrap>();
			GameObject touchArea = Child(bubble, "TouchArea", Vector3.zero);
			touchArea.layer = TouchableLayer;
			touchArea.AddComponent<SphereCollider>().isTrigger = true;
			touchArea.AddComponent<BubbleTrapTouchListener>();

			ring = MakeRing("Ring", new Vector3(0.3f, 0, 0));
		});
		EngineHost.Run(0.5f);
		Assert.False(ring.IsActive());
		Assert.True(ring.rigidbody.isKinematic);

		Tap(Vector3.zero);
		Assert.False(bubble);
		Assert.True(ring.IsActive());
		Assert.False(ring.rigidbody.isKinematic);
		Assert.True(ring.collider.enabled);
		AssertClean();
	}

	[Fact]
	public void TapsOnAWheelTurnItAndMoveItsChains()
	{
		WheelSimple wheel = null;
		EngineHost.Build(() =>
		{
			Level(new Vector3(0, 0, -20));
			GameObject wheelObject = Make("Wheel", Vector3.zero, typeof(BoxCollider));
			wheelObject.layer = TouchableLayer;
			wheel = wheelObject.AddComponent<WheelSimple>();
			wheel.rotSpeed = 18f;
			wheel.rotatablePart = Child(wheel, "Rotor", Vector3.zero).transform;
			wheel.wheelChain = Make("WheelChain", new Vector3(3, 0, 0)).AddComponent<Chain>();
			wheel.wheelChain.moveDirection = Chain.MoveDirection.Up;
			wheel.weightChain = Make("WeightChain", new Vector3(-3, 0, 0)).AddComponent<Chain>();
			wheel.weightChain.moveDirection = Chain.MoveDirection.Down;
		});
		EngineHost.Step();

		// Each touch event over the wheel (a tap is two) turns it rotSpeed degrees; 180 degrees move
		// a chain maxStep (1).
		Tap(Vector3.zero);
		Tap(Vector3.zero);
		Tap(Vector3.zero);
		Assert.Equal(0.6f, wheel.wheelChain.transform.position.y, 3);
		Assert.Equal(-0.6f, wheel.weightChain.transform.position.y, 3);
		Assert.Equal(108f, Vector3.Angle(Vector3.forward, wheel.rotatablePart.forward), 1);
		AssertClean();
	}

	//--- Multi-tile map -----------------------------------------------------------------------

	static MapTile Tile(string name, Vector3 position)
	{
		MapTile tile = Make(name, position).AddComponent<MapTile>();
		tile.itemsContainer = Child(tile, "Items", Vector3.zero);
		tile.allyContainer = Child(tile, "Allies", Vector3.zero);
		return tile;
	}

	static CartographerFish Cartographer(MapTile tile)
	{
		GameObject go = Child(tile.allyContainer.transform, "Cartographer", Vector3.zero);
		go.layer = TouchableLayer;
		go.AddComponent<BoxCollider>().size = new Vector3(3, 3, 1);
		GameObject stack = Child(go.transform, "Stack", Vector3.zero);
		BoxCollider area = stack.AddComponent<BoxCollider>();
		area.size = new Vector3(3, 3, 1);
		area.isTrigger = true;
		stack.AddComponent<StackChecker>();
		return go.AddComponent<CartographerFish>();
	}

	[Fact]
	public void ATapOnACartographerFishTakesItsStackedRingsToTheNextTileAndTheCameraFollows()
	{
		Camera cam = null;
		MapTile first = null, second = null;
		CartographerFish fish = null, nextFish = null;
		Ring ring = null;
		EngineHost.Build(() =>
		{
			cam = Level(new Vector3(0, 2, -20));
			first = Tile("Tile0", Vector3.zero);
			second = Tile("Tile1", new Vector3(30, 0, 0));
			fish = Cartographer(first);
			nextFish = Cartographer(second);
			fish.nextFish = nextFish;
			fish.nextTile = second;
			Make("Map", Vector3.zero).AddComponent<Map>().tiles = new[] { first, second };
			ring = MakeRing("Ring", new Vector3(0, 0.5f, 0));
			ring.transform.parent = first.itemsContainer.transform;
		});
		EngineHost.Run(0.5f);
		Assert.True(ring.IsStacked());
		Assert.False(second.gameObject.activeSelf);

		Tap(fish.transform.position);
		Assert.Same(second.itemsContainer.transform, ring.transform.parent);
		Assert.Equal(1, ring.CurrentMapTile);
		AssertNear(new Vector3(30, 0.5f, 0), ring.transform.position);

		EngineHost.Run(2.5f);
		AssertNear(new Vector3(30, 2, -20), cam.transform.position);
		Assert.False(first.gameObject.activeSelf);
		Assert.True(ring.IsStacked());
		AssertClean();
	}

	//--- Sliders and pages --------------------------------------------------------------------

	[Fact]
	public void DraggingACameraScrollControlPansItsCameras()
	{
		Camera gui = null;
		Camera[] cams = null;
		EngineHost.Build(() =>
		{
			gui = GuiCamera();
			cams = new[]
			{
				Make("Back", new Vector3(0, 0, -30), typeof(Camera)).GetComponent<Camera>(),
				Make("Front", new Vector3(1, 4, -15), typeof(Camera)).GetComponent<Camera>(),
			};
			CameraScrollControl bar = Button<CameraScrollControl>("ScrollBar", new Vector3(0, -3, 0), new Vector3(8, 1, 1));
			bar.scrollMark = Make("Mark", new Vector3(0, -3, -0.5f)).transform;
			bar.controlledCams = cams;
			bar.totalScrollDistance = 20f;
			bar.useScaleFeedback = false;
		});
		EngineHost.Step();

		// From the middle of the bar to a quarter of it further left: a quarter of the scroll distance.
		Drag(ScreenPoint(gui, new Vector3(0, -3, 0)), ScreenPoint(gui, new Vector3(-2, -3, 0)), 4);
		AssertNear(new Vector3(-5, 0, -30), cams[0].transform.position);
		AssertNear(new Vector3(-4, 4, -15), cams[1].transform.position);
		AssertClean();
	}

	[Fact]
	public void ASwipeOnASelectionMenuSettlesOnTheNextPage()
	{
		Camera gui = null;
		Transform page1 = null, page2 = null;
		EngineHost.Build(() =>
		{
			gui = GuiCamera();
			LoadingCourtain courtain = Make("LoadingCourtain", Vector3.zero).AddComponent<LoadingCourtain>();
			courtain.children = Child(courtain, "Courtain", Vector3.zero);
			SelectionMenu menu = Button<SelectionMenu>("Menu", Vector3.zero, new Vector3(14, 10, 1));
			menu.useScaleFeedback = false;
			menu.backButton = Button<BackButton>("Back", new Vector3(-5, 4, -1), new Vector3(1, 1, 1));
			page1 = Child(menu, "Page1", Vector3.zero).transform;
			page1.gameObject.AddComponent<SelectionPage>();
			page2 = Child(menu, "Page2", new Vector3(10, 0, 0)).transform;
			page2.gameObject.AddComponent<SelectionPage>();
		});
		EngineHost.Step();

		Drag(ScreenPoint(gui, new Vector3(3, 0, 0)), ScreenPoint(gui, new Vector3(-3, 0, 0)), 6);
		Assert.Equal(-6f, page1.position.x, 2);

		EngineHost.Run(1.5f);
		AssertNear(Vector3.zero, page2.position);
		AssertNear(new Vector3(-10, 0, 0), page1.position);
		AssertClean();
	}
}
