/*
 * Scripts games through Game.Run and checks play-screen output and saved PlayerPrefs for clearing,
 * line rules, undo and retry, tap mode, hints, tutorials, time attack and the end of a pack.
 * RulesGame writes the small Rules board over pack1 level1, so a first start or the level list
 * opens it. The other tests play the repo's own levels.
 */
using Xunit;

public class PlayTests
{
	// Dots 0, 1, 2 in a row, dot 3 under dot 1: 0>1 one-way, 1-2 dual, 1-3 normal; drawn 0 1 2 1 3.
	const string Rules = "{\"dots\":[0,1,2,4],\"attr\":[1,2,0],\"x\":[0,1,1],\"y\":[1,2,3],\"viaColors2\":[],\"sizex\":3,\"sizey\":3}";

	/// <summary>
	/// Assets are copied because Level writes into them; with a link the repo's pack1 level1 would
	/// be overwritten.
	/// </summary>
	static Game RulesGame(string prefs = "{}")
	{
		Game g = new Game(prefs, true);
		g.Level("pack1/level1", Rules);
		return g;
	}

	[Fact]
	public void ClearingALevelSavesProgressAndGoesOnToTheNext()
	{
		Game g = new Game();
		// Default prefs make the first start open pack1 level 1 directly, and back on the clear
		// popup leads to level 2.
		string o = g.Run("draw 0 1 2 3; show; back; show");
		Assert.Contains("ClearPopup:\n  txtLevel=\"Aries 1\"\n  perfectObj=on\n  newClearObj=on\n  coinObj=off", o);
		Assert.Contains("board: pack1 level 2", o);
		Assert.Contains("txtLevel=\"Aries 2\"", o);
		// Progress of the first pack is kept as mostrun0, and its perfect clear of level 1 as
		// perfect0_1.
		Assert.Contains("\"mostrun0\":1", g.Prefs);
		Assert.Contains("\"perfect0_1\":1", g.Prefs);
	}

	[Fact]
	public void OneWayLineOnlyAlongItsArrowAndDualLineTwiceBeforeTheClear()
	{
		// Draw 1 0 runs against the arrow and must fill nothing (0/1). Then 0 1 2 fills the dual
		// line once (1/2), 2 1 fills it again (2/2), and 1 3 completes the board.
		string o = RulesGame().Run("draw 1 0; show; draw 0 1 2; show; draw 2 1; show; draw 1 3");
		Assert.Contains("line 0: 0>1 ONE_WAY default filled 0/1", o);
		Assert.Contains("line 1: 1-2 DUAL default filled 1/2", o);
		Assert.Contains("line 1: 1-2 DUAL default filled 2/2\n  line 2: 1-3 NORMAL default filled 0/1", o);
		// Split leaves one more piece than there are matches, so exactly one ClearPopup may
		// appear.
		Assert.Equal(1, o.Split("[screen] ClearPopup").Length - 1);
		// The reminder log line is removed first so that the clear popup can be checked as the
		// last screen shown.
		Assert.EndsWith("[screen] ClearPopup", o.Replace("[Alarm] reminder notification registered", "").Trim());
	}

	[Fact]
	public void UndoEmptiesOnlyTheLastLineAndRetryEmptiesAll()
	{
		// Undo after 0 1 2 empties only the last segment, 1-2, and leaves the one-way line at 1/1.
		// The clear at the end follows an undo and is expected not to be perfect.
		string o = RulesGame().Run("draw 0 1 2; click btnUndo; show; click btnRetry; show; draw 0 1 2; click btnUndo; draw 1 2 1 3; show");
		Assert.Contains("line 0: 0>1 ONE_WAY default filled 1/1\n  line 1: 1-2 DUAL default filled 0/2", o);
		Assert.Contains("scaler={pulse}", o);
		Assert.Contains("line 0: 0>1 ONE_WAY default filled 0/1\n  line 1: 1-2 DUAL default filled 0/2", o);
		Assert.Contains("perfectObj=off\n  newClearObj=on", o);
	}

	[Fact]
	public void ProgressIsKeptOnlyWhenHigher()
	{
		// With mostrun0 already 5, clearing level 1 of the first pack must neither show
		// newClearObj nor lower the stored 5.
		Game g = RulesGame(Game.Title("\"mostrun0\":5"));
		string o = g.Run("click btnPackages; click 1; click 1; draw 0 1 2 1 3; show");
		Assert.Contains("newClearObj=off", o);
		Assert.Contains("\"mostrun0\":5", g.Prefs);
	}

	[Fact]
	public void TapModeDrawsTheLineToATappedDot()
	{
		string o = RulesGame("{\"tap\":0}").Run("tap 0; tap 1; tap 0; tap 3; show");
		Assert.Contains("line 0: 0>1 ONE_WAY default filled 1/1\n  line 1: 1-2 DUAL default filled 0/2\n  line 2: 1-3 NORMAL default filled 1/1", o);
	}

	[Fact]
	public void HintCostsThreeCoinsAndShowsThePathElseAVideoGivesThree()
	{
		Game g = new Game(Game.Title("\"mostrun0\":1,\"Wallet.coin\":5"));
		// The first hint takes 3 of the 5 coins, leaving 2. The second hint, with fewer than 3
		// coins, opens the Free Coin popup, and its video adds 3 for 5. The clear after the hint
		// is not perfect, and no perfect0_2 key is saved.
		string o = g.Run("click btnStart; show; click btnHint; show; wait 3; show; click btnHint; show; click btnRight; wait 1; show; draw 0 1 2 3; show");
		Assert.Contains("hint: 0(1) 1(2) 2(3) 3", o);
		Assert.Contains("[Analytics] LESS3COIN Aires_02", o);
		Assert.Contains("coins: 2", o);
		Assert.Contains("fingureObj=on", o);
		Assert.Contains("hint: 0 1 2 3", o);
		Assert.Contains("txtTitle=\"Free Coin\"", o);
		Assert.Contains("[Analytics] REWARD playless3coin", o);
		Assert.Contains("coins: 5", o);
		Assert.Contains("ClearPopup:\n  txtLevel=\"Aries 2\"\n  perfectObj=off", o);
		Assert.DoesNotContain("perfect0_2", g.Prefs);
	}

	[Fact]
	public void StartPointVideoFlagsTheFirstHintPoint()
	{
		string o = new Game(Game.Title("\"mostrun0\":1")).Run("click btnStart; click btnStartPoint; show");
		Assert.Contains("hint: flag@0(1) 1(2)", o);
	}

	[Theory]
	[InlineData(1, "Connect all the points")]
	[InlineData(3, "The dash line must be")]
	[InlineData(5, "The line with the arrow")]
	public void TutorialsRunOnLevelOneOfPacksOneThreeAndFive(int pack, string text)
	{
		// The first four packs are set full, so pack 5 is open and each pack's level 1 can be
		// reached from the pack screen.
		string o = new Game(Game.Title("\"mostrun0\":30,\"mostrun1\":30,\"mostrun2\":30,\"mostrun3\":30")).Run("click btnPackages; click " + pack + "; click 1; show");
		Assert.Contains("tutoObj=on\n  txtTutorial=\"" + text, o);
	}

	[Fact]
	public void TimeAttackPlaysRandomLevelsCountingTheStages()
	{
		Game g = new Game(Game.Title("\"mostrun0\":30"), true);
		// All 150 level files get the Rules board, so whichever level time attack picks, draw 0 1
		// 2 1 3 clears it.
		for (int p = 1; p <= 5; p++)
			for (int l = 1; l <= 30; l++)
				g.Level("pack" + p + "/level" + l, Rules);
		string o = g.Run("click btnPackages; click BtnTimeAttack; show; draw 0 1 2 1 3; click btnOk; show; click btnPause; click btnLeave; click BtnTimeAttack; back; back");
		Assert.Contains("txtLevel=\"Time Attack 1\"", o);
		Assert.Contains("[screen] ClearPopup", o);
		Assert.Contains("txtLevel=\"Time Attack 2\"", o);
		// The pack screen is expected three times: after leaving the pause popup and after each of
		// the two final backs.
		Assert.Equal(3, o.Split("[screen] PackageScene").Length - 1);
		// The trailing comma pins the value to exactly 30, so clearing time-attack stages must not
		// raise pack progress.
		Assert.Contains("\"mostrun0\":30,", g.Prefs);
	}

	[Fact]
	public void AfterLevelThirtyThePackClearPopupLeadsToThePackScreenWithTheNextPackOpen()
	{
		Game g = new Game(Game.Title("\"mostrun0\":29"));
		string o = g.Run("click btnStart; show");
		// The first run only prints the hint for level 30. Solve turns its last hint line into a
		// draw command, which the second run plays after starting the same level again.
		o = g.Run("click btnStart; " + Game.Solve(o) + "; click btnOk; show; click btnCenter; show");
		Assert.Contains("txtTitle=\"Goodjob\"", o);
		Assert.Contains("sprCurtain=off txtTitle=\"Taurus Pack\"", o);
		Assert.Contains("\"mostrun0\":30", g.Prefs);
	}
}
