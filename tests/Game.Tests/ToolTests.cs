/*
 * Each test builds a few objects, drives frames through EngineHost.Step, Run and Build, and feeds
 * input through the static Input setters or LevelScene clicks and taps. It then checks object
 * state, private fields or GA_Design.Events. Input, Physics.gravity and DebugHelper.DEBUGGING are
 * static, so a test that changes one must not leave it set for the next. Every test ends with
 * AssertClean. The builders place OnGUI buttons by their top-left GUI corner so that GuiClick
 * coordinates can be read straight off their rectangles.
 */
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The debug and prototype tools: the fps counter, the analytics test keys, the debug-only objects,
/// the OnGUI buttons (help, impulse, restart, test level), the mouse-driven Button3D, the keyboard
/// propeller and the 3D buttons that reload the scene.
/// </summary>
public class ToolTests : SceneTest
{
	//--- Builders ----------------------------------------------------------------------------

	/// <summary>An OnGUI button of type T, 60 pixels square, its top left corner at a GUI point (y down).</summary>
	static T OnGuiButton<T>(string name, Vector2 topLeft) where T : BGButton
	{
		T button = new GameObject(name).AddComponent<T>();
		button.width = 60;
		button.height = 60;
		// With an upper-left anchor, screenPosition is the corner. A button at (100, 100) covers x
		// and y from 100 to 160, so a click at (130, 130) lands in its middle.
		button.positionAnchor = TextAnchor.UpperLeft;
		button.screenPosition = topLeft;
		return button;
	}

	/// <summary>A mouse click at a GUI point (origin top left, y down).</summary>
	static void GuiClick(float x, float y)
	{
		// GUI points count y down from the top while Input counts up from the bottom, so y = 16
		// becomes Screen.height - 16.
		LevelScene.Click(new Vector2(x, Screen.height - y));
	}

	/// <summary>A body on a layer, for pushes.</summary>
	static Rigidbody Body(string layer, Vector3 position)
	{
		GameObject go = Make(layer + "Body", position, typeof(SphereCollider), typeof(Rigidbody));
		// The layer name is what separates the propeller's targets, "FullRings" from "Items".
		go.layer = LayerMask.NameToLayer(layer);
		return go.GetComponent<Rigidbody>();
	}

	//--- Debug tools -------------------------------------------------------------------------

	[Fact]
	public void TheFpsCounterCountsTheFramesOfEachSecond()
	{
		HUDFPS2 hud = Make("FPS", Vector3.zero, typeof(HUDFPS2)).GetComponent<HUDFPS2>();
		// Steps of 1/30 s over 2.5 s give about 75 frames. Each completed second should hold about
		// 30 of them, and the range allows one frame of float drift either way.
		EngineHost.Run(2.5f, 1f / 30f);
		// The label's number ("fps: " + fps); the stand-in draws no text to read it from.
		int fps = (int)typeof(HUDFPS2).GetField("fps", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(hud);
		Assert.InRange(fps, 29, 31);
		AssertClean();
	}

	[Fact]
	public void SpaceSendsTwentyFiveDesignEventsOncePerPress()
	{
		Make("GATests", Vector3.zero, typeof(GA_Tests));
		EngineHost.Step();
		Input.SetKey(KeyCode.Space, true);
		// Holding for 0.1 s spans several frames, yet exactly one batch of 25 is expected, which
		// shows a held key does not resend each frame.
		EngineHost.Run(0.1f);
		Input.SetKey(KeyCode.Space, false);
		EngineHost.Step();

		Assert.Equal(25, GA_Design.Events.Count);
		// Level 1 or 2, PRE or POST, then a win with one to three stars, a fail or a repeat.
		Regex id = new Regex("^Level[12]:EndResult:(PRE|POST):(WIN:[123]|FAIL|REPEAT)$");
		foreach (GA_Design.DesignEvent e in GA_Design.Events)
		{
			Assert.Matches(id, e.EventId);
			// Only a win carries a value, from 1 to 359.
			Assert.Equal(e.EventId.Contains(":WIN:"), e.Value.HasValue);
			if (e.Value.HasValue) Assert.InRange(e.Value.Value, 1f, 359f);
		}
		AssertClean();
	}

	[Fact]
	public void ADebugHelperSwitchesItsObjectOffUnlessDebugging()
	{
		try
		{
			GameObject normal = Make("DebugOnly", Vector3.zero, typeof(DebugHelper));
			EngineHost.Step();
			Assert.False(normal.activeSelf);

			DebugHelper.DEBUGGING = true;
			// A new object is made after the flag flips, because the first one was already
			// switched off on its first frame.
			GameObject debugging = Make("DebugOnly", Vector3.zero, typeof(DebugHelper));
			EngineHost.Step();
			Assert.True(debugging.activeSelf);
			AssertClean();
		}
		finally
		{
			DebugHelper.DEBUGGING = false;
		}
	}

	//--- OnGUI kit ---------------------------------------------------------------------------

	[Fact]
	public void TheHelpButtonSizedByItsTextureShowsAndHidesTheRingLabels()
	{
		GameObject[] labels = null;
		BGLabel tip = null;
		EngineHost.Build(() =>
		{
			LevelScene.Level level = LevelScene.Create();
			labels = new[] { LevelScene.Ring(new Vector3(-2, 0, 0)), LevelScene.Ring(new Vector3(2, 0, 0)) }
				.Select(r => Child(r, "Label", Vector3.zero, typeof(ObjectTextureLabel))).ToArray();
			HelpButton help = new GameObject("HelpButton").AddComponent<HelpButton>();
			// No width or height is set, so the 64 x 32 texture decides the button's size.
			help.style.normal.background = new Texture2D(64, 32);
			help.positionAnchor = TextAnchor.UpperRight;
			help.gameController = level.Game;
			help.tooltip = tip = new GameObject("HelpTip").AddComponent<BGLabel>();
			tip.text = "Help";
		});
		EngineHost.Step();
		Assert.False(tip.visible);
		Assert.All(labels, l => Assert.False(l.activeSelf));

		// The button is the texture's 64 x 32 in the top right corner: a click just left of it misses.
		GuiClick(Screen.width - 70, 16);
		Assert.All(labels, l => Assert.False(l.activeSelf));
		// Screen.width - 30 falls inside the 64-pixel-wide button, and a second click there
		// toggles the labels back off.
		GuiClick(Screen.width - 30, 16);
		Assert.All(labels, l => Assert.True(l.activeSelf));
		GuiClick(Screen.width - 30, 16);
		Assert.All(labels, l => Assert.False(l.activeSelf));
		AssertClean();
	}

	[Fact]
	public void TheImpulseButtonPushesTheRingsBesideIt()
	{
		Ring ring = null;
		Vector3 at = new Vector3(0, 3, 0);
		EngineHost.Build(() =>
		{
			LevelScene.Level level = LevelScene.Create();
			LevelScene.IdleRing();
			// The ring sits 1.5 units right of the button, so a push away from it shows as
			// positive x velocity.
			ring = LevelScene.Ring(at + new Vector3(1.5f, 0, 0));
			ImpulseButton button = new GameObject("ImpulseButton").AddComponent<ImpulseButton>();
			button.transform.position = at;
			button.width = 60;
			button.height = 60;
			button.positionAnchor = TextAnchor.MiddleCenter;
			button.impulseObject = level.Game.impulseObject;
		});
		EngineHost.Step();
		LevelScene.Click(LevelScene.OnScreen(at));
		EngineHost.Run(0.05f);

		TouchImpulse impulse = UnityEngine.Object.FindObjectOfType<TouchImpulse>();
		Assert.NotNull(impulse);
		AssertNear(at, impulse.transform.position);
		Assert.True(ring.rigidbody.velocity.x > 0.1f, "ring velocity " + ring.rigidbody.velocity);
		AssertClean();
	}

	[Fact]
	public void TheRestartButtonsReloadTheSceneAndTheTestButtonLoadsOneByIndex()
	{
		// Counts how often the Level scene is built, so each reload shows as one more.
		int builds = 0;
		EngineHost.RegisterScene("Menu", () => { });
		EngineHost.RegisterScene("Level", () =>
		{
			builds++;
			LevelScene.GuiCamera();
			LevelScene.GuiButton<RestartButton3D>(null, "Restart3D", new Vector3(-2, 0, 0));
			LevelScene.GuiButton<MainMenuButton>(null, "MainMenu", new Vector3(2, 0, 0)).loadScreen = MainMenuButton.GameScreens.Archive;
			OnGuiButton<RestartButton>("Restart", new Vector2(100, 100));
			OnGuiButton<LoadTestLevelButton>("TestLevel", new Vector2(300, 100)).levelToLoad = 0;
		});
		EngineHost.LoadScene("Level");
		EngineHost.Step();
		Assert.Equal(1, builds);

		GuiClick(130, 130);
		Assert.Equal(2, builds);
		// A step between reloads lets the rebuilt scene run a frame before the next input reaches
		// it.
		EngineHost.Step();
		LevelScene.Tap(UnityEngine.Object.FindObjectOfType<RestartButton3D>());
		Assert.Equal(3, builds);
		EngineHost.Step();
		LevelScene.Tap(UnityEngine.Object.FindObjectOfType<MainMenuButton>());
		Assert.Equal(4, builds);
		// Four builds and the same scene name mean the Archive main-menu button rebuilt the level
		// instead of leaving it.
		Assert.Equal("Level", Application.loadedLevelName);

		EngineHost.Step();
		// (330, 130) lies in the test button's 300 to 360 square. Index 0 then loads "Menu", and
		// Menu builds nothing, so no BGButton remains.
		GuiClick(330, 130);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Null(UnityEngine.Object.FindObjectOfType<BGButton>());
		AssertClean();
	}

	//--- Mouse and keyboard prototypes -------------------------------------------------------

	[Fact]
	public void Button3DTellsItsListenersOfHoverClickAndLeaveAndALeaveDropsThePress()
	{
		// The camera at z = -10 faces the origin, so the button projects onto the screen.
		Make("MainCamera", new Vector3(0, 0, -10), typeof(Camera));
		Button3D button = Make("Button3D", Vector3.zero, typeof(BoxCollider), typeof(Button3D)).GetComponent<Button3D>();
		int over = 0, clicks = 0, outs = 0;
		button.SetOnMouseOverListener(b => over++);
		button.SetOnClickListener(b => clicks++);
		button.SetOnMouseOutListener(b => outs++);
		// Screen point (10, 10) lies near a corner, away from the centred button.
		Vector2 on = LevelScene.OnScreen(Vector3.zero), off = new Vector2(10, 10);

		Input.mousePosition = on;
		EngineHost.Step();
		Assert.Equal(1, over);
		LevelScene.Click(on);
		Assert.Equal(1, clicks);

		// Pressed, dragged off and released there: no click.
		Input.SetMouseButton(0, true);
		EngineHost.Step();
		Input.mousePosition = off;
		EngineHost.Step();
		Input.SetMouseButton(0, false);
		EngineHost.Step();
		// Dragging off counts one leave and drops the press, so the release there adds no click.
		Assert.Equal(1, outs);
		Assert.Equal(1, clicks);
		AssertClean();
	}

	[Fact]
	public void TheKeyboardPropellerChargesWhileHeldAndPushesOnlyRingsOnRelease()
	{
		// Zero gravity means only the propeller's push can give the bodies velocity.
		Physics.gravity = Vector3.zero;
		Propeller propeller = Make("Propeller", new Vector3(0, -2, 0), typeof(Propeller)).GetComponent<Propeller>();
		propeller.exitPoint = propeller.transform;
		propeller.key = KeyCode.LeftArrow;
		Rigidbody ring = Body("FullRings", Vector3.zero);
		Rigidbody item = Body("Items", new Vector3(0.5f, 0, 0));

		Input.SetKey(KeyCode.LeftArrow, true);
		EngineHost.Run(1f);
		// Nothing is pushed while the key is held; the charge is released only on key-up.
		Assert.Equal(Vector3.zero, ring.velocity);
		Input.SetKey(KeyCode.LeftArrow, false);
		EngineHost.Run(0.1f);

		// The propeller sits 2 units below the ring, so the push is upward.
		Assert.True(ring.velocity.y > 0.1f, "ring velocity " + ring.velocity);
		Assert.Equal(Vector3.zero, item.velocity);
		AssertClean();
	}
}
