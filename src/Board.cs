using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// The board: lays out a level's dots and lines, follows the one stroke drawn over them and clears
/// the level when every line is filled. In editor mode a tap or drag edits the level instead.
/// </summary>
public class Board : MonoBehaviour
{
	public static bool onUndo = false;
	public static bool onHover = false;
	public static bool editor = false;
	public static string[] levelFiles;
	public static event Callback onLoadLevel;

	public Camera cam;
	public bool clearCondition = false;
	public int levelIdx = 1;
	public int packIdx;
	public string packName;
	public Dot selectDot;
	public List<HintPoint> hints = new List<HintPoint>();
	public List<Dot> dots = new List<Dot>();
	public List<int> cells = new List<int>();
	public List<Line> lines = new List<Line>();
	public int sizex = 5;
	public int sizey = 6;

	Level level;
	float step = 1f;
	Dot lastDot;
	List<Line> filledLines = new List<Line>();
	List<Dot> filledFrom = new List<Dot>();
	List<string> edits = new List<string>();
	bool edited = false;

	public void SetPackName(string name)
	{
		packName = name;
		int.TryParse(name.Replace("pack", ""), out packIdx);
		packIdx--;
	}

	/// <summary>
	/// n is the level number; -1 reloads the current level, -100 picks a Time Attack level at
	/// random from the packs.
	/// </summary>
	public void LoadLevel(int n)
	{
		if (n == -100)
		{
			SetPackName("pack" + Random.Range(1, PackageSceneHandler.packNames.Length + 1));
			levelFiles = PlaySceneHandler.GetFileList(packName);
			n = Random.Range(1, levelFiles.Length + 1);
			if (PlaySceneHandler.Instance.levelIdx < 1)
				PlaySceneHandler.Instance.levelIdx = 1;
		}
		else if (n == -1)
		{
			n = levelIdx;
		}
		if (editor && n != levelIdx)
			edits.Clear();
		levelIdx = n;
		TextAsset ta = Resources.Load(packName + "/" + levelFiles[n - 1]) as TextAsset;
		if (ta == null)
			Show(new Level { sizex = 5, sizey = 6, dots = new int[0], x = new int[0], y = new int[0], attr = new int[0], viaColors2 = new ViaColors2[0] });
		else
			Show(JsonReader.Deserialize<Level>(ta.text));
		if (!editor)
			Director.StartStageEvent(packIdx, PackageSceneHandler.packNames[packIdx], levelIdx);
		if (onLoadLevel != null)
			onLoadLevel();
	}

	public void ClearBoard()
	{
		foreach (Dot d in dots) Destroy(d.gameObject);
		foreach (HintPoint h in hints) Destroy(h.gameObject);
		foreach (Line l in lines)
		{
			if (l.rope != null) Destroy(l.rope.transform.parent.gameObject);
		}
		dots.Clear();
		hints.Clear();
		cells.Clear();
		lines.Clear();
		filledLines.Clear();
		filledFrom.Clear();
		lastDot = selectDot = null;
		clearCondition = false;
	}

	void Show(Level lv)
	{
		ClearBoard();
		level = lv;
		sizex = lv.sizex;
		sizey = lv.sizey;
		step = Mathf.Min(1.4f, Mathf.Min(4.8f / Mathf.Max(sizex - 1, 1), 6.4f / Mathf.Max(sizey - 1, 1)));
		cells.AddRange(lv.dots);
		for (int i = 0; i < cells.Count; i++)
		{
			Dot d = Child("dot" + i, transform, Position(cells[i])).AddComponent<Dot>();
			d.idx = i;
			dots.Add(d);
		}
		lines = LinesOf(lv);
		foreach (Line l in lines)
			DrawLine(l);
		int[] path = FindPath(lv);
		for (int i = 0; path != null && i < path.Length; i++)
		{
			HintPoint h = Child("hint" + i, transform, Position(cells[path[i]])).AddComponent<HintPoint>();
			h.txt = Child("txt", h.transform, Vector3.zero).AddComponent<tk2dTextMesh>();
			h.flagObj = Child("flag", h.transform, Vector3.zero);
			h.flagObj.SetActive(false);
			h.txt.text = i < 3 ? (i + 1).ToString() : string.Empty;
			hints.Add(h);
		}
	}

	GameObject Child(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go;
	}

	public Vector3 Position(int cell)
	{
		return new Vector3((cell % sizex - (sizex - 1) / 2f) * step, ((sizey - 1) / 2f - cell / sizex) * step, 0);
	}

	RopeControl Rope(Transform parent, int from)
	{
		RopeControl r = Child("rope", parent, Position(cells[from])).AddComponent<RopeControl>();
		r.sprite = Child("sprite", r.transform, Vector3.zero).AddComponent<tk2dTiledSprite>();
		r.shadow = Child("shadow", r.transform, Vector3.zero).AddComponent<tk2dTiledSprite>();
		return r;
	}

	/// <summary>
	/// A grey rope shows the open line (half for a dual line), and an arrow the way of a one-way
	/// line; the fill ropes stay empty until the line is drawn.
	/// </summary>
	void DrawLine(Line l)
	{
		GameObject go = Child("line", transform, Vector3.zero);
		Vector3 to = transform.position + Position(cells[l.to]);
		RopeControl back = Rope(go.transform, l.from);
		if (l.attr == ATTRIBUTE.DUAL)
			back.SetRopeDual();
		back.Draw(to, Color.grey);
		l.rope = Rope(go.transform, l.from);
		l.rope.dualRope = Rope(go.transform, l.from);
		if (l.attr == ATTRIBUTE.ONE_WAY)
		{
			l.arrow = Child("arrow", go.transform, (Position(cells[l.from]) + Position(cells[l.to])) / 2);
			l.arrow.AddComponent<SpriteRenderer>();
		}
	}

	public static List<Line> LinesOf(Level lv)
	{
		List<Line> ret = new List<Line>();
		for (int k = 0; k < lv.x.Length; k++)
		{
			Line l = new Line { from = lv.x[k], to = lv.y[k], attr = (ATTRIBUTE)lv.attr[k] };
			int fx = lv.dots[l.from] % lv.sizex, fy = lv.dots[l.from] / lv.sizex;
			int tx = lv.dots[l.to] % lv.sizex, ty = lv.dots[l.to] / lv.sizex;
			foreach (ViaColors2 c in lv.viaColors2)
			{
				if (c.fromx == fx && c.fromy == fy && c.tox == tx && c.toy == ty || c.fromx == tx && c.fromy == ty && c.tox == fx && c.toy == fy)
					l.colorName = c.colorName;
			}
			ret.Add(l);
		}
		return ret;
	}

	/// <summary>
	/// The first line between a and b that is still open and may be drawn from a to b: a one-way
	/// line only from its x to its y.
	/// </summary>
	public static Line OpenLine(List<Line> lines, int a, int b)
	{
		foreach (Line l in lines)
		{
			if (l.filled < l.Passes && (l.from == a && l.to == b || l.from == b && l.to == a && l.attr != ATTRIBUTE.ONE_WAY))
				return l;
		}
		return null;
	}

	/// <summary>
	/// The one-stroke path of the level by EulerCycle, from an odd dot where there is one, or null
	/// when no start gives a path that draws every line. A dual line gets a second pass through a
	/// point of its own, which is left out of the path.
	/// </summary>
	public static int[] FindPath(Level lv)
	{
		int n = lv.dots.Length;
		List<List<int>> graph = new List<List<int>>();
		for (int i = 0; i < n; i++)
			graph.Add(new List<int>());
		for (int k = 0; k < lv.x.Length; k++)
		{
			if (lv.attr[k] == (int)ATTRIBUTE.DUAL)
			{
				graph[lv.x[k]].Add(graph.Count);
				graph[lv.y[k]].Add(graph.Count);
				graph.Add(new List<int> { lv.x[k], lv.y[k] });
			}
			graph[lv.x[k]].Add(lv.y[k]);
			graph[lv.y[k]].Add(lv.x[k]);
		}
		List<int> starts = new List<int>();
		for (int i = 0; i < n; i++)
		{
			if (graph[i].Count % 2 == 1)
				starts.Add(i);
		}
		if (starts.Count == 0)
		{
			for (int i = 0; i < n; i++)
				starts.Add(i);
		}
		foreach (int s in starts)
		{
			if (graph[s].Count == 0)
				continue;
			List<int> path = new List<int>(new EulerCycle(graph, s).GetArray());
			path.RemoveAll(v => v >= n);
			if (Draws(LinesOf(lv), path))
				return path.ToArray();
		}
		return null;
	}

	static bool Draws(List<Line> lines, List<int> path)
	{
		for (int i = 1; i < path.Count; i++)
		{
			Line l = OpenLine(lines, path[i - 1], path[i]);
			if (l == null)
				return false;
			l.filled++;
		}
		return lines.TrueForAll(l => l.filled == l.Passes);
	}

	/// <summary>
	/// The dot under the screen position, or null.
	/// </summary>
	Dot DotAt(Vector3 screen)
	{
		int cell = CellAt(screen);
		return dots.Find(d => cells[d.idx] == cell);
	}

	/// <summary>
	/// The grid point near the screen position, or -1.
	/// </summary>
	int CellAt(Vector3 screen)
	{
		Vector3 w = cam.ScreenToWorldPoint(screen) - transform.position;
		float fx = w.x / step + (sizex - 1) / 2f;
		float fy = (sizey - 1) / 2f - w.y / step;
		int col = (int)System.Math.Round(fx), row = (int)System.Math.Round(fy);
		if (col < 0 || col >= sizex || row < 0 || row >= sizey || Mathf.Abs(fx - col) > 0.4f || Mathf.Abs(fy - row) > 0.4f)
			return -1;
		return row * sizex + col;
	}

	public bool IsClickDot(Vector3 screen)
	{
		return Input.GetMouseButtonDown(0) && DotAt(screen) != null;
	}

	/// <summary>
	/// Down on a dot starts the stroke while no line is filled, or goes on with it from its end;
	/// with Tap set, a tap on a dot joined to the end draws that line.
	/// </summary>
	public void OnDownButton(Vector3 screen)
	{
		Dot d = DotAt(screen);
		if (editor)
		{
			EditDown(d, CellAt(screen));
			return;
		}
		if (d == null || clearCondition)
			return;
		if (lastDot != null && d != lastDot && (Director.Tap && Move(d) || filledLines.Count > 0))
			return;
		lastDot = selectDot = d;
		onHover = true;
	}

	public void OnHoldButton(Vector3 screen)
	{
		Dot d = DotAt(screen);
		if (selectDot == null || d == null || d == lastDot)
			return;
		if (editor)
			EditLine(d);
		else
			Move(d);
	}

	public void OnUpButton(Vector3 screen)
	{
		if (editor)
			EditUp(CellAt(screen));
		selectDot = null;
		onHover = false;
	}

	bool Move(Dot d)
	{
		Line l = OpenLine(lines, lastDot.idx, d.idx);
		if (l == null)
			return false;
		RopeControl r = l.filled == 0 ? l.rope : l.rope.dualRope;
		r.transform.position = lastDot.transform.position;
		r.Draw(d.transform.position, EditorSceneHandler.GetStrToRGB(l.colorName));
		if (l.attr == ATTRIBUTE.DUAL && l.filled == 0)
			r.SetRopeDual();
		l.filled++;
		filledLines.Add(l);
		filledFrom.Add(lastDot);
		lastDot = selectDot = d;
		CheckClear();
		return true;
	}

	/// <summary>
	/// With every line filled: progress (mostrun) grows to this level when higher, then the clear
	/// popup, which goes on to the next level.
	/// </summary>
	void CheckClear()
	{
		if (lines.Count == 0 || !lines.TrueForAll(l => l.filled == l.Passes))
			return;
		clearCondition = true;
		selectDot = null;
		onHover = false;
		int pack = PackageSceneHandler.selectPackageIdx;
		bool newClear = pack >= 0 && !PackageSceneHandler.onDemo && !EditorSceneHandler.demoPlay && levelIdx > PlayerPrefs.GetInt("mostrun" + pack);
		if (newClear)
		{
			PlayerPrefs.SetInt("mostrun" + pack, levelIdx);
			PlayerPrefs.Save();
		}
		Director.EndStageEvent(true, PlaySceneHandler.nonUseItem ? 1 : 0);
		PlaySceneHandler.Instance.ShowClearPopup(newClear, levelIdx, NextLevel);
	}

	void NextLevel()
	{
		int pack = PackageSceneHandler.selectPackageIdx;
		if (pack == -100)
		{
			PlaySceneHandler.Instance.levelIdx++;
			LoadLevel(-100);
		}
		else if (PackageSceneHandler.onDemo)
		{
			Scene.ChangeTo("PackageScene");
		}
		else if (levelIdx < levelFiles.Length)
		{
			PlaySceneHandler.Instance.levelIdx = levelIdx + 1;
			LoadLevel(levelIdx + 1);
		}
		else
		{
			PopupParam param = new PopupParam(POPUP_TYPE.PACK_CLEAR);
			param.packIdx = pack;
			Scene.ShowPopup("MessagePopup", param, (object result) => Scene.ChangeTo("PackageScene"));
		}
	}

	/// <summary>
	/// Empties the last filled line; the stroke's end goes back to where that line began. In
	/// editor mode it takes back the last edit.
	/// </summary>
	public void PlayUndo()
	{
		if (editor)
		{
			if (edits.Count == 0)
				return;
			Show(JsonReader.Deserialize<Level>(edits[edits.Count - 1]));
			edits.RemoveAt(edits.Count - 1);
			EditorSceneHandler.Instance.TrySaveExternal();
			return;
		}
		int last = filledLines.Count - 1;
		if (last < 0 || clearCondition)
			return;
		Line l = filledLines[last];
		onUndo = true;
		(l.filled == 2 ? l.rope.dualRope : l.rope).TryDownSizing(1f, () =>
		{
			l.filled--;
			lastDot = last == 0 ? null : filledFrom[last];
			filledLines.RemoveAt(last);
			filledFrom.RemoveAt(last);
			onUndo = false;
		});
	}

	public void HideArrows()
	{
		foreach (Line l in lines)
		{
			if (l.arrow != null)
				l.arrow.SetActive(false);
		}
	}

	// Editor ---------------------------------------------------------------

	public string GetLevelStr()
	{
		Level lv = new Level { sizex = sizex, sizey = sizey, normal = level.normal, normalx = level.normalx };
		lv.dots = cells.ToArray();
		lv.x = lines.ConvertAll(l => l.from).ToArray();
		lv.y = lines.ConvertAll(l => l.to).ToArray();
		lv.attr = lines.ConvertAll(l => (int)l.attr).ToArray();
		List<Line> colored = lines.FindAll(l => l.colorName != null);
		lv.viaColors2 = colored.ConvertAll(l => new ViaColors2 { fromx = cells[l.from] % sizex, fromy = cells[l.from] / sizex, tox = cells[l.to] % sizex, toy = cells[l.to] / sizex, colorName = l.colorName }).ToArray();
		return JsonWriter.Serialize(lv);
	}

	void Edit()
	{
		if (!edited)
			edits.Add(GetLevelStr());
		edited = true;
	}

	/// <summary>
	/// dotRemove: a tap on a dot removes it with its lines; dotAdd: a tap on an empty grid point
	/// adds a dot; else a dot is picked for a drag.
	/// </summary>
	void EditDown(Dot d, int cell)
	{
		if (d != null && EditorSceneHandler.dotRemove)
		{
			Edit();
			cells.RemoveAt(d.idx);
			lines.RemoveAll(l => l.from == d.idx || l.to == d.idx);
			foreach (Line l in lines)
			{
				if (l.from > d.idx) l.from--;
				if (l.to > d.idx) l.to--;
			}
		}
		else if (d == null && cell >= 0 && EditorSceneHandler.dotAdd)
		{
			Edit();
			cells.Add(cell);
		}
		else if (d != null)
		{
			lastDot = selectDot = d;
		}
	}

	/// <summary>
	/// A drag from dot to dot adds a line in the editor colour; over a line that is there it turns
	/// NORMAL to DUAL, DUAL to ONE_WAY along the drag, and ONE_WAY back to NORMAL.
	/// </summary>
	void EditLine(Dot d)
	{
		if (EditorSceneHandler.dotEditor)
			return;
		Edit();
		Line l = lines.Find(e => e.from == lastDot.idx && e.to == d.idx || e.from == d.idx && e.to == lastDot.idx);
		if (l == null)
		{
			l = new Line { from = lastDot.idx, to = d.idx, colorName = EditorSceneHandler.Instance.editorColor };
			lines.Add(l);
			DrawLine(l);
			l.rope.Draw(d.transform.position, EditorSceneHandler.Instance.GetEditorRGBColor);
		}
		else if (l.attr == ATTRIBUTE.NORMAL)
			l.attr = ATTRIBUTE.DUAL;
		else if (l.attr == ATTRIBUTE.DUAL)
		{
			l.attr = ATTRIBUTE.ONE_WAY;
			l.from = lastDot.idx;
			l.to = d.idx;
		}
		else
			l.attr = ATTRIBUTE.NORMAL;
		lastDot = d;
	}

	/// <summary>
	/// dotEditor: the picked dot moves to the empty grid point where it is let go. Each edit is shown
	/// and saved.
	/// </summary>
	void EditUp(int cell)
	{
		if (EditorSceneHandler.dotEditor && selectDot != null && cell >= 0 && !cells.Contains(cell))
		{
			Edit();
			cells[selectDot.idx] = cell;
		}
		lastDot = null;
		if (!edited)
			return;
		edited = false;
		Refresh();
		EditorSceneHandler.Instance.TrySaveExternal();
	}

	/// <summary>
	/// Lays the board out again from its edited dots and lines.
	/// </summary>
	void Refresh()
	{
		Show(JsonReader.Deserialize<Level>(GetLevelStr()));
	}

	public void ResetOneWays()
	{
		foreach (Line l in lines)
		{
			if (l.attr == ATTRIBUTE.ONE_WAY)
				l.attr = ATTRIBUTE.NORMAL;
		}
		Refresh();
	}

	public void ResetColor()
	{
		Edit();
		edited = false;
		foreach (Line l in lines)
			l.colorName = null;
		Refresh();
		EditorSceneHandler.Instance.TrySaveExternal();
	}

	/// <summary>
	/// Tells for each level file of the pack whether it can be drawn in one stroke.
	/// </summary>
	public void CheckLevels()
	{
		int count = 0, ok = 0;
		foreach (string name in levelFiles)
		{
			TextAsset ta = Resources.Load(packName + "/" + name) as TextAsset;
			if (ta == null)
				continue;
			count++;
			bool one = FindPath(JsonReader.Deserialize<Level>(ta.text)) != null;
			if (one)
				ok++;
			Debug.Log(packName + "/" + name + (one ? ": one stroke" : ": NOT one stroke"));
		}
		Debug.Log("level check: " + ok + " of " + count + " levels can be drawn in one stroke");
	}

	/// <summary>
	/// Counts what makes the board hard: each pass over a line, and each one-way line again.
	/// </summary>
	public string GetScoring()
	{
		int dual = lines.FindAll(l => l.attr == ATTRIBUTE.DUAL).Count;
		int oneWay = lines.FindAll(l => l.attr == ATTRIBUTE.ONE_WAY).Count;
		return "score " + (lines.Count + dual + oneWay) + ": " + cells.Count + " dots, " + lines.Count + " lines, " + dual + " dual, " + oneWay + " one-way";
	}
}

public class Dot : MonoBehaviour
{
	public int idx;
}

/// <summary>
/// A line of the board: from dot, to dot, its ATTRIBUTE and how often it is filled.
/// </summary>
public class Line
{
	public int from;
	public int to;
	public ATTRIBUTE attr;
	public string colorName;
	public int filled;
	public RopeControl rope;
	public GameObject arrow;

	public int Passes
	{
		get { return attr == ATTRIBUTE.DUAL ? 2 : 1; }
	}
}

/// <summary>
/// A point of the one-stroke path; the first three carry their numbers, and SetFlag marks the
/// start.
/// </summary>
public class HintPoint : MonoBehaviour
{
	public tk2dTextMesh txt;
	public GameObject flagObj;

	public void SetFlag()
	{
		flagObj.SetActive(true);
	}
}
