using UnityEngine;
using Xunit;

/// <summary>The menu music and button sound across scene loads, the game music's pitch, and the level's HUD visuals (intros, timer stars, victory titles).</summary>
public class SoundAndVisualTests : SceneTest
{
	/// <summary>A menu scene's MenuMusicController, with its MenuMusic prefab (an AudioSource with a clip that the controller starts).</summary>
	static void MenuScene()
	{
		GameObject music = Prefab("MenuMusic", typeof(AudioSource), typeof(MenuMusic));
		music.GetComponent<AudioSource>().clip = new AudioClip();
		music.GetComponent<AudioSource>().playOnAwake = false;
		Make("MusicBox", Vector3.zero).AddComponent<MenuMusicController>().menuMusic = music.GetComponent<MenuMusic>();
	}

	[Fact]
	public void OneMenuMusicPlaysOnThroughMenuScenesAndAfterItIsStoppedTheNextMenuStartsAFreshOne()
	{
		EngineHost.RegisterScene("MainMenu", MenuScene);
		EngineHost.RegisterScene("LevelGroupSelection", MenuScene);
		EngineHost.LoadScene("MainMenu");
		EngineHost.Run(0.1f);
		MenuMusic music = Object.FindObjectOfType<MenuMusic>();
		Assert.True(music.audio.isPlaying);

		EngineHost.LoadScene("LevelGroupSelection");
		EngineHost.Run(0.1f);
		Assert.Single(Object.FindObjectsOfType<MenuMusic>());
		Assert.Same(music, Object.FindObjectOfType<MenuMusic>());
		Assert.True(music.audio.isPlaying);

		// A level button stops it on its way to a level.
		music.StopAndDestroy();
		EngineHost.LoadScene("MainMenu");
		EngineHost.Run(0.1f);
		Assert.False(music);
		MenuMusic fresh = Object.FindObjectOfType<MenuMusic>();
		Assert.True(fresh.audio.isPlaying);
		Assert.Single(Object.FindObjectsOfType<MenuMusic>());
		AssertClean();
	}

	/// <summary>A GlobalSoundsController with its button sound on an object of its own, as a scene holds it.</summary>
	static GlobalSoundsController Sounds()
	{
		GlobalSoundsController sounds = Make("GlobalSounds", Vector3.zero).AddComponent<GlobalSoundsController>();
		sounds.buttonSound = Make("ButtonSound", Vector3.zero).AddComponent<AudioSource>();
		return sounds;
	}

	[Fact]
	public void TheFirstGlobalSoundsControllerKeepsItsButtonSoundAcrossLoadsAndPlaysItForAButton()
	{
		GlobalSoundsController first = null, second = null;
		LevelScene.Level level = null;
		EngineHost.Build(() => first = Sounds());
		EngineHost.RegisterScene("Level_1", () =>
		{
			second = Sounds();
			level = LevelScene.Create();
			LevelScene.IdleRing();
		});
		EngineHost.LoadScene("Level_1");
		EngineHost.Run(0.1f);
		Assert.True(first);
		Assert.True(first.buttonSound);
		Assert.False(second);
		Assert.False(first.buttonSound.isPlaying);

		LevelScene.Tap(level.PauseButton);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(first.buttonSound.isPlaying);
		AssertClean();
	}

	[Fact]
	public void AsTheClockRunsTheTimerDropsItsStarsTheMusicSpeedsUpNearTheEndAndSlowsOnTheFail()
	{
		LevelScene.Level level = null;
		TimerStars stars = null;
		AudioSource music = null;
		EngineHost.Build(() =>
		{
			LevelScene.LevelData(0);
			level = LevelScene.Create();
			LevelScene.IdleRing();
			stars = Object.FindObjectOfType<TimerStars>();
			stars.star2.AddComponent<Animator>();
			stars.star3.AddComponent<Animator>();
			music = Object.FindObjectOfType<MainGameMusic>().audio;
		});
		Animator star2 = stars.star2.GetComponent<Animator>(), star3 = stars.star3.GetComponent<Animator>();

		// Level 1: three stars up to 5 s, two up to 35 s, one up to 55 s; the clock reads the time once a second.
		EngineHost.Run(5.2f, 0.1f);
		Assert.Null(star3.lastPlayedState);
		EngineHost.Run(2f, 0.1f);
		Assert.Equal("_TimeStarMotion", star3.lastPlayedState);
		Assert.Null(star2.lastPlayedState);
		EngineHost.Run(30f, 0.1f);
		Assert.Equal("_TimeStarMotion", star2.lastPlayedState);
		Assert.True(stars.star1.activeSelf);
		Assert.Equal(1f, music.pitch);

		// Under ten seconds left, the pitch climbs to its cap.
		EngineHost.Run(14f, 0.1f);
		Assert.InRange(music.pitch, 1.25f, 1.26f);

		EngineHost.Run(7f, 0.1f);
		Assert.True(level.TryAgain.gameObject.activeSelf);
		Assert.False(stars.star1.activeSelf);
		Assert.Equal(0.66f, music.pitch);
		AssertClean();
	}

	/// <summary>Four titles under the title object.</summary>
	static GameObject[] Titles(Component parent, string name)
	{
		GameObject[] titles = new GameObject[4];
		for (int i = 0; i < 4; i++) titles[i] = Child(parent, name + i);
		return titles;
	}

	[Fact]
	public void ATwoStarWinShowsTheFirstTwoStarTitleAndOneOtherAndNoOtherTitle()
	{
		LevelScene.Level level = null;
		TitleSelector titles = null;
		Ring ring = null;
		EngineHost.Build(() =>
		{
			LevelScene.LevelData(0);
			level = LevelScene.Create();
			LevelScene.Peg(Vector3.zero);
			ring = LevelScene.Ring(new Vector3(5f, 0f, 0f));
			titles = GameObject.Find("TitleObject").GetComponent<TitleSelector>();
			titles.T1S = Titles(titles, "OneStar");
			titles.T2S = Titles(titles, "TwoStars");
			titles.T3S = Titles(titles, "ThreeStars");
		});

		// Stacked after ten seconds: two stars on level 1.
		EngineHost.Run(10f, 0.1f);
		ring.transform.position = Vector3.zero;
		Assert.True(EngineHost.RunUntil(() => level.Victory.gameObject.activeSelf, 3f), "the level was not won");
		Assert.All(titles.T1S, t => Assert.False(t.activeSelf));
		Assert.All(titles.T3S, t => Assert.False(t.activeSelf));
		Assert.True(titles.T2S[0].activeSelf);
		Assert.Single(System.Array.FindAll(titles.T2S, t => t.activeSelf), t => t != titles.T2S[0]);
		AssertClean();
	}

	[Fact]
	public void TheTimerAndLevelNumberGrowIntoPlaceTheNumberLeavesAndOnlyWhileTheIntroRunsAPauseHidesThem()
	{
		LevelScene.Level level = null;
		GUI3DItem timer = null, number = null;
		EngineHost.Build(() =>
		{
			LevelScene.LevelData(4);
			level = LevelScene.Create();
			LevelScene.IdleRing();
			timer = level.Timer.GetComponent<GUI3DItem>();
			number = Object.FindObjectOfType<LevelVisualControl>().GetComponent<GUI3DItem>();
			timer.useRelativeData = number.useRelativeData = true;
			timer.relativePos = new Vector2(0.9f, 0.95f);
			number.relativePos = new Vector2(0.1f, 0.95f);
		});
		GUI3DText numberText = number.GetComponent<LevelVisualControl>().numberText;
		EngineHost.Step();
		Assert.Equal("5", numberText.text);
		AssertNear(new Vector2(0.5f, 0.4f), timer.relativePos);
		AssertNear(new Vector2(0.5f, 0.8f), number.relativePos);
		Assert.Equal(0.2f, timer.relativeSingleSize, 4);
		Assert.Equal(0.2f, number.relativeSingleSize, 4);

		LevelScene.Tap(level.PauseButton);
		Assert.False(timer.gameObject.activeSelf);
		Assert.False(number.gameObject.activeSelf);
		LevelScene.Tap(level.PauseMenu.resumeButton);
		Assert.True(timer.gameObject.activeSelf);
		Assert.True(number.gameObject.activeSelf);

		// Half a second's wait and half a second's growth put both in place.
		EngineHost.Run(1.1f);
		AssertNear(new Vector2(0.9f, 0.95f), timer.relativePos);
		Assert.Equal(0.1f, timer.relativeSingleSize, 4);
		AssertNear(new Vector2(0.1f, 0.95f), number.relativePos);
		Assert.Equal(0.1f, number.relativeSingleSize, 4);

		// Two seconds later the number slides off the top for a second and a half.
		EngineHost.Run(3.6f);
		AssertNear(new Vector2(0.5f, 2f), number.relativePos);
		LevelScene.Tap(level.PauseButton);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(timer.gameObject.activeSelf);
		Assert.True(number.gameObject.activeSelf);
		AssertClean();
	}
}
