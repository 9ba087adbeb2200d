/*
 * Area button for a menu that opens its levels in the same scene. Both states hide every label
 * except, when unlocked, the area name. A flag can make a locked button vanish and stop taking
 * touches. A tap only asks the menu to create the area data controller and loads no scene. Unlock
 * adds an extra cue chosen from the area's earned stars.
 */
using UnityEngine;
using System.Collections;

public class GroupSelectButtonLocal : GroupSelectButton 
{
	public GameObject newGlow;
	public bool disableIfLocked;
	private bool spinUnlockStar;
	
	public override void Start()
	{
		base.Start();
	}
	
	private void Update()
	{
		// The spin flag is never set here, so the unlock star only spins if something else sets
		// it.
		if(spinUnlockStar)
		{
			unlockStarLogo.transform.Rotate(unlockStarLogo.transform.forward, 20*Time.deltaTime, Space.Self);
		}
	}
	
	public override void Lock()
	{
		base.Lock();
		// HideAll runs after base.Lock so the star labels the base just showed are hidden again.
		// Every referenced object, newGlow included, must be assigned.
		HideAll(); 
		
		// With disableIfLocked set, the collider is turned off so taps are ignored, and both lock
		// visuals are hidden, leaving nothing visible.
		if (disableIfLocked)
		{
			Debug.Log("Hiding Area: " + this.gameObject);
			this.collider.enabled = false;
			lockedVisual.gameObject.SetActive(false);
			closedVisual.gameObject.SetActive(false);
		}
	}
	
	public override void Unlock()
	{
		base.Unlock();
		HideAll();
		buttonName.gameObject.SetActive(true);
		
		useScaleFeedback = false;
		// Clearing the flag means a later Lock call keeps the button visible and touchable.
		disableIfLocked = false;
		this.collider.enabled = true;
		
		if (levelToLoadNumber >= 0)
		{
			int totalEarnedStars = ScenesController.GetTotalEarnedStarsForArea(levelToLoadNumber);
			
			// Exactly 30 earned stars shows the unlock star. Zero stars shows the glow and plays
			// the menu's audio source if it has one. Any other count adds nothing.
			if (totalEarnedStars == 30)
			{
				unlockStarLogo.gameObject.SetActive(true);
			}
			else if (totalEarnedStars == 0)
			{
				newGlow.SetActive(true);
				if (this.menu.audio)
				{
					this.menu.audio.Play();
				}
			}
		}
	}
	
	protected override void LoadLevel(GUI3DItem button, ScreenInput touch, Vector3 touch3D)
	{
		// There is no levelUnlocked check or scene load here; the menu's InstantiateDataController
		// decides what a tap opens.
		GlobalSoundsController.PlayButtonSound();
		
		menu.InstantiateDataController(levelToLoadNumber);
	}
	
	private void HideAll()
	{
		starsLogo.gameObject.SetActive(false);
		unlockStarLogo.gameObject.SetActive(false);
		groupUnlockStarsMsg.gameObject.SetActive(false);
		groupTotalStars.gameObject.SetActive(false);
		groupUnlockStarsNumber.gameObject.SetActive(false);
		buttonName.gameObject.SetActive(false);
		newGlow.SetActive(false);
	}
	
	private IEnumerator Glow()
	{
		if (levelToLoadNumber >= 0)
		{
			int totalEarnedStars = ScenesController.GetTotalEarnedStarsForArea(levelToLoadNumber);
			
			if (totalEarnedStars != 0)
			{
				Vector3 originalScale = newGlow.transform.localScale;
				
				//This magic number depends on the scale factor  - do not touch it
				float scaleReduction = 0.05f;
				
				Animator glowAnimator = newGlow.GetComponent<Animator>();
				
				while (true)
				{
					newGlow.transform.localScale = originalScale;
					yield return new WaitForSeconds(5.0f);
					newGlow.SetActive(true);
					yield return new WaitForSeconds(1.0f);
					glowAnimator.enabled = false;
					
					while (newGlow.transform.localScale.x > 1.0f && newGlow.transform.localScale.y > 1.0f)
					{
						newGlow.transform.localScale= new Vector3( newGlow.transform.localScale.x - scaleReduction,
																	newGlow.transform.localScale.y - scaleReduction,
																	newGlow.transform.localScale.z );
						
						yield return new WaitForEndOfFrame();
					}
					
					glowAnimator.enabled = true;
					newGlow.SetActive(false);
				}
			}
		}
	}

}
