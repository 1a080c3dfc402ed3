/*
 * The splash shows the company logo, then after about 3.5 s the game logo, then after another 3.5
 * s loads the OutGame and title scenes.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SplashTests
{
	[Fact]
	public void SplashShowsEachImageThenLoadsTheOutGameAndTitleScenes()
	{
		Player.Start();
		Program.Run(2);
		var image = GameObject.Find("SplashImage").GetComponent<Image>();
		Assert.Equal("splash_company_logo", image.sprite.name);

		Program.Wait(3.5f);
		Assert.Equal("splash_game_logo", image.sprite.name);
		Assert.False(Player.Loaded("OutGameScene"));

		Program.Wait(3.5f);
		Assert.True(Player.Loaded("OutGameScene"));
		Assert.True(Player.Loaded("UITitleScene"));
		Assert.NotNull(GameObject.Find("OutGameScene"));
	}

	[Fact]
	public void ATapSkipsTheImageShownButNotDuringItsFadeIn()
	{
		Player.Start();
		Program.Wait(0.5f);
		// This tap at 0.5 s falls in the first image's fade-in and is ignored; the tap after the
		// second wait moves on to the game logo.
		Program.Tap(new Vector2(540, 960));
		Program.Wait(1f);
		var image = GameObject.Find("SplashImage").GetComponent<Image>();
		Assert.Equal("splash_company_logo", image.sprite.name);

		Program.Tap(new Vector2(540, 960));
		Program.Wait(1.5f);
		Assert.Equal("splash_game_logo", image.sprite.name);
	}
}
