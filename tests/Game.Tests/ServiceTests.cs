/*
 * Exercises the services around play: IAPManager with purchases completed through
 * Unibiller.CompletePurchaseForTest, the ads controller and its house ads, AdMob and AdColony, the
 * intro videos and the analytics ids. Ads builds the start scene's ad objects and Steps once.
 * RequestInterstitials makes a number of requests, because early requests show nothing. Online
 * house ads come from HouseAdServer, an HttpListener on a free loopback port whose thread logs
 * each request. Tests that wait on it use RunUntilInRealTime, because its answers arrive in
 * wall-clock time and not per game frame.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The services around the game: billing at start-up, ads, the intro videos and analytics.</summary>
public class ServiceTests : SceneTest
{
	// A 1x1 PNG.
	static readonly byte[] Png = Convert.FromBase64String(
		"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

	/// <summary>The ad objects the start scene holds: the ads controller and the house ads.</summary>
	static AdsController Ads(string onlineUrl)
	{
		AdsController ads = null;
		EngineHost.Build(() =>
		{
			ads = new GameObject("AdsController").AddComponent<AdsController>();
			ads.ADCAdZone = "adzone1";
			ads.customChance = 1f; // every shown interstitial is a house ad,
			ads.onlineCustomChance = 1f; // the online one first
			CustomAdsOnlineInterstitial online = new GameObject("CustomAdsOnlineInterstitial").AddComponent<CustomAdsOnlineInterstitial>();
			online.OnlineURL = onlineUrl;
			// Empty arrays for the online ad to fill from the server's list. The tests poll
			// OnlineTextureAd for the downloaded image.
			online.OnlineUrls = new string[0];
			online.OnlineTextureAd = new Texture[0];
			new GameObject("CustomAdsInterstitialController").AddComponent<CustomAdsInterstitialController>();
			new GameObject("CustomAdsBannerController").AddComponent<CustomAdsBannerController>();
		});
		// A Step lets the ad objects start, which is when the online ad sends its request.
		EngineHost.Step();
		return ads;
	}

	// With requestInterval 3, the 4th request is the first that shows an interstitial.
	static void RequestInterstitials(AdsController ads, int count)
	{
		for (int i = 0; i < count; i++)
			ads.RequestInterstitial();
	}

	/// <summary>Frames at about real speed, for answers that come over the network.</summary>
	static bool RunUntilInRealTime(Func<bool> condition, double maxSeconds)
	{
		// Each frame is followed by a 15 ms sleep so the server thread has real time to answer.
		// The condition is checked once more after the loop, so an answer at the last moment still
		// counts, and false means the limit passed.
		Stopwatch watch = Stopwatch.StartNew();
		while (!condition() && watch.Elapsed.TotalSeconds < maxSeconds)
		{
			EngineHost.Step();
			Thread.Sleep(15);
		}
		return condition();
	}

	[Fact]
	public void IAPManagerStartsBillingReadsWhatIsOwnedAndAPaidMasterKeyGrantsItsFreezers()
	{
		ScenesController.UnlockAllLevels = false;
		// Saved before IAPManager starts, so it reads 5 freezers and the captain key, which turns
		// on UnlockAllLevels.
		CryptoPlayerPrefs.SetInt("NUMBER_OF_FREEZERS", 5);
		CryptoPlayerPrefs.SetInt("HAS_CAPTAIN_KEY", 1);
		IAPManager iap = null;
		EngineHost.Build(() => iap = new GameObject("IAPManager").AddComponent<IAPManager>());
		EngineHost.Step();
		Assert.True(IAPManager.IsIAPServiceEnabled());
		Assert.Equal("0.99", IAPManager.GetPurchasableItemPrice(MarketItemsType.KEY_UNLOCKALL));
		Assert.Equal(5, IAPManager.NumberOfRemainingItem(MarketItemsType.FREEZE_COMBO1));
		Assert.True(IAPManager.HasBoughtItem(MarketItemsType.CAPTAIN_KEY));
		Assert.True(ScenesController.UnlockAllLevels);
		Assert.False(IAPManager.HasBoughtItem(MarketItemsType.KEY_UNLOCKALL));

		// The master key bought through the game's purchase call, the store completing it: +3 freezers.
		IAPManager.InitiatePurchase(MarketItemsType.KEY_UNLOCKALL);
		Unibiller.CompletePurchaseForTest(IAPManager.MarketItemsID[MarketItemsType.KEY_UNLOCKALL]);
		Assert.True(iap.iapPurchasedFinished);
		Assert.True(IAPManager.HasBoughtItem(MarketItemsType.KEY_UNLOCKALL));
		Assert.Equal(1, CryptoPlayerPrefs.GetInt("HAS_KEYUNLOCKALL", 0));
		Assert.Equal(8, IAPManager.NumberOfRemainingItem(MarketItemsType.FREEZE_COMBO1));
		Assert.True(IAPManager.CheckIfAnythingWasBought());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AnInterstitialRequestShowsTheOnlineHouseAdFromTheServerAndItsClickOpensItsUrl()
	{
		using (HouseAdServer server = new HouseAdServer())
		{
			AdsController ads = Ads(server.Url + "interstitials");
			CustomAdsOnlineInterstitial online = CustomAdsOnlineInterstitial.current;
			// Up to 5 s of real time for the list and its one image. The logged request shows a
			// POST with platform=android as its body.
			Assert.True(RunUntilInRealTime(() => online.OnlineTextureAd.Length == 1 && online.OnlineTextureAd[0] != null, 5));
			Assert.Contains("POST /interstitials platform=android", server.Requests);

			RequestInterstitials(ads, 4);
			Assert.False(online.isHidden());
			Assert.True(CustomAdsInterstitialController.current.isHidden());

			// A click at the screen centre hits the ad, which opens the promo url from the
			// server's list and hides itself.
			LevelScene.Click(new Vector2(Screen.width / 2f, Screen.height / 2f));
			Assert.Equal(new[] { server.Url + "promo" }, EngineHost.OpenedURLs);
			Assert.True(online.isHidden());
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void WithNoNetworkTheFourthInterstitialRequestShowsTheOfflineHouseAdWhoseClickOpensTheMarket()
	{
		Application.internetReachability = NetworkReachability.NotReachable;
		// A loopback url on port 1, which the test never expects to answer.
		AdsController ads = Ads("http://127.0.0.1:1/unused");
		CustomAdsInterstitialController offline = CustomAdsInterstitialController.current;

		// Three requests show nothing, and the fourth shows the offline ad while the online one
		// stays hidden.
		RequestInterstitials(ads, 3);
		Assert.True(offline.isHidden());
		ads.RequestInterstitial();
		Assert.False(offline.isHidden());
		Assert.True(CustomAdsOnlineInterstitial.current.isHidden());

		// The shipped house ad's url is STORE: its click opens the market.
		LevelScene.Click(new Vector2(Screen.width / 2f, Screen.height / 2f));
		Assert.Equal(ScenesController.MARKET_SCREEN, Application.loadedLevelName);
		Assert.True(offline.isHidden());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AHouseAdServerAnsweringAnEmptyBodyIsAskedAgainAtTheNextRequest()
	{
		using (HouseAdServer server = new HouseAdServer())
		{
			CustomAdsOnlineBanner banner = null;
			CustomAdsOnlineInterstitial online = null;
			EngineHost.Build(() =>
			{
				banner = new GameObject("CustomAdsOnlineBanner").AddComponent<CustomAdsOnlineBanner>();
				banner.OnlineURL = server.Url + "empty";
				banner.OnlineUrls = new string[0];
				banner.OnlineTextureAd = new Texture[0];
				online = new GameObject("CustomAdsOnlineInterstitial").AddComponent<CustomAdsOnlineInterstitial>();
				online.OnlineURL = server.Url + "empty";
				online.OnlineUrls = new string[0];
				online.OnlineTextureAd = new Texture[0];
			});
			// Requests is locked because the server thread adds to it while the test reads it.
			Func<int> asked = () => { lock (server.Requests) return server.Requests.Count; };
			// One request each from the banner and the interstitial.
			Assert.True(RunUntilInRealTime(() => asked() == 2, 5));
			EngineHost.Run(0.1f);

			// With no image from the empty answer, both requests fail, and each asks the server
			// again: 4 requests in all.
			Assert.False(banner.RequestBanner());
			Assert.False(online.RequestInterstitial());
			Assert.True(RunUntilInRealTime(() => asked() == 4, 5));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void AfterTheStoreHouseAdAndBackRestartReloadsTheLevel()
	{
		Application.internetReachability = NetworkReachability.NotReachable;
		AdsController ads = Ads("http://127.0.0.1:1/unused");
		RequestInterstitials(ads, 4);
		LevelScene.Click(new Vector2(Screen.width / 2f, Screen.height / 2f));
		// The offline house ad first moves the game to the market scene. The level loaded
		// afterwards must still restart from its pause menu.
		Assert.Equal(ScenesController.MARKET_SCREEN, Application.loadedLevelName);

		LevelScene.Level level = null;
		EngineHost.RegisterScene("Level_1", () =>
		{
			level = LevelScene.Create();
			LevelScene.IdleRing();
		});
		LevelScene.LevelData(0);
		EngineHost.LoadScene("Level_1");
		EngineHost.Run(0.2f);
		Assert.True(LevelScene.RestartedFromThePauseMenu(level), "the level was not restarted");
		Assert.Equal("Level_1", Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AnAdColonyManagerInASceneLoadedAgainIsKeptOnceSoAVideoLeavesTheGameRunningWithSound()
	{
		EngineHost.RegisterScene("Level_1", () => new GameObject("ADCAdManager").AddComponent<ADCAdManager>());
		EngineHost.LoadScene("Level_1");
		// Loading twice builds a second manager, and only one may remain.
		EngineHost.LoadScene("Level_1");
		EngineHost.Step();
		Assert.Single(UnityEngine.Object.FindObjectsOfType<ADCAdManager>());

		// The video must leave the time scale, the volume and the pause flag as they were.
		ADCAdManager.ShowVideoAdByZoneKey("adzone1");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1f, AudioListener.volume);
		Assert.False(AudioListener.pause);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AnAdMobRequestIsChildDirectedOnlyForAPlayerUnder13OrOfUnknownAge()
	{
		// Console output is captured to read the child-directed flag logged with each AdMob
		// request. The finally block restores it even if an assert fails.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			EngineHost.Build(() => new GameObject("AdMobBannerController").AddComponent<AdMobBannerController>());
			Assert.Contains("child-directed True", log.ToString());
			Assert.DoesNotContain("child-directed False", log.ToString());

			// With an age of 18 saved, the next request is not child-directed. Before it was saved
			// the age was unknown, and the first request was child-directed.
			CryptoPlayerPrefs.SetInt("FB_MIN_AGE", 18);
			log.GetStringBuilder().Clear();
			AdMobBannerController.current.RequestBanner();
			Assert.Contains("child-directed False", log.ToString());
			Assert.DoesNotContain("child-directed True", log.ToString());
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AfterAPurchaseNoAdIsRequested()
	{
		EngineHost.Build(() => new GameObject("IAPManager").AddComponent<IAPManager>());
		EngineHost.Step();
		// A completed purchase comes first, so the ads built after it must keep both the
		// interstitial and the banner hidden.
		IAPManager.InitiatePurchase(MarketItemsType.FREEZE_COMBO1);
		Unibiller.CompletePurchaseForTest(IAPManager.MarketItemsID[MarketItemsType.FREEZE_COMBO1]);
		Application.internetReachability = NetworkReachability.NotReachable;
		AdsController ads = Ads("http://127.0.0.1:1/unused");
		RequestInterstitials(ads, 4);
		ads.ShowBanner();
		EngineHost.Run(1f);
		Assert.True(ads.isInterstitialHidden());
		Assert.True(CustomAdsInterstitialController.current.isHidden());

		// Nothing on screen to click: not the interstitial in the middle, nor the banner at the bottom.
		LevelScene.Click(new Vector2(Screen.width / 2f, Screen.height / 2f));
		// y 5 is near the bottom of the screen, where the banner would sit.
		LevelScene.Click(new Vector2(Screen.width / 2f, 5f));
		// The loaded scene name is still empty, so neither click loaded a scene.
		Assert.Equal("", Application.loadedLevelName);
		Assert.Empty(EngineHost.OpenedURLs);
		Assert.Empty(EngineHost.Exceptions);
	}

	static MMT.MobileMovieTexture IntroVideo(float length)
	{
		MMT.MobileMovieTexture movie = null;
		EngineHost.Build(() =>
		{
			GameObject go = new GameObject("IntroVideo");
			movie = go.AddComponent<MMT.MobileMovieTexture>();
			movie.length = length;
			go.AddComponent<TestMobileTexture>();
		});
		return movie;
	}

	[Fact]
	public void TheIntroVideoLoadsIntroScreenWhenTheMovieFinishes()
	{
		// A 2 s movie: no scene at 1.9 s, and IntroScreen by 2.1 s.
		IntroVideo(2f);
		EngineHost.Run(1.9f);
		Assert.Equal("", Application.loadedLevelName);
		EngineHost.Run(0.2f);
		Assert.Equal("IntroScreen", Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ATapSkipsTheIntroVideoToIntroScreenAtOnce()
	{
		IntroVideo(30f);
		EngineHost.Run(0.5f);
		// The mouse is held down for the next frame, well before the 30 s end.
		Input.SetMouseButton(0, true);
		EngineHost.Step();
		Assert.Equal("IntroScreen", Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheFrameMoviePlaysTheFramesItFindsThenLoadsItsNextScene()
	{
		Movie movie = null;
		EngineHost.Build(() =>
		{
			movie = new GameObject("Movie").AddComponent<Movie>();
			movie.nextScene = "Menu";
		});
		List<string> shown = new List<string>();
		EngineHost.RunUntil(() =>
		{
			// Records each frame name once, when it differs from the last one recorded, until Menu
			// loads or 2 s pass.
			if (movie && movie.mTex != null && (shown.Count == 0 || shown[shown.Count - 1] != movie.mTex.name))
				shown.Add(movie.mTex.name);
			return Application.loadedLevelName == "Menu";
		}, 2f);
		// The shipped blank frames of the default folder, in order.
		Assert.Equal(new[] { "intro_00000", "intro_00001", "intro_00002" }, shown);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void WinFailAndRepeatReachGameAnalyticsWithTheirIds()
	{
		// Level indices count from 0, so index 2 reports as Level3 and index 4 as Level5. false
		// gives PRE and true gives POST, and the win's 2 stars and 42.5 s become 2STAR = 42.5.
		AnalyticsManager.RegisterWin(2, false, 2, 42.5f);
		AnalyticsManager.RegisterFail(2, true, -1);
		AnalyticsManager.RegisterRepeat(4, true, 3);
		Assert.Equal(new[] { "Level3:EndResult:WIN:PRE:2STAR = 42.5", "Level3:EndResult:FAIL:POST", "Level5:EndResult:REPEAT:POST" },
			GA_Design.Events.ConvertAll(e => e.ToString()));
	}

	/// <summary>The house-ad server on 127.0.0.1: the list as the game reads it, and its one image.</summary>
	sealed class HouseAdServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly Thread loop;
		public readonly string Url;
		public readonly List<string> Requests = new List<string>();

		public HouseAdServer()
		{
			// A TcpListener on port 0 gets a free port from the system and is stopped at once so
			// that HttpListener can bind that port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(Url);
			listener.Start();
			// A background thread, so a blocked GetContext does not keep the test process alive.
			loop = new Thread(Serve) { IsBackground = true };
			loop.Start();
		}

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				// GetContext throws once the listener stops, which ends the loop.
				try { context = listener.GetContext(); }
				catch (Exception) { return; }
				string body;
				using (StreamReader reader = new StreamReader(context.Request.InputStream))
					body = reader.ReadToEnd();
				string path = context.Request.Url.AbsolutePath;
				lock (Requests)
					Requests.Add(context.Request.HttpMethod + " " + path + (body.Length > 0 ? " " + body : ""));
				byte[] answer = null;
				// The list points both the image and the click url back at this server. /empty
				// answers with an empty body at the default status 200, and any other path gets
				// 404.
				if (path == "/interstitials")
					answer = Encoding.UTF8.GetBytes("{\"numberOfItems\":1,\"banners\":[{\"name\":\"" + Url + "ad.png\",\"url\":\"" + Url + "promo\"}]}");
				else if (path == "/ad.png")
					answer = Png;
				else if (path == "/empty")
					answer = new byte[0];
				if (answer == null)
					context.Response.StatusCode = 404;
				else
					context.Response.OutputStream.Write(answer, 0, answer.Length);
				context.Response.Close();
			}
		}

		public void Dispose()
		{
			// Stopping the listener unblocks GetContext, and Join then waits up to 1 s for the
			// thread to finish.
			listener.Stop();
			listener.Close();
			loop.Join(1000);
		}
	}
}
