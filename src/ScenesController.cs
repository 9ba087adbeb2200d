/*
 * Static helpers that turn 0-based level and area indices into scene names, unlock decisions and
 * star scores for the level menus. Level progress is read from SaveLoadController.levels (the
 * complete, time and frozen fields of each entry), and areas are sized by
 * SaveLoadController.LEVELS_PER_AREA and TOTAL_AREAS. Purchases checked through IAPManager, plus
 * an encrypted share flag in CryptoPlayerPrefs, decide access to the key-locked and share-locked
 * areas. GetLevelBonusTime holds the per-level time limits that both star-total methods score
 * against, and GetAreaUnlockStars gives per-area star counts to compare with those totals.
 * totalPlayableLevels must be set before the next-level helpers are called, because while it is 0
 * they can only report the end of play.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScenesController : MonoBehaviour 
{
	/// <summary>
	/// Unlike the other scene names this one is a static field, not a const, so it can be
	/// reassigned at run time and every reader sees the new value.
	/// </summary>
	public static string MARKET_SCREEN = "NewMarket";
	/// <summary>
	/// Scene names kept as constants so callers compare and load scenes by one shared spelling.
	/// </summary>
	public const string MAIN_SCREEN = "MainMenu";
	public const string AREA_SELECT_SCREEN = "LevelGroupSelection";
	public const string LEVEL_SELECT_SCREEN = "LevelSelection";
	public const string CREDITS_SCREEN = "CreditsScreen";
	public const string INTRO_SCREEN = "IntroScreen";
	public const string VIDEO_SCREEN = "IntroVideo_Android_iOS";
	
	/// <summary>
	/// Prefix of every level scene name; the suffix is the 1-based level number, so index 0 becomes
	/// "Level_1" and index 9 becomes "Level_10".
	/// </summary>
	public const string BASE_LEVEL_NAME = "Level_";
	
	/// <summary>
	/// Area indices here are 0-based, matching the areaNumber argument of HasKey and
	/// IsAreaAvailable; areas in this set open with either the area-1 key or the unlock-all key.
	/// </summary>
	public static HashSet<int> lockedAreas1 = new HashSet<int> {3, 4, 5 };
	/// <summary>
	/// Areas in this second set open with either the area-2 key or the unlock-all key, never with
	/// the area-1 key.
	/// </summary>
	public static HashSet<int> lockedAreas2 = new HashSet<int> {6, 7, 8, 9 };
	/// <summary>
	/// Read only by IsAreaThatNeedsFacebook; IsAreaAvailable does not look at this set.
	/// </summary>
	public static HashSet<int> lockedAreasFB = new HashSet<int> {2 };

	public static bool UnlockAllLevels = false;
	
	/// <summary>
	/// Keyed by the 0-based index of a level that ends an area, with the value being the scene
	/// GetNextLevelName returns once that level is finished; the keys step by 10, so lookups line
	/// up with area boundaries only when LEVELS_PER_AREA is 10.
	/// </summary>
	public static Dictionary<int, string> presentationScreens = new Dictionary<int, string>() {
		{9, "Cangrejo"},
		{19, "Globo"},
		{29, "Valle"},
		{39, "Malvados"},
		{49, "Tesoro1"},
		{59, "Espada"},
		{69, "Canon"},
		{79, "Tesoro2"},
		{89, "PulpoVsGlobo"},
		{99, "Tesoro3"},
		{109, "GillAros"},
		{119, "GillBarco"},
	};
	
	
	public static bool returnToLevelSelection = false;
	/// <summary>
	/// Upper bound for the next-level and level-name helpers; while it stays 0, GetNextLevel
	/// returns -1 and GetCurrentLevelName returns the bare prefix for any index.
	/// </summary>
	public static int totalPlayableLevels = 0;
	
	
	/// <summary>
	/// Returns the index of the level to play after currentLevel: the next index if the current
	/// level is complete, the same index to replay it if not, and -1 when an area boundary or the
	/// last playable level is reached.
	/// </summary>
	public static int GetNextLevel(int currentLevel)
	{
		// Position of the following level inside its area; 0 means currentLevel is the last level
		// of its area, e.g. with LEVELS_PER_AREA of 10, level 9 gives (9 + 1) % 10 = 0.
		int nextIndexInArea = (currentLevel + 1) % SaveLoadController.LEVELS_PER_AREA;
		// At an area boundary that is not the final level, -1 is returned so no level index is
		// handed over for crossing into the next area.
		if(nextIndexInArea == 0 && currentLevel < totalPlayableLevels - 1)
		{
			return -1;
		}
		if(currentLevel < totalPlayableLevels - 1){
			// Only a completed level advances the index; an incomplete one returns unchanged, e.g.
			// index 4 complete gives 5, index 4 incomplete gives 4.
			if(SaveLoadController.levels[currentLevel].complete)currentLevel++;
			
			return currentLevel;
		}
		// Reached when currentLevel is the last playable index or beyond it.
		return -1;
	}

	/// <summary>
	/// Star ratings; GetLevelBonusTime has a limit for One, Two and Three, and returns 0 for Zero
	/// because no branch matches it.
	/// </summary>
	public enum StarAmount
	{
		Zero, One, Two, Three
	}
	
	/// <summary>
	/// Chooses the scene to load after currentLevel: a presentation scene at an area boundary, the
	/// next or same level scene otherwise, and the credits scene past the last playable level.
	/// </summary>
	public static string GetNextLevelName(int currentLevel)
	{		
		int nextIndexInArea = (currentLevel+1) % SaveLoadController.LEVELS_PER_AREA;
		// This bound is totalPlayableLevels, not totalPlayableLevels - 1, so the final level also
		// reaches the presentation lookup when it ends an area; e.g. with 120 playable levels and
		// 10 per area, index 119 gives next index 0 and 119 < 120, so the entry for 119 is
		// returned. The Dictionary indexer throws KeyNotFoundException for an index with no entry.
		if(nextIndexInArea == 0 && currentLevel < totalPlayableLevels)
		{
			return presentationScreens[currentLevel];			
		}
		if(currentLevel < totalPlayableLevels - 1){			
			// Same advance rule as GetNextLevel: only a completed level moves the index forward.
			if(SaveLoadController.levels[currentLevel].complete)currentLevel++;
			
			// Converts back to the 1-based scene suffix, e.g. index 4 complete becomes 5 and
			// yields "Level_6", while index 4 incomplete yields "Level_5".
			return BASE_LEVEL_NAME + (currentLevel + 1);
		}
		// Covers indices at or past totalPlayableLevels - 1 that did not take the area-boundary
		// branch.
		return CREDITS_SCREEN;
	}
	
	/// <summary>
	/// Maps a 0-based index to its scene, e.g. 0 to "Level_1"; an index at or beyond
	/// totalPlayableLevels gets only the prefix "Level_".
	/// </summary>
	public static string GetCurrentLevelName(int currentLevel)
	{		
		if(currentLevel < totalPlayableLevels)
			return BASE_LEVEL_NAME + (currentLevel + 1);
		return BASE_LEVEL_NAME;
	}
	
	/// <summary>
	/// Tells whether the area before areaNumber is finished by checking only the completion flag of
	/// that area's last level; area 0 has no predecessor and always passes.
	/// </summary>
	public static bool IsPreviousAreaCompleted(int areaNumber)
	{		
		if(areaNumber <= 0)
			return true;		
		// areaNumber equal to TOTAL_AREAS still gets through, since its predecessor is the last
		// real area.
		if(areaNumber > SaveLoadController.TOTAL_AREAS)
			return false;
		
		// Index of the last level of area areaNumber - 1, e.g. with LEVELS_PER_AREA of 10, area 3
		// checks index 29, the last level of area 2.
		int levelNumber = (SaveLoadController.LEVELS_PER_AREA * areaNumber) - 1;
		
		bool completed = SaveLoadController.levels[levelNumber].complete;
		
		return completed;		
	}

	/// <summary>
	/// True when a purchase covers this area: the unlock-all key counts for any area in either
	/// locked set, the area-1 key only for lockedAreas1 and the area-2 key only for lockedAreas2;
	/// areas in neither set always get false.
	/// </summary>
	public static bool HasKey(int areaNumber)
	{
		return   ((IsAreaThatNeedsKey(areaNumber) && IAPManager.HasBoughtItem(MarketItemsType.KEY_UNLOCKALL))
			||   (lockedAreas1.Contains(areaNumber) && IAPManager.HasBoughtItem(MarketItemsType.KEY_UNLOCKAREA1))
		    ||   (lockedAreas2.Contains(areaNumber) && IAPManager.HasBoughtItem(MarketItemsType.KEY_UNLOCKAREA2)));
	}

	/// <summary>
	/// True if the saved share flag is non-zero or if the unlock-all or area-1 key was bought; the
	/// flag defaults to 0, so a fresh install with no purchases returns false.
	/// </summary>
	public static bool HasSharedOrLiked()
	{
		return SupportMethods.IntToBool(CryptoPlayerPrefs.GetInt("FacebookAlreadyShared", 0))
			|| IAPManager.HasBoughtItem(MarketItemsType.KEY_UNLOCKALL)
			|| IAPManager.HasBoughtItem(MarketItemsType.KEY_UNLOCKAREA1);
	}

	/// <summary>
	/// An area needs a key when it belongs to either locked set, e.g. 3 and 9 do, 2 and 10 do not.
	/// </summary>
	public static bool IsAreaThatNeedsKey(int areaNumber)
	{
		return (lockedAreas1.Contains(areaNumber)
		      ||   lockedAreas2.Contains(areaNumber));
	}

	/// <summary>
	/// Only the areas in lockedAreasFB give true.
	/// </summary>
	public static bool IsAreaThatNeedsFacebook(int areaNumber)
	{
		return lockedAreasFB.Contains(areaNumber);
	}

	
	/// <summary>
	/// Decides whether an area can be entered; areas 0, 1, 2, 10 and 11 are open, areas 3 to 9 need
	/// HasKey, and any index above 11 is closed.
	/// </summary>
	public static bool IsAreaAvailable(int areaNumber)
	{		
		// Negative indices count as open alongside area 0.
		if(areaNumber <= 0)
			return true;		
		if(areaNumber > SaveLoadController.TOTAL_AREAS)
			return false;
		
		bool needsKey = IsAreaThatNeedsKey(areaNumber);
		// HasKey calls IAPManager for every area that gets past the range checks, including the
		// open ones where the result is ignored.
		bool hasKey = HasKey(areaNumber);

		bool available = false;
		
		// The cases use the 1-based area number, so case 2 handles area index 1 and case 4 handles
		// area index 3.
		switch(areaNumber + 1)
		{
		// Area 1 opens regardless of key or share state, although it appears in neither locked
		// set.
		case 2:
			available = true;			
			break;
		// Area 2 is open here even though it is the area listed in lockedAreasFB.
		case 3:			
			available = true;
			break;
		// Cases 4 to 10 cover exactly the indices in lockedAreas1 and lockedAreas2, so each
		// returns whether a matching key was bought.
		case 4:			
			available = hasKey;
			break;
		case 5:			
			available = hasKey;
			break;
		case 6:			
			available = hasKey;
			break;
		case 7:			
			available = hasKey;
			break;
		case 8:			
			available = hasKey;
			break;
		case 9:			
			available = hasKey;
			break;
		case 10:			
			available = hasKey;
			break;
		// Areas 10 and 11 open with no key, provided TOTAL_AREAS lets them past the range check
		// above.
		case 11:			
			available = true;
			break;
		case 12:			
			available = true;
			break;
		// Any other area within TOTAL_AREAS, such as index 12 when TOTAL_AREAS allows it, is
		// reported closed.
		default:
			available = false;
			break;
		}
		
		return available;
	}
	
	/// <summary>
	/// Returns the star count tied to a 0-based area, rising from 0 for area 0 to 325 for area 11;
	/// negative and larger indices also get 0.
	/// </summary>
	public static int GetAreaUnlockStars(int areaNumber)
	{
		int starsNeeded = 0;
		
		// Switch on the 1-based area number, so case 2 gives area index 1 its 15 stars.
		switch(areaNumber + 1)
		{
		case 1:
			starsNeeded = 0;
			break;
		case 2:
			starsNeeded = 15;
			break;
		case 3:
			starsNeeded = 35;
			break;
		case 4:
			starsNeeded = 55;
			break;
		case 5:
			starsNeeded = 75;
			break;
		case 6:
			starsNeeded = 100;
			break;
		case 7:
			starsNeeded = 130;
			break;
		case 8:
			starsNeeded = 165;
			break;
		case 9:
			starsNeeded = 200;
			break;
		case 10:
			starsNeeded = 240;
			break;
		case 11:
			starsNeeded = 300;
			break;
		case 12:
			starsNeeded = 325;
			break;
		// Falling back to 0 stars means an area with no entry needs no stars at all.
		default:
			starsNeeded = 0;
			break;
		}
		
		return starsNeeded;
	}
	
	/// <summary>
	/// Adds up stars over every saved level: 3, 2 or 1 for each completed level, 0 for an
	/// incomplete one; with no loaded level array the total is 0.
	/// </summary>
	public static int GetTotalEarnedStars()
	{
		int total_stars = 0;
		
		// A null level array returns 0 rather than throwing.
		if(SaveLoadController.levels != null)
		{
			for(int i = 0; i < SaveLoadController.levels.Length; i++){
				if(SaveLoadController.levels[i].complete)
				{
					float levelTime = SaveLoadController.levels[i].time;
					bool wasFrozen = SaveLoadController.levels[i].frozen;
					
					// Three stars when the time, passed through SupportMethods.FloorToIntTime, is
					// within the three-star limit or when the level is marked frozen, whatever its
					// time; e.g. level index 0 has a three-star limit of 5.
					if(SupportMethods.FloorToIntTime(levelTime) <= ScenesController.GetLevelBonusTime(i, StarAmount.Three) || wasFrozen)
					{
						total_stars += 3;
					}
					else if(SupportMethods.FloorToIntTime(levelTime) <= ScenesController.GetLevelBonusTime(i, StarAmount.Two))
					{
						total_stars += 2;
					}
					else{
						total_stars++;
					}
				}
			}
		}
		
		return total_stars;
	}
	
	/// <summary>
	/// Same scoring as GetTotalEarnedStars, limited to the levels of one 0-based area.
	/// </summary>
	public static int GetTotalEarnedStarsForArea(int area)
	{
		int total_stars = 0;
		
		// An area at or past TOTAL_AREAS returns 0; a negative area still enters and gives a
		// negative start, which throws IndexOutOfRangeException on the array read.
		if(SaveLoadController.levels != null && area < SaveLoadController.TOTAL_AREAS)
		{
			// First and one-past-last index of the area, e.g. with 10 levels per area, area 2
			// scans indices 20 to 29.
			int start = area * SaveLoadController.LEVELS_PER_AREA;
			int max = start + SaveLoadController.LEVELS_PER_AREA;
			
			for(int i = start; i < max; i++)
			{
				if(SaveLoadController.levels[i].complete)
				{
					float levelTime = SaveLoadController.levels[i].time;
					bool wasFrozen = SaveLoadController.levels[i].frozen;
					
					if(SupportMethods.FloorToIntTime(levelTime) <= ScenesController.GetLevelBonusTime(i, StarAmount.Three) || wasFrozen)
					{
						total_stars += 3;
					}
					else if(SupportMethods.FloorToIntTime(levelTime) <= ScenesController.GetLevelBonusTime(i, StarAmount.Two))
					{
						total_stars += 2;
					}
					else{
						total_stars++;
					}
				}
			}
		}
		
		return total_stars;
	}

	/// <summary>
	/// Returns the time limit for a star rating of one 0-based level; a time at or under the limit
	/// earns that rating in the star totals.
	/// </summary>
	public static float GetLevelBonusTime(int levelNumber, StarAmount starAmount)
	{
		// Stays 0 when starAmount is Zero, since no branch below sets it.
		float returnedTime = 0;
		
		// Cases use the 1-based level number, so case 1 holds the limits for level index 0.
		switch(levelNumber + 1)
		{
		// For each level the one-star limit is the loosest and the three-star limit the tightest,
		// e.g. 55, 35 and 5 here; keeping that order means a faster time never scores fewer stars.
		case 1:

			if(starAmount == StarAmount.One)
				returnedTime = 55f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 35f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 5f;
			break;
		case 2:
			if(starAmount == StarAmount.One)
				returnedTime = 75f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 45f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 10f;
			break;
		case 3:
			if(starAmount == StarAmount.One)
				returnedTime = 50f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 35f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 5f;
			break;
		case 4:
			if(starAmount == StarAmount.One)
				returnedTime = 60f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 40f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 10f;
			break;
		case 5:
			if(starAmount == StarAmount.One)
				returnedTime = 110f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 75f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 20f;
			break;
		case 6:
			if(starAmount == StarAmount.One)
				returnedTime = 180f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 115f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 40f;
			break;
		case 7:
			if(starAmount == StarAmount.One)
				returnedTime = 70f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 50f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 25f;
			break;
		case 8:
			if(starAmount == StarAmount.One)
				returnedTime = 120f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 80f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 25f;
			break;
		case 9:
			if(starAmount == StarAmount.One)
				returnedTime = 130f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 85f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 35f;
			break;
		case 10:
			if(starAmount == StarAmount.One)
				returnedTime = 110f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 75f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 30f;
			break;
		case 11:
			if(starAmount == StarAmount.One)
				returnedTime = 60f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 40f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 15f;
			break;
		case 12:
			if(starAmount == StarAmount.One)
				returnedTime = 100f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 70f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 35f;
			break;
		case 13:
			if(starAmount == StarAmount.One)
				returnedTime = 95f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 60f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 15f;
			break;
		case 14:
			if(starAmount == StarAmount.One)
				returnedTime = 60f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 35f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 15f;
			break;
		case 15:
			if(starAmount == StarAmount.One)
				returnedTime = 95f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 50f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 5f;
			break;
				
				
		// Limits are listed in groups of ten levels, with a blank line between the groups.
		case 16:
			if(starAmount == StarAmount.One)
				returnedTime = 75f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 45f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 15f;
			break;
		case 17:
			if(starAmount == StarAmount.One)
				returnedTime = 40f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 25f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 10f;
			break;
		case 18:
			if(starAmount == StarAmount.One)
				returnedTime = 45f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 25f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 15f;
			break;
		case 19:
			if(starAmount == StarAmount.One)
				returnedTime = 55f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 35f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 15f;
			break;
		case 20:
			if(starAmount == StarAmount.One)
				returnedTime = 150f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 90f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 45f;
			break;
		case 21:
			if(starAmount == StarAmount.One)
				returnedTime = 40f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 20f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 10f;
			break;
		case 22:
			if(starAmount == StarAmount.One)
				returnedTime = 120f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 70f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 35f;
			break;
		case 23:
			if(starAmount == StarAmount.One)
				returnedTime = 70f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 40f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 20f;
			break;
		case 24:
			if(starAmount == StarAmount.One)
				returnedTime = 65f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 35f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 15f;
			break;
		case 25:
			if(starAmount == StarAmount.One)
				returnedTime = 100f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 50f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 20f;
			break;
				
				
		case 26:
			if(starAmount == StarAmount.One)
				returnedTime = 80f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 40f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 20f;
			break;
		case 27:
			if(starAmount == StarAmount.One)
				returnedTime = 60f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 30f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 15f;
			break;
		case 28:
			if(starAmount == StarAmount.One)
				returnedTime = 70f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 40f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 20f;
			break;
		case 29:
			if(starAmount == StarAmount.One)
				returnedTime = 100f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 60f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 30f;
			break;
		case 30:
			if(starAmount == StarAmount.One)
				returnedTime = 140f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 80f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 45f;
			break;
		case 31:
			if(starAmount == StarAmount.One)
				returnedTime = 80f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 40f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 20f;
			break;
		case 32:
			if(starAmount == StarAmount.One)
				returnedTime = 90f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 50f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 30f;
			break;
		case 33:
			if(starAmount == StarAmount.One)
				returnedTime = 75f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 45f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 30f;
			break;
		case 34:
			if(starAmount == StarAmount.One)
				returnedTime = 25f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 15f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 10f;
			break;
		case 35:
			if(starAmount == StarAmount.One)
				returnedTime = 130f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 70f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 40f;
			break;
				
				
		case 36:
			if(starAmount == StarAmount.One)
				returnedTime = 135f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 75f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 45f;
			break;
		case 37:
			if(starAmount == StarAmount.One)
				returnedTime = 160f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 80f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 40f;
			break;
		case 38:
			if(starAmount == StarAmount.One)
				returnedTime = 110f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 70f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 50f;
			break;
		case 39:
			if(starAmount == StarAmount.One)
				returnedTime = 130f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 90f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 70f;
			break;
		case 40:
			if(starAmount == StarAmount.One)
				returnedTime = 80f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 50f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 35f;
			break;
		case 41:
			if(starAmount == StarAmount.One)
				returnedTime = 120f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 90f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 75f;
			break;
		case 42:
			if(starAmount == StarAmount.One)
				returnedTime = 100f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 60f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 40f;
			break;
		case 43:
			if(starAmount == StarAmount.One)
				returnedTime = 120f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 90f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 75f;
			break;
		case 44:
			if(starAmount == StarAmount.One)
				returnedTime = 60f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 30f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 15f;
			break;
		case 45:
			if(starAmount == StarAmount.One)
				returnedTime = 90f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 50f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 30f;
			break;
				
				
		case 46:
			if(starAmount == StarAmount.One)
				returnedTime = 55f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 25f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 10f;
			break;
		case 47:
			if(starAmount == StarAmount.One)
				returnedTime = 100f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 60f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 40f;
			break;
		case 48:
			if(starAmount == StarAmount.One)
				returnedTime = 160f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 120f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 100f;
			break;
		case 49:
			if(starAmount == StarAmount.One)
				returnedTime = 30f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 20f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 15f;
			break;
		case 50:
			if(starAmount == StarAmount.One)
				returnedTime = 140f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 80f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 50f;
			break;
				
		// Later levels tend to have narrower gaps between the limits, e.g. 190, 110 and 70 here
		// against 55, 35 and 5 for the first level.
		case 51:
			if(starAmount == StarAmount.One)
				returnedTime = 190f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 110f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 70f;
			break;
		case 52:
			if(starAmount == StarAmount.One)
				returnedTime = 95f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 65f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 50f;
			break;
		case 53:
			if(starAmount == StarAmount.One)
				returnedTime = 105f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 65f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 45f;
			break;
		case 54:
			if(starAmount == StarAmount.One)
				returnedTime = 110f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 60f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 35f;
			break;
		case 55:
			if(starAmount == StarAmount.One)
				returnedTime = 105f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 75f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 60f;
			break;
		case 56:
			if(starAmount == StarAmount.One)
				returnedTime = 110f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 70f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 50f;
			break;
		case 57:
			if(starAmount == StarAmount.One)
				returnedTime = 90f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 60f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 45f;
			break;
		case 58:
			if(starAmount == StarAmount.One)
				returnedTime = 75f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 45f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 30f;
			break;
		case 59:
			if(starAmount == StarAmount.One)
				returnedTime = 260f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 180f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 140f;
			break;
		case 60:
			if(starAmount == StarAmount.One)
				returnedTime = 200f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 140f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 110f;
			break;
		case 61:
			if(starAmount == StarAmount.One)
				returnedTime = 90f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 60f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 45f;
			break;
		case 62:
			if(starAmount == StarAmount.One)
				returnedTime = 105f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 75f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 60f;
			break;
		case 63:
			if(starAmount == StarAmount.One)
				returnedTime = 120f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 80f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 60f;
			break;
		case 64:
			if(starAmount == StarAmount.One)
				returnedTime = 90f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 50f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 30f;
			break;
		case 65:
			if(starAmount == StarAmount.One)
				returnedTime = 180f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 120f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 90f;
			break;
		case 66:
			if(starAmount == StarAmount.One)
				returnedTime = 75f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 45f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 30f;
			break;
		case 67:
			if(starAmount == StarAmount.One)
				returnedTime = 120f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 80f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 60f;
			break;
		case 68:
			if(starAmount == StarAmount.One)
				returnedTime = 100f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 70f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 55f;
			break;
		case 69:
			if(starAmount == StarAmount.One)
				returnedTime = 80f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 50f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 35f;
			break;
		case 70:
			if(starAmount == StarAmount.One)
				returnedTime = 95f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 65f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 50f;
			break;
		case 71:
			if(starAmount == StarAmount.One)
				returnedTime = 65f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 45f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 35f;
			break;
		case 72:
			if(starAmount == StarAmount.One)
				returnedTime = 65f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 45f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 35f;
			break;
		case 73:
			if(starAmount == StarAmount.One)
				returnedTime = 85f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 55f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 40f;
			break;
		case 74:
			if(starAmount == StarAmount.One)
				returnedTime = 75f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 55f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 45f;
			break;
		case 75:
			if(starAmount == StarAmount.One)
				returnedTime = 90f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 70f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 60f;
			break;
		case 76:
			if(starAmount == StarAmount.One)
				returnedTime = 75f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 55f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 45f;
			break;
		case 77:
			if(starAmount == StarAmount.One)
				returnedTime = 80f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 60f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 50f;
			break;
		case 78:
			if(starAmount == StarAmount.One)
				returnedTime = 90f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 60f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 45f;
			break;
		case 79:
			if(starAmount == StarAmount.One)
				returnedTime = 55f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 35f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 25f;
			break;
		case 80:
			if(starAmount == StarAmount.One)
				returnedTime = 125f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 95f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 80f;
			break;
		case 81:
			if(starAmount == StarAmount.One)
				returnedTime = 85f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 55f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 40f;
			break;
		case 82:
			if(starAmount == StarAmount.One)
				returnedTime = 75f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 55f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 45f;
			break;
		case 83:
			if(starAmount == StarAmount.One)
				returnedTime = 85f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 65f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 55f;
			break;
		case 84:
			if(starAmount == StarAmount.One)
				returnedTime = 75f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 55f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 45f;
			break;
		case 85:
			if(starAmount == StarAmount.One)
				returnedTime = 100f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 60f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 40f;
			break;
		case 86:
			if(starAmount == StarAmount.One)
				returnedTime = 60f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 40f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 30f;
			break;
		case 87:
			if(starAmount == StarAmount.One)
				returnedTime = 110f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 70f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 50f;
			break;
		case 88:
			if(starAmount == StarAmount.One)
				returnedTime = 100f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 70f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 55f;
			break;
		case 89:
			if(starAmount == StarAmount.One)
				returnedTime = 95f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 65f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 50f;
			break;
		case 90:
			if(starAmount == StarAmount.One)
				returnedTime = 95f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 75f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 65f;
			break;
		case 91:
			if(starAmount == StarAmount.One)
				returnedTime = 60f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 50f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 45f;
			break;
		case 92:
			if(starAmount == StarAmount.One)
				returnedTime = 70f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 50f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 40f;
			break;
		case 93:
			if(starAmount == StarAmount.One)
				returnedTime = 70f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 50f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 40f;
			break;
		case 94:
			if(starAmount == StarAmount.One)
				returnedTime = 80f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 60f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 50f;
			break;
		case 95:
			if(starAmount == StarAmount.One)
				returnedTime = 70f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 50f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 40f;
			break;
		case 96:
			if(starAmount == StarAmount.One)
				returnedTime = 80f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 60f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 50f;
			break;
		case 97:
			if(starAmount == StarAmount.One)
				returnedTime = 75f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 55f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 45f;
			break;
		case 98:
			if(starAmount == StarAmount.One)
				returnedTime = 115f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 75f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 55f;
			break;
		case 99:
			if(starAmount == StarAmount.One)
				returnedTime = 60f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 30f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 15f;
			break;
		case 100:
			if(starAmount == StarAmount.One)
				returnedTime = 105f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 85f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 75f;
			break;
		case 101:
			if(starAmount == StarAmount.One)
				returnedTime = 55f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 45f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 40f;
			break;
		case 102:
			if(starAmount == StarAmount.One)
				returnedTime = 40f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 30f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 25f;
			break;
		case 103:
			if(starAmount == StarAmount.One)
				returnedTime = 55f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 45f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 40f;
			break;
		case 104:
			if(starAmount == StarAmount.One)
				returnedTime = 45f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 35f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 30f;
			break;
		case 105:
			if(starAmount == StarAmount.One)
				returnedTime = 80f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 70f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 65f;
			break;
		case 106:
			if(starAmount == StarAmount.One)
				returnedTime = 65f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 55f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 50f;
			break;
		case 107:
			if(starAmount == StarAmount.One)
				returnedTime = 75f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 65f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 60f;
			break;
		case 108:
			if(starAmount == StarAmount.One)
				returnedTime = 50f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 40f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 35f;
			break;
		case 109:
			if(starAmount == StarAmount.One)
				returnedTime = 45f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 35f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 30f;
			break;
		case 110:
			if(starAmount == StarAmount.One)
				returnedTime = 55f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 45f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 40f;
			break;
		case 111:
			if(starAmount == StarAmount.One)
				returnedTime = 50f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 40f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 35f;
			break;
		case 112:
			if(starAmount == StarAmount.One)
				returnedTime = 60f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 50f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 45f;
			break;
		case 113:
			if(starAmount == StarAmount.One)
				returnedTime = 35f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 25f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 20f;
			break;
		case 114:
			if(starAmount == StarAmount.One)
				returnedTime = 35f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 25f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 20f;
			break;
		case 115:
			if(starAmount == StarAmount.One)
				returnedTime = 60f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 50f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 45f;
			break;
		case 116:
			if(starAmount == StarAmount.One)
				returnedTime = 85f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 65f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 55f;
			break;
		case 117:
			if(starAmount == StarAmount.One)
				returnedTime = 60f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 50f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 45f;
			break;
		case 118:
			if(starAmount == StarAmount.One)
				returnedTime = 45f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 35f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 30f;
			break;
		case 119:
			if(starAmount == StarAmount.One)
				returnedTime = 50f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 40f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 35f;
			break;
		case 120:
			if(starAmount == StarAmount.One)
				returnedTime = 60f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 50f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 45f;
			break;
		// Any index outside 0 to 119, negative ones included, gets the wide limits 900, 500 and
		// 300.
		default:
			if(starAmount == StarAmount.One)
				returnedTime = 900f;
			else if(starAmount == StarAmount.Two)
				returnedTime = 500f;
			else if(starAmount == StarAmount.Three)
				returnedTime = 300f;
			break;
		
		}
		
		// Callers compare this value against the converted level time, so changing a number here
		// changes the stars earned for saved times as well.
		return returnedTime;
	}
	
	/// <summary>
	/// For each saved level, reads its three limits and works out the one-to-two gap and twice the
	/// two-to-three gap; these values stay in locals, so the method returns nothing and changes no
	/// state.
	/// </summary>
	public static void VerifyLevelData()
	{
		// Unlike the star totals there is no null check, so a null level array throws
		// NullReferenceException here.
		for(int i = 0; i < SaveLoadController.levels.Length; i++)
		{
			float starOne = ScenesController.GetLevelBonusTime(i, StarAmount.One);
			float starTwo = ScenesController.GetLevelBonusTime(i, StarAmount.Two);
			float starThree = ScenesController.GetLevelBonusTime(i, StarAmount.Three);
			// e.g. level index 0: 55 - 35 = 20.
			float rangeOne = starOne - starTwo;
			// e.g. level index 0: (35 - 5) * 2 = 60.
			float rangeTwo = (starTwo - starThree) * 2f;
		}
	}
	
	/// <summary>
	/// Shows the 0-based index as a 1-based label, e.g. 0 becomes "1", matching the number in the
	/// level's scene name.
	/// </summary>
	public static string GetLevelDisplayName(int level)
	{
		return (level + 1).ToString();
	}
}
