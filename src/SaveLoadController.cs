using UnityEngine;

/// <summary>
/// Saved progress in PlayerPrefs: one record per level, the last level played (overall and within
/// each area), the first-play flag and the sound volume. The data is loaded on first use.
/// </summary>
public static class SaveLoadController
{
	/// <summary>
	/// Released areas, at most 12: unlock stars, area rules and presentation screens cover 12
	/// areas. Areas at or above this show the "soon" message.
	/// </summary>
	public static int TOTAL_AREAS = 12;
	public const int LEVELS_PER_AREA = 10;
	/// <summary>
	/// Levels with star times and flow data (12 areas of 10); levels holds one record for each.
	/// </summary>
	public const int TOTAL_LEVELS = 120;
	
	private const string LEVEL_KEY = "LEVEL_";
	private const string COMPLETE_KEY = "_COMPLETE";
	private const string TIME_KEY = "_TIME";
	private const string FROZEN_KEY = "_FROZEN";
	private const string LAST_LEVEL_KEY = "LAST_LEVEL";
	private const string LAST_LEVEL_IN_AREA_KEY = "LAST_LEVEL_IN_AREA_";
	private const string FIRST_TIME_PLAY_KEY = "FIRST_TIME_PLAY";
	private const string SOUND_VOLUME_KEY = "SOUND_VOLUME";
	
	public static LevelData[] levels;
	
	/// <summary>
	/// Global index of the last level played.
	/// </summary>
	public static int last_level;
	
	/// <summary>
	/// Per area, the index within the area (0 to 9) of the last level played there.
	/// </summary>
	public static int[] last_level_in_area;
	
	public static bool firstTimePlay = true;
	
	static SaveLoadController()
	{
		LoadGameData();
	}
	
	public static void LoadGameData()
	{
		levels = new LevelData[TOTAL_LEVELS];
		for (int i = 0; i < levels.Length; i++)
		{
			levels[i] = new LevelData(i);
			levels[i].complete = SupportMethods.IntToBool(PlayerPrefs.GetInt(LEVEL_KEY + i + COMPLETE_KEY, 0));
			levels[i].time = PlayerPrefs.GetFloat(LEVEL_KEY + i + TIME_KEY, 0f);
			levels[i].frozen = SupportMethods.IntToBool(PlayerPrefs.GetInt(LEVEL_KEY + i + FROZEN_KEY, 0));
		}
		ScenesController.totalPlayableLevels = TOTAL_AREAS * LEVELS_PER_AREA;
		
		last_level = PlayerPrefs.GetInt(LAST_LEVEL_KEY, 0);
		last_level_in_area = new int[TOTAL_AREAS];
		for (int a = 0; a < last_level_in_area.Length; a++)
		{
			last_level_in_area[a] = PlayerPrefs.GetInt(LAST_LEVEL_IN_AREA_KEY + a, 0);
		}
		
		firstTimePlay = SupportMethods.IntToBool(PlayerPrefs.GetInt(FIRST_TIME_PLAY_KEY, 1));
		LoadSoundVolume();
	}
	
	/// <summary>
	/// Deletes the level progress and the last levels played. The volume and the first-play flag
	/// are settings, not progress, and are kept.
	/// </summary>
	public static void DeleteGameData()
	{
		for (int i = 0; i < TOTAL_LEVELS; i++)
		{
			PlayerPrefs.DeleteKey(LEVEL_KEY + i + COMPLETE_KEY);
			PlayerPrefs.DeleteKey(LEVEL_KEY + i + TIME_KEY);
			PlayerPrefs.DeleteKey(LEVEL_KEY + i + FROZEN_KEY);
		}
		PlayerPrefs.DeleteKey(LAST_LEVEL_KEY);
		for (int a = 0; a < TOTAL_AREAS; a++)
		{
			PlayerPrefs.DeleteKey(LAST_LEVEL_IN_AREA_KEY + a);
		}
		PlayerPrefs.Save();
	}
	
	public static void SaveLevelData(int level)
	{
		LevelData data = levels[level];
		PlayerPrefs.SetInt(LEVEL_KEY + level + COMPLETE_KEY, SupportMethods.BoolToInt(data.complete));
		PlayerPrefs.SetFloat(LEVEL_KEY + level + TIME_KEY, data.time);
		PlayerPrefs.SetInt(LEVEL_KEY + level + FROZEN_KEY, SupportMethods.BoolToInt(data.frozen));
		PlayerPrefs.Save();
	}
	
	public static void SaveLastLevelPlayed(int globalLevel)
	{
		last_level = globalLevel;
		PlayerPrefs.SetInt(LAST_LEVEL_KEY, globalLevel);
		
		int area = globalLevel / LEVELS_PER_AREA;
		if (area >= 0 && area < last_level_in_area.Length)
		{
			last_level_in_area[area] = globalLevel % LEVELS_PER_AREA;
			PlayerPrefs.SetInt(LAST_LEVEL_IN_AREA_KEY + area, last_level_in_area[area]);
		}
		PlayerPrefs.Save();
	}
	
	public static void SaveFirstPlay()
	{
		firstTimePlay = false;
		PlayerPrefs.SetInt(FIRST_TIME_PLAY_KEY, 0);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Reads the saved volume (1 by default) and applies it, since the volume toggle reads
	/// AudioListener.volume.
	/// </summary>
	public static float LoadSoundVolume()
	{
		float volume = PlayerPrefs.GetFloat(SOUND_VOLUME_KEY, 1f);
		AudioListener.volume = volume;
		return volume;
	}
	
	public static void SaveSoundVolume(float volume)
	{
		AudioListener.volume = volume;
		PlayerPrefs.SetFloat(SOUND_VOLUME_KEY, volume);
		PlayerPrefs.Save();
	}
}
