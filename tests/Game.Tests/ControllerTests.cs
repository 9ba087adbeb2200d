/*
 * Builds small scenes through EngineHost and LevelScene, moves simulated time on with Step, Run
 * and RunUntil, and checks each controller by what it leaves behind: scene loads, saved
 * preferences, positions, velocities, playing clips and materials. Each test builds its objects
 * inside EngineHost.Build or a registered scene builder, then sends input with Click or Tap and
 * asserts after a fixed span of time. Every span is picked against the timers set on the objects,
 * so changing a timer means changing the waits. The fish tests share the fields and the
 * CannonLevel builder below, and every test ends with AssertClean.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's controllers for sharing, the house banner, the animated fish and the captain, the
/// shared cannon glow and the focus button, each run through the objects that use it.
/// </summary>
public class ControllerTests : SceneTest
{
	/// <summary>
	/// Looked up once for the class; the gunner and balloon fish and the touch areas of bombs and
	/// bubbles go on this layer, the objects the tests tap or that take touches.
	/// </summary>
	static readonly int TouchableLayer = LayerMask.NameToLayer("Touchable");

	//--- Builders ----------------------------------------------------------------------------

	/// <summary>The model of an animated fish or captain: a child with the clips and its controller.</summary>
	static Animation Model<T>(Component owner, params string[] clips) where T : AnimController
	{
		GameObject go = Child(owner, "Model", Vector3.zero);
		Animation animation = go.AddComponent<Animation>();
		foreach (string clip in clips)
		{
			// Every clip is 0.5 s long; the dispenser test times its checks against this length,
			// with 0.25 s being halfway through the dispense clip.
			animation.AddClip(clip, 0.5f);
		}
		// The controller sits on the same object as the Animation, and the Animation is returned
		// so tests can ask IsPlaying for a clip by name.
		go.AddComponent<T>();
		return animation;
	}

	/// <summary>A puffer body: a skinned mesh with its inflated (0) and deflated (1) shapes.</summary>
	static BalloonFishMC PufferBody(Component owner)
	{
		GameObject go = Child(owner, "Body", Vector3.zero);
		go.AddComponent<SkinnedMeshRenderer>();
		BalloonFishMC morpher = go.AddComponent<BalloonFishMC>();
		// Index 0 is a triangle with half-width 1 and index 1 is the same triangle at half size,
		// so the two shapes differ in every vertex.
		Mesh inflated = new Mesh();
		inflated.vertices = new[] { new Vector3(-1, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0) };
		Mesh deflated = new Mesh();
		deflated.vertices = new[] { new Vector3(-0.5f, 0, 0), new Vector3(0.5f, 0, 0), new Vector3(0, 0.5f, 0) };
		morpher.meshes = new[] { inflated, deflated };
		morpher.morphTime = 0.5f;
		return morpher;
	}

	//--- Sharing -----------------------------------------------------------------------------

	/// <summary>
	/// The area selection: three area buttons (the third one, area index 2, opens by a share),
	/// their map, the loading courtain, the persistent FacebookManager and the share message
	/// with its button.
	/// </summary>
	static void AreaSelection()
	{
		LevelScene.GuiCamera();
		// The builder creates the FacebookManager, and the share test later expects exactly one
		// after the scene is loaded again, so the reload must not leave a second copy.
		Make("FacebookManager", Vector3.zero, typeof(FacebookManager));
		LevelScene.Courtain();

		GroupSelectMenu menu = Make("AreaMenu", Vector3.zero).AddComponent<GroupSelectMenu>();
		menu.backButton = Child(menu, "Back", Vector3.zero).AddComponent<BackButton>();
		MapProgress map = Child(menu, "Map", Vector3.zero).AddComponent<MapProgress>();
		map.progressPaths = new[] { Child(map, "Path1", Vector3.zero), Child(map, "Path2", Vector3.zero), Child(map, "Path3", Vector3.zero) };
		map.disablePaths = new[] { Child(map, "Off1", Vector3.zero), Child(map, "Off2", Vector3.zero), Child(map, "Off3", Vector3.zero) };
		// i runs from 1 to 3, so the buttons are named Area1 to Area3 and x = i * 2 - 4 puts them
		// at -2, 0 and 2; Area3 is the area with index 2 that SharedAreaIsOpen reads.
		for (int i = 1; i <= 3; i++)
		{
			GroupSelectButton button = Child(menu, "Area" + i, new Vector3(i * 2 - 4, 2, 0)).AddComponent<GroupSelectButton>();
			button.unlockedVisual = Child(button, "Unlocked", Vector3.zero).transform;
			button.lockedVisual = Child(button, "Locked", Vector3.zero).transform;
			button.closedVisual = Child(button, "Closed", Vector3.zero).transform;
			button.starsLogo = Child(button, "Stars", Vector3.zero).transform;
			button.unlockStarLogo = Child(button, "UnlockStars", Vector3.zero).transform;
			button.groupUnlockStarsMsg = Child(button, "UnlockMsg", Vector3.zero).AddComponent<GUI3DText>();
		}

		LevelSelectNeedsFacebookShareMsg message = Make("NeedsShareMsg", new Vector3(0, -2, 0)).AddComponent<LevelSelectNeedsFacebookShareMsg>();
		// The share button is made through GuiButton so that LevelScene.Click can hit it at (2,
		// -2, 0).
		message.facebookShareButton = LevelScene.GuiButton<GUI3DItem>(null, "ShareButton", new Vector3(2, -2, 0));
		message.marketButton = Child(message, "MarketButton", Vector3.zero).AddComponent<GUI3DItem>();
	}

	static bool SharedAreaIsOpen()
	{
		// Single throws unless exactly one button is named Area3, so a reload that left duplicates
		// fails here; the area counts as open when its unlocked visual is active.
		GroupSelectButton button = UnityEngine.Object.FindObjectsOfType<GroupSelectButton>().Single(b => b.name == "Area3");
		return button.unlockedVisual.gameObject.activeSelf;
	}

	[Fact]
	public void AShareTheFacebookAnswersAsDoneOpensTheAreaAndACancelledOneLeavesItLocked()
	{
		// Areas 0 and 1 done with three stars each: the stars and previous area of area 2 are there.
		for (int i = 0; i < 20; i++)
		{
			// The first 20 levels marked complete and frozen supply what area 2 asks for before a
			// share can open it.
			SaveLoadController.levels[i].complete = true;
			SaveLoadController.levels[i].frozen = true;
		}
		// Registering the builder lets LoadScene build the scene now and build it again on the
		// reload that follows an accepted share.
		EngineHost.RegisterScene(ScenesController.AREA_SELECT_SCREEN, AreaSelection);
		EngineHost.LoadScene(ScenesController.AREA_SELECT_SCREEN);
		EngineHost.Step();
		// Kept to tell a reload apart: the same instance later means the scene stayed, a different
		// one means it was loaded again.
		GroupSelectMenu firstMenu = UnityEngine.Object.FindObjectOfType<GroupSelectMenu>();
		Assert.False(SharedAreaIsOpen());

		// The login goes through and the share dialog is cancelled.
		FB.LoginAnswer = FB.Answer.Accepted;
		// The gender and age_range.min in this JSON are the values the asserts below expect in
		// FB_GENDER and FB_MIN_AGE.
		FB.UserInfoJson = "{\"gender\":\"female\",\"age_range\":{\"min\":21}}";
		LevelScene.Click(UnityEngine.Object.FindObjectOfType<LevelSelectNeedsFacebookShareMsg>().facebookShareButton);
		EngineHost.Run(0.5f);
		// The cancelled share still records one feed post, but it leaves the FacebookAlreadyShared
		// flag at 0 and the same menu in place.
		Assert.Single(FB.FeedPosts);
		Assert.Equal(0, CryptoPlayerPrefs.GetInt("FacebookAlreadyShared", 0));
		// The login before the share keeps the user's gender and minimum age for the ad requests.
		Assert.Equal("female", CryptoPlayerPrefs.GetString("FB_GENDER", string.Empty));
		Assert.Equal(21, CryptoPlayerPrefs.GetInt("FB_MIN_AGE", 0));
		Assert.Same(firstMenu, UnityEngine.Object.FindObjectOfType<GroupSelectMenu>());
		Assert.False(SharedAreaIsOpen());

		FB.ShareAnswer = FB.Answer.Accepted;
		LevelScene.Click(UnityEngine.Object.FindObjectOfType<LevelSelectNeedsFacebookShareMsg>().facebookShareButton);
		// The flag is checked before Run: it is saved during the click itself, before the reload
		// that the next half second brings.
		Assert.Equal(1, CryptoPlayerPrefs.GetInt("FacebookAlreadyShared", 0));
		EngineHost.Run(0.5f);
		Assert.NotSame(firstMenu, UnityEngine.Object.FindObjectOfType<GroupSelectMenu>());
		Assert.Equal(ScenesController.AREA_SELECT_SCREEN, Application.loadedLevelName);
		Assert.True(SharedAreaIsOpen());
		// After the reload the persistent manager is still the only one.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<FacebookManager>());
		AssertClean();
	}

	//--- House banner ------------------------------------------------------------------------

	[Fact]
	public void WithNoNetworkTheBannerRequestShowsTheHouseBannerAtMostEvery30sAndHideAllHidesIt()
	{
		// Set before Build so AdsController starts with no network.
		Application.internetReachability = NetworkReachability.NotReachable;
		int marketLoads = 0;
		// The market builder only counts loads, so each click that opens the shop adds 1.
		EngineHost.RegisterScene(ScenesController.MARKET_SCREEN, () => marketLoads++);
		EngineHost.Build(() =>
		{
			Make("Ads", Vector3.zero, typeof(AdsController));
			Make("HouseBanner", Vector3.zero, typeof(CustomAdsBannerController));
		});
		// The bottom strip of the screen, where the house banner is drawn.
		Vector3 banner = new Vector3(Screen.width / 2f, Screen.height * 0.05f, 0);

		// AdsController asks for its first banner 10 s after it starts; the house banner opens the shop.
		EngineHost.Run(10.5f);
		// At 10.5 s, half a second after the first request at 10 s; on a 1024 x 768 screen the
		// click point is (512, 38.4).
		LevelScene.Click(banner);
		EngineHost.Step();
		Assert.Equal(1, marketLoads);
		Assert.Equal(ScenesController.MARKET_SCREEN, Application.loadedLevelName);

		// Within 30 s of that request a new one keeps the banner as it is: the clicked banner stays closed.
		AdsController.current.RequestBanner();
		// This request at about 10.5 s falls within 30 s of the one at 10 s, so the banner closed
		// by the first click stays closed and the count stays 1.
		LevelScene.Click(banner);
		EngineHost.Step();
		Assert.Equal(1, marketLoads);

		// Even after RequestBanner(true), HideAll runs before the click, so nothing is there to
		// open the shop and the count stays 1.
		AdsController.current.RequestBanner(true);
		AdsController.current.HideAll();
		LevelScene.Click(banner);
		EngineHost.Step();
		Assert.Equal(1, marketLoads);
		AssertClean();
	}

	//--- Fish --------------------------------------------------------------------------------

	GunnerFish fish;
	/// <summary>
	/// Set by CannonLevel and read by the tests that call it; xUnit makes a new instance for each
	/// test, so these start unset each time.
	/// </summary>
	CanonBall ball;
	BreakableObject wall;
	MaterialFXController glow;
	Renderer cannon;
	/// <summary>
	/// Readonly so tests can check with Assert.Same that the cannon gets exactly this material back
	/// once the glow ends.
	/// </summary>
	readonly Material cannonMaterial = new Material();

	/// <summary>
	/// A level with the shared cannon glow, a gunner fish (under the given parent) firing along +x,
	/// a canon ball in its trigger and a wall ahead that breaks at the first hit.
	/// </summary>
	void CannonLevel(Func<Transform> fishParent)
	{
		EngineHost.Build(() =>
		{
			LevelScene.Create<GameController>();
			LevelScene.IdleRing();
			// One SharedMatFXController holds a red ping-pong colour change over 0.5 s; the gunner
			// test watches this glow through IsRunningFX.
			SharedMatFXController shared = Make("SharedFX", Vector3.zero).AddComponent<SharedMatFXController>();
			MatFXColorChange colorChange = shared.gameObject.AddComponent<MatFXColorChange>();
			colorChange.baseMaterial = new Material();
			colorChange.targetColor = Color.red;
			colorChange.changeTime = 0.5f;
			colorChange.wrapMode = WrapMode.PingPong;
			colorChange.applyToCurrentObject = false;
			colorChange.additionalStartingObjects = new GameObject[0];
			shared.fxControllers = new MaterialFXController[] { colorChange };
			glow = colorChange;

			// The 2 x 2 x 2 trigger reaches 1 from its centre, so it holds the ball at (0.5, 0.4,
			// 0) with radius 0.4.
			GameObject fishObject = Trigger("GunnerFish", Vector3.zero, new Vector3(2, 2, 2), typeof(AudioSource));
			// The callback runs inside Build, so the tile test can make a tile there and put the
			// fish under it; a null parent leaves the fish at the root.
			fishObject.transform.parent = fishParent();
			fishObject.layer = TouchableLayer;
			fish = fishObject.AddComponent<GunnerFish>();
			fish.exitPoint = Child(fish, "Exit", Vector3.zero).transform;
			// Turning -90 degrees about z maps the exit's up axis (0, 1, 0) to (1, 0, 0).
			fish.exitPoint.rotation = Quaternion.Euler(0, 0, -90);	// fires along +x
			fish.canonObject = Child(fish, "Cannon", Vector3.zero);
			cannon = fish.canonObject.AddComponent<MeshRenderer>();
			cannon.sharedMaterial = cannonMaterial;
			fish.explosionSprites = new AnimatedSprite[0];
			Model<GunnerFishAC>(fish, GunnerFishAC.IdleAnim, GunnerFishAC.FireAnim);

			ball = Make("CanonBall", new Vector3(0.5f, 0.4f, 0), typeof(SphereCollider), typeof(Rigidbody)).AddComponent<CanonBall>();
			ball.gameObject.layer = LayerMask.NameToLayer("Items");
			ball.GetComponent<SphereCollider>().radius = 0.4f;

			// The wall at x = 10 has one hit point, so the first ball breaks it; the gunner test
			// then expects the ball past x = 10.
			GameObject wallObject = Trigger("Wall", new Vector3(10, 0, 0), new Vector3(1, 4, 4));
			wallObject.layer = LayerMask.NameToLayer("BreakableObject");
			wall = wallObject.AddComponent<BreakableObject>();
			wall.hitPoints = 1;
		});
	}

	[Fact]
	public void AGunnerFishLoadsACanonBallInItsTriggerAndATapFiresItThroughABreakableWallWhileTheCannonGlows()
	{
		CannonLevel(() => null);
		// Half a second for the trigger to take the ball and hold it at the exit point, with the
		// glow running and the cannon's own material swapped out.
		EngineHost.Run(0.5f);
		AssertNear(fish.exitPoint.position, ball.transform.position);
		Assert.True(glow.IsRunningFX());
		Assert.NotSame(cannonMaterial, cannon.sharedMaterial);

		LevelScene.Tap(LevelScene.OnScreen(fish.transform.position));
		EngineHost.Run(1f);
		Assert.True(wall.IsBroken());
		Assert.True(ball.transform.position.x > 10f);
		// After the shot the glow stops and the cannon has its original material again.
		Assert.False(glow.IsRunningFX());
		Assert.Same(cannonMaterial, cannon.sharedMaterial);
		AssertClean();
	}

	[Fact]
	public void AShotCutOffByItsTileTurningOffLeavesTheCannonReadyToFireWhenTheTileIsBack()
	{
		MapTile tile = null;
		CannonLevel(() =>
		{
			tile = LevelScene.Tile("Tile", Vector3.zero);
			return tile.transform;
		});
		EngineHost.Run(0.5f);

		// The tile turns off (the view moved to another one) before the shot's firing moment.
		LevelScene.Tap(LevelScene.OnScreen(fish.transform.position));
		// The tile is turned off right after the tap, before the shot fires.
		tile.Deactivate();
		EngineHost.Run(0.5f);
		tile.Activate();
		EngineHost.Run(0.5f);
		// Half a second after the tile is back the wall still stands, so the cut-off shot did not
		// fire late.
		Assert.False(wall.IsBroken());

		// A second tap breaking the wall shows the cannon went back to being ready to fire.
		LevelScene.Tap(LevelScene.OnScreen(fish.transform.position));
		EngineHost.Run(1f);
		Assert.True(wall.IsBroken());
		AssertClean();
	}

	[Fact]
	public void ADispenserFishPutsABombOnItsTileOutOfItsMouthInTheDispenseTimeAndATappedBombIsReplaced()
	{
		DispenserFish fish = null;
		MapTile tile = null;
		Animation model = null;
		EngineHost.Build(() =>
		{
			GameController game = LevelScene.Create<GameController>().Game;
			LevelScene.IdleRing();
			Map map = Make("Map", Vector3.zero).AddComponent<Map>();
			tile = LevelScene.Tile("Tile", Vector3.zero);
			map.tiles = new[] { tile };
			game.map = map;

			// The bomb is a prefab the fish copies; its touch sphere of radius 0.6 is larger than
			// the 0.5 body and sits on the touchable layer, so a tap on the bomb lands on it.
			Bomb bomb = Prefab("Bomb", typeof(SphereCollider), typeof(Rigidbody)).AddComponent<Bomb>();
			bomb.GetComponent<SphereCollider>().radius = 0.5f;
			GameObject bombTouch = Child(bomb, "Touch", Vector3.zero);
			bombTouch.layer = TouchableLayer;
			SphereCollider touchArea = bombTouch.AddComponent<SphereCollider>();
			touchArea.radius = 0.6f;
			touchArea.isTrigger = true;
			bombTouch.AddComponent<BombTouchListener>();

			fish = Child(tile.allyContainer.transform, "DispenserFish", Vector3.zero).AddComponent<DispenserFish>();
			fish.dispensedItem = bomb;
			// dispenseTime is 10 s, far beyond the 2.2 s this test runs, so the second bomb comes
			// from the tap replacing the first and not from the timer.
			fish.dispenseTime = 10f;
			fish.bombSeconds = 30f;
			fish.innerMouth = Child(fish, "InnerMouth", new Vector3(0.5f, 0, 0)).transform;
			fish.mouth = Child(fish, "Mouth", new Vector3(2, 0, 0)).transform;
			model = Model<DispenserFishAC>(fish, DispenserFishAC.IdleAnim, DispenserFishAC.DispenseAnim);
		});

		// The dispense clip lasts 0.5 s: halfway the bomb is still growing out of the mouth.
		EngineHost.Run(0.25f);
		Bomb first = UnityEngine.Object.FindObjectOfType<Bomb>();
		Assert.True(model.IsPlaying(DispenserFishAC.DispenseAnim));
		// The fish sits under allyContainer, but the bomb it puts out goes under the tile's
		// itemsContainer.
		Assert.Same(tile.itemsContainer.transform, first.transform.parent);
		Assert.True(first.transform.localScale.x < 0.9f);
		// At 0.6 s the 0.5 s clip is over, so the bomb should be at the mouth at full scale.
		EngineHost.Run(0.35f);
		AssertNear(fish.mouth.position, first.transform.position);
		AssertNear(Vector3.one, first.transform.localScale);

		LevelScene.Tap(LevelScene.OnScreen(first.transform.position));
		// Assert.False on the object uses the bool conversion, which is false once the object is
		// destroyed.
		Assert.False(first);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<Bomb>());
		// At 2.2 s in all, a new bomb is there under the same container.
		EngineHost.Run(1.6f);
		Bomb next = UnityEngine.Object.FindObjectOfType<Bomb>();
		Assert.NotNull(next);
		Assert.Same(tile.itemsContainer.transform, next.transform.parent);
		AssertNear(fish.mouth.position, next.transform.position);
		AssertClean();
	}

	[Fact]
	public void TheBubbleHorseAndTheBubbleDispenserSendOutBubblesThatCatchARingAndFloatIt()
	{
		BubbleHorse horse = null;
		Animation horseModel = null;
		BalloonFishMC horseBody = null;
		Ring inHorsePath = null, aboveDispenser = null;
		EngineHost.Build(() =>
		{
			BubbleTrap bubble = Prefab("Bubble", typeof(SphereCollider), typeof(Rigidbody)).AddComponent<BubbleTrap>();
			bubble.GetComponent<SphereCollider>().radius = 0.5f;
			bubble.antiGravityMult = 2f;
			GameObject bubbleTouch = Child(bubble, "Touch", Vector3.zero);
			bubbleTouch.layer = TouchableLayer;
			SphereCollider touchArea = bubbleTouch.AddComponent<SphereCollider>();
			touchArea.isTrigger = true;
			bubbleTouch.AddComponent<BubbleTrapTouchListener>();

			horse = Make("BubbleHorse", Vector3.zero).AddComponent<BubbleHorse>();
			// Turning 90 degrees about y maps forward (0, 0, 1) to (1, 0, 0).
			horse.transform.rotation = Quaternion.Euler(0, 90, 0);	// facing +x
			horse.dispensedItem = bubble;
			horse.bubbleSpeed = 10f;
			horse.dispenseTime = 20f;
			horse.mouth = Child(horse, "Mouth", Vector3.zero).transform;
			horse.mouth.position = new Vector3(1, 0, 0);
			horseModel = Model<BubbleHorseAC>(horse, BubbleHorseAC.IdleAnim, BubbleHorseAC.DispenseAnim);
			horseBody = PufferBody(horse);
			// The ring is 1.5 ahead of the mouth, so a bubble at speed 10 reaches it in about 0.15
			// s.
			inHorsePath = LevelScene.Ring(new Vector3(2.5f, 0, 0));

			BubbleDispenser dispenser = Make("BubbleDispenser", new Vector3(20, 0, 0)).AddComponent<BubbleDispenser>();
			dispenser.dispensedItem = bubble;
			dispenser.dispenseTime = 20f;
			aboveDispenser = LevelScene.Ring(new Vector3(20, 3, 0));
		});

		EngineHost.Step();
		// After one step the horse is already dispensing and its body is deflated.
		Assert.True(horseModel.IsPlaying(BubbleHorseAC.DispenseAnim));
		Assert.False(horseBody.IsInflated());

		EngineHost.Run(2.5f);
		// With dispenseTime 20, each of the two dispensers sends one bubble in 2.5 s, giving 2.
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<BubbleTrap>().Length);
		foreach (Ring ring in new[] { inHorsePath, aboveDispenser })
		{
			Assert.False(ring.IsActive());
			// Both rings must be caught and lifted above y = 2; the one above the dispenser starts
			// at 3, so it must not have sunk.
			Assert.True(ring.transform.position.y > 2f, ring.name + " at " + ring.transform.position);
		}
		Assert.True(horseBody.IsInflated());
		AssertClean();
	}

	[Fact]
	public void AnInflatedBalloonFishPushesARingThatTouchesItButNotWhileItsInflateCycleRuns()
	{
		BalloonFishMC body = null;
		Ring first = null, second = null;
		EngineHost.Build(() =>
		{
			// Gravity is off so the rings keep their set velocities and only the fish changes
			// them.
			Physics.gravity = Vector3.zero;
			TouchImpulse impulse = Prefab("Impulse").AddComponent<TouchImpulse>();
			impulse.force = 20f;
			impulse.radius = 3f;

			GameObject fishObject = Make("BalloonFish", Vector3.zero, typeof(SphereCollider));
			fishObject.layer = TouchableLayer;
			fishObject.GetComponent<SphereCollider>().radius = 1f;
			BalloonFish fish = fishObject.AddComponent<BalloonFish>();
			fish.triggerType = BalloonFish.TriggerType.OnCollision;
			fish.impulseObject = impulse;
			body = PufferBody(fish);

			first = LevelScene.Ring(new Vector3(-3, 0, 0));
			second = LevelScene.Ring(new Vector3(0, 8, 0));
		});
		// Set after Build: the first ring starts 3 left of the fish moving right at 5, the second
		// 8 above moving down at 10.
		first.rigidbody.velocity = new Vector3(5, 0, 0);
		second.rigidbody.velocity = new Vector3(0, -10, 0);

		// In 0.5 s the first ring moves 2.5 and meets the fish of radius 1, so it is pushed back
		// to a negative x velocity and the fish starts deflating.
		EngineHost.Run(0.5f);
		Assert.False(body.IsInflated());
		Assert.True(first.rigidbody.velocity.x < 0f, "first ring's velocity " + first.rigidbody.velocity);

		// The second ring goes through the fish while it deflates and inflates again.
		EngineHost.Run(0.6f);
		// At 1.1 s an unpushed ring has moved 11, from y = 8 to -3, so a position below -1.5 with
		// its velocity unchanged shows the fish did not push during its cycle.
		Assert.True(second.transform.position.y < -1.5f);
		AssertNear(new Vector3(0, -10, 0), second.rigidbody.velocity);
		EngineHost.Run(0.5f);
		// By 1.6 s the inflate cycle has finished.
		Assert.True(body.IsInflated());
		AssertClean();
	}

	[Fact]
	public void HostileFishPunchAnItemAndBiteRingsAndARingAFishTrapCaughtCanNoLongerStack()
	{
		MovableItem item = null;
		HitterFish hitter = null;
		Animation hitterModel = null, trapModel = null, morenaModel = null;
		Ring stacked = null, caught = null, bitten = null;
		StackChecker peg = null;
		FishTrap trap = null;
		EngineHost.Build(() =>
		{
			LevelScene.Create<GameController>();
			LevelScene.IdleRing();
			// The 2-high trigger at y = 10 spans 9 to 11; the item's centre, falling at 4 from y =
			// 14, reaches its top after 0.75 s, within the 0.8 s run.
			hitter = Trigger("HitterFish", new Vector3(0, 10, 0), new Vector3(2, 2, 2)).AddComponent<HitterFish>();
			hitterModel = Model<HitterFishAC>(hitter, HitterFishAC.IdleAnim, HitterFishAC.PunchAnim);
			item = Make("Item", new Vector3(0, 14, 0), typeof(SphereCollider), typeof(Rigidbody)).AddComponent<MovableItem>();

			trap = Trigger("FishTrap", new Vector3(10, 0, 0), new Vector3(1, 1, 1)).AddComponent<FishTrap>();
			trapModel = Model<FishTrapAC>(trap, FishTrapAC.IdleAnim, FishTrapAC.BiteAnim);
			// This ring starts 3 from the trap and moves toward it at 4, as the bitten ring does
			// toward the morena; its centre reaches the trap's face at 9.5 after 0.625 s.
			caught = LevelScene.Ring(new Vector3(7, 0, 0));

			MorenaTrap morena = Trigger("Morena", new Vector3(20, 0, 0), new Vector3(1, 1, 1)).AddComponent<MorenaTrap>();
			morenaModel = Model<MorenaAC>(morena, MorenaAC.IdleAnim, MorenaAC.BiteAnim);
			bitten = LevelScene.Ring(new Vector3(17, 0, 0));

			// The peg and the stacked ring share a place, so this ring stacks without moving.
			peg = LevelScene.Peg(new Vector3(0, -10, 0));
			stacked = LevelScene.Ring(new Vector3(0, -10, 0));
		});
		item.rigidbody.velocity = new Vector3(0, -4, 0);
		caught.rigidbody.velocity = new Vector3(4, 0, 0);
		bitten.rigidbody.velocity = new Vector3(4, 0, 0);

		EngineHost.Run(0.8f);
		AssertNear(new Vector3(25, 0, 0), item.rigidbody.velocity);
		Assert.True(hitterModel.IsPlaying(HitterFishAC.PunchAnim));
		Assert.True(trapModel.IsPlaying(FishTrapAC.BiteAnim));
		Assert.True(morenaModel.IsPlaying(MorenaAC.BiteAnim));
		// The caught ring is switched off and held at the trap.
		Assert.False(caught.gameObject.activeSelf);
		AssertNear(trap.transform.position, caught.transform.position);

		// On the same peg as a ring that stacks there, the caught ring does not.
		caught.transform.position = peg.transform.position;
		EngineHost.Run(0.5f);
		Assert.True(stacked.IsStacked());
		Assert.False(caught.IsStacked());
		AssertClean();
	}

	//--- Captain and focus -------------------------------------------------------------------

	[Fact]
	public void ATapOnTheCaptainPlaysOneOfHisActions()
	{
		Animation model = null;
		GUI3DItem captain = null;
		EngineHost.Build(() =>
		{
			LevelScene.GuiCamera();
			captain = LevelScene.GuiButton<GUI3DItem>(null, "Captain", Vector3.zero);
			captain.gameObject.AddComponent<CaptainMenu>();
			// The model has the idle clip and every action clip, so any action chosen can play.
			model = Model<CaptainAC>(captain, new[] { CaptainAC.IdleAnim }.Concat(CaptainAC.ActionAnims).ToArray());
		});
		EngineHost.Step();
		Assert.True(model.IsPlaying(CaptainAC.IdleAnim));
		// Before the click, none of the action clips is playing.
		Assert.DoesNotContain(CaptainAC.ActionAnims, model.IsPlaying);

		LevelScene.Click(captain);
		// After the click exactly one action clip plays, and the idle clip is still playing.
		Assert.Single(CaptainAC.ActionAnims, model.IsPlaying);
		Assert.True(model.IsPlaying(CaptainAC.IdleAnim));
		AssertClean();
	}

	[Fact]
	public void TheFocusButtonMovesTheViewToTheNextRingEachTime()
	{
		ScrollableGameController game = null;
		EngineHost.Build(() =>
		{
			game = (ScrollableGameController)LevelScene.Create<ScrollableGameController>().Game;
			LevelScene.IdleRing();
			LevelScene.Ring(new Vector3(15, 2, 0));
			LevelScene.Ring(new Vector3(30, -2, 0));
			FocusButton focus = Make("FocusButton", Vector3.zero).AddComponent<FocusButton>();
			// An 80 x 80 button at UpperRight has its centre 40 in from the right and top edges:
			// (984, 728) on a 1024 x 768 screen.
			focus.width = 80;
			focus.height = 80;
			focus.positionAnchor = TextAnchor.UpperRight;
			focus.gameController = game;
		});
		// Ordered by RingId to give the order of visits the asserts expect.
		Ring[] rings = UnityEngine.Object.FindObjectsOfType<Ring>().OrderBy(r => r.RingId).ToArray();
		Transform view = Camera.main.transform;
		EngineHost.Step();

		// The button sits in the top right corner.
		Vector3 button = new Vector3(Screen.width - 40, Screen.height - 40, 0);
		// One more click than there are rings, so through i % rings.Length the last click wraps
		// back to the first ring.
		for (int i = 0; i < rings.Length + 1; i++)
		{
			LevelScene.Click(button);
			Ring ring = rings[i % rings.Length];
			// Only x follows the ring: the view stays at y = 0 and z = -20.
			AssertNear(new Vector3(ring.transform.position.x, 0, -20), view.position);
		}
		AssertClean();
	}
}
