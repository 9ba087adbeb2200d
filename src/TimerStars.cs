/*
 * Takes the three timer stars off the HUD as elapsed time passes each of the level's bonus
 * thresholds. Each Update rates the elapsed time as 0 to 3 stars and loses at most one star per
 * frame, star 3 first.
 */
using UnityEngine;
using System.Collections;

public class TimerStars : MonoBehaviour {
	public GameObject star1;
	public GameObject star2;
	public GameObject star3;
	public TimeVisualControl timeControl;
	public LevelDataController lvlData;

	private bool lostStar1 = false;
	private bool lostStar2 = false;
	private bool lostStar3 = false;

	void Start () {
		
	}
	
	void Update () {
		int stars = CalculateStars();
		
		// The else-if chain drops only one star per frame, so a jump from 3 to 0 stars takes three
		// frames. A rating of -1, which means there is no level data, loses no stars.
		if(stars >= 0 && stars <= 2 && !lostStar3){
			StartCoroutine(AnimateFallingStar(star3));
			lostStar3 = true;
		}
		else if(stars >= 0 && stars <= 1 && !lostStar2){
			StartCoroutine(AnimateFallingStar(star2));
			lostStar2 = true;
		}
		else if(stars == 0 && !lostStar1){
			star1.SetActive(false);
			lostStar1 = true;
		}
	}
	
	int CalculateStars(){
		float timeSpent = timeControl.GetElapsedTime(); 
		
		if (lvlData){
			// Example: with thresholds of 30, 60 and 90 and a floored elapsed value of 45, the
			// rating is 2.
			if (SupportMethods.FloorToIntTime( timeSpent ) <= ScenesController.GetLevelBonusTime(lvlData.data.number, ScenesController.StarAmount.Three)){
				return 3;
			}
			else if (SupportMethods.FloorToIntTime( timeSpent ) <= ScenesController.GetLevelBonusTime(lvlData.data.number, ScenesController.StarAmount.Two)){
				return 2;
			}
			else if (SupportMethods.FloorToIntTime( timeSpent ) <= ScenesController.GetLevelBonusTime(lvlData.data.number, ScenesController.StarAmount.One)){
				return 1;
			}
			else{
				return 0;
			}
		}
		else {
			return -1;
		}
	}

	IEnumerator AnimateFallingStar(GameObject selectedStar){
		Animator animator = selectedStar.GetComponent<Animator>();
		if(animator)
			animator.Play("_TimeStarMotion");
		
		yield return new WaitForSeconds(1f);
	}
}
