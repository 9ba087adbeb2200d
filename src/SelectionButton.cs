/*
 * A level button on a paged selection menu that shows a locked or unlocked visual and loads its
 * level on a tap. When a parent menu is set, press, enter, move and release events go to the menu
 * so that drags move its pages. A release counts as a tap only if the input stayed inside and
 * moved less than the menu's swipe threshold. Without a menu, a plain click listener is used
 * instead. LoadLevel is empty here for subclasses to fill.
 */
using UnityEngine;

public class SelectionButton : GUI3DItem
{
	public GUI3DText buttonName;
	public Transform unlockedVisual;
	public Transform lockedVisual;

	protected bool levelUnlocked = false;
	protected Vector2 swipeStartPos;

	protected SelectionMenu menu;
	protected MenuMusic menuMusicInstance;

	protected int levelToLoadNumber = -1;
	protected string levelToLoad = string.Empty;

    public override void Awake()
    {
		base.Awake();
    }

	// Use this for initialization
	public override void Start()
	{
		base.Start();
		moveThreshold = 5;
		// SetParentMenu must run before Start, or the plain click listener is chosen instead of
		// the forwarding listeners.
		if(menu)
		{
			// A drag on the button moves the menu's pages; HandleEndInput loads the level on a tap.
			SetInputDownListener(HandleStartInput);
			SetInputEnterListener(HandleEnterInput);
			SetInputMoveListener(HandleMoveInput);
			SetInputUpListener(HandleEndInput);
		}
		else
			SetInputClickListener(LoadLevel);
	}

	public void SetParentMenu(SelectionMenu parentMenu)
	{
		menu = parentMenu;
	}

	public void SetMenuMusicInstance(MenuMusic menuMusic)
	{
		menuMusicInstance = menuMusic;
	}

	public void SetLevelToLoad(string lvlName, int levelNumber)
	{
		levelToLoadNumber = levelNumber;
		// The stored name uses the one-based number, so "Level" with 0 gives "Level1".
		levelToLoad = lvlName + (levelNumber + 1);
	}

	public virtual void Lock()
	{
		unlockedVisual.gameObject.SetActive(false);
		lockedVisual.gameObject.SetActive(true);
		levelUnlocked = false;
		useScaleFeedback = false;
		// The label is changed only when a level number was assigned and a label exists.
		if(levelToLoadNumber >= 0 && buttonName)
		{
			buttonName.gameObject.SetActive(false);
		}
	}
	
	public virtual void Unlock()
	{
		unlockedVisual.gameObject.SetActive(true);
		lockedVisual.gameObject.SetActive(false);
		levelUnlocked = true;
		useScaleFeedback = true;
		if(levelToLoadNumber >= 0 && buttonName)
		{
			buttonName.gameObject.SetActive(true);
			buttonName.text = (levelToLoadNumber + 1).ToString();
		}
	}

	public void HandleStartInput(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		menu.HandleStartInput(item, touch, touch3D);
		swipeStartPos = touch.position;
	}
	
	public void HandleEnterInput(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		menu.HandleEnterInput(item, touch, touch3D);
	}
	
	public void HandleMoveInput(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		menu.HandleMoveInput(item, touch, touch3D);
	}
	
	public void HandleEndInput(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		menu.HandleEndInput(item, touch, touch3D);
		if(inputAlwaysInside)
		{
			// The distance is in screen pixels: with a 20 threshold, 12 loads the level and 30
			// only moves the pages.
			float swipeDistance = Vector2.Distance(touch.position, swipeStartPos);
			if(swipeDistance < menu.scrollSwipeSize)
			{
				LoadLevel(item, touch, touch3D);
			}
		}
	}

	protected virtual void LoadLevel(GUI3DItem button, ScreenInput touch, Vector3 touch3D)
	{
		
	}
}
