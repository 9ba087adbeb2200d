/*
 * Runs one level. Awake finds and links the scene's windows, displays and music, numbers every
 * MovableItem, Ring and StackChecker, and starts the resource refill coroutine when resourceLimit
 * is positive. Touches go through CreateTouchImpulse and CheckTouchForWatercourse, which spawn
 * impulses or extend per-finger watercourses while HasResources allows it. Each FixedUpdate calls
 * CheckEndCondition unless a delayed check is running or the game is over. Once every ring is
 * stacked, CheckEndGameConditions waits on each ring's static check and then calls WinGame or
 * FailGame, which pause the game and show the matching window. RestartLevel reloads the scene
 * after an optional interstitial ad.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Game Controller
/// Controls the map behaviour
/// </summary>
public class GameController : MonoBehaviour
{
	/// <summary>
	/// A touch held for MAX_IMPULSE_TIME or longer adds MAX_IMPULSE_EXTRA_MULT times the base force
	/// on top of it (see CreateTouchImpulse).
	/// </summary>
	public const float MAX_IMPULSE_EXTRA_MULT = 3.5f;
	public const float MAX_IMPULSE_TIME = 1.0f;

	public const bool LIMIT_ITEM_SPEED = true;
	public const float MAX_ITEM_SPEED = 25.0f;

	/// <summary>
	/// Awake rebuilds this to cover the CameraRayCast and Touchable layers; ray hits on Touchable
	/// still block the ray, but only CameraRayCast hits are acted on.
	/// </summary>
	public static int cameraRayCastMask = 1;

	//Resource System
	public float resourceLimit = -1f;
	/// <summary>
	/// Longest wait in seconds between single-unit refills, used when the resource is near empty;
	/// RefillResourcesTask shortens it as the bar fills.
	/// </summary>
	public float maxRefillTime = 3.0f;
	/// <summary>
	/// When true, a new watercourse can start only while currentResource equals resourceLimit;
	/// extending an existing course is unaffected.
	/// </summary>
	public bool useFullRsrOnly = false;

	public bool useSlowMotion = false;

	//Public Objects
	public Map map;
	/// <summary>
	/// Prefab cloned at each accepted touch point; its force is scaled by the touch duration.
	/// </summary>
	public TouchImpulse impulseObject;
	public Watercourse watercourseObject;
	/// <summary>
	/// Prefab cloned for every watercourse node; if it is unset, touches never create or extend a
	/// watercourse.
	/// </summary>
	public WatercourseNode courseNode;
	public VictoryWindow victoryMessage;
	public TryAgainWindow tryAgainMessage;
	public ResourceFrontBar resourceBar;
	public ResourceControlButton resourceButton;

	//Protected Objects
	protected LevelDataController levelData;
	protected InputController inputController;
	protected TimeVisualControl timeDisplay;
	protected LevelVisualControl levelDisplay;
	protected MainGameMusic gameMusic;

	//Resource variables
	protected float currentResource = 0;
	/// <summary>
	/// Toggled by ChangeResourceUsePermit; while false, HasResources returns false whatever the
	/// resource count.
	/// </summary>
	protected bool canUseResources = true;

	/// <summary>
	/// Set in Awake only when resourceLimit &gt; 0; while false, HasResources ignores
	/// currentResource and IncreaseResources/DecreaseResources do nothing.
	/// </summary>
	protected bool useResourceSystem = false;
	/// <summary>
	/// Full-width x scale of the resource bar, read from its transform in SetResourceBarSize;
	/// UpdateResourceBar multiplies it by the fill fraction.
	/// </summary>
	protected float resourceBarSize = 0.8f;
	protected Task refillResourcesTask;

	//World parameters
	protected List<Rigidbody> bodies;
	/// <summary>
	/// Each item's ItemId equals its index here, assigned in Awake and AddItemToTile.
	/// </summary>
	protected List<MovableItem> items;
	protected Ring[] rings;

	//List of current watercourses
	protected List<Watercourse> watercourses = new List<Watercourse>();

	//State control variables
	protected bool paused = false;
	protected bool gameOver = false;
	/// <summary>
	/// Seconds passed to each stacked ring's StartStaticStackedCheck before the level may end.
	/// </summary>
	protected float gameOverSecondsCheck = 0.5f;
	/// <summary>
	/// Holds the CheckEndGameConditions routine; while it reports Running, FixedUpdate skips
	/// CheckEndCondition.
	/// </summary>
	protected Task gameOverChecker;

	//In-Game Pop-Ups
	protected LoadingCourtain loadingCourtain;
	protected PauseMenu pauseMenu;
	protected InventoryButton inventoryButton;
	protected InGameMarketMenu marketMenu;
	protected ConfirmationWindow confirmationWindow;

	public LoadingCourtain LoadingCourtain
	{
		get { return loadingCourtain; }
	}

	public InventoryButton InventoryButton {
		get {
			return inventoryButton;
		}
	}

	/// <summary>
	/// Looks the menu up lazily and links it to this controller again on every read, returning null
	/// when the scene has none.
	/// </summary>
	public InGameMarketMenu MarketMenu
	{
		get {
			if(marketMenu == null)
			{
				marketMenu = FindObjectOfType(typeof(InGameMarketMenu)) as InGameMarketMenu;
			}

			if(marketMenu == null)
				return null;

			marketMenu.SetGameController(this);
			return marketMenu;
		}
	}

	public ConfirmationWindow ConfirmationDialogue
	{
		get {
			if(confirmationWindow == null)
			{
				confirmationWindow = FindObjectOfType(typeof(ConfirmationWindow)) as ConfirmationWindow;
			}
			
			return confirmationWindow;
		}
	}

	public virtual void Awake()
	{
		// Keeps the device screen on during play.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		cameraRayCastMask = (1 << LayerMask.NameToLayer("CameraRayCast")) | (1 << LayerMask.NameToLayer("Touchable"));

		//Find generic elements
		inputController = GetComponent<InputController>();

		//Find elements on scene
		levelData = FindObjectOfType(typeof(LevelDataController)) as LevelDataController;
		victoryMessage = FindObjectOfType(typeof(VictoryWindow)) as VictoryWindow;
		if(victoryMessage)
		{
			victoryMessage.SetGameController(this);
		}
		loadingCourtain = FindObjectOfType(typeof(LoadingCourtain)) as LoadingCourtain;
		// The scene must contain a LoadingCourtain, a PauseMenu and a TimeVisualControl, because
		// they are used below without null checks.
		loadingCourtain.Hide();

		tryAgainMessage = FindObjectOfType(typeof(TryAgainWindow)) as TryAgainWindow;
		if(tryAgainMessage)
		{
			tryAgainMessage.SetGameController(this);
		}

		pauseMenu = FindObjectOfType(typeof(PauseMenu)) as PauseMenu;
		pauseMenu.SetGameController(this);

		confirmationWindow = FindObjectOfType(typeof(ConfirmationWindow)) as ConfirmationWindow;

		//Inventory aims
		marketMenu = FindObjectOfType(typeof(InGameMarketMenu)) as InGameMarketMenu;
		if(marketMenu != null)
		{
			marketMenu.SetGameController(this);
		}
		
		inventoryButton = FindObjectOfType(typeof(InventoryButton)) as InventoryButton;
		if(inventoryButton != null)
		{
			inventoryButton.GameController = this;
		}

		if(!victoryMessage || !tryAgainMessage)
		{
			Debug.Log("Warning: Missing Victory or Try Again Windows");
		}

		levelDisplay = FindObjectOfType(typeof(LevelVisualControl)) as LevelVisualControl;

		timeDisplay = FindObjectOfType(typeof(TimeVisualControl)) as TimeVisualControl;
		timeDisplay.SetForwardDisplay();

		// With level data, the timer counts down from the one-star time when that time is
		// positive; otherwise it keeps the forward display set just above.
		if(levelData)
		{
			float firstStarTime = ScenesController.GetLevelBonusTime(levelData.data.number, ScenesController.StarAmount.One);
			if(firstStarTime > 0)
			{
				timeDisplay.SetBackwardDisplay(firstStarTime);
			}

			if(levelDisplay)
			{
				levelDisplay.SetLevelNumber(levelData.data.number);
			}

			TimerStars starControl = FindObjectOfType(typeof(TimerStars)) as TimerStars;
			// A TimerStars object is required whenever level data exists.
			starControl.lvlData = levelData;

			timeDisplay.FreezeTime(levelData.levelIsFreezed);
		}

		//In-Game Music control component
		gameMusic = FindObjectOfType(typeof(MainGameMusic)) as MainGameMusic;

		//Find the items on the scene
		rings = FindObjectsOfType(typeof(Ring)) as Ring[];
		// Only non-kinematic bodies are tracked, because FixedUpdate wakes these each physics
		// step.
		Rigidbody[] bodyArray = FindObjectsOfType(typeof(Rigidbody)) as Rigidbody[];
		MovableItem[] itemsArray = FindObjectsOfType(typeof(MovableItem)) as MovableItem[];

		bodies = new List<Rigidbody>();
		items = new List<MovableItem>();

		for(int i = 0; i < bodyArray.Length; i++)
		{
			if(!bodyArray[i].isKinematic)
			{
				bodies.Add(bodyArray[i]);
			}
		}

		if(itemsArray.Length == 0)
		{
			Debug.Log("Warning: No MovableItems found on the scene");
		}
		else
		{
			// Ids follow the order in which FindObjectsOfType returned the items.
			for(int i = 0; i < itemsArray.Length; i++)
			{
				items.Add(itemsArray[i]);
				items[i].ItemId = i;
			}
		}

		if(rings.Length == 0)
		{
			Debug.Log("Warning: No Rings found on the scene");
		}
		else
		{
			for(int i = 0; i < rings.Length; i++)
			{
				rings[i].RingId = i;
			}
		}

		InitStackCheckersIDs();

		// A non-positive resourceLimit (default -1) turns the resource system off: resources never
		// block watercourses and no refill coroutine runs.
		if(resourceLimit > 0)
		{
			currentResource = resourceLimit;
			useResourceSystem = true;
			if(resourceBar)
			{
				resourceBar.SetGameController(this);
			}

			// Runs after currentResource is set to the limit, so the bar starts drawn full.
			SetResourceBarSize();
			StartCoroutine(RefillResourcesTask());
		}

		if(resourceButton)
		{
			resourceButton.SetGameController(this);
		}
	}

	public virtual void Start()
	{

	}

	public virtual void Update()
	{

	}

	public virtual void FixedUpdate()
	{
		// The end condition is not evaluated again while a delayed check runs or after the game
		// has ended.
		if(!CheckingGameOver() && !gameOver)
		{
			CheckEndCondition();
		}

		//Enforcing wake-up when game is running!
		//A Correção da Resistência Aerodinâmica faz com que bolas em queda indireta deixem de entrar em Sleep.
		//Foi preciso Converter Todos os Objectos para Rigidbodies Kinetic para que estes pudessem entrar em Sleep Mode
		//No entanto, este sistema, apenas acordava os Objectos em contacto com Objectos não Kinematic
		//Portanto temos que atribuir ao Map, a responsabilidade de manter tudo a acordado durante o jogo
		if(!paused)
		{
			// Destroyed bodies stay in the list and are skipped by the implicit bool test below.
			int bodySize = bodies.Count;
			for(int i = 0; i < bodySize; i++)
			{
				if(bodies[i] && bodies[i].IsSleeping() && !bodies[i].isKinematic)
				{
					bodies[i].WakeUp();
				}
			}
		}
	}

	public bool TimeFreeze
	{
		get{ return levelData.levelIsFreezed; }
		set{ if(levelData) levelData.levelIsFreezed = value; }
	}

	public List<MovableItem> GetItemsList()
	{
		return items;
	}

	public int TotalItems
	{
		get{ return items.Count; }
	}

	public int TotalRings
	{
		get{ return rings.Length; }
	}

	public LevelDataController LevelData 
	{
		get { return levelData; }
	}

	public bool Paused
	{
		get {return paused;}
	}

	public bool GameOver
	{
		get {return gameOver;}
	}

	public void ChangePauseState()
	{
		if(paused)
		{
			ResumeGame();
		}
		else
		{
			PauseGame();
		}
	}

	/// <summary>
	/// Setting timeScale to 0 freezes physics and scaled time. Any course still being drawn is
	/// completed, the HUD hides if needed, and input is notified; a second call is a no-op.
	/// </summary>
	public virtual void PauseGame()
	{
		if(paused)
			return;

		Time.timeScale = 0;
		paused = true;

		CloseAllOpenWatercourses();
		timeDisplay.HideIfNeeded();
		levelDisplay.HideIfNeeded ();
		
		//Pause Input
		inputController.OnGamePause();
	}

	/// <summary>
	/// Reverses PauseGame and also hides any ads; repeated calls are no-ops.
	/// </summary>
	public virtual void ResumeGame()
	{
		if(!paused)
			return;

		if(AdsController.current != null)
		{
			AdsController.current.HideAll();
		}

		Time.timeScale = 1;
		paused = false;

		timeDisplay.ShowIfNeeded();
		levelDisplay.ShowIfNeeded();
		
		//Resume Input
		inputController.OnGameResume();
	}

	/// <summary>
	/// Registers an item spawned during play. Its ItemId takes the next index, so it matches its
	/// list position. All of its child rigidbodies join the wake-up list, and every existing
	/// watercourse is told another item is possible. The map then adds the item to the tile's
	/// hierarchy.
	/// </summary>
	public void AddItemToTile(MovableItem item, int tileId)
	{
		item.ItemId = items.Count;
		items.Add(item);

		Rigidbody[] bodyArray = item.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody rb in bodyArray)
		{
			bodies.Add(rb);
		}

		foreach(Watercourse course in watercourses)
		{
			course.AddPossibleItem();
		}

		map.AddItemToTileHierarchy(item, tileId);
	}

	public void ShowHelp()
	{
		foreach(Ring ring in rings)
		{
			ring.ShowGUILabel();
		}
	}

	public void HideHelp()
	{
		foreach(Ring ring in rings)
		{
			ring.HideGUILabel();
		}
	}

	public void CreateTouchImpulse(Vector2 touchPos)
	{
		CreateTouchImpulse(touchPos, 0);
	}

	public void CreateTouchImpulse(Vector2 touchPos, float touchTime)
	{
		RaycastHit rayHit;
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(touchPos.x, touchPos.y, 0));

		// Only a hit on the CameraRayCast layer within 200 units produces an impulse; a Touchable
		// collider in front stops it.
		if(Physics.Raycast(ray, out rayHit, 200, cameraRayCastMask) && rayHit.collider.gameObject.layer == LayerMask.NameToLayer("CameraRayCast"))
		{
			Vector3 pos = rayHit.point;
			
			if(impulseObject)
			{
				// The hold time is clamped and mapped linearly. For example, 0.4 s gives mult =
				// 0.4*3.5/1 = 1.4, so the force becomes 2.4 times the prefab's; 1 s or more gives
				// 4.5 times.
				touchTime = Mathf.Clamp(touchTime, 0, MAX_IMPULSE_TIME);
				float mult = touchTime*MAX_IMPULSE_EXTRA_MULT/MAX_IMPULSE_TIME;

				TouchImpulse impulse = Instantiate(impulseObject, pos, Quaternion.identity) as TouchImpulse;
				impulse.force = impulse.force + impulse.force*mult;
			}
		}
	}

	/// <summary>
	/// A touch on the CameraRayCast layer, not over the GUI and with resources available, adds a
	/// node to the finger's open course (completing it when the phase is Ended) or starts a new
	/// course. A touch anywhere else completes that finger's open course, if there is one.
	/// </summary>
	public void CheckTouchForWatercourse(ScreenInput touch, RaycastHit rayHit, bool touchOverGUI)
	{
		Vector3 pos = rayHit.point;

		Watercourse curWatercourse = null;

	
		if(rayHit.collider.gameObject.layer == LayerMask.NameToLayer("CameraRayCast") && !touchOverGUI)
		{
			if(courseNode && HasResources())
			{
				WatercourseNode curNode = Instantiate(courseNode, pos, Quaternion.identity) as WatercourseNode;

				curWatercourse = GetWatercourseWithId(touch.fingerId);

				//Se já existia um curso a ser feito por uma touch com aquele fingerId, vamos adicioná-la ao curso
				if(curWatercourse != null)
				{
					if(touch.phase == TouchPhase.Ended)
					{
						curWatercourse.AddNodeAndComplete(curNode);
					}
					else
					{ 
						curWatercourse.AddNode(curNode); 
					}
				}
				else if(watercourseObject)
				{
					// With useFullRsrOnly set, a fresh course waits until the bar is full again.
					if(!useFullRsrOnly || (useFullRsrOnly && currentResource == resourceLimit))
					{
						curWatercourse = Instantiate(watercourseObject) as Watercourse;
						curWatercourse.SetGameController(this);
						curWatercourse.StartWatercourse(curNode, touch.fingerId);

						watercourses.Add(curWatercourse);
					}
				}
			}
		}
		else
		{
			curWatercourse = GetWatercourseWithId(touch.fingerId);

			if(curWatercourse != null)
			{
				curWatercourse.CompleteCourse();
			}
			//If none exists, then don't worry
		}
	}

	/// <summary>
	/// True when the resource system is off or units remain, and only while use is permitted.
	/// </summary>
	public bool HasResources()
	{
		if((!useResourceSystem || (useResourceSystem && currentResource > 0)) && canUseResources)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Revoking permission also completes every course currently being drawn.
	/// </summary>
	public void ChangeResourceUsePermit()
	{
		canUseResources = !canUseResources;

		if(!canUseResources)
		{
			CloseAllOpenWatercourses();
		}
	}

	/// <summary>
	/// Adds one unit, capped at resourceLimit, and redraws the bar.
	/// </summary>
	public void IncreaseResources()
	{
		if(useResourceSystem && (currentResource < resourceLimit))
		{
			currentResource++;
			UpdateResourceBar();
		}
	}

	/// <summary>
	/// Removes one unit, never going below zero, and redraws the bar.
	/// </summary>
	public void DecreaseResources()
	{
		if(useResourceSystem && (currentResource > 0))
		{
			currentResource--;
			UpdateResourceBar();
		}
	}

	public void SetResourceBarSize()
	{
		if(resourceBar)
		{
			resourceBarSize = resourceBar.transform.localScale.x;
			UpdateResourceBar();
		}
	}

	/// <summary>
	/// Completes the open courses and then clears every course; the list keeps the cleared courses
	/// until CleanEmptyWatercourses drops those that report IsEmpty.
	/// </summary>
	public void ResetWatercourses()
	{
		CloseAllOpenWatercourses();

		foreach(Watercourse course in watercourses)
		{
			course.ClearCourse();
		}
	}

	public void CleanEmptyWatercourses()
	{
		watercourses.RemoveAll (item => item.IsEmpty());
	}

	public void CloseAllOpenWatercourses()
	{
		foreach(Watercourse course in watercourses)
		{
			if(!course.IsComplete() && !course.IsEmpty())
			{
				course.CompleteCourse();
			}
		}
	}

	/// <summary>
	/// Below 10 displayed seconds the music pitch rises 0.005 per physics step, up to 1.25 (50
	/// steps from 1.0); otherwise it resets to 1. When the maximum time is reached the level fails;
	/// otherwise a delayed game-over check starts only once every ring reports IsStacked.
	/// </summary>
	public void CheckEndCondition()
	{
		//Auxiliary effects
		if(timeDisplay.GetLastDisplayedTime() < 10)
		{
			float maxPitchIncrease = 1.25f;
			if(gameMusic.GetPitch() < maxPitchIncrease)
			{
				float nextPitch = gameMusic.GetPitch() + 0.005f;
				gameMusic.ChangePitch(nextPitch);
			}
		}
		else
		{
			gameMusic.ChangePitch(1f);
		}

		//Game Controller stopping condition -> LEVEL DEFEAT
		if(timeDisplay.IsMaxTimeReached())
		{
			FailGame();
			return;
		}
		
		//Verifying rings condition -> victory or defeat
		List<Ring> stackedRings = new List<Ring>();
		// With no rings the loop is skipped and an empty list is passed on, which ends in
		// FailGame.
		for(int i = 0; i < rings.Length; i++)
		{
			bool isStacked = rings[i].IsStacked();
			if(!isStacked)
			{
				return;
			}
			else if(isStacked)
			{
				stackedRings.Add(rings[i]);
			}
		}

		//Game will check its ending conditions after a certain amount of time
		StartGameOverCheck(stackedRings);
	}

	protected void StartGameOverCheck(List<Ring> stackedRings)
	{
		// A running check is stopped before it is replaced by a new one for the current stacked
		// set.
		if(gameOverChecker != null && gameOverChecker.Running)
		{
			gameOverChecker.Stop();
		}
		
		gameOverChecker = new Task(CheckEndGameConditions(stackedRings));
	}

	protected bool CheckingGameOver()
	{
		if(gameOverChecker != null)
		{
			return gameOverChecker.Running;
		}

		return false;
	}

	/// <summary>
	/// Starts a static check on every ring, yields one frame, then polls each frame until no ring
	/// is still checking. A ring that finished without being static ends the routine with no
	/// result. After polling, every ring must still be static and stacked. The game is then marked
	/// over and won, or failed if the list is empty.
	/// </summary>
	protected IEnumerator CheckEndGameConditions(List<Ring> stackedRings)
	{
		//Start all timers
		int timerCount = stackedRings.Count; 
		for(int i = 0; i < timerCount; i++)
		{
			stackedRings[i].StartStaticStackedCheck(gameOverSecondsCheck);
		}

		yield return null;

		//Wait for all checkers to finish
		bool stillChecking = true;
		while(stillChecking)
		{
			bool yieldTask = false;

			int checkerCount = stackedRings.Count; 
			for(int i = 0; i < checkerCount; i++)
			{
				if(stackedRings[i].IsCheckingIfStaticStacked())
				{
					yieldTask = true;
				}
				else if(!stackedRings[i].WasStaticStackedLastCheck())
				{
					// gameOver stays false here, so FixedUpdate can start a new check on a later
					// step.
					yield break;
				}
			}
			
			if(yieldTask)
			{
				yield return null;
			}
			else
			{
				stillChecking = false;
				break;
			}
		}

		//If ALL rings are still stacked, game will pass as a victory
		int stackedCount = stackedRings.Count; 
		for(int i = 0; i < stackedCount; i++)
		{
			if(!stackedRings[i].WasStaticStackedLastCheck() || !stackedRings[i].IsStacked())
			{
				//Cancel game victory and continue the loop
				yield break;
			}
		}

		gameOver = true;
		if(stackedRings.Count > 0)
		{
			WinGame();
		}
		else
		{
			FailGame();
		}

		// Runs after WinGame has saved the freeze flag into the level data.
		TimeFreeze = false;
		yield break;
	}
	
	/// <summary>
	/// Pauses first so the game is frozen behind the window. prevWin is read before VerifyAndSave
	/// runs, so analytics can tell a repeat win from a first one. lastTime is the value the timer
	/// shows and goes on the window; elapsed is the time that is saved and scored.
	/// </summary>
	protected void WinGame()
	{
		PauseGame();

		if(AdsController.current != null)
		{
			AdsController.current.RequestBanner(false);
		}

		float lastTime = timeDisplay ? timeDisplay.GetLastDisplayedTime() : Time.timeSinceLevelLoad;
		float elapsed = timeDisplay ? timeDisplay.GetElapsedTime() : Time.timeSinceLevelLoad;

		bool prevWin = levelData && SaveLoadController.levels[levelData.data.number].complete;

		if(levelData)
		{
			levelData.data.complete = true;
			levelData.data.time = elapsed;
			levelData.data.frozen = TimeFreeze;
			levelData.VerifyAndSave();
		}

		//Analytics
		int stars = CalculateStars();
		if(levelData)
		{
			AnalyticsManager.RegisterWin(levelData.data.number, prevWin, stars, elapsed);
		}

		if(victoryMessage && levelData)
		{
			victoryMessage.SetLevelData(levelData);
		}
		
		if(victoryMessage)
		{
			if(gameMusic)
			{
				gameMusic.ChangePitch(1f);
			}

			victoryMessage.SetJingle(stars);
			victoryMessage.Show();
			victoryMessage.timeScore.text = SupportMethods.FloatTimeToMinsSecs(lastTime);
		}
	}

	protected void FailGame()
	{
		PauseGame();

		if(AdsController.current != null)
		{
			AdsController.current.RequestBanner(false);
		}

		float lastTime = timeDisplay ? timeDisplay.GetLastDisplayedTime() : Time.timeSinceLevelLoad;
		float elapsed = timeDisplay ? timeDisplay.GetElapsedTime() : Time.timeSinceLevelLoad;

		//Analytics: RegisterFail sends the one fail event ("POST" on a level already beaten, "PRE" one not yet beaten).
		if(levelData)
		{
			AnalyticsManager.RegisterFail(levelData.data.number, SaveLoadController.levels[levelData.data.number].complete, -1);
		}
		
		if(tryAgainMessage && levelData)
		{
			tryAgainMessage.SetLevelData(levelData);
		}
		
		if(tryAgainMessage)
		{
			if(gameMusic)
			{
				gameMusic.ChangePitch(0.66f);
			}

			tryAgainMessage.Show();
			tryAgainMessage.timeScore.text = SupportMethods.FloatTimeToMinsSecs(lastTime);
		}
	}

	/// <summary>
	/// Must run after data.time is set. It compares FloorToIntTime of the saved time with the
	/// three-star limit and then the two-star limit. For example, with limits 30 and 45, a value of
	/// 40 earns 2 stars. It returns -1 without level data.
	/// </summary>
	private int CalculateStars()
	{
		if(levelData)
		{
			if(SupportMethods.FloorToIntTime(levelData.data.time) <= ScenesController.GetLevelBonusTime(levelData.data.number, ScenesController.StarAmount.Three))
				return 3;
			
			if(SupportMethods.FloorToIntTime(levelData.data.time) <= ScenesController.GetLevelBonusTime(levelData.data.number, ScenesController.StarAmount.Two))
				return 2;
			
			return 1;
		}
		
		return -1;
	}

	/// <summary>
	/// Only an incomplete, non-empty course counts as the finger's open course; the first match is
	/// returned.
	/// </summary>
	protected Watercourse GetWatercourseWithId(int id)
	{
		foreach(Watercourse course in watercourses)
		{
			if(course.FingerId == id && !course.IsComplete() && !course.IsEmpty())
			{
				return course;
			}
		}
		
		return null;
	}

	protected void UpdateResourceBar()
	{
		if(resourceBar)
		{
			// Example: with limit 10, 4 units and a full scale of 0.8, x becomes 0.4*0.8 = 0.32.
			float percentage = currentResource * 1.0f / resourceLimit;
			float transformation = percentage * resourceBarSize;
			resourceBar.transform.localScale = new Vector3(transformation, resourceBar.transform.localScale.y, resourceBar.transform.localScale.z);
		}
	}

	/// <summary>
	/// Adds one unit, then waits longer the emptier the bar is. With limit 10 and 3 s, reaching 1
	/// unit waits 3*(1-0.1) = 2.7 s, and reaching 9 waits 0.3 s. Once full, it polls every frame.
	/// WaitForSeconds uses scaled time, so refilling halts while timeScale is 0.
	/// </summary>
	protected IEnumerator RefillResourcesTask()
	{
		while(true)
		{
			if(currentResource < resourceLimit)
			{
				IncreaseResources();

				float refillMult = 1 - currentResource/resourceLimit;
				float nextRefillTime = maxRefillTime * refillMult;

				yield return new WaitForSeconds(nextRefillTime);
			}
			else
			{
				yield return new WaitForEndOfFrame();
			}
		}
	}

	protected void InitStackCheckersIDs()
	{
		StackChecker[] checkers = FindObjectsOfType(typeof(StackChecker)) as StackChecker[];
		for(int i = 0; i < checkers.Length; i++)
		{
			checkers[i].ID = i;
		}
	}

	//*********** RESTART LEVEL
	private bool interstitialisrequested = false;
	/// <summary>
	/// Set by a RestartLevel call made while the ad wait is running; it makes the wait loop stop
	/// early.
	/// </summary>
	private bool breakinterstitial = false;

	/// <summary>
	/// The first call plays the button sound and starts the ad-then-reload routine; a call during
	/// that routine only cuts the ad wait short.
	/// </summary>
	public void RestartLevel()
	{
		if(!interstitialisrequested)
		{
			GlobalSoundsController.PlayButtonSound();
			StartCoroutine(ShowInterstitalAd());
		}
		else{
			breakinterstitial = true;
		}
	}

	/// <summary>
	/// Uses unscaled time because timeScale may be 0 after PauseGame. The routine waits up to 30 s
	/// for the interstitial to hide, or until breakinterstitial is set, then hides it. If the ads
	/// controller reports going to market, it returns before the flags are reset or the level
	/// reloads.
	/// </summary>
	private IEnumerator ShowInterstitalAd()
	{
		float requestTime = Time.unscaledTime;
		if(!interstitialisrequested)
		{
			interstitialisrequested = true;
			if(AdsController.current != null)
			{
				AdsController.current.RequestInterstitial(false);
				
				while(!AdsController.current.isInterstitialHidden())
				{
					if(Time.unscaledTime - requestTime > 30 || breakinterstitial)
					{
						break;
					}
					yield return 0;
				}
				AdsController.current.HideInterstitial();
			}
		}
		
		if(AdsController.current != null && AdsController.current.isGoingToMarket())
			yield break;
		
		interstitialisrequested = false;
		breakinterstitial = false;

		ShowLoadingCourtain();
		Application.LoadLevel(Application.loadedLevel);
	}

	/// <summary>
	/// timeScale is global and survives the scene load, so it is set back to 1 here. Both result
	/// windows and the pause menu must exist.
	/// </summary>
	public void ShowLoadingCourtain()
	{
		Time.timeScale = 1;
		loadingCourtain.Show();
		tryAgainMessage.Hide();
		victoryMessage.Hide();
		pauseMenu.Hide();
	}
}
