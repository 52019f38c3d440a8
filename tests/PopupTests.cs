/*
 * Scripts the game's popups through Game.Run, mostly starting from the title screen: pause,
 * settings, store, the message popup types, the clear popup's coin marker and the daily reward. It
 * checks printed widgets, service log lines and saved PlayerPrefs.
 */
using Xunit;

public class PopupTests
{
	/// <summary>
	/// Game.Title marks today's daily reward as taken, so the start opens the plain title rather
	/// than the reward popup.
	/// </summary>
	static Game AtTitle(string values = "\"mostrun0\":1")
	{
		return new Game(Game.Title(values));
	}

	[Fact]
	public void PauseContinuesOrLeavesAndAdFreeStaysUnpaid()
	{
		// Back during play opens the pause popup. The draw 0 1 made while paused must fill
		// nothing, and the final back is expected to end on the level screen.
		string o = AtTitle().Run("click btnStart; back; show; click btnContinue; click btnPause; draw 0 1; click btnAdfree; click btnRestore; show; back");
		Assert.Contains("PausePopup:\n  views=on,on,off", o);
		Assert.Contains("[screen] PlayScene\n[screen] PausePopup", o);
		Assert.Contains("[Billing] purchase of adfree: not paid", o);
		Assert.Contains("[Billing] restore: nothing was bought", o);
		Assert.DoesNotContain("filled 1/1", o);
		Assert.EndsWith("[screen] LevelScene", o.Replace("[Alarm] reminder notification registered", "").Trim());
	}

	[Fact]
	public void SettingsToggleTheirStrokesAndAreKept()
	{
		Game g = AtTitle();
		// The strokes start off,off,off; btnSound turns the first on, and the next three toggles
		// turn all of them on. The stored values below are what those toggles leave in the prefs.
		string o = g.Run("click btnSetting; show; click btnSound; show; click btnBgm; click btnNoti; click btnTouch; show; click btnRate; click btnContact; back");
		Assert.Contains("strokes=off,off,off", o);
		Assert.Contains("strokes=on,off,off", o);
		Assert.Contains("strokes=on,on,on", o);
		Assert.Contains("[Billing] store page opened", o);
		Assert.Contains("[Share] feedback mail opened", o);
		Assert.EndsWith("[screen] IntroScene", o.Trim());
		Assert.Contains("\"sfx\":1,\"BMSoundHelper.bgm\":0,\"noti\":1,\"tap\":0", g.Prefs);
	}

	[Fact]
	public void StoreGivesNineFreeCoinsOnceByVideoAndPurchasesStayUnpaid()
	{
		Game g = AtTitle();
		string o = g.Run("click btnShop; show; click btnFree|reward; show; click btnFree|reward; click btnBuy|adfree; click btnRestore; show");
		Assert.Contains("rewardFreeHintObj=on", o);
		Assert.Contains("coins: 9\nIntroScene:", o);
		// The second btnFree press must not pay again: 9 plus 9 would show as coins: 18.
		Assert.DoesNotContain("coins: 18", o);
		Assert.Contains("floating: \"+9\"\nstar particle", o);
		Assert.Contains("[Billing] purchase of adfree: not paid", o);
		Assert.Contains("[Billing] restore: nothing was bought", o);
		Assert.Contains("btnAdfree=on\n  txtCoin=\"9\"\n  rewardFreeHintObj=off", o);
		Assert.Contains("\"rewardfreecoin\":1", g.Prefs);
	}

	[Theory]
	[InlineData(0, "Free Coin", "No", "Yes", "btnLeft", "NEGATIVE")]
	[InlineData(2, "Goodjob", "", "", "btnCenter", "CLOSE")]
	[InlineData(3, "Having Fun", "Not really", "Love it", "btnRight", "POSITIVE")]
	[InlineData(6, "Time Attack Unlock", "Later", "Watch Ads", "back", "CLOSE")]
	[InlineData(7, "Lock", "", "Buy", "btnRight", "POSITIVE")]
	public void MessagePopupShowsItsTypeAndGivesTheResult(int type, string title, string left, string right, string press, string result)
	{
		// A row whose press is back sends it bare; every other row clicks the named button. The
		// printed result must match the row.
		string o = AtTitle().Run("popup " + type + "; show; " + (press == "back" ? press : "click " + press));
		Assert.Contains("txtLeft=\"" + left + "\"\n  txtRight=\"" + right + "\"", o);
		Assert.Contains("txtTitle=\"" + title + "\"", o);
		Assert.Contains("[result] " + result, o);
	}

	[Fact]
	public void ClearPopupPaysTheCoinMarkerOfATenthLevelAndClosesToTheNext()
	{
		Game g = AtTitle("\"mostrun0\":9");
		string o = g.Run("click btnStart; show");
		// mostrun0 of 9 makes btnStart open level 10. It carries a coin marker, so a wallet
		// starting empty shows coins: 3 after the clear.
		o = g.Run("click btnStart; " + Game.Solve(o) + "; show; back; show");
		Assert.Contains("ClearPopup:\n  txtLevel=\"Aries 10\"\n  perfectObj=on\n  newClearObj=on\n  coinObj=on", o);
		Assert.Contains("coins: 3", o);
		Assert.Contains("txtLevel=\"Aries 11\"", o);
	}

	[Fact]
	public void DailyRewardGivesCoinsByVideoOnceADay()
	{
		// These prefs have no prevRecieveDate, so the start shows the daily reward popup. The
		// video stores today's date, and a second run must then skip the popup.
		Game g = new Game("{\"mostrun0\":1}");
		string o = g.Run("show; click btnVideo; show");
		Assert.Contains("DailyRewardPopup:\n  txtReward=\"+3\"", o);
		Assert.Contains("[Analytics] REWARD dailyreward", o);
		Assert.Contains("coins: 3\nIntroScene:", o);
		Assert.Contains("\"prevRecieveDate\":\"" + Game.Today + "\"", g.Prefs);
		Assert.DoesNotContain("DailyRewardPopup", g.Run("show"));
	}
}
