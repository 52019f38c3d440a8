/*
 * Drives the level editor through Game.Run, with EditorScene as the host argument, and checks its
 * printed state and the level files it writes. It covers loading, saving, dot and line edits,
 * undo, demo play, scoring and the one-stroke level checker.
 */
using System.IO;
using System.Linq;
using Xunit;

public class EditorTests
{
	/// <summary>
	/// Every test here builds its Game with copyAssets true, so the editor's saves land in the
	/// copied folder and the repo's pack2 level1 file stays unchanged.
	/// </summary>
	static string File2(Game g)
	{
		return File.ReadAllText(Path.Combine(g.Dir, "Assets", "Resources", "pack2", "level1.txt"));
	}

	[Fact]
	public void EditorLoadsSavesAndRefusesABoardWithoutDots()
	{
		Game g = new Game("{}", true);
		string before = File2(g);
		// A save after btnNew, on a board with no dots, is what should log save fail null data;
		// the closing btnLoad must bring back pack2 level 1.
		string o = g.Run("click btnPrev; show; click btnNext; show; click btnPrev; click btnSave; click btnNew; click btnSave; click btnLoad; show", "EditorScene");
		Assert.Contains("txtFileName=\"level1.txt\"", o);
		Assert.Contains("txtFileName=\"level2.txt\"", o);
		Assert.Contains("save fail null data", o);
		Assert.Contains("board: pack2 level 1, 3x3\n  dot 0 at 0,2", o);
		// TrimEnd drops the old file's closing brace, so the saved file must begin with the old
		// text unchanged and may only add fields after it.
		Assert.Equal(before.TrimEnd('}'), File2(g).Substring(0, before.Length - 1));
	}

	[Fact]
	public void EditsAreSavedAndUndoneAndDemoPlayedInThePlayScreen()
	{
		Game g = new Game("{}", true);
		string o = g.Run("click btnDotAdd; tap 2,0; show; click btnDotAdd; click btnColor|red; draw 4 3; click btnScoring; show", "EditorScene");
		Assert.Contains("txtDotAdd=\"dot\\nadd(x)\"", o);
		Assert.Contains("dot 4 at 2,0", o);
		Assert.Contains("line 4: 4-3 NORMAL red filled 0/1", o);
		Assert.Contains("score 5: 5 dots, 5 lines, 0 dual, 0 one-way", o);
		// The saved JSON is compared character for character, so any change in the field order or
		// number format of a save breaks this line.
		Assert.Contains("\"dots\":[6,4,7,3,2],\"attr\":[0,0,0,0,0],\"x\":[0,1,2,3,4],\"y\":[1,2,3,0,3],\"viaColors2\":[{\"fromx\":2,\"fromy\":0,\"tox\":0,\"toy\":1,\"colorName\":\"red\"}]", File2(g));
		g.Level("pack2/level31", "{\"dots\":[0,1],\"attr\":[0],\"x\":[0],\"y\":[1],\"viaColors2\":[],\"sizex\":3,\"sizey\":3}");
		// Thirty btnNext clicks are built with Enumerable.Repeat. The play screen is then expected
		// to show pack2 level 31, the board written just above, and the final back must return to
		// the editor.
		o = g.Run("click btnDotAdd; tap 2,2; click btnDotAdd; show; click btnUndo; click btnDotRemove; tap 0; click btnDotRemove; click btnDotEditor; draw 0 2,2; show; click btnPlay; show; click btnPause; " + string.Concat(Enumerable.Repeat("click btnNext; ", 30)) + "click btnPlay; show; back", "EditorScene");
		Assert.Contains("dot 5 at 2,2", o);
		Assert.Contains("txtDotEditor=\"dotDrag\\non\"", o);
		Assert.Contains("[screen] PlayScene", o);
		Assert.Contains("board: pack2 level 31, 3x3", o);
		Assert.EndsWith("[screen] EditorScene", o.Trim());
		Assert.StartsWith("{\"dots\":[8,7,3,2],\"attr\":[0,0,0],\"x\":[0,1,3],\"y\":[1,2,2]", File2(g));
	}

	[Fact]
	public void LevelCheckerTellsWhichLevelsCanBeDrawnInOneStroke()
	{
		Game g = new Game("{}", true);
		// Only level 7 is overwritten, with a board the checker must call NOT one stroke; the
		// other 29 come from the copied Assets and give 29 of 30.
		g.Level("pack2/level7", "{\"dots\":[0,1,2,3],\"attr\":[0,0,0],\"x\":[0,0,0],\"y\":[1,2,3],\"viaColors2\":[],\"sizex\":3,\"sizey\":3}");
		string o = g.Run("click btnLevelChecker", "EditorScene");
		Assert.Contains("pack2/level6: one stroke", o);
		Assert.Contains("pack2/level7: NOT one stroke", o);
		Assert.Contains("level check: 29 of 30 levels can be drawn in one stroke", o);
	}
}
