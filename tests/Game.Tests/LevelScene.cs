using UnityEngine;
using static SceneTest;

/// <summary>The plainest level scene (made inside EngineHost.Build, so the level's own scripts run), menu scene pieces, and touches and clicks on them.</summary>
public static class LevelScene
{
	/// <summary>The objects of one built level that tests reach for.</summary>
	public class Level
	{
		public GameController Game;
		public InputController InputControl;
		public ClassicPropeller LeftPropeller, RightPropeller;
		public GUI3DItem LeftButton, RightButton;
		public PauseButton PauseButton;
		public PauseMenu PauseMenu;
		public VictoryWindow Victory;
		public TryAgainWindow TryAgain;
		public ConfirmationWindow Confirmation;
		public TimeVisualControl Timer;
		public ResourceFrontBar ResourceBar;
	}

	/// <summary>Where the GUI camera looks, away from the play field.</summary>
	public static readonly Vector3 GuiOrigin = new Vector3(0f, 500f, 0f);
	/// <summary>The next free place for a GUI button.</summary>
	static int slot;

	/// <summary>Create, with a ClassicGameController.</summary>
	public static Level Create(InputController.TouchFreedom freedom = InputController.TouchFreedom.Fixed)
	{
		return Create<ClassicGameController>(freedom);
	}

	/// <summary>Gravity off; cameras (main at z -20), water (CameraRayCast, front face at z 0), the controller object (a T), windows, HUD, and for a ClassicGameController its propellers and their buttons; add a Ring, or a ringless level fails at once.</summary>
	public static Level Create<T>(InputController.TouchFreedom freedom = InputController.TouchFreedom.Fixed) where T : GameController
	{
		slot = 0;
		Physics.gravity = Vector3.zero;
		Level level = new Level();
		GameObject main = new GameObject("MainCamera", typeof(Camera));
		main.tag = "MainCamera";
		main.transform.position = new Vector3(0f, 0f, -20f);
		GameObject gui = new GameObject("GUICamera", typeof(Camera), typeof(GUI3DCamera));
		gui.GetComponent<Camera>().orthographic = true;
		gui.GetComponent<Camera>().orthographicSize = 10f;
		gui.transform.position = GuiOrigin + new Vector3(0f, 0f, -10f);
		GameObject water = new GameObject("Water", typeof(BoxCollider));
		water.layer = LayerMask.NameToLayer("CameraRayCast");
		water.transform.position = new Vector3(0f, 0f, 1f);
		water.GetComponent<BoxCollider>().size = new Vector3(200f, 200f, 2f);
		new GameObject("FacebookManager", typeof(FacebookManager));

		GameObject control = new GameObject("GameController", typeof(T), typeof(InputController), typeof(GUIInputController));
		level.Game = control.GetComponent<T>();
		level.InputControl = control.GetComponent<InputController>();
		level.InputControl.guiController = control.GetComponent<GUIInputController>();
		level.InputControl.touchFreedom = freedom;
		level.Game.impulseObject = Prefab("Impulse", typeof(TouchImpulse)).GetComponent<TouchImpulse>();
		level.Game.watercourseObject = Prefab("Watercourse", typeof(Watercourse)).GetComponent<Watercourse>();
		GameObject node = Prefab("Node", typeof(SphereCollider), typeof(WatercourseNode));
		node.GetComponent<SphereCollider>().isTrigger = true;
		level.Game.courseNode = node.GetComponent<WatercourseNode>();
		ClassicGameController classic = level.Game as ClassicGameController;
		if (classic)
		{
			classic.leftPropeller = level.LeftPropeller = Propeller("LeftPropeller", new Vector3(-8f, -5f, 0f));
			classic.rightPropeller = level.RightPropeller = Propeller("RightPropeller", new Vector3(8f, -5f, 0f));
			level.LeftButton = Button<GUI3DItem>("ClasicButtonLeft");
			level.RightButton = Button<GUI3DItem>("ClasicButtonRight");
		}

		level.Victory = EndWindow<VictoryWindow>("VictoryWindow");
		Transform v = level.Victory.transform;
		level.Victory.gameObject.AddComponent<AudioSource>();
		level.Victory.starOff1 = Child(v, "StarOff1");
		level.Victory.starOff2 = Child(v, "StarOff2");
		level.Victory.starOff3 = Child(v, "StarOff3");
		level.Victory.facebookShareButton = Button<GUI3DItem>("ShareButton", v);
		level.Victory.nextButton = Button<GUI3DItem>("NextButton", v);
		TitleSelector titles = new GameObject("TitleObject").AddComponent<TitleSelector>();
		titles.T1S = titles.T2S = titles.T3S = new[] { Child(titles.transform, "Title"), Child(titles.transform, "Title1"), Child(titles.transform, "Title2"), Child(titles.transform, "Title3") };
		level.TryAgain = EndWindow<TryAgainWindow>("TryAgainWindow");

		level.Confirmation = new GameObject("ConfirmationWindow").AddComponent<ConfirmationWindow>();
		Transform c = level.Confirmation.transform;
		level.Confirmation.acceptButton = Button<GUI3DItem>("AcceptButton", c);
		level.Confirmation.cancelButton = Button<GUI3DItem>("CancelButton", c);
		level.Confirmation.itemsLeftText = Text("ItemsLeft", c);
		level.Confirmation.itemRenderer = Child(c, "ItemImage").AddComponent<MeshRenderer>();
		Courtain();

		level.PauseMenu = new GameObject("PauseMenu").AddComponent<PauseMenu>();
		Transform p = level.PauseMenu.transform;
		level.PauseMenu.levelName = Text("LevelName", p);
		level.PauseMenu.bonusTime1a = Text("Bonus1a", p);
		level.PauseMenu.bonusTime1b = Text("Bonus1b", p);
		level.PauseMenu.bonusTime2a = Text("Bonus2a", p);
		level.PauseMenu.bonusTime2b = Text("Bonus2b", p);
		level.PauseMenu.bonusTime3a = Text("Bonus3a", p);
		level.PauseMenu.bonusTime3b = Text("Bonus3b", p);
		level.PauseMenu.resumeButton = Button<GUI3DItem>("ResumeButton", p);
		level.PauseMenu.restartButton = Button<GUI3DItem>("RestartButton", p);
		level.PauseMenu.quitButton = Button<GUI3DItem>("QuitButton", p);
		VolumeControlButton volume = Button<VolumeControlButton>("VolumeButton");
		volume.soundOnRender = Child(volume.transform, "SoundOn");
		volume.soundOffRender = Child(volume.transform, "SoundOff");
		level.PauseButton = Button<PauseButton>("PauseButton");

		level.Timer = new GameObject("Timer", typeof(GUI3DItem), typeof(TimeVisualControl)).GetComponent<TimeVisualControl>();
		Transform t = level.Timer.transform;
		level.Timer.forwardDisplay = Text("Forward", t).gameObject;
		level.Timer.forwardDisplay.AddComponent<TimeDisplayForward>();
		level.Timer.backwardDisplay = Text("Backward", t).gameObject;
		level.Timer.backwardDisplay.AddComponent<TimeDisplayBackward>();
		level.Timer.normalClockObject = Child(t, "Clock");
		level.Timer.freezedClockObject = Child(t, "FrozenClock");
		TimerStars stars = new GameObject("TimerStars").AddComponent<TimerStars>();
		stars.timeControl = level.Timer;
		stars.star1 = Child(stars.transform, "Star1");
		stars.star2 = Child(stars.transform, "Star2");
		stars.star3 = Child(stars.transform, "Star3");
		LevelVisualControl number = new GameObject("LevelNumber", typeof(GUI3DItem), typeof(LevelVisualControl)).GetComponent<LevelVisualControl>();
		number.numberText = Text("Number", number.transform);
		new GameObject("Music", typeof(AudioSource), typeof(MainGameMusic));
		level.ResourceBar = new GameObject("ResourceBar").AddComponent<ResourceFrontBar>();
		level.ResourceBar.transform.localScale = new Vector3(0.8f, 0.1f, 1f);
		level.Game.resourceBar = level.ResourceBar;
		return level;
	}

	/// <summary>The level being played, as LevelSelectMenu leaves it: a LevelDataController kept across loads.</summary>
	public static LevelDataController LevelData(int number)
	{
		LevelDataController data = new GameObject("LevelData").AddComponent<LevelDataController>();
		data.SetLevelNumber(number);
		UnityEngine.Object.DontDestroyOnLoad(data.gameObject);
		return data;
	}

	/// <summary>A ring (FullRings layer, radius 0.5) with its two RingCheckers 0.3 to each side.</summary>
	public static Ring Ring(Vector3 position)
	{
		GameObject go = new GameObject("Ring", typeof(SphereCollider), typeof(Rigidbody), typeof(AudioSource), typeof(Ring));
		go.layer = LayerMask.NameToLayer("FullRings");
		go.transform.position = position;
		Ring ring = go.GetComponent<Ring>();
		ring.checkCollider1 = Checker(go.transform, -0.3f);
		ring.checkCollider2 = Checker(go.transform, 0.3f);
		return ring;
	}

	/// <summary>A ring off any peg, far away, that keeps a level going (a ringless level fails at once; one whose rings are all stacked is won).</summary>
	public static Ring IdleRing()
	{
		return Ring(new Vector3(-40f, -40f, 0f));
	}

	/// <summary>A peg: a thin trigger column with its StackChecker, centred at position.</summary>
	public static StackChecker Peg(Vector3 position, float height = 4f)
	{
		return Trigger("Peg", position, new Vector3(0.8f, height, 1f)).AddComponent<StackChecker>();
	}

	/// <summary>A map tile at a position, with its items and allies containers.</summary>
	public static MapTile Tile(string name, Vector3 position)
	{
		MapTile tile = Make(name, position).AddComponent<MapTile>();
		tile.itemsContainer = Child(tile, "Items");
		tile.allyContainer = Child(tile, "Allies");
		return tile;
	}

	/// <summary>The loading courtain with its children.</summary>
	public static LoadingCourtain Courtain()
	{
		LoadingCourtain courtain = new GameObject("LoadingCourtain").AddComponent<LoadingCourtain>();
		courtain.children = Child(courtain, "Loading");
		return courtain;
	}

	/// <summary>A menu scene's GUI camera (orthographic, size 5, at z -10 looking at the origin) and a GUIInputController as main input.</summary>
	public static Camera GuiCamera()
	{
		Camera cam = Make("GUICamera", new Vector3(0f, 0f, -10f), typeof(Camera), typeof(GUI3DCamera)).GetComponent<Camera>();
		cam.orthographic = true;
		Make("GUIInput", Vector3.zero, typeof(GUIInputController));
		return cam;
	}

	/// <summary>A GUI item of type T with a box collider (unit size unless given) on the GUI layer, at a local position under a parent (or none).</summary>
	public static T GuiButton<T>(GameObject parent, string name, Vector3 localPosition, Vector3? size = null) where T : GUI3DItem
	{
		GameObject go = new GameObject(name, typeof(BoxCollider), typeof(T));
		go.layer = LayerMask.NameToLayer("GUI");
		go.GetComponent<BoxCollider>().size = size ?? Vector3.one;
		go.transform.parent = parent ? parent.transform : null;
		go.transform.localPosition = localPosition;
		return go.GetComponent<T>();
	}

	/// <summary>A level's GUI item of type T with a 2x2 collider on the GUI layer, at the next free place before the GUI camera.</summary>
	public static T Button<T>(string name, Transform parent = null) where T : GUI3DItem
	{
		T button = GuiButton<T>(null, name, Vector3.zero, new Vector3(2f, 2f, 1f));
		button.transform.parent = parent;
		button.transform.position = GuiOrigin + new Vector3(-12f + (slot % 9) * 3f, -9f + (slot / 9) * 3f, 0f);
		slot++;
		return button;
	}

	/// <summary>The screen point of an object, through the GUI camera.</summary>
	public static Vector2 OnScreen(Component item)
	{
		return OnScreen(item.transform.position, UnityEngine.Object.FindObjectOfType<GUI3DCamera>().GetCamera());
	}

	/// <summary>The screen point of a world point, through a camera (the main one if none).</summary>
	public static Vector2 OnScreen(Vector3 world, Camera cam = null)
	{
		return (cam ? cam : Camera.main).WorldToScreenPoint(world);
	}

	/// <summary>One frame with finger 0 at a screen point in the given phase.</summary>
	public static void Touch(Vector2 screen, TouchPhase phase)
	{
		Input.SetTouches(new UnityEngine.Touch(0, screen, phase));
		EngineHost.Step();
		Input.SetTouches();
	}

	/// <summary>A tap (down one frame, up the next), then frames enough for the fixed step to read it.</summary>
	public static void Tap(Vector2 screen)
	{
		Touch(screen, TouchPhase.Began);
		Touch(screen, TouchPhase.Ended);
		EngineHost.Run(0.05f);
	}

	/// <summary>Opens the pause menu and taps restart; true when the level's controller went with a reload.</summary>
	public static bool RestartedFromThePauseMenu(Level level)
	{
		GameController first = level.Game;
		Tap(level.PauseButton);
		Tap(level.PauseMenu.restartButton);
		return first == null;
	}

	/// <summary>A tap on a GUI item.</summary>
	public static void Tap(Component item)
	{
		Tap(OnScreen(item));
	}

	/// <summary>A mouse press and release (one frame each) at a screen point: OnGUI buttons, and the GUI's stand-in finger.</summary>
	public static void Click(Vector2 screen)
	{
		Input.mousePosition = screen;
		Input.SetMouseButton(0, true);
		EngineHost.Step();
		Input.SetMouseButton(0, false);
		EngineHost.Step();
	}

	/// <summary>A mouse click on a GUI item.</summary>
	public static void Click(Component item)
	{
		Click(OnScreen(item));
	}

	/// <summary>A finger put down at one screen point, moved in steps (one a frame) to another and lifted there.</summary>
	public static void Drag(Vector2 from, Vector2 to, int steps)
	{
		Touch(from, TouchPhase.Began);
		for (int i = 1; i <= steps; i++)
		{
			Touch(Vector2.Lerp(from, to, (float)i / steps), TouchPhase.Moved);
		}
		Touch(to, TouchPhase.Ended);
		EngineHost.Run(0.05f);
	}

	/// <summary>An end-of-level window with the texts, buttons and stars EndLevelWindow uses.</summary>
	static T EndWindow<T>(string name) where T : EndLevelWindow
	{
		T w = new GameObject(name).AddComponent<T>();
		Transform t = w.transform;
		w.timeScore = Text("TimeScore", t);
		w.menuButton = Button<GUI3DItem>("MenuButton", t);
		w.restartButton = Button<GUI3DItem>("RestartButton", t);
		w.restartFreezedButton = Button<GUI3DItem>("RestartFreezedButton", t);
		w.bonusTime1a = Text("Bonus1a", t);
		w.bonusTime1b = Text("Bonus1b", t);
		w.bonusTime2a = Text("Bonus2a", t);
		w.bonusTime2b = Text("Bonus2b", t);
		w.bonusTime3a = Text("Bonus3a", t);
		w.bonusTime3b = Text("Bonus3b", t);
		w.starOn1 = Child(t, "StarOn1");
		w.starOn2 = Child(t, "StarOn2");
		w.starOn3 = Child(t, "StarOn3");
		return w;
	}

	/// <summary>A propeller whose force reaches 4 units (its InvisibleObjectGizmo radius).</summary>
	static ClassicPropeller Propeller(string name, Vector3 position)
	{
		GameObject go = new GameObject(name, typeof(ClassicPropeller), typeof(InvisibleObjectGizmo));
		go.transform.position = position;
		go.GetComponent<InvisibleObjectGizmo>().radius = 4f;
		return go.GetComponent<ClassicPropeller>();
	}

	/// <summary>A small trigger RingChecker on a ring, x to its side.</summary>
	static RingChecker Checker(Transform ring, float x)
	{
		GameObject go = Child(ring, "Checker", new Vector3(x, 0f, 0f));
		go.AddComponent<SphereCollider>().radius = 0.15f;
		go.GetComponent<SphereCollider>().isTrigger = true;
		return go.AddComponent<RingChecker>();
	}

	/// <summary>A GUI3DText with its TextMesh.</summary>
	static GUI3DText Text(string name, Transform parent)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<TextMesh>();
		return go.AddComponent<GUI3DText>();
	}
}
