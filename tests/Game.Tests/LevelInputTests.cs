/*
 * Each test builds a level with LevelScene.Create and drives it with simulated input: taps, drags,
 * the Escape key and application pause go in frame by frame. Assertions then read ring velocities,
 * Time.timeScale, the loaded scene name and which GUI objects are active. The pause test registers
 * a scene so restart and quit can load real scenes, and a LevelDataController built beforehand
 * shows what survives each load. Tooltips, Card and ShownCard build the help window and read which
 * card it shows. Every test ends by checking EngineHost.Exceptions is empty.
 */
using UnityEngine;
using Xunit;

/// <summary>A level played by touch: propeller buttons, taps and drawn streams on the water, the pause menu and help.</summary>
public class LevelInputTests : SceneTest
{
	[Fact]
	public void EachPropellerButtonFiresItsPropellerWhichPushesRingsInItsRadiusAndTurnsAMill()
	{
		LevelScene.Level level = null;
		Ring leftRing = null, rightRing = null;
		Transform millPart = null;
		MillActionObject gate = null;
		EngineHost.Build(() =>
		{
			level = LevelScene.Create();
			// The propellers sit at (-8,-5) and (8,-5) with a 4-unit reach. Each ring is 2 from
			// its own propeller and 14 from the other, so a button moves only its side's ring.
			leftRing = LevelScene.Ring(new Vector3(-6f, -5f, 0f));
			rightRing = LevelScene.Ring(new Vector3(6f, -5f, 0f));
			Mill mill = new GameObject("Mill").AddComponent<Mill>();
			millPart = new GameObject("Blades").transform;
			millPart.parent = mill.transform;
			mill.rotatablePart = millPart;
			// The gate is kinematic and opens along up at speed 5, turning at 5 per step of the
			// mill.
			gate = new GameObject("Gate", typeof(Rigidbody), typeof(MillActionObject)).GetComponent<MillActionObject>();
			gate.transform.position = new Vector3(0f, 8f, 0f);
			gate.rigidbody.isKinematic = true;
			gate.transOpenVector = Vector3.up;
			gate.speed = 5f;
			gate.doRotation = true;
			gate.rotationSpeed = 5f;
			mill.activableObjects = new[] { gate };
		});
		EngineHost.Run(0.1f);
		// The rest scale is read after 0.1 s, once the buttons are set up.
		Vector3 restScale = level.RightButton.transform.localScale;

		LevelScene.Tap(level.LeftButton);
		Assert.True(leftRing.rigidbody.velocity.magnitude > 1f);
		// The first press sets both buttons' pressed scale (ending the tutorial pulse); the one not pressed is back at rest.
		Assert.Equal(restScale, level.RightButton.transform.localScale);
		Assert.Equal(restScale, level.LeftButton.transform.localScale);
		Assert.Equal(Vector3.zero, rightRing.rigidbody.velocity);
		// The left propeller lowers the gate from y 8, turns it 5 degrees and turns the blades 1
		// degree.
		Assert.True(gate.transform.position.y < 7.95f, "gate at " + gate.transform.position);
		Assert.Equal(5f, Quaternion.Angle(Quaternion.identity, gate.transform.rotation), 1);
		Assert.Equal(1f, Quaternion.Angle(Quaternion.identity, millPart.rotation), 2);

		float gateY = gate.transform.position.y;
		LevelScene.Tap(level.RightButton);
		Assert.True(rightRing.rigidbody.velocity.magnitude > 1f);
		// The right propeller raises the gate again and brings the blades back to 0 degrees.
		Assert.True(gate.transform.position.y > gateY + 0.05f);
		Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, millPart.rotation), 2);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ATapOnTheWaterCreatesATouchImpulseThatPushesTheRingsNearIt()
	{
		Ring near = null, far = null;
		EngineHost.Build(() =>
		{
			// Impulse radius 5: the near ring is 1.5 from the tap at the origin, the far one 9.
			LevelScene.Create(InputController.TouchFreedom.Free).Game.impulseObject.radius = 5f;
			near = LevelScene.Ring(new Vector3(1.5f, 0f, 0f));
			far = LevelScene.Ring(new Vector3(-9f, 0f, 0f));
		});
		EngineHost.Run(0.1f);

		// OnScreen with no camera projects through the main camera at z -20.
		LevelScene.Tap(LevelScene.OnScreen(Vector3.zero));
		Assert.NotNull(Object.FindObjectOfType<TouchImpulse>());
		Assert.True(near.rigidbody.velocity.x > 1f, "near ring velocity " + near.rigidbody.velocity);
		Assert.Equal(Vector3.zero, far.rigidbody.velocity);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ADragWithFreeStreamDrawsAWatercourseWhoseNodesPushItemsAndEachNodeCostsOneResource()
	{
		LevelScene.Level level = null;
		Ring onCourse = null, offCourse = null;
		EngineHost.Build(() =>
		{
			level = LevelScene.Create(InputController.TouchFreedom.FreeStream);
			level.Game.resourceLimit = 20f;
			level.Game.maxRefillTime = 2f;
			onCourse = LevelScene.Ring(new Vector3(0f, 0f, 0f));
			offCourse = LevelScene.Ring(new Vector3(0f, 6f, 0f));
		});
		EngineHost.Run(0.1f);
		// The full bar is the 0.8 x-scale LevelScene sets, so the bar reads 0.8 times the share of
		// the 20 resources left.
		Assert.Equal(0.8f, level.ResourceBar.transform.localScale.x, 3);

		// Twelve one-frame steps from x -6 to 6 along y 0 pass the on-course ring. The off-course
		// ring sits 6 above the line.
		LevelScene.Drag(LevelScene.OnScreen(new Vector3(-6f, 0f, 0f)), LevelScene.OnScreen(new Vector3(6f, 0f, 0f)), 12);
		Watercourse course = Object.FindObjectOfType<Watercourse>();
		Assert.NotNull(course);
		Assert.True(course.IsComplete());
		int nodes = course.GetComponentsInChildren<WatercourseNode>().Length;
		Assert.True(nodes >= 5, nodes + " nodes");
		// Each node costs one; the refill (one, then a wait of maxRefillTime times the missing share)
		// gives back at most three during the 0.2 s drag, and all of them a few seconds later.
		Assert.InRange(level.ResourceBar.transform.localScale.x, (20f - nodes) / 20f * 0.8f - 1e-4f, (20f - nodes + 3) / 20f * 0.8f);

		EngineHost.Run(0.5f);
		Assert.True(onCourse.transform.position.x > 0.3f, "ring on the course at " + onCourse.transform.position);
		Assert.Equal(Vector3.zero, offCourse.rigidbody.velocity);
		EngineHost.Run(3f);
		// After three more seconds the refill has brought the bar back to full.
		Assert.Equal(0.8f, level.ResourceBar.transform.localScale.x, 3);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ThePauseButtonPausesTheLevelAndItsMenuResumesRestartsOrQuits()
	{
		// Kept across loads by DontDestroyOnLoad, so it survives the restart and is gone after
		// quit.
		LevelDataController data = LevelScene.LevelData(0);
		LevelScene.Level level = null;
		// The builder runs on every load and reassigns level, so after restart level.Game is the
		// new controller.
		EngineHost.RegisterScene("Level_1", () =>
		{
			level = LevelScene.Create();
			LevelScene.Ring(new Vector3(0f, 0f, 0f));
		});
		EngineHost.LoadScene("Level_1");
		EngineHost.Run(0.2f);

		LevelScene.Tap(level.PauseButton);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(level.Game.Paused);
		Assert.True(level.PauseMenu.gameObject.activeSelf);
		// Play buttons are hidden while paused.
		Assert.False(level.LeftButton.gameObject.activeSelf);

		LevelScene.Tap(level.PauseMenu.resumeButton);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(level.Game.Paused);
		Assert.False(level.PauseMenu.gameObject.activeSelf);
		Assert.True(level.LeftButton.gameObject.activeSelf);

		// Going to the background, or the Escape key, pauses too.
		EngineHost.SendApplicationPause(true);
		Assert.True(level.PauseMenu.gameObject.activeSelf);
		LevelScene.Tap(level.PauseMenu.resumeButton);
		// The key is held for exactly one Step.
		Input.SetKey(KeyCode.Escape, true);
		EngineHost.Step();
		Input.SetKey(KeyCode.Escape, false);
		Assert.True(level.PauseMenu.gameObject.activeSelf);
		LevelScene.Tap(level.PauseMenu.resumeButton);

		GameController first = level.Game;
		LevelScene.Tap(level.PauseButton);
		LevelScene.Tap(level.PauseMenu.restartButton);
		Assert.Equal("Level_1", Application.loadedLevelName);
		// Unity's equality makes the old controller compare equal to null once the reload destroys
		// it.
		Assert.True(first == null);
		Assert.True(level.Game != null);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(data != null);

		EngineHost.Run(0.2f);
		LevelScene.Tap(level.PauseButton);
		LevelScene.Tap(level.PauseMenu.quitButton);
		Assert.Equal("LevelGroupSelection", Application.loadedLevelName);
		Assert.True(data == null);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheHelpButtonPausesAndOpensTheCardsHelpControllerPickedForTheScenesMechanicsAndOkResumes()
	{
		TooltipMenu menu = null;
		TooltipButton help = null;
		EngineHost.Build(() =>
		{
			LevelScene.Create();
			LevelScene.Ring(new Vector3(0f, 0f, 0f));
			// The chimney is placed far below the play field.
			new GameObject("Chimney", typeof(BoxCollider), typeof(Chimney)).transform.position = new Vector3(0f, -60f, 0f);
			new GameObject("Wheel", typeof(Wheel)).layer = LayerMask.NameToLayer("Touchable");
			menu = Tooltips();
			help = LevelScene.Button<TooltipButton>("TooltipButton");
			new GameObject("Help", typeof(HelpController));
		});
		EngineHost.Run(0.2f);
		Assert.False(menu.gameObject.activeSelf);

		LevelScene.Tap(help);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(menu.gameObject.activeSelf);
		// Five reads over four cards, so the last read shows next wrapping back to the first card.
		HelpController.TooltipType[] shown = new HelpController.TooltipType[5];
		for (int i = 0; i < shown.Length; i++)
		{
			shown[i] = ShownCard(menu).Type;
			LevelScene.Tap(menu.nextButton);
		}
		Assert.Equal(new[] { HelpController.TooltipType.Wheel, HelpController.TooltipType.Chimney, HelpController.TooltipType.Gravity,
			HelpController.TooltipType.Buttons, HelpController.TooltipType.Wheel }, shown);

		LevelScene.Tap(menu.okButton);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(menu.gameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>The help window: a TooltipMenu with one card (a Tooltip with its GUIAnimItemControl) per mechanic and its three buttons.</summary>
	static TooltipMenu Tooltips()
	{
		// Placed at GuiOrigin so the GUI camera sees it.
		TooltipMenu menu = new GameObject("TooltipMenu").AddComponent<TooltipMenu>();
		menu.transform.position = LevelScene.GuiOrigin;
		menu.buttonTooltip = Card(menu); menu.gravityTooltip = Card(menu); menu.patrolTooltip = Card(menu);
		menu.hitterTooltip = Card(menu); menu.balloonTooltip = Card(menu); menu.portalTooltip = Card(menu);
		menu.canonTooltip = Card(menu); menu.chimneyTooltip = Card(menu); menu.switchTooltip = Card(menu);
		menu.wheelTooltip = Card(menu); menu.bombTooltip = Card(menu); menu.mineTooltip = Card(menu);
		menu.tiltableTooltip = Card(menu); menu.shipTooltip = Card(menu); menu.bubbleTooltip = Card(menu);
		menu.prevButton = LevelScene.Button<GUI3DItem>("Prev", menu.transform);
		menu.nextButton = LevelScene.Button<GUI3DItem>("Next", menu.transform);
		menu.okButton = LevelScene.Button<GUI3DItem>("Ok", menu.transform);
		return menu;
	}

	static Tooltip Card(TooltipMenu menu)
	{
		GameObject card = new GameObject("Card", typeof(GUIAnimItemControl), typeof(Tooltip));
		card.transform.parent = menu.transform;
		return card.GetComponent<Tooltip>();
	}

	static Tooltip ShownCard(TooltipMenu menu)
	{
		Tooltip[] shown = menu.GetComponentsInChildren<Tooltip>();
		// GetComponentsInChildren skips inactive objects by default, so exactly one active card
		// must be the shown one.
		Assert.Single(shown);
		return shown[0];
	}
}
