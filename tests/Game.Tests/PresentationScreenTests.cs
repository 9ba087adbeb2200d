/*
 * Checks scene flow driven by fade overlays: a FadeFromBlack texture must be nearly transparent
 * after 3.5 s, and a FadeToBlack texture must load the next scene only after its delay, which
 * depends on the scene it starts in.
 */
using UnityEngine;
using Xunit;

public class PresentationScreenTests : SceneTest
{
	[Fact]
	public void FadeFromBlackFadesInAndFadeToBlackLoadsTheAreasAfterItsTime()
	{
		EngineHost.LoadScene("Cangrejo");
		GameObject overlay = Make("Fade", Vector3.zero, typeof(GUITexture), typeof(FadeFromBlack));
		EngineHost.Run(3.5f);
		Assert.True(overlay.GetComponent<GUITexture>().color.a < 0.05f);

		Make("FadeOut", Vector3.zero, typeof(GUITexture), typeof(FadeToBlack));
		EngineHost.Run(9f);
		// The starting scene is still loaded at 9 s, and the next one is loaded by 10.5 s.
		Assert.Equal("Cangrejo", Application.loadedLevelName);
		EngineHost.Run(1.5f);
		Assert.Equal("LevelGroupSelection", Application.loadedLevelName);
	}

	[Fact]
	public void FadeToBlackAfterTheLastPresentationLoadsTheCredits()
	{
		EngineHost.LoadScene("GillBarco");
		Make("FadeOut", Vector3.zero, typeof(GUITexture), typeof(FadeToBlack));
		EngineHost.Run(10.5f);
		Assert.Equal("CreditsScreen", Application.loadedLevelName);
	}
}
