/*
 * Runs a paged menu that the player drags and that snaps to a page on release. Awake collects the
 * child pages and buttons, sorts the pages by name, spaces them along the axis set by the first
 * two pages and hides the loading curtain. Drag events, from the menu or forwarded by
 * SelectionButton, stop any snap and move all pages together. Release picks a target page by
 * ScrollControl and starts a task that eases the pages there. The back button and Escape show the
 * curtain and load the scene chosen by the back button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SelectionMenu : GUI3DItem
{
    /// <summary>
    /// Static, so once UnlockAllButtons sets it, it stays set for later scenes in the same run.
    /// </summary>
    public static bool unlockAll = false;

    protected enum ScrollDirection
    {
		Horizontal,
		Vertical,
    }
	public enum ScrollControl
	{
		ClosestPage,
		SwipeDistance,
		SwipeRelative,
	}

	public ScrollControl scrollControl = ScrollControl.ClosestPage;

	public BackButton backButton;
	public GUI3DItem volumeButton;
	
	[Tooltip("Scroll threshold in aspect ratio (0 to 1)")]
	public float relativePageSize = 1;
	[Tooltip("Threshold to scroll page in screen pixels")]
	public float scrollSwipeSize = 20;
	[Tooltip("Threshold to scroll page in aspect ratio (0 to 1)")]
	public float relativeSwipeSize = 0.1f;

	protected LoadingCourtain loadingCourtain;

	protected ScrollDirection scrollDirection;
	protected Vector3 centerPagePos = Vector3.zero;

	protected Vector2 swipeStartPos;
	protected Vector3 lastInputPos = Vector3.zero;
	protected float pageSep;

	protected SelectionPage[] pages;
	protected SelectionButton[] buttons;

	protected float transitionTime;
	protected Task autoScrollTask;

    public override void Awake()
    {
		base.Awake();
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
		moveThreshold = 5;
		// SetPagination has not run yet, so scrollDirection still holds its default, Horizontal.
		// With relativeSwipeSize 0.1 on a 1080-pixel-wide screen, the threshold becomes 108
		// pixels.
		if(scrollControl == ScrollControl.SwipeRelative)
		{
			switch (scrollDirection) {
			case ScrollDirection.Horizontal:
				scrollSwipeSize = relativeSwipeSize * Screen.width;
				break;
			case ScrollDirection.Vertical:
				scrollSwipeSize = relativeSwipeSize * Screen.height;
				break;
			default:
				break;
			}
		}
		backButton.SetInputClickListener(BackScene);
		// A drag on the menu itself moves the pages too.
		SetInputDownListener(HandleStartInput);
		SetInputEnterListener(HandleEnterInput);
		SetInputMoveListener(HandleMoveInput);
		SetInputUpListener(HandleEndInput);
		// A LoadingCourtain must exist in the scene; it is hidden at start.
		loadingCourtain = FindObjectOfType(typeof(LoadingCourtain)) as LoadingCourtain;
		loadingCourtain.Hide();
		// Pages must be collected before SetPagination, and buttons before SetButtonProperties,
		// which may unlock all of them.
		pages = GetComponentsInChildren<SelectionPage>();
		SetPagination();
		buttons = GetComponentsInChildren<SelectionButton>();
		SetButtonProperties();
    }

	// Use this for initialization
	public override void Start ()
	{
		base.Start();
		
	}
	
	void Update()
	{
		// Escape, which is also the Android back key, acts like the back button when one is
		// assigned.
		if (Input.GetKeyDown(KeyCode.Escape) && backButton) 
        {
            ActivateBack();
		}
	}

	public override void SetRelativeScreenData()
	{
		base.SetRelativeScreenData();
		SetPagination();
	}

	public void HandleStartInput(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		StopAutoScroll();
		lastInputPos = touch3D;
		swipeStartPos = touch.position;
	}
	
	public void HandleEnterInput(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		StopAutoScroll();
	}
	
	public void HandleMoveInput(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		StopAutoScroll();
		// Only the change since the last event is applied, locked to the scroll axis. When
		// horizontal, a touch moving from (1,2) to (1.5,2.3) moves every page by (0.5,0).
		Vector3 newTargetPos = touch3D - lastInputPos;
		newTargetPos.z = 0;
		switch (scrollDirection) {
		case ScrollDirection.Horizontal:
			newTargetPos.y = 0;
			break;
		case ScrollDirection.Vertical:
			newTargetPos.x = 0;
			break;
		}
		for (int i = 0; i < pages.Length; i++) 
		{
			pages[i].transform.position = pages[i].transform.position + newTargetPos;
		}
		lastInputPos = touch3D;
	}
	
	public void HandleEndInput(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		int index = 0;
		switch (scrollControl) {
		case ScrollControl.ClosestPage:
			index = GetClosestPageToCenter();
			break;
		case ScrollControl.SwipeDistance:
			index = GetNextPageAfterSwipe(touch.position);
			break;
		case ScrollControl.SwipeRelative:
			index = GetNextPageAfterSwipe(touch.position);
			break;
		default:
			break;
		}
		StartAutoScroll(index);
	}

	public void ShowLoadingCourtain()
	{
		backButton.gameObject.SetActive(false);
		volumeButton.gameObject.SetActive(false);
		loadingCourtain.Show();
		for (int i = 0; i < pages.Length; i++) 
		{
			pages[i].gameObject.SetActive(false);
		}
	}

	public virtual void InstantiateDataController(int levelToLoadNumber)
	{
		
	}

	protected virtual void CalculatePageToDisplay()
	{
		
	}
	
	protected int PageCompare(SelectionPage p1, SelectionPage p2)
	{
		return p1.name.CompareTo(p2.name);
	}

	protected int ButtonCompare(SelectionButton b1, SelectionButton b2)
	{
		return b1.name.CompareTo(b2.name);
	}
	
	protected virtual void SetPagination()
	{
		if(pages.Length > 0)
		{
			// Sorting compares names as strings, so "Page10" comes before "Page2".
			System.Array.Sort(pages, PageCompare);
			centerPagePos = pages[0].transform.position;
		}
		if(pages.Length > 1)
		{
			float xGap = Mathf.Abs(pages[1].transform.position.x - pages[0].transform.position.x);
			float yGap = Mathf.Abs(pages[1].transform.position.y - pages[0].transform.position.y);
			if(xGap >= yGap)
				scrollDirection = ScrollDirection.Horizontal;
			else
				scrollDirection = ScrollDirection.Vertical;
			
			switch (scrollDirection) {
			case ScrollDirection.Horizontal:
				pageSep = pages[1].transform.position.x - pages[0].transform.position.x;
				break;
			case ScrollDirection.Vertical:
				pageSep = pages[1].transform.position.y - pages[0].transform.position.y;
				break;
			}
		}
		
		for (int i = 0; i < pages.Length; i++)
		{
			Vector3 newPos = pages[0].transform.position;
			switch (scrollDirection) {
			case ScrollDirection.Horizontal:
				if(useRelativeData)
					pageSep = -relativePageSize * Screen.width;
				newPos.x += pageSep * i;
				break;
			case ScrollDirection.Vertical:
				if(useRelativeData)
					pageSep = relativePageSize * Screen.height;
				newPos.y += pageSep * i;
				break;
			}
			pages[i].transform.position = newPos;
		}
	}

	protected virtual void SetButtonProperties()
	{
		if(ScenesController.UnlockAllLevels)
		{
			UnlockAllButtons();
		}
	}
	
	protected int GetClosestPageToCenter()
	{
		// Scans in page order and stops once the distance grows, which relies on the pages being
		// sorted and evenly spaced. Distances 3, 1, 2 return index 1, and no pages return -1.
		float minDist = float.MaxValue;
		int index = -1;
		for (int i = 0; i < pages.Length; i++) 
		{
			float dist = Vector3.Distance(pages[i].transform.position, centerPagePos);
			if(dist < minDist)
			{
				minDist = dist;
				index = i;
			}
			else if(dist > minDist)
				break;
		}
		return index;
	}

	protected int GetNextPageAfterSwipe(Vector2 endPos)
	{
		int index = GetClosestPageToCenter();
		float swipeLength = 0;
		int dir = 0;
		switch (scrollDirection) {
		case ScrollDirection.Horizontal:
			// Swipe length is in screen pixels. A swipe advances only while the closest page still
			// sits on the side the finger came from; for example, a leftward drag that leaves that
			// page right of centre moves to the next page. The vertical case uses the mirrored
			// test.
			swipeLength = endPos.x - swipeStartPos.x;
			if(endPos.x < swipeStartPos.x)
				if(pages[index].transform.position.x > centerPagePos.x)
					dir = 1;
			if(endPos.x > swipeStartPos.x)
				if(pages[index].transform.position.x < centerPagePos.x)
					dir = -1;
			break;
		case ScrollDirection.Vertical:
			swipeLength = endPos.y - swipeStartPos.y;
			if(endPos.y < swipeStartPos.y)
				if(pages[index].transform.position.y < centerPagePos.y)
					dir = 1;
			if(endPos.y > swipeStartPos.y)
				if(pages[index].transform.position.y > centerPagePos.y)
					dir = -1;
			break;
		}
		// Short swipes keep the closest page, and long ones step one page, clamped at the ends:
		// with a threshold of 20, a 50-pixel swipe from page 0 goes to page 1.
		if(Mathf.Abs(swipeLength) >= scrollSwipeSize)
		{
			if(dir > 0 && index < pages.Length - 1)
				index++;
			if(dir < 0 && index > 0)
				index--;
		}
		return index;
	}
	
	protected void StartAutoScroll(int index)
	{
		StopAutoScroll();
		autoScrollTask = new Task(MoveToPage(index), true);
	}

	protected  void StopAutoScroll()
	{
		if(autoScrollTask != null && autoScrollTask.Running)
			autoScrollTask.Stop();
	}
	
	protected IEnumerator MoveToPage(int index)
	{
		transitionTime = 0;
		// transitionTime grows by frame time, so the loop lasts about one second. Lerping from the
		// current position with a rising factor starts slowly and closes in fast.
		while(transitionTime <= 1)
		{
			for (int i = 0; i < pages.Length; i++) 
			{
				Vector3 targetPos = centerPagePos;
				switch (scrollDirection) {
				case ScrollDirection.Horizontal:
					// Page i targets the centre plus pageSep times (i - index). For index 2 and
					// pageSep -10, page 0 targets 20 right of centre and page 2 the centre itself.
					targetPos.x += pageSep * (i-index);
					break;
				case ScrollDirection.Vertical:
					targetPos.y += pageSep * (i-index);
					break;
				}
				pages[i].transform.position = Vector3.Lerp(pages[i].transform.position, targetPos, transitionTime);
			}
			transitionTime += Time.deltaTime;
			yield return null;
		}
	}

	protected void InstantMoveToPage(int index)
	{
		for (int i = 0; i < pages.Length; i++) 
		{
			Vector3 targetPos = centerPagePos;
			switch (scrollDirection) {
			case ScrollDirection.Horizontal:
				targetPos.x += pageSep * (i-index);
				break;
			case ScrollDirection.Vertical:
				targetPos.y += pageSep * (i-index);
				break;
			}
			pages[i].transform.position = targetPos;
		}
	}
	
	protected void UnlockAllButtons()
	{
        unlockAll = true;
		for (int i = 0; i < buttons.Length; i++) 
		{
			buttons[i].Unlock();
		}
	}

	protected virtual void BackScene(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
        ActivateBack();
	}

    protected virtual void ActivateBack()
    {
        // The curtain is shown before the load call, so the pages are hidden while the next scene
        // loads.
        ShowLoadingCourtain();
        GlobalSoundsController.PlayButtonSound();
        switch (backButton.backToScene)
        {
            // None, and any value not listed, reloads the current scene.
            case BackButton.SceneEnum.None:
                Application.LoadLevel(Application.loadedLevel);
                break;
            case BackButton.SceneEnum.TitleScreen:
                Application.LoadLevel("MainMenu");
                break;
            case BackButton.SceneEnum.AreaSelection:
                Application.LoadLevel("LevelGroupSelection");
                break;
            default:
                Application.LoadLevel(Application.loadedLevel);
                break;
        }
    }
}
