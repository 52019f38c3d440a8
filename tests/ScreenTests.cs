/*
 * Checks the title, pack and level screens through Game.Run with prepared progress in PlayerPrefs.
 * It covers the continue label, which packs are open or starred, locked-pack purchase and demo
 * play, the time-attack unlock, page dots and level slots with stars and coin markers.
 */
using Xunit;

public class ScreenTests
{
	[Fact]
	public void TitleContinuesWhereProgressStandsAndOpensItsScreens()
	{
		// With the first pack full and the second at 4, the continue label and btnStart both point
		// to Taurus 5.
		string o = new Game(Game.Title("\"mostrun0\":30,\"mostrun1\":4")).Run("show; click btnAchievement; click btnLeaderboard; click btnContact; click btnSetting; back; click btnShop; back; click btnPackages; back; click btnStart; show");
		Assert.Contains("txtRedirect=\"Taurus 5\"", o);
		Assert.Contains("[Ads] banner placed", o);
		Assert.Contains("[Social] achievements shown", o);
		Assert.Contains("[Social] leaderboard shown", o);
		Assert.Contains("[Share] feedback mail opened", o);
		Assert.Contains("[screen] SettingsPopup", o);
		Assert.Contains("[screen] StorePopup", o);
		Assert.Contains("[screen] PackageScene", o);
		Assert.Contains("txtLevel=\"Taurus 5\"", o);
	}

	/// <summary>
	/// With 3 cleared in the first pack, the label is Aries 4. When all five packs hold 30, the
	/// label stays on the fifth pack's level 30.
	/// </summary>
	[Theory]
	[InlineData("\"mostrun0\":3,\"mostrun1\":0", "Aries 4")]
	[InlineData("\"mostrun0\":30,\"mostrun1\":30,\"mostrun2\":30,\"mostrun3\":30,\"mostrun4\":30", "Leo 30")]
	public void ContinueLabelFollowsTheFirstUnfinishedPack(string progress, string label)
	{
		Assert.Contains("txtRedirect=\"" + label + "\"", new Game(Game.Title(progress)).Run("show"));
	}

	[Fact]
	public void LockedPackStaysLockedWhenBuyingIsNotPaidAndPlaysLevelOneAsADemo()
	{
		Game g = new Game(Game.Title("\"mostrun0\":12"));
		// Buying Taurus from the Lock popup is not paid, so the pack stays closed. Clicking it
		// again and choosing btnLeft plays Taurus 1 as a demo, and back then btnLeave return to
		// the pack screen.
		string o = g.Run("click btnPackages; show; click 2; show; click btnRight; show; click 2; click btnLeft; show; back; click btnLeave");
		Assert.Contains("txtInfo=\"( 12 / 30 )\"", o);
		Assert.Contains("packages[2] timeAttack=False btnSprite=on:sprites1 sprMedal=off sprCurtain=on txtTitle=\"Taurus Pack\" txtInfo=\"( 0 / 30 )\"", o);
		Assert.Contains("txtTitle=\"Lock\"", o);
		Assert.Contains("[Billing] purchase of taurus: not paid", o);
		Assert.Contains("txtLevel=\"Taurus 1\"", o);
		Assert.EndsWith("[screen] PackageScene", o.Replace("[Alarm] reminder notification registered", "").Trim());
		Assert.DoesNotContain("taurus", g.Prefs);
	}

	[Fact]
	public void PacksOpenWhenTheOneBeforeIsFullOrBoughtAndStarWhenAllPerfect()
	{
		string perfect = "";
		// This builds perfect0_1 through perfect0_30, so every level of the first pack is perfect
		// and its star should show.
		for (int i = 1; i <= 30; i++)
			perfect += "\"perfect0_" + i + "\":1,";
		// Taurus is open because Aries holds 30. Gemini stays closed with Taurus at 29, Cancer is
		// open through Wallet.cancer, and Leo stays closed because Cancer has no progress.
		string o = new Game(Game.Title(perfect + "\"mostrun0\":30,\"mostrun1\":29,\"Wallet.cancer\":1")).Run("click btnPackages; show");
		Assert.Contains("packages[1] timeAttack=False btnSprite=on:sprites0 sprMedal=off sprCurtain=off txtTitle=\"Aries Pack\" txtInfo=\"( 30 / 30 )\" constellationSpr=on:Aires imgStarObj=on", o);
		Assert.Contains("sprCurtain=off txtTitle=\"Taurus Pack\" txtInfo=\"( 29 / 30 )\" constellationSpr=on:Taurus imgStarObj=off", o);
		Assert.Contains("sprCurtain=on txtTitle=\"Gemini Pack\"", o);
		Assert.Contains("sprCurtain=off txtTitle=\"Cancer Pack\"", o);
		Assert.Contains("sprCurtain=on txtTitle=\"Leo Pack\"", o);
	}

	[Fact]
	public void TimeAttackOpensByVideoAndPageDotsFollowTheScroll()
	{
		Game g = new Game(Game.Title("\"mostrun0\":3"));
		// Scrolling halfway must move the white page dot from the first page to the second.
		// btnRight on the unlock popup opens time attack and saves opentimeattack.
		string o = g.Run("click btnPackages; show; scroll 0.5; show; click BtnTimeAttack; show; click btnRight; show");
		Assert.Contains("pages=white,grey", o);
		Assert.Contains("pages=grey,white", o);
		Assert.Contains("timeAttackWidget={timeAttack=False btnSprite=on:sprites1", o);
		Assert.Contains("txtTitle=\"Time Attack Unlock\"", o);
		Assert.Contains("txtLevel=\"Time Attack 1\"", o);
		Assert.Contains("\"opentimeattack\":1", g.Prefs);
	}

	[Fact]
	public void KeyZFillsTheFirstThreePacksAndBackGoesToTheTitle()
	{
		Game g = new Game(Game.Title("\"mostrun0\":3"));
		// Key z on the pack screen must fill the first three packs to 30; back then returns to the
		// title.
		string o = g.Run("click btnPackages; key z; back");
		Assert.EndsWith("[screen] IntroScene", o.Replace("[Alarm] reminder notification registered", "").Trim());
		// The comma makes the match exact, so a value such as 300 would fail.
		Assert.Contains("\"mostrun0\":30,", g.Prefs);
		Assert.Contains("\"mostrun2\":30", g.Prefs);
	}

	[Fact]
	public void LevelScreenOpensClearedLevelsAndTheNextWithStarsAndCoinMarkers()
	{
		// Level 11 is locked, so clicking it must not start play, and clicking 10 plays Aries 10.
		// Back, btnLeave and back then return through the level screen to the pack screen.
		string o = new Game(Game.Title("\"mostrun0\":9,\"perfect0_3\":1")).Run("click btnPackages; click 1; show; click 11; click 10; show; back; click btnLeave; back");
		Assert.Contains("levelWidgets[3] imgStarObj=on coinObj=off txtLevel=\"3\" maskLevelSlotObj=off", o);
		// Level 10 is the next open level after 9 cleared; level 20 shows a coin marker while
		// still locked.
		Assert.Contains("levelWidgets[10] imgStarObj=off coinObj=on txtLevel=\"10\" maskLevelSlotObj=off xObj=off cons=off backBoardSpr=on:sprite1", o);
		Assert.Contains("levelWidgets[11] imgStarObj=off coinObj=off txtLevel=\"\" maskLevelSlotObj=on", o);
		Assert.Contains("levelWidgets[20] imgStarObj=off coinObj=on", o);
		Assert.Contains("txtLevel=\"Aries 10\"", o);
		Assert.Contains("[screen] LevelScene\n[screen] PackageScene", o);
	}
}
