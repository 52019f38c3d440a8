/*
 * Checks start-up: a first run plays pack1 level 1 and a later run opens the title, while the EU
 * consent dialog and reminder registration depend on region and prefs.
 */
using System;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartPlaysPackOneLevelOneAndTheNextStartOpensTheTitle()
	{
		Game g = new Game();
		string first = g.Run("show; draw 0 1 2 3");
		Assert.Contains("[screen] PlayScene", first);
		Assert.Contains("board: pack1 level 1", first);
		Assert.Contains("txtLevel=\"Aries 1\"", first);
		Assert.Contains("[screen] ClearPopup", first);
		string second = g.Run("click btnClose; show");
		Assert.Contains("[screen] IntroScene", second);
		Assert.Contains("txtRedirect=\"Aries 2\"", second);
		Assert.Contains("sprContinue=on", second);
	}

	[Fact]
	public void ConsentIsAskedInTheEuAndRemindersAreRegisteredOnlyWhenOn()
	{
		// Region reaches the host through the REGION environment variable that Game.Run sets.
		string eu = new Game().Run("pause", region: "EU");
		Assert.Contains("[GDPR] consent dialog shown", eu);
		Assert.Contains("reminder notification registered", eu);
		// With noti set to 1 and no region, neither the consent dialog nor the reminder
		// registration may be printed.
		string off = new Game("{\"noti\":1}").Run("pause");
		Assert.DoesNotContain("[GDPR]", off);
		Assert.DoesNotContain("reminder notification registered", off);
	}
}
