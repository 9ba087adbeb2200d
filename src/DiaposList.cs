/*
 * Slides through the menu's pages on its own, moving one page every diapoTime seconds from the
 * start. PauseIntro pauses that, and back loads the IntroScreen scene behind the loading curtain.
 */
using UnityEngine;
using System.Collections;

public class DiaposList : SelectionMenu
{
	private Task introTask;
	public float diapoTime = 1f;

	public override void Start ()
	{
		base.Start();
		introTask = new Task(IntroTask(), true);
	}
	
	
	public void PauseIntro(){
		if (introTask != null && introTask.Running){
			introTask.Pause();
		}
	}
	
	protected IEnumerator IntroTask(){
		int i = 0;
		// It starts on page 0, so with four pages it scrolls to pages 1, 2 and 3, one diapoTime
		// apart, and then ends.
		while(i < pages.Length-1){
			yield return new WaitForSeconds(diapoTime);
			i++;
			StartAutoScroll(i);
		}
	}
	
	protected override void ActivateBack(){
		ShowLoadingCourtain();
		GlobalSoundsController.PlayButtonSound();
		Application.LoadLevel("IntroScreen");
	}
}
