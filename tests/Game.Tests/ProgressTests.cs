/*
 * Runs the game's own menu, level and shop components through the EngineHost frame loop to check
 * how progress is saved, merged and read back. Builder methods make each scene from bare
 * GameObjects and fill the fields those components expect. Tests register the builders with
 * EngineHost.RegisterScene, so a LoadScene call, or a scene change the game makes itself, runs
 * them and returns the new objects through a captured local. Progress is seeded with SaveWin, and
 * LoadGameData must then run before the game reads it, because the scenes read the loaded records.
 * Most tests end by asserting that no script threw.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Saved progress and the level flow: choosing an area and a level, winning, failing, the time
/// freezer, the shop screen, the volume and the reset button.
/// </summary>
public class ProgressTests : SceneTest
{
	// ---- scene pieces ----

	static T Part<T>(GameObject parent, string name) where T : Component
	{
		// Creates a child at the parent's origin that carries a component of type T, and returns
		// that component, so one call gives a wired reference for a field of the component under
		// test.
		return Child(parent, name, Vector3.zero, typeof(T)).GetComponent<T>();
	}

	/// <summary>
	/// Returns the transform of a child that has no components, for fields that only need an object
	/// placed in the hierarchy.
	/// </summary>
	static Transform Mark(GameObject parent, string name)
	{
		return Child(parent, name, Vector3.zero).transform;
	}

	/// <summary>Saves a completed level the way a win does: merged into the record, then saved.</summary>
	static void SaveWin(int level, float time)
	{
		// The time sets the star count. In these tests time 0 earns three stars and 1000 earns
		// one, and index 0 at 3 s plus index 1 at 30 s earn 5 stars together.
		LevelData result = new LevelData(level);
		result.complete = true;
		result.time = time;
		// The result is merged into the existing record through CopyDataWithConstraints instead of
		// replacing it, and SaveLevelData then writes the record for this index.
		SaveLoadController.levels[level].CopyDataWithConstraints(result);
		SaveLoadController.SaveLevelData(level);
	}

	// ---- the area selection scene (LevelGroupSelection) ----

	class AreaSelection
	{
		/// <summary>
		/// References into the built scene that the assertions read: the 13 map buttons, the 10
		/// buttons of the shared level list, and the two messages that the area tests check.
		/// </summary>
		public GroupSelectButtonLocal[] areas;
		public LevelSelectButton[] levels;
		public LevelSelectUnlockMsg unlockMessage;
		public LevelSelectSoonMsg soonMessage;
	}

	/// <summary>
	/// Tests read the Tick child's activeSelf to see whether the game marked the objective as met.
	/// </summary>
	static LevelSelectUnlockObjective Objective(GameObject parent, string name)
	{
		LevelSelectUnlockObjective objective = Part<LevelSelectUnlockObjective>(parent, name);
		objective.doneMark = Child(objective.gameObject, "Tick", Vector3.zero);
		return objective;
	}

	/// <summary>
	/// The constraint lets the key message reuse this wiring and add its own key objective
	/// afterwards. Each message points back at the menu and gets a star counter plus an area
	/// objective and a stars objective.
	/// </summary>
	static T Message<T>(LevelSelectMenuLocal menu, string name) where T : LevelSelectUnlockList
	{
		T message = Part<T>(menu.gameObject, name);
		message.parentMenu = menu;
		message.starsNumber = Part<GUI3DText>(message.gameObject, "Stars");
		message.objectiveArea = Objective(message.gameObject, "AreaObjective");
		message.objectiveStars = Objective(message.gameObject, "StarsObjective");
		return message;
	}

	/// <summary>
	/// The area map (13 area buttons, one past the released areas) and, in front of it, the level
	/// list that opens for a chosen area, with its messages and the magnifier mask. Prefabs sit under
	/// an inactive holder, so only their clones are in play.
	/// </summary>
	static AreaSelection BuildAreaSelection()
	{
		AreaSelection scene = new AreaSelection();
		LevelScene.GuiCamera();
		LevelScene.Courtain();
		Make("Facebook", Vector3.zero, typeof(FacebookManager));

		GameObject areaMap = Make("Areas", new Vector3(0, 0, 10));
		GroupSelectMenuLocal areaMenu = areaMap.AddComponent<GroupSelectMenuLocal>();
		areaMenu.backButton = LevelScene.GuiButton<BackButton>(areaMap, "Back", new Vector3(-6, -4.5f, 0));
		areaMenu.volumeButton = LevelScene.GuiButton<GUI3DItem>(areaMap, "Volume", new Vector3(-5, -4.5f, 0));
		areaMenu.areaDataPrefab = Prefab("AreaData", typeof(AreaDataController)).GetComponent<AreaDataController>();
		MapProgress map = Part<MapProgress>(areaMap, "Map");
		// With empty path arrays this map draws nothing. The third-map test replaces them with one
		// path and one finished path per map.
		map.progressPaths = new GameObject[0];
		map.disablePaths = new GameObject[0];
		GameObject areaPage = Child(areaMap, "Page0", Vector3.zero, typeof(SelectionPage));
		// Indices 0 to 12. The test treats index 12 as TOTAL_AREAS, the first area that is not
		// released, which must show the soon message instead of levels.
		scene.areas = new GroupSelectButtonLocal[13];
		for (int i = 0; i < scene.areas.Length; i++)
		{
			// Names are zero-padded (Area00 to Area12), and x runs from -6 to 6 one unit apart, so
			// each tap lands on its own button.
			GroupSelectButtonLocal b = LevelScene.GuiButton<GroupSelectButtonLocal>(areaPage, "Area" + i.ToString("00"), new Vector3(-6 + i, 2, 0));
			GameObject go = b.gameObject;
			b.buttonName = Part<GUI3DText>(go, "Name");
			b.unlockedVisual = Mark(go, "Unlocked");
			b.lockedVisual = Mark(go, "Locked");
			b.closedVisual = Mark(go, "Closed");
			b.groupTotalStars = Part<GUI3DText>(go, "Stars");
			b.starsLogo = Mark(go, "StarsLogo");
			b.groupUnlockStarsNumber = Part<GUI3DText>(go, "UnlockStars");
			b.groupUnlockStarsMsg = Part<GUI3DText>(go, "UnlockMsg");
			b.unlockStarLogo = Mark(go, "UnlockStarLogo");
			b.newGlow = Child(go, "Glow", Vector3.zero);
			scene.areas[i] = b;
		}

		GameObject levelList = Make("Levels", new Vector3(0, 0, 5));
		LevelSelectMenuLocal levelMenu = levelList.AddComponent<LevelSelectMenuLocal>();
		levelMenu.backButton = LevelScene.GuiButton<BackButton>(levelList, "Back", new Vector3(6, -4.5f, 0));
		levelMenu.volumeButton = LevelScene.GuiButton<GUI3DItem>(levelList, "Volume", new Vector3(5, -4.5f, 0));
		levelMenu.levelDataPrefab = Prefab("LevelData", typeof(LevelDataController)).GetComponent<LevelDataController>();
		GameObject levelPage = Child(levelList, "Page0", Vector3.zero, typeof(SelectionPage));
		// The same ten buttons serve every area: after area 1 is chosen, levels[0] reads 11.
		scene.levels = new LevelSelectButton[10];
		for (int i = 0; i < scene.levels.Length; i++)
		{
			// Spaced from x -4.5 to 4.5 along y -3, clear of the area buttons at y 2.
			LevelSelectButton b = LevelScene.GuiButton<LevelSelectButton>(levelPage, "Level" + i.ToString("00"), new Vector3(-4.5f + i, -3, 0));
			GameObject go = b.gameObject;
			b.buttonName = Part<GUI3DText>(go, "Name");
			b.unlockedVisual = Mark(go, "Unlocked");
			b.lockedVisual = Mark(go, "Locked");
			b.levelTime = Part<GUI3DText>(go, "Time");
			b.bonusStar0 = Mark(go, "Star0");
			b.bonusStar1 = Mark(go, "Star1");
			b.bonusStar2 = Mark(go, "Star2");
			b.bonusStar3 = Mark(go, "Star3");
			b.bonusFreeze = Mark(go, "Freeze");
			scene.levels[i] = b;
		}

		scene.unlockMessage = Message<LevelSelectUnlockMsg>(levelMenu, "UnlockMsg");
		scene.soonMessage = Part<LevelSelectSoonMsg>(levelList, "SoonMsg");
		// Built through Message like the unlock message, then given the extra key objective and a
		// market button, fields that only this message type has.
		LevelSelectNeedsKeyMsg keyMessage = Message<LevelSelectNeedsKeyMsg>(levelMenu, "KeyMsg");
		keyMessage.objectiveKey = Objective(keyMessage.gameObject, "KeyObjective");
		keyMessage.gotoMarketButton = LevelScene.GuiButton<GUI3DItem>(keyMessage.gameObject, "Market", new Vector3(0, 1, 0));
		LevelSelectNeedsFacebookShareMsg shareMessage = Part<LevelSelectNeedsFacebookShareMsg>(levelList, "ShareMsg");
		shareMessage.facebookShareButton = LevelScene.GuiButton<GUI3DItem>(shareMessage.gameObject, "Share", new Vector3(-1, 1, 0));
		shareMessage.marketButton = LevelScene.GuiButton<GUI3DItem>(shareMessage.gameObject, "Market", new Vector3(1, 1, 0));
		LevelSelectMask mask = Part<LevelSelectMask>(levelList, "Mask");
		mask.lupa = Part<MeshRenderer>(mask.gameObject, "Lupa");
		mask.lupa.sharedMaterial = new Material();
		mask.mask = Part<MeshRenderer>(mask.gameObject, "Mask");
		mask.mask.sharedMaterial = new Material();
		return scene;
	}

	static AreaSelection LoadAreaSelection()
	{
		AreaSelection scene = null;
		// The builder runs only when EngineHost loads the scene, so the scene comes back through
		// the captured local. The Step lets the newly built objects run a frame before the test
		// reads them.
		EngineHost.RegisterScene(ScenesController.AREA_SELECT_SCREEN, () => scene = BuildAreaSelection());
		EngineHost.LoadScene(ScenesController.AREA_SELECT_SCREEN);
		EngineHost.Step();
		return scene;
	}

	/// <summary>Taps an area on the map and waits for the level list's mask to open.</summary>
	static void ChooseArea(AreaSelection scene, int area)
	{
		LevelScene.Tap(scene.areas[area]);
		// 1.5 s of game time is the wait allowed for the level list or a message to appear after
		// the tap.
		EngineHost.Run(1.5f);
	}

	[Fact]
	public void AnAreaShowsItsLevelsOnlyWithEnoughStarsAndThePreviousAreaDoneAndSoonPastTheReleasedOnes()
	{
		for (int i = 0; i < 9; i++) SaveWin(i, 0f);
		// LoadGameData must follow the seeding so the area scene built next sees these nine
		// results.
		SaveLoadController.LoadGameData();
		AreaSelection scene = LoadAreaSelection();

		// 27 stars are enough for area 1 (15), but level 10 is not done.
		ChooseArea(scene, 1);
		Assert.True(scene.unlockMessage.gameObject.activeSelf);
		Assert.False(scene.unlockMessage.objectiveArea.doneMark.activeSelf);
		Assert.True(scene.unlockMessage.objectiveStars.doneMark.activeSelf);
		Assert.False(scene.levels[0].gameObject.activeSelf);

		// All of area 0 done, but with one star each: 10 of 15 stars.
		SaveLoadController.DeleteGameData();
		SaveLoadController.LoadGameData();
		for (int i = 0; i < 10; i++) SaveWin(i, 1000f);
		SaveLoadController.LoadGameData();
		ChooseArea(scene, 1);
		Assert.True(scene.unlockMessage.gameObject.activeSelf);
		Assert.True(scene.unlockMessage.objectiveArea.doneMark.activeSelf);
		Assert.False(scene.unlockMessage.objectiveStars.doneMark.activeSelf);
		// Area 1 needs 15 stars and ten one-star levels earn 10, so the message shows the 5 still
		// missing.
		Assert.Equal("5", scene.unlockMessage.starsNumber.text);

		// Three stars each: the area's ten level buttons show, numbered from 11.
		for (int i = 0; i < 10; i++) SaveWin(i, 0f);
		SaveLoadController.LoadGameData();
		ChooseArea(scene, 1);
		Assert.False(scene.unlockMessage.gameObject.activeSelf);
		Assert.All(scene.levels, b => Assert.True(b.gameObject.activeSelf));
		Assert.Equal("11", scene.levels[0].buttonName.text);

		// Area 12 is at TOTAL_AREAS: not released yet.
		ChooseArea(scene, 12);
		Assert.True(scene.soonMessage.gameObject.activeSelf);
		Assert.False(scene.unlockMessage.gameObject.activeSelf);
		Assert.False(scene.levels[0].gameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ANewlyOpenedAreaInTheThirdMapWaitsBeforeItsPathOnThatMapIsDrawn()
	{
		// Twenty levels at three stars each complete areas 0 and 1 with 60 stars.
		for (int i = 0; i < 20; i++) SaveWin(i, 0f);
		// Stored before LoadGameData runs, so the game reads the share as already made when the
		// scene builds.
		CryptoPlayerPrefs.SetInt("FacebookAlreadyShared", 1);
		SaveLoadController.LoadGameData();
		MapProgress[] maps = new MapProgress[3];
		EngineHost.RegisterScene(ScenesController.AREA_SELECT_SCREEN, () =>
		{
			BuildAreaSelection();
			GameObject areaMap = GameObject.Find("Areas");
			// Finds the Map that BuildAreaSelection added, because it comes before Map1 and Map2
			// among the children of Areas.
			maps[0] = areaMap.GetComponentInChildren<MapProgress>();
			maps[1] = Part<MapProgress>(areaMap, "Map1");
			maps[2] = Part<MapProgress>(areaMap, "Map2");
			foreach (MapProgress map in maps)
			{
				// One path and one finished path per map, so the drawing of each map's progress
				// can be watched through activeSelf.
				map.progressPaths = new[] { Child(map.gameObject, "Path", Vector3.zero) };
				map.disablePaths = new[] { Child(map.gameObject, "PathDone", Vector3.zero) };
			}
		});
		EngineHost.LoadScene(ScenesController.AREA_SELECT_SCREEN);
		// The second map's path is already drawn at 0.1 s but the third map's is not. Another 0.25
		// s later it is, so the delay ends between 0.1 and 0.35 s.
		EngineHost.Run(0.1f);

		// Areas 0 to 2 are open, one a map; area 2, with no stars yet, is the new one.
		Assert.True(maps[1].progressPaths[0].activeSelf);
		Assert.False(maps[2].progressPaths[0].activeSelf);
		EngineHost.Run(0.25f);
		Assert.True(maps[2].progressPaths[0].activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ALockedLevelDoesNotLoadAndAnUnlockedOneGoesThroughTheIntroScreenToItsScene()
	{
		// Only index 0 is won, so index 1 is the next playable level and index 2 stays locked.
		SaveWin(0, 20f);
		SaveLoadController.LoadGameData();
		bool introShown = false;
		EngineHost.RegisterScene(ScenesController.INTRO_SCREEN, () =>
		{
			introShown = true;
			Make("Intro", Vector3.zero, typeof(IntroScreenLoader));
		});
		AreaSelection scene = LoadAreaSelection();
		ChooseArea(scene, 0);

		LevelScene.Tap(scene.levels[2]);
		EngineHost.Run(0.5f);
		Assert.Equal(ScenesController.AREA_SELECT_SCREEN, Application.loadedLevelName);
		// A LevelDataController is what carries the chosen level number into the level scene, so
		// its absence shows that the locked tap started nothing.
		Assert.Null(Object.FindObjectOfType<LevelDataController>());

		LevelScene.Tap(scene.levels[1]);
		EngineHost.Run(0.5f);
		Assert.True(introShown);
		// Button index 1 loads Level_2: scene names count from 1 while level indices count from 0.
		Assert.Equal("Level_2", Application.loadedLevelName);
		Assert.Equal(1, Object.FindObjectOfType<LevelDataController>().data.number);
		// The reload shows the choice was saved: last_level and area 0's last level both read
		// index 1.
		SaveLoadController.LoadGameData();
		Assert.Equal(1, SaveLoadController.last_level);
		Assert.Equal(1, SaveLoadController.last_level_in_area[0]);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ASavedLevelResultKeepsOnlyItsImprovements()
	{
		LevelDataController controller = Make("LevelData", Vector3.zero, typeof(LevelDataController)).GetComponent<LevelDataController>();
		// Each call resets the controller to index 4 with SetLevelNumber, fills the result, and
		// lets VerifyAndSave merge it into the saved record.
		void Save(bool complete, float time, bool frozen)
		{
			controller.SetLevelNumber(4);
			controller.data.complete = complete;
			controller.data.time = time;
			controller.data.frozen = frozen;
			controller.VerifyAndSave();
		}
		Save(true, 40.7f, true);
		Save(true, 60f, false);
		Save(false, 10f, false);
		// After three saves the record keeps complete and frozen from the first save. Its 40.7 s
		// is stored as 40, the slower 60 is dropped, and the incomplete 10 is ignored.
		SaveLoadController.LoadGameData();
		LevelData saved = SaveLoadController.levels[4];
		Assert.True(saved.complete);
		Assert.True(saved.frozen);
		Assert.Equal(40f, saved.time);

		// A complete and faster 20 replaces the stored 40.
		Save(true, 20f, false);
		SaveLoadController.LoadGameData();
		Assert.Equal(20f, SaveLoadController.levels[4].time);
	}

	// ---- a level ----

	static GUI3DText Label(Transform parent, string name)
	{
		// A GUI3DText on a child that also carries a TextMesh.
		GameObject go = Child(parent.gameObject, name, Vector3.zero, typeof(TextMesh), typeof(GUI3DText));
		return go.GetComponent<GUI3DText>();
	}

	/// <summary>A level with one ring, resting in its peg's stack checker or away from it.</summary>
	static LevelScene.Level RingLevel(bool ringOnPeg = true)
	{
		LevelScene.Level level = LevelScene.Create();
		LevelScene.Peg(Vector3.zero);
		// Placed at the peg's origin, the ring rests in its stack checker and the level can be
		// won. Placed 5 units aside it never does, which the time-out test uses.
		LevelScene.Ring(ringOnPeg ? Vector3.zero : new Vector3(5f, 0f, 0f));
		return level;
	}

	static void Win(LevelScene.Level level)
	{
		// One Step lets the level start. RunUntil then allows up to 3 s of game time for the
		// victory window and fails the test with a message otherwise.
		EngineHost.Step();
		Assert.True(EngineHost.RunUntil(() => level.Victory.gameObject.activeSelf, 3f), "the level was not won");
	}

	[Fact]
	public void AWonLevelIsSavedWithItsStarsAndNextGoesToTheNextLevelTheAreasPresentationOrAfterTheLastTheCredits()
	{
		LevelScene.Level level = null;
		EngineHost.RegisterScene("Level_10", () => level = RingLevel());
		EngineHost.Build(() =>
		{
			// Marks the level as index 8, the ninth of area 0, so the win is recorded in that
			// slot.
			LevelScene.LevelData(8);
			level = RingLevel();
		});
		Win(level);
		// A win straight away earns the third star, which gives area 0 its 3 stars.
		Assert.True(level.Victory.starOn3.activeSelf);
		SaveLoadController.LoadGameData();
		Assert.True(SaveLoadController.levels[8].complete);
		Assert.Equal(3, ScenesController.GetTotalEarnedStarsForArea(0));

		// Next loads Level_10, index 9. Its registered builder replaces level, and 9 is saved as
		// the last level played.
		LevelScene.Tap(level.Victory.nextButton);
		Assert.Equal("Level_10", Application.loadedLevelName);
		Assert.Equal(9, Object.FindObjectOfType<LevelDataController>().data.number);
		Assert.Equal(9, SaveLoadController.last_level);

		// The tenth level of an area leads to the area's presentation screen.
		Win(level);
		LevelScene.Tap(level.Victory.nextButton);
		Assert.Equal("Cangrejo", Application.loadedLevelName);
		Assert.Null(Object.FindObjectOfType<LevelDataController>());

		// The last level leads to the last presentation, and that one to the credits.
		EngineHost.RegisterScene("GillBarco", () => Make("FadeOut", Vector3.zero, typeof(GUITexture), typeof(FadeToBlack)));
		EngineHost.Build(() =>
		{
			// Index 119 is the last of 120 levels, 12 areas of 10.
			LevelScene.LevelData(119);
			level = RingLevel();
		});
		Win(level);
		Assert.True(SaveLoadController.levels[119].complete);
		LevelScene.Tap(level.Victory.nextButton);
		Assert.Equal("GillBarco", Application.loadedLevelName);
		EngineHost.Run(10.5f);
		Assert.Equal(ScenesController.CREDITS_SCREEN, Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void WhenTheTimeRunsOutTheTryAgainWindowShowsAndRestartReloadsTheLevel()
	{
		LevelScene.Level level = null;
		// The ring starts away from the peg, so this level can only end by running out of time.
		EngineHost.RegisterScene("Level_1", () => level = RingLevel(false));
		EngineHost.Build(() => LevelScene.LevelData(0));
		EngineHost.LoadScene("Level_1");

		// Level 1 gives 55 seconds.
		EngineHost.Run(50f, 0.1f);
		Assert.False(level.TryAgain.gameObject.activeSelf);
		EngineHost.Run(7f);
		Assert.True(level.TryAgain.gameObject.activeSelf);
		Assert.False(level.Victory.gameObject.activeSelf);
		Assert.False(SaveLoadController.levels[0].complete);
		// The fail is counted once.
		Assert.Equal(new[] { "Level1:EndResult:FAIL:PRE" }, GA_Design.Events.Select(e => e.EventId).ToArray());

		// The old level is kept to show that the restart built a new one. Its Game compares false
		// once destroyed, because of Unity's object comparison.
		LevelScene.Level failed = level;
		LevelScene.Tap(level.TryAgain.restartButton);
		Assert.Equal("Level_1", Application.loadedLevelName);
		Assert.NotSame(failed, level);
		Assert.False(failed.Game);
		EngineHost.Run(1f);
		Assert.False(level.Game.GameOver);
		Assert.False(level.TryAgain.gameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ALevelWithoutLevelDataShowsItsVictoryOrTryAgainWindowAndItsPauseMenuRestartsIt()
	{
		LevelScene.Level level = null;
		EngineHost.RegisterScene("Level_1", () => level = RingLevel());
		EngineHost.RegisterScene("Level_2", () => level = LevelScene.Create());
		EngineHost.RegisterScene("Level_3", () =>
		{
			level = LevelScene.Create();
			LevelScene.IdleRing();
		});
		EngineHost.LoadScene("Level_1");
		Win(level);

		// A ringless level fails at once.
		EngineHost.LoadScene("Level_2");
		// The Step starts the ringless level, and then up to 1 s is allowed for it to fail.
		EngineHost.Step();
		Assert.True(EngineHost.RunUntil(() => level.TryAgain.gameObject.activeSelf, 1f), "the level did not fail");
		Assert.False(level.Victory.gameObject.activeSelf);

		EngineHost.LoadScene("Level_3");
		// The idle-ring level runs 0.2 s, and then the pause menu's restart must reload Level_3.
		EngineHost.Run(0.2f);
		Assert.True(LevelScene.RestartedFromThePauseMenu(level), "the level was not restarted");
		Assert.Equal("Level_3", Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
	}

	class FreezerLevel
	{
		/// <summary>
		/// References the freezer test needs: the level, its inventory button and the in-game shop
		/// with its freezer entry.
		/// </summary>
		public LevelScene.Level level;
		public InventoryButton inventory;
		public InGameMarketMenu market;
		public InGameMarketEntry entry;
	}

	/// <summary>A ring level whose pause menu holds the freezer button and the in-game shop on the freezer.</summary>
	static FreezerLevel BuildFreezerLevel(bool ringOnPeg)
	{
		FreezerLevel scene = new FreezerLevel();
		scene.level = RingLevel(ringOnPeg);
		scene.level.Confirmation.itemRenderer.sharedMaterial = new Material();
		Transform pause = scene.level.PauseMenu.transform;
		// The inventory button and a freezer counter with its Number label sit inside the pause
		// menu, so they are reached after pausing.
		scene.inventory = LevelScene.Button<InventoryButton>("InventoryButton", pause);
		FreezeItemButton count = Child(pause.gameObject, "FreezerCount", Vector3.zero, typeof(FreezeItemButton)).GetComponent<FreezeItemButton>();
		count.numberOfItems = Label(count.transform, "Number");

		scene.market = Child(pause.gameObject, "InGameMarket", Vector3.zero, typeof(InGameMarketMenu)).GetComponent<InGameMarketMenu>();
		Transform m = scene.market.transform;
		scene.market.closeButton = LevelScene.Button<GUI3DItem>("CloseButton", m);
		scene.market.itemName = Label(m, "Name");
		scene.market.itemNameShadow = Label(m, "NameShadow");
		scene.market.itemDescription = Label(m, "Description");
		scene.market.blockScreen = Child(m.gameObject, "Block", Vector3.zero);

		scene.entry = Child(m.gameObject, "FreezerEntry", Vector3.zero, typeof(InGameMarketEntry)).GetComponent<InGameMarketEntry>();
		InGameMarketEntry e = scene.entry;
		// The entry sells freezers in packs of 3, 10, 18 and 45. The trial's size of 1 matches the
		// single freezer the test gets from it.
		e.itemType = RingedItemsType.FREEZE;
		e.combo1Size = 3;
		e.combo2Size = 10;
		e.combo3Size = 18;
		e.combo4Size = 45;
		e.comboTrySize = 1;
		e.combo1Button = LevelScene.Button<GUI3DItem>("Combo1", e.transform);
		e.combo2Button = LevelScene.Button<GUI3DItem>("Combo2", e.transform);
		e.combo3Button = LevelScene.Button<GUI3DItem>("Combo3", e.transform);
		e.combo4Button = LevelScene.Button<GUI3DItem>("Combo4", e.transform);
		e.comboInfButton = LevelScene.Button<GUI3DItem>("ComboInf", e.transform);
		e.comboTryButton = LevelScene.Button<GUI3DItem>("ComboTry", e.transform);
		// Only the first pack and the trial get price labels, the two prices the test reads.
		e.combo1Price = Label(e.combo1Button.transform, "Price");
		e.comboTryPrice = Label(e.comboTryButton.transform, "Price");
		return scene;
	}

	[Fact]
	public void WithNoFreezerTheInGameShopOpensAndAFreezerUsedRestartsTheLevelFrozenAndItsWinIsSavedFrozen()
	{
		FreezerLevel scene = null;
		// The builder reads ringOnPeg each time it runs, so changing it before the restart puts
		// the ring on the peg in the reloaded level only.
		bool ringOnPeg = false;
		EngineHost.RegisterScene("Level_1", () => scene = BuildFreezerLevel(ringOnPeg));
		EngineHost.Build(() =>
		{
			Make("IAPManager", Vector3.zero, typeof(IAPManager));
			LevelScene.LevelData(0);
		});
		// A Step lets the IAPManager start before the level loads and opens the shop.
		EngineHost.Step();
		EngineHost.LoadScene("Level_1");
		EngineHost.Run(0.1f);
		LevelScene.Level level = scene.level;

		// No freezer: the shop opens on the freezer, and a paid pack answers unpaid.
		LevelScene.Tap(level.PauseButton);
		LevelScene.Tap(scene.inventory);
		Assert.False(level.Confirmation.gameObject.activeSelf);
		Assert.True(scene.market.gameObject.activeSelf);
		Assert.True(scene.entry.gameObject.activeSelf);
		// The first pack is priced USD 0.99, and the trial is FREE. Tapping the first pack adds no
		// freezers and leaves the shop unblocked.
		Assert.Equal("USD\n0.99", scene.entry.combo1Price.text);
		Assert.Equal("FREE", scene.entry.comboTryPrice.text);
		LevelScene.Tap(scene.entry.combo1Button);
		Assert.Equal(0, IAPManager.NumberOfRemainingItem(MarketItemsType.FREEZE_COMBO1));
		Assert.False(scene.market.blockScreen.activeSelf);

		// The free trial gives one freezer; using it asks first.
		LevelScene.Tap(scene.entry.comboTryButton);
		// Taking the trial closes the shop. The inventory button then asks through the
		// confirmation window instead of opening the shop again.
		Assert.False(scene.market.gameObject.activeSelf);
		LevelScene.Tap(scene.inventory);
		Assert.True(level.Confirmation.gameObject.activeSelf);
		Assert.Equal("(1 remaining)", level.Confirmation.itemsLeftText.text);
		Assert.Equal(1, IAPManager.NumberOfRemainingItem(MarketItemsType.FREEZE_COMBO1));

		ringOnPeg = true;
		LevelScene.Tap(level.Confirmation.acceptButton);
		// Accepting spends the one freezer, 1 to 0, and reloads Level_1, so scene.level now points
		// to a new level.
		Assert.Equal(0, IAPManager.NumberOfRemainingItem(MarketItemsType.FREEZE_COMBO1));
		Assert.NotSame(level, scene.level);
		level = scene.level;
		// The frozen clock shows in the reloaded level, and its win below is saved with frozen
		// set.
		Assert.True(level.Timer.freezedClockObject.activeSelf);
		Win(level);
		SaveLoadController.LoadGameData();
		Assert.True(SaveLoadController.levels[0].complete);
		Assert.True(SaveLoadController.levels[0].frozen);
		Assert.Empty(EngineHost.Exceptions);
	}

	// ---- the shop screen (NewMarket) ----

	class Shop
	{
		/// <summary>
		/// The three shop items the test taps, the purchase answer window and the exit button.
		/// </summary>
		public MarketItem freezers, trial;
		public MarketItemUnmanaged restore;
		public PurchaseOutcomeWindow outcome;
		public GUI3DItem exit;
	}

	static T ShopItem<T>(GameObject list, string name, MarketItemsType type, Vector3 position) where T : MarketItem
	{
		// Each item is a GUI button with a MarketItem of type T added afterwards, plus the name,
		// description and two price labels the item fills.
		GameObject go = LevelScene.GuiButton<GUI3DItem>(list, name, position).gameObject;
		T item = go.AddComponent<T>();
		item.itemEnumType = type;
		item.nameGUIText = Part<GUI3DText>(go, "Name");
		item.descriptionGUIText = Part<GUI3DText>(go, "Description");
		item.priceGUIText = Part<GUI3DText>(go, "Price");
		item.priceShadowGUIText = Part<GUI3DText>(go, "PriceShadow");
		return item;
	}

	static Shop BuildShop()
	{
		Shop shop = new Shop();
		LevelScene.GuiCamera();
		GameObject window = Make("MarketWindow", new Vector3(0, 0, 10), typeof(MarketScreenManager));
		shop.exit = LevelScene.GuiButton<GUI3DItem>(window, "Exit", new Vector3(5, 4, 0));
		window.GetComponent<MarketScreenManager>().exitButton = shop.exit;

		GameObject list = Child(window, "List", Vector3.zero, typeof(MarketManager));
		MarketManager manager = list.GetComponent<MarketManager>();
		manager.topLimit = Mark(window, "Top");
		manager.bottomLimit = Mark(window, "Bottom");
		manager.blockScreen = Child(window, "Block", Vector3.zero);
		shop.freezers = ShopItem<MarketItem>(list, "Item0", MarketItemsType.FREEZE_COMBO1, new Vector3(-3, 2, 0));
		shop.trial = ShopItem<MarketItem>(list, "Item1", MarketItemsType.FREEZE_TRY, new Vector3(-3, 0, 0));
		shop.restore = ShopItem<MarketItemUnmanaged>(list, "Item2", MarketItemsType.RESTORE_PURCHASES, new Vector3(-3, -2, 0));
		// The list order matches the items' positions from top to bottom.
		manager.marketItemButtons = new System.Collections.Generic.List<MarketItem> { shop.freezers, shop.trial, shop.restore };

		// Placed at local z -5, which puts it in front of the list at the window's z 10.
		shop.outcome = Child(window, "Outcome", new Vector3(0, 0, -5), typeof(PurchaseOutcomeWindow)).GetComponent<PurchaseOutcomeWindow>();
		GameObject o = shop.outcome.gameObject;
		shop.outcome.okButton = LevelScene.GuiButton<GUI3DItem>(o, "Ok", new Vector3(3, -3, 0));
		shop.outcome.titleText = Part<GUI3DText>(o, "Title");
		shop.outcome.titleShadowText = Part<GUI3DText>(o, "TitleShadow");
		shop.outcome.bodyText = Part<GUI3DText>(o, "Body");
		shop.outcome.bodyShadowText = Part<GUI3DText>(o, "BodyShadow");
		manager.outcomeWindow = o;
		return shop;
	}

	[Fact]
	public void TheShopShowsPricesAnswersUnpaidRestoresGivesTheTrialOnceAndExitsToTheAreaSelection()
	{
		Shop shop = null;
		EngineHost.RegisterScene(ScenesController.MARKET_SCREEN, () => shop = BuildShop());
		EngineHost.Build(() => Make("IAPManager", Vector3.zero, typeof(IAPManager)));
		// A Step lets the IAPManager start before the shop reads prices from it.
		EngineHost.Step();
		// As the area selection's market buttons leave it when they open the shop.
		ScenesController.returnToLevelSelection = true;
		EngineHost.LoadScene(ScenesController.MARKET_SCREEN);
		EngineHost.Step();
		Assert.Equal("USD\n0.99", shop.freezers.priceGUIText.text);

		LevelScene.Tap(shop.freezers);
		Assert.True(shop.outcome.gameObject.activeSelf);
		Assert.Equal("Failed purchase", shop.outcome.titleText.text);
		Assert.Equal("You have not been charged", shop.outcome.bodyText.text);
		Assert.Equal(0, IAPManager.NumberOfRemainingItem(MarketItemsType.FREEZE_COMBO1));
		LevelScene.Tap(shop.outcome.okButton);
		Assert.False(shop.outcome.gameObject.activeSelf);

		// The trial is tapped twice but gives only one freezer, and the item then reads SOLD.
		LevelScene.Tap(shop.trial);
		LevelScene.Tap(shop.trial);
		Assert.Equal(1, IAPManager.NumberOfRemainingItem(MarketItemsType.FREEZE_COMBO1));
		Assert.Equal("SOLD", shop.trial.priceGUIText.text);

		// Restore answers, and closing its answer reloads the shop.
		Shop before = shop;
		LevelScene.Tap(shop.restore);
		Assert.True(shop.outcome.gameObject.activeSelf);
		Assert.Equal("Transactions\ncould not be restored", shop.outcome.titleText.text);
		LevelScene.Tap(shop.outcome.okButton);
		// Closing the restore answer reloaded the market scene, so the builder replaced shop. The
		// Step lets the new scene start before its exit button is tapped.
		Assert.NotSame(before, shop);
		EngineHost.Step();

		LevelScene.Tap(shop.exit);
		// With returnToLevelSelection set, exit leads to the area selection.
		Assert.Equal(ScenesController.AREA_SELECT_SCREEN, Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
	}

	// ---- settings ----

	static T MenuButton<T>() where T : GUI3DItem
	{
		T button = null;
		EngineHost.Build(() =>
		{
			LevelScene.GuiCamera();
			// One GUI button of type T, named after its type, on a Menu object at z 10 with a GUI
			// camera, built inside EngineHost.Build.
			button = LevelScene.GuiButton<T>(Make("Menu", new Vector3(0, 0, 10)), typeof(T).Name, Vector3.zero);
		});
		return button;
	}

	static VolumeControlButton VolumeButton()
	{
		VolumeControlButton button = MenuButton<VolumeControlButton>();
		button.soundOnRender = Child(button.gameObject, "SoundOn", Vector3.zero);
		button.soundOffRender = Child(button.gameObject, "SoundOff", Vector3.zero);
		// The two renders are wired after Build, and the Step then lets the button show the state
		// that matches the current volume.
		EngineHost.Step();
		return button;
	}

	[Fact]
	public void TheVolumeToggleSetsAndSavesTheVolumeAndTheNextStartReadsItBack()
	{
		// The PlayerPrefs folder is captured before Reset, so the fresh engine reads the same
		// saved data as a next start would.
		string prefs = PlayerPrefs.Folder;
		VolumeControlButton button = VolumeButton();
		Assert.True(button.soundOnRender.activeSelf);
		LevelScene.Tap(button);
		Assert.Equal(0f, AudioListener.volume);
		Assert.True(button.soundOffRender.activeSelf);

		// The next start: same saved data, a fresh engine.
		EngineHost.Reset(prefs);
		// LoadGameData alone brings the volume back to 0, before any button exists.
		SaveLoadController.LoadGameData();
		Assert.Equal(0f, AudioListener.volume);
		button = VolumeButton();
		Assert.True(button.soundOffRender.activeSelf);
		LevelScene.Tap(button);
		Assert.Equal(1f, AudioListener.volume);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ResetDataDeletesAllSavedLevelProgressAndItLoadsEmpty()
	{
		string prefs = PlayerPrefs.Folder;
		SaveWin(0, 3f);
		SaveWin(1, 30f);
		SaveLoadController.SaveLastLevelPlayed(2);
		SaveLoadController.LoadGameData();
		Assert.Equal(5, ScenesController.GetTotalEarnedStars());

		// The tap acts at once: the records are cleared and last_level is 0 before any reload.
		LevelScene.Tap(MenuButton<ResetDataButton>());
		Assert.DoesNotContain(SaveLoadController.levels, l => l.complete);
		Assert.Equal(0, SaveLoadController.last_level);

		// Reloading from the same folder shows the reset was written to storage and not only
		// cleared in memory.
		EngineHost.Reset(prefs);
		SaveLoadController.LoadGameData();
		Assert.DoesNotContain(SaveLoadController.levels, l => l.complete || l.time != 0f);
		Assert.Equal(0, ScenesController.GetTotalEarnedStars());
		Assert.Equal(0, SaveLoadController.last_level);
		Assert.Equal(0, SaveLoadController.last_level_in_area[0]);
		Assert.Empty(EngineHost.Exceptions);
	}
}
