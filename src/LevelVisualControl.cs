using UnityEngine;
using System.Collections;

/// <summary>
/// Shows level number. When player begins level shows level in the middle of the screen.
/// </summary>
public class LevelVisualControl : MonoBehaviour
{
	/// <summary>
	/// Level number.
	/// </summary>
	public GUI3DText		numberText;

	/// <summary>
	/// Task which animates the big level display.
	/// </summary>
	private Task			bigDisplayTask;

	/// <summary>
	/// Should we should big level display.
	/// </summary>
	private bool			runDisplay = true;

	/// <summary>
	/// True while the big display is running and we truly need to hide it.
	/// </summary>
	private bool			needToHide = true;


	/// <summary>
	/// Check runDisplay on Start.
	/// </summary>
	private void Start()
	{
		// If the big display was turned off before Start, later show/hide calls do nothing.
		if(!runDisplay)
		{
			needToHide = false;
		}
	}
	
	/// <summary>
	/// Checks if we should show big display. Calls StartDisplayTask if we should.
	/// </summary>
	private void Update()
	{
		// Runs the intro display once, on the first frame, then clears the flag.
		if(runDisplay)
		{
			StartDisplayTask();
			runDisplay = false;
		}
	}

	/// <summary>
	/// Sets the level number.
	/// </summary>
	/// <param name="lvl">Level index.</param>
	public void SetLevelNumber(int lvl)
	{
		if(numberText)
		{
			numberText.text = ScenesController.GetLevelDisplayName(lvl);
		}
	}

	/// <summary>
	/// Hides this instance if needToHide is true.
	/// </summary>
	public void HideIfNeeded()
	{
		if(!needToHide)
		{
			return;
		}
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows this instance if needToHide is true.
	/// </summary>
	public void ShowIfNeeded()
	{
		if(!needToHide)
		{
			return;
		}
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Starts the display task.
	/// </summary>
	private void StartDisplayTask()
	{
		// Stops a display already running so two animations never drive the same item.
		if(bigDisplayTask!=null && bigDisplayTask.Running)
		{
			bigDisplayTask.Stop();
		}
		bigDisplayTask = new Task(DisplayTask(), true);
	}
	
	/// <summary>
	/// Task which is responsible for level display.
	/// </summary>
	private IEnumerator DisplayTask()
	{
		// The level display stays hideable only while the animation runs; it is cleared at the
		// end.
		needToHide = true;
		GUI3DItem guiItem = GetComponent<GUI3DItem>();

		// already is at target position
		Vector2 targetRelativePos = guiItem.relativePos;
		float targetRelativeSize = guiItem.relativeSingleSize;

		// intial setup gap
		Vector2 displayRelativePos = new Vector2(0.5f, 0.8f);
		// Starts near the top centre at twice the resting size, then shrinks into place.
		float displayRelativeSize = guiItem.relativeSingleSize*2.0f;

		guiItem.relativePos = displayRelativePos;
		guiItem.relativeSingleSize = displayRelativeSize;
		guiItem.SetRelativeScreenData();

		float waitTime = 0.5f;
		float animTime = 0.5f;
		float growTime = 0.0f;

		yield return new WaitForSeconds(waitTime);
		while(growTime < animTime)
		{
			growTime+=Time.deltaTime;
			// Clamped so the last frame lands exactly on the target, giving percent = 1.
			if(growTime > animTime)
			{
				growTime = animTime;
			}

			float percent = growTime/animTime;
			Vector2 newPos = Vector2.Lerp(displayRelativePos, targetRelativePos, percent);
			float newSize = Mathf.Lerp(displayRelativeSize, targetRelativeSize, percent);

			guiItem.relativePos = newPos;
			guiItem.relativeSingleSize = newSize;
			guiItem.SetRelativeScreenData();

			yield return null;
		}

		float hideWaitTime = 2.0f;
		float hideAnimTime = 1.5f;
		float hideMoveTime = 0.0f;
		// it will disappear soon
		yield return new WaitForSeconds(hideWaitTime);
		
		// A relative y of 2.0 is past the top edge, so the text slides off-screen.
		targetRelativePos = new Vector2(0.5f, 2.0f);
		displayRelativePos = guiItem.relativePos;
		
		while(hideMoveTime < hideAnimTime)
		{
			hideMoveTime+=Time.deltaTime;
			if(hideMoveTime > hideAnimTime)
			{
				hideMoveTime = hideAnimTime;
			}
			
			float percent = hideMoveTime/hideAnimTime;
			Vector2 newPos = Vector2.Lerp(displayRelativePos, targetRelativePos, percent);
			
			guiItem.relativePos = newPos;
			guiItem.SetRelativeScreenData();
			
			yield return null;
		}
		
		needToHide = false;
	}
}
