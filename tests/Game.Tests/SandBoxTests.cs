/*
 * The sandbox is checked through the player's path: intro, title and registration, then home's
 * sandbox, where a base score of 500 is applied; scoring one square as a game would must then give
 * those 500 points. The AssetBundleTest scene is checked to set its image again on a second press.
 */
using UnityEngine;
using Xunit;

public class SandBoxTests
{
	[Fact]
	public void TheSandBoxBaseScoreIsTheBasicPointOfTheNextGame()
	{
		Player.Start();
		Program.Wait(22f);
		Program.Tap(new Vector2(540, 960));     // the intro
		Program.Wait(1f);
		Program.Tap(new Vector2(540, 960));     // the title
		Program.Wait(1f);
		Program.Command("type NameInput Tester");
		Program.Click("RegisterButton");
		Program.Wait(2f);
		// SandBox.testBaseScore is static and outlives the test, so the finally puts it back to 0
		// for the tests that follow.
		try
		{
			Object.FindObjectOfType<UIHomeScene>().OnSandBox();
			Program.Wait(1f);
			Program.Command("type BaseScore 500");
			Program.Click("ApplyButton");
			Program.Wait(3f);
			Assert.True(Player.Loaded("UIHomeScene"));

			// what GameManager and GameScore do as a game starts and a square is cleared
			GameInfomationManager.StartGame();
			GameInfomationManager.StartOrNextSkin();
			Assert.Equal(500, GameInfomationManager.AddScore(1));
		}
		finally { SandBox.testBaseScore = 0; }
	}

	[Fact]
	public void TheAssetBundleTestLoadsItsImageAgainAtASecondPress()
	{
		if (Program.Server == null) Program.StartPatchServer(true);
		Program.Start(Player.DataDir, "AssetBundleTest");
		Program.Run(2);
		var image = Object.FindObjectOfType<AssetBundleTest>().image;
		Program.Click("LoadImageButton");
		Program.Run(10);
		Assert.NotNull(image.sprite);

		// Clearing the sprite makes the second press observable: only a second load can set it
		// again.
		image.sprite = null;
		Program.Click("LoadImageButton");
		Program.Run(10);
		Assert.Equal("bg_title_01", image.sprite?.name);
	}
}
