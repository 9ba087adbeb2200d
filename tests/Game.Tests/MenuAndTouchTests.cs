/*
 * Drives GUI menus and tappable level objects through simulated input, then steps the engine and
 * reads positions, activation and saved PlayerPrefs. The input comes either from setting
 * Input.mousePosition and the mouse button directly, or from calling LevelScene.Tap and Click.
 * Drag is the shared press, move and release gesture. The two rate-my-app tests share the prompt
 * and button fields filled by RateMyAppScenes, whose two scenes Launch loads one after the other.
 * Objects meant to take taps are put on the layer held in TouchableLayer, and the map tile tests
 * chain cartographer fish through their next fish and next tile.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Menus driven through the 3-D GUI (credits, rate-my-app prompt, scroll slider, paged menu) and taps on
/// a level's touchable objects (bomb, bubble trap, wheel, cartographer fish).
/// </summary>
public class MenuAndTouchTests : SceneTest
{
	/// <summary>
	/// Resolved once by name; assigned to the bomb and bubble touch areas, the wheel and each
	/// cartographer fish so that taps reach them.
	/// </summary>
	static readonly int TouchableLayer = LayerMask.NameToLayer("Touchable");

	//--- GUI scenes ---------------------------------------------------------------------------

	/// <summary>Hold the mouse at from, move it to to in steps, and release it there.</summary>
	static void Drag(Vector3 from, Vector3 to, int steps)
	{
		// The press happens at from, in its own frame, before any movement, so the touch begins
		// there.
		Input.mousePosition = from;
		Input.SetMouseButton(0, true);
		EngineHost.Step();
		// With steps 4 the pointer sits at 0.25, 0.5, 0.75 and 1 of the way; since i/steps reaches
		// 1, the last frame lands exactly on to, and the release frame follows there, for steps +
		// 2 frames in all.
		for (int i = 1; i <= steps; i++)
		{
			Input.mousePosition = Vector3.Lerp(from, to, i / (float)steps);
			EngineHost.Step();
		}
		Input.SetMouseButton(0, false);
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
			LevelScene.GuiCamera();
			credits = Make("Credits", Vector3.zero).AddComponent<CreditsObject>();
			credits.speed = 100f;
			credits.startPosition = Child(credits, "Start", new Vector3(0, 10, 0));
			credits.endPosition = Child(credits, "End", new Vector3(0, -2000, 0));
			credits.rateButton = LevelScene.GuiButton<GUI3DItem>(null, "RateButton", new Vector3(3, -3, 0), new Vector3(2, 1, 1));

			credits.rateWindow = Make("RateWindow", Vector3.zero);
			RateMyAppController rate = credits.rateWindow.AddComponent<RateMyAppController>();
			rate.isCreditScene = true;
			ratePrompt = Child(rate, "Prompt", Vector3.zero);
			rate.controllerContainer = ratePrompt;
			// The window starts off. Its prompt therefore reads inactive in the hierarchy until
			// the rate button turns the window on.
			credits.rateWindow.SetActive(false);
		});

		EngineHost.Run(1f);
		// One second at speed 100 moves the list up 100 from where it was made.
		Assert.Equal(100f, credits.transform.position.y, 0);

		// While the finger is down the list only follows it; the first two samples start the drag.
		float before = credits.transform.position.y;
		Input.SetMouseButton(0, true);
		foreach (float y in new[] { 100f, 140f, 180f, 220f })
		{
			Input.mousePosition = new Vector3(200, y, 0);
			EngineHost.Step();
		}
		// The expected 80 is 220 minus 140; the move between the first two samples, from 100 to
		// 140, does not show up in the position.
		Assert.Equal(before + 80f, credits.transform.position.y, 2);
		Input.SetMouseButton(0, false);
		EngineHost.Step();

		Assert.False(ratePrompt.activeInHierarchy);
		LevelScene.Click(credits.rateButton);
		Assert.True(credits.rateWindow.activeSelf);
		Assert.True(ratePrompt.activeInHierarchy);
		AssertClean();
	}

	/// <summary>
	/// Set whenever the MainMenu builder below runs, so after a Launch they refer to the objects of
	/// the newest MainMenu scene.
	/// </summary>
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
			// The accept test expects the store address it opens to be built from this id.
			loader.id = "com.example.rings";
			loader.numLaunchesToDeploy = 2;
			loader.numDaysToDeploy = 3;
		});
		EngineHost.RegisterScene("MainMenu", () =>
		{
			LevelScene.GuiCamera();
			prompt = Make("RatePrompt", Vector3.zero);
			acceptButton = LevelScene.GuiButton<GUI3DItem>(prompt, "Accept", new Vector3(-2, 0, 0), new Vector3(2, 1, 1));
			acceptButton.gameObject.AddComponent<AcceptButtonScript>().parentObject = prompt;
			laterButton = LevelScene.GuiButton<GUI3DItem>(prompt, "Later", new Vector3(2, 0, 0), new Vector3(2, 1, 1));
			laterButton.gameObject.AddComponent<LaterButtonScript>().parentObject = prompt;
			// The controller sits on its own object and is given the prompt as
			// controllerContainer; the tests judge whether it prompted by reading
			// prompt.activeSelf.
			Make("RateController", Vector3.zero).AddComponent<RateMyAppController>().controllerContainer = prompt;
		});
	}

	/// <summary>
	/// Counts as one app launch in the tests: Intro, then MainMenu, each load followed by a single
	/// step; the launch counter in PlayerPrefs goes up by one per call.
	/// </summary>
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
		// After one launch the count is 1, below the threshold of 2, so the prompt stays hidden.
		Assert.Equal(1, PlayerPrefs.GetInt("_RateMyApp_launches"));
		Assert.False(prompt.activeSelf);

		Launch();
		Assert.Equal(2, PlayerPrefs.GetInt("_RateMyApp_launches"));
		Assert.True(prompt.activeSelf);

		LevelScene.Click(acceptButton);
		// Exactly one address is opened, and the voted flag is stored as 1.
		Assert.Equal(new[] { "market://details?id=com.example.rings" }, EngineHost.OpenedURLs);
		Assert.Equal(1, PlayerPrefs.GetInt("_RateMyApp_voted"));

		// A second later the menu reloads, and a player who voted is not asked again.
		EngineHost.Run(1.2f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.False(prompt.activeSelf);
		// Two more launches, the number that brought the first prompt, still leave it hidden; only
		// the voted flag has changed.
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

		LevelScene.Click(laterButton);
		Assert.False(prompt.activeSelf);
		// Later doubles both thresholds: launches from 2 to 4 and days from 3 to 6.
		Assert.Equal(4, PlayerPrefs.GetInt("_RateMyApp_numLaunchesToDeploy"));
		Assert.Equal(6, PlayerPrefs.GetInt("_RateMyApp_numDaysToDeploy"));

		// The expected results fit a count that carries on from 2: the third launch is below the
		// new threshold of 4, and the fourth reaches it.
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
		// With one hit point, a single explosion is enough to break it, as the near-wall assert
		// expects.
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
			LevelScene.Create<GameController>();
			LevelScene.IdleRing();
			GameObject bombObject = Make("Bomb", Vector3.zero, typeof(SphereCollider), typeof(Rigidbody));
			bombObject.layer = LayerMask.NameToLayer("Items");
			bomb = bombObject.AddComponent<Bomb>();
			bomb.explosion = Prefab("Explosion", typeof(Explosion)).GetComponent<Explosion>();
			GameObject touchArea = Child(bomb, "TouchArea", Vector3.zero);
			touchArea.layer = TouchableLayer;
			touchArea.AddComponent<SphereCollider>().isTrigger = true;
			touchArea.AddComponent<BombTouchListener>();

			// The near wall is 1.5 units from the bomb and the far wall 6 units on the other side.
			// The test expects only the near one to break, which puts the blast's reach between
			// those two distances.
			near = Breakable("NearWall", new Vector3(1.5f, 0, 0));
			far = Breakable("FarWall", new Vector3(-6f, 0, 0));
		});
		EngineHost.Run(0.5f);
		// Unity objects convert to false once destroyed, so this checks the bomb survived the
		// first half second, and the later check checks it is gone after the tap.
		Assert.True(bomb);

		LevelScene.Tap(LevelScene.OnScreen(Vector3.zero));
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
			LevelScene.Create<GameController>();
			LevelScene.IdleRing();
			Make("Particles", Vector3.zero).AddComponent<ParticleController>().balloonFishEmitter =
				Prefab("BubblesBurst", typeof(ParticleEmitter)).GetComponent<ParticleEmitter>();

			// In front of the water, whose touch would burst the bubble at once.
			GameObject bubbleObject = Make("Bubble", new Vector3(0, 0, -1), typeof(SphereCollider), typeof(Rigidbody));
			bubble = bubbleObject.AddComponent<BubbleTrap>();
			GameObject touchArea = Child(bubble, "TouchArea", Vector3.zero);
			touchArea.layer = TouchableLayer;
			touchArea.AddComponent<SphereCollider>().isTrigger = true;
			touchArea.AddComponent<BubbleTrapTouchListener>();

			// Placed 0.3 from the bubble's centre, inside its sphere, so the bubble holds it
			// during the first half second. A held ring is expected to read inactive with a
			// kinematic body.
			ring = LevelScene.Ring(new Vector3(0.3f, 0, -1));
		});
		EngineHost.Run(0.5f);
		Assert.False(ring.IsActive());
		Assert.True(ring.rigidbody.isKinematic);

		LevelScene.Tap(LevelScene.OnScreen(Vector3.zero));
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
			LevelScene.Create<GameController>();
			LevelScene.IdleRing();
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
		LevelScene.Tap(LevelScene.OnScreen(Vector3.zero));
		LevelScene.Tap(LevelScene.OnScreen(Vector3.zero));
		LevelScene.Tap(LevelScene.OnScreen(Vector3.zero));
		// Three taps are six events: 6 × 18 = 108 degrees, and 108/180 of the one-unit step gives
		// 0.6 up for the wheel chain and 0.6 down for the weight chain, both starting at y 0.
		Assert.Equal(0.6f, wheel.wheelChain.transform.position.y, 3);
		Assert.Equal(-0.6f, wheel.weightChain.transform.position.y, 3);
		Assert.Equal(108f, Vector3.Angle(Vector3.forward, wheel.rotatablePart.forward), 1);
		AssertClean();
	}

	//--- Multi-tile map -----------------------------------------------------------------------

	static CartographerFish Cartographer(MapTile tile)
	{
		GameObject go = Child(tile.allyContainer.transform, "Cartographer", Vector3.zero);
		go.layer = TouchableLayer;
		go.AddComponent<BoxCollider>().size = new Vector3(3, 3, 1);
		// The Stack trigger covers the same 3 by 3 area as the tap collider. A ring inside it
		// reads IsStacked, and such rings are what a tap carries to the next tile.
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
			LevelScene.Create<GameController>();
			LevelScene.IdleRing();
			cam = Camera.main;
			cam.transform.position = new Vector3(0, 2, -20);
			first = LevelScene.Tile("Tile0", Vector3.zero);
			second = LevelScene.Tile("Tile1", new Vector3(30, 0, 0));
			fish = Cartographer(first);
			nextFish = Cartographer(second);
			fish.nextFish = nextFish;
			fish.nextTile = second;
			Make("Map", Vector3.zero).AddComponent<Map>().tiles = new[] { first, second };
			ring = LevelScene.Ring(new Vector3(0, 0.5f, 0));
			ring.transform.parent = first.itemsContainer.transform;
		});
		EngineHost.Run(0.5f);
		Assert.True(ring.IsStacked());
		// Before the tap only the first tile is active; once the camera arrives the two tiles have
		// swapped.
		Assert.False(second.gameObject.activeSelf);

		LevelScene.Tap(LevelScene.OnScreen(fish.transform.position));
		// The ring is moved within the tap itself, keeping its offset from its tile: (0, 0.5, 0)
		// on the tile at the origin becomes (30, 0.5, 0) on the tile at x 30. CurrentMapTile is
		// that tile's index in Map.tiles.
		Assert.Same(second.itemsContainer.transform, ring.transform.parent);
		Assert.Equal(1, ring.CurrentMapTile);
		AssertNear(new Vector3(30, 0.5f, 0), ring.transform.position);

		EngineHost.Run(2.5f);
		// The camera keeps its height 2 and depth -20 and shifts by the 30 units between the two
		// tiles.
		AssertNear(new Vector3(30, 2, -20), cam.transform.position);
		Assert.False(first.gameObject.activeSelf);
		Assert.True(ring.IsStacked());
		AssertClean();
	}

	[Fact]
	public void ACartographerTappedWhileTheCameraMovesSendsItOnFromWhereItIsAndTheTileItWasGoingToGoesOff()
	{
		Camera cam = null;
		MapTile[] tiles = new MapTile[3];
		CartographerFish fish = null, middleFish = null;
		EngineHost.Build(() =>
		{
			LevelScene.Create<GameController>();
			LevelScene.IdleRing();
			cam = Camera.main;
			cam.transform.position = new Vector3(0, 2, -20);
			for (int i = 0; i < tiles.Length; i++)
				tiles[i] = LevelScene.Tile("Tile" + i, new Vector3(10 * i, 0, 0));
			fish = Cartographer(tiles[0]);
			middleFish = Cartographer(tiles[1]);
			fish.nextFish = middleFish;
			fish.nextTile = tiles[1];
			middleFish.nextFish = fish;
			middleFish.nextTile = tiles[2];
			Make("Map", Vector3.zero).AddComponent<Map>().tiles = tiles;
		});
		EngineHost.Run(0.5f);
		LevelScene.Tap(LevelScene.OnScreen(fish.transform.position));
		EngineHost.Run(0.3f);
		float partWay = cam.transform.position.x;
		Assert.True(partWay > 1f && partWay < 9f, "camera at " + partWay);

		// The middle fish sends the camera on toward tile 2 at x 20. The check made straight after
		// the tap shows the camera does not drop back below partWay, and tile 1, which it was
		// heading for, ends up off.
		LevelScene.Tap(LevelScene.OnScreen(middleFish.transform.position));
		Assert.True(cam.transform.position.x >= partWay, "camera went back to " + cam.transform.position.x);
		EngineHost.Run(2.5f);
		AssertNear(new Vector3(20, 2, -20), cam.transform.position);
		Assert.False(tiles[0].gameObject.activeSelf);
		Assert.False(tiles[1].gameObject.activeSelf);
		Assert.True(tiles[2].gameObject.activeSelf);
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
			gui = LevelScene.GuiCamera();
			cams = new[]
			{
				Make("Back", new Vector3(0, 0, -30), typeof(Camera)).GetComponent<Camera>(),
				Make("Front", new Vector3(1, 4, -15), typeof(Camera)).GetComponent<Camera>(),
			};
			CameraScrollControl bar = LevelScene.GuiButton<CameraScrollControl>(null, "ScrollBar", new Vector3(0, -3, 0), new Vector3(8, 1, 1));
			bar.scrollMark = Make("Mark", new Vector3(0, -3, -0.5f)).transform;
			bar.controlledCams = cams;
			bar.totalScrollDistance = 20f;
			bar.useScaleFeedback = false;
		});
		EngineHost.Step();

		// From the middle of the bar to a quarter of it further left: a quarter of the scroll distance.
		Drag(LevelScene.OnScreen(new Vector3(0, -3, 0), gui), LevelScene.OnScreen(new Vector3(-2, -3, 0), gui), 4);
		// The drag covers 2 of the bar's 8 units, so 20 × 2/8 = 5. Both cameras move x by -5 and
		// keep their y and z: Back goes from 0 to -5, Front from 1 to -4.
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
			gui = LevelScene.GuiCamera();
			LevelScene.Courtain();
			SelectionMenu menu = LevelScene.GuiButton<SelectionMenu>(null, "Menu", Vector3.zero, new Vector3(14, 10, 1));
			menu.useScaleFeedback = false;
			menu.backButton = LevelScene.GuiButton<BackButton>(null, "Back", new Vector3(-5, 4, -1));
			page1 = Child(menu, "Page1", Vector3.zero).transform;
			page1.gameObject.AddComponent<SelectionPage>();
			page2 = Child(menu, "Page2", new Vector3(10, 0, 0)).transform;
			page2.gameObject.AddComponent<SelectionPage>();
		});
		EngineHost.Step();

		Drag(LevelScene.OnScreen(new Vector3(3, 0, 0), gui), LevelScene.OnScreen(new Vector3(-3, 0, 0), gui), 6);
		// While dragged, the pages follow the pointer: the pointer moves 6 units left on the GUI
		// plane, from 3 to -3, and page 1 ends at -6.
		Assert.Equal(-6f, page1.position.x, 2);

		// Both pages then keep shifting left with their 10-unit spacing: page 2 goes from 4 to 0
		// and page 1 from -6 to -10.
		EngineHost.Run(1.5f);
		AssertNear(Vector3.zero, page2.position);
		AssertNear(new Vector3(-10, 0, 0), page1.position);
		AssertClean();
	}
}
