// The start: the host's part of the engine for one level. It builds in code the objects the Level_1
// scene holds, feeds a finger on the propeller buttons and runs frames; every behaviour comes from the
// game's own scripts.
using System.Reflection;
using UnityEngine;

static class Program
{
	static GameObject Make(string name, Transform parent, Vector3 position, params System.Type[] components)
	{
		GameObject go = new GameObject(name, components);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = position;
		return go;
	}

	// As a scene file would: every unset public GameObject, GUI3DText or GUI3DItem field of a window
	// gets a plain child object of that kind, named after the field.
	static T Window<T>(string name) where T : Component
	{
		GameObject go = Make(name, null, Vector3.zero, typeof(AudioSource), typeof(T));
		T window = go.GetComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (f.GetValue(window) != null) continue;
			if (f.FieldType == typeof(GameObject)) f.SetValue(window, Make(f.Name, go.transform, Vector3.zero));
			else if (f.FieldType == typeof(GUI3DText) || f.FieldType == typeof(GUI3DItem))
				f.SetValue(window, Make(f.Name, go.transform, Vector3.zero, f.FieldType).GetComponent(f.FieldType));
		}
		return window;
	}

	static GameObject[] Plain(string name, Transform parent, int count)
	{
		GameObject[] list = new GameObject[count];
		for (int i = 0; i < count; i++) list[i] = Make(name + i, parent, Vector3.zero);
		return list;
	}

	static ClassicPropeller Propeller(string name, Vector3 position, float radius)
	{
		GameObject go = Make(name, null, position, typeof(ClassicPropeller), typeof(InvisibleObjectGizmo));
		go.GetComponent<InvisibleObjectGizmo>().radius = radius;
		return go.GetComponent<ClassicPropeller>();
	}

	static void Button(string name, Transform guiCamera, Vector3 position)
	{
		GameObject go = Make(name, guiCamera, position, typeof(BoxCollider), typeof(GUI3DItem));
		go.layer = LayerMask.NameToLayer("GUI");
		go.transform.localScale = new Vector3(2f, 2f, 1f);
	}

	static Ring MakeRing(string name, Vector3 position)
	{
		GameObject go = Make(name, null, position, typeof(BoxCollider), typeof(Rigidbody), typeof(Ring));
		go.layer = LayerMask.NameToLayer("FullRings");
		go.GetComponent<BoxCollider>().size = new Vector3(1.6f, 0.3f, 1f);
		go.rigidbody.mass = 2f;
		go.rigidbody.drag = 2f;
		Ring ring = go.GetComponent<Ring>();
		ring.checkCollider1 = Checker(go.transform, -0.5f);
		ring.checkCollider2 = Checker(go.transform, 0.5f);
		return ring;
	}

	static RingChecker Checker(Transform ring, float x)
	{
		GameObject go = Make("RingChecker", ring, new Vector3(x, 0f, 0f), typeof(SphereCollider), typeof(RingChecker));
		go.GetComponent<SphereCollider>().radius = 0.3f;
		go.GetComponent<SphereCollider>().isTrigger = true;
		return go.GetComponent<RingChecker>();
	}

	static Camera guiCamera;
	static Ring[] rings;
	static GUI3DText timerText;
	static ClassicGameController game;

	static void BuildLevel1()
	{
		GameObject main = Make("Main Camera", null, new Vector3(0f, -4f, -25f), typeof(Camera));
		main.tag = "MainCamera";
		GameObject gui = Make("GUI3DCamera", null, new Vector3(0f, 100f, -10f), typeof(Camera), typeof(GUI3DCamera));
		guiCamera = gui.GetComponent<Camera>();
		guiCamera.orthographic = true;

		GameObject level = Make("Level", null, Vector3.zero, typeof(ClassicGameController), typeof(InputController), typeof(GUIInputController));
		game = level.GetComponent<ClassicGameController>();
		level.GetComponent<InputController>().guiController = level.GetComponent<GUIInputController>();
		Make("Music", null, Vector3.zero, typeof(AudioSource), typeof(MainGameMusic));

		// HUD: the clock with its two displays, the timer stars, the level number, pause and volume buttons.
		GameObject timer = Make("Timer", null, Vector3.zero, typeof(GUI3DItem), typeof(TimeVisualControl));
		TimeVisualControl clock = timer.GetComponent<TimeVisualControl>();
		clock.forwardDisplay = Make("Forward", timer.transform, Vector3.zero, typeof(GUI3DText), typeof(TimeDisplayForward));
		clock.backwardDisplay = Make("Backward", timer.transform, Vector3.zero, typeof(GUI3DText), typeof(TimeDisplayBackward));
		timerText = clock.backwardDisplay.GetComponent<GUI3DText>();
		clock.normalClockObject = Make("Clock", timer.transform, Vector3.zero);
		clock.freezedClockObject = Make("FrozenClock", timer.transform, Vector3.zero);
		Window<TimerStars>("TimerStars").timeControl = clock;
		Window<LevelVisualControl>("LevelNumber").gameObject.AddComponent<GUI3DItem>();
		Window<PauseButton>("PauseButton");
		Window<VolumeControlButton>("VolumeButton");

		// Windows GameController.Awake looks up; the victory window's title picks from four of each.
		VictoryWindow victory = Window<VictoryWindow>("VictoryWindow");
		TitleSelector titles = Make("TitleObject", victory.transform, Vector3.zero, typeof(TitleSelector)).GetComponent<TitleSelector>();
		titles.T1S = Plain("Title1_", titles.transform, 4);
		titles.T2S = Plain("Title2_", titles.transform, 4);
		titles.T3S = Plain("Title3_", titles.transform, 4);
		Window<TryAgainWindow>("TryAgainWindow");
		Window<PauseMenu>("PauseMenu");
		Window<LoadingCourtain>("LoadingCourtain");
		Window<ConfirmationWindow>("ConfirmationWindow");

		// The two propeller buttons (found by name by ClassicGameController) and their propellers.
		Button("ClasicButtonLeft", gui.transform, new Vector3(-5f, -3.5f, 10f));
		Button("ClasicButtonRight", gui.transform, new Vector3(5f, -3.5f, 10f));
		game.leftPropeller = Propeller("LeftPropeller", new Vector3(-12f, -6f, 0f), 14f);
		game.rightPropeller = Propeller("RightPropeller", new Vector3(12f, -6f, 0f), 14f);

		// Two rings on either side of a peg whose stack trigger runs from y = -2 down to y = -12.
		rings = new[] { MakeRing("RingLeft", new Vector3(-3.5f, 0f, 0f)), MakeRing("RingRight", new Vector3(3.5f, 0f, 0f)) };
		GameObject peg = Make("Peg", null, new Vector3(0f, -7f, 0f), typeof(BoxCollider), typeof(StackChecker));
		peg.GetComponent<BoxCollider>().size = new Vector3(1f, 10f, 1f);
		peg.GetComponent<BoxCollider>().isTrigger = true;
	}

	static bool Ended { get { return game.Paused; } }

	static void Hold(GameObject button, int finger, int frames)
	{
		Vector2 at = guiCamera.WorldToScreenPoint(button.transform.position);
		for (int i = 0; i <= frames && !Ended; i++)
		{
			TouchPhase phase = i == 0 ? TouchPhase.Began : (i == frames ? TouchPhase.Ended : TouchPhase.Stationary);
			Input.SetTouches(new Touch(finger, at, phase));
			EngineHost.Step();
		}
		Input.SetTouches();
	}

	static void Report(string phase)
	{
		string where = "";
		foreach (Ring ring in rings)
			where += "  " + ring.name + " at (" + ring.transform.position.x.ToString("0.00") + ", " + ring.transform.position.y.ToString("0.00") + ")" + (ring.IsStacked() ? " stacked" : "");
		System.Console.WriteLine("[host] after " + phase + ", t=" + Time.timeSinceLevelLoad.ToString("0.00") + "s:" + where + "  time left " + timerText.text);
	}

	static int Main()
	{
		string prefs = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "example-prefs-" + System.Guid.NewGuid().ToString("N"));
		EngineHost.Reset(prefs);
		Screen.width = 1024;
		Screen.height = 768;

		// What the earlier scenes leave behind, kept across loads: the level selection's level data for
		// level index 0, and the Facebook manager.
		EngineHost.Build(() =>
		{
			LevelDataController data = new GameObject("LevelData", typeof(LevelDataController)).GetComponent<LevelDataController>();
			data.SetLevelNumber(0);
			Object.DontDestroyOnLoad(data.gameObject);
			new GameObject("FacebookManager", typeof(FacebookManager));
		});
		EngineHost.RegisterScene("Level_1", BuildLevel1);
		EngineHost.LoadScene("Level_1");

		EngineHost.Step();
		Report("start");
		// A finger on each propeller button for 0.2 s, then up to 70 s of waiting (the level gives 55).
		Hold(GameObject.Find("ClasicButtonLeft"), 1, 12);
		Report("holding the left propeller button");
		Hold(GameObject.Find("ClasicButtonRight"), 2, 12);
		Report("holding the right propeller button");
		for (int frame = 1; frame <= 60 * 70 && !Ended; frame++)
		{
			EngineHost.Step();
			if (frame % 60 == 0) Report("waiting");
		}
		Report("waiting");

		GameObject won = GameObject.Find("VictoryWindow"), failed = GameObject.Find("TryAgainWindow");
		System.Console.WriteLine("[host] result: " + (won != null ? "level won" : failed != null ? "level failed" : "no result within the frame limit"));
		LevelData saved = SaveLoadController.levels[0];
		System.Console.WriteLine("[host] saved for level 1: complete=" + saved.complete + " time=" + saved.time + " frozen=" + saved.frozen);
		System.Console.WriteLine("[host] script exceptions: " + EngineHost.Exceptions.Count);
		return EngineHost.Exceptions.Count == 0 ? 0 : 1;
	}
}
