// The short host: plays the part of Unity's player and of the game's scenes and prefabs. It
// registers the Unity scenes, the screens and popups that Scene loads and the prefabs the game
// instantiates, each an object with its handler and placeholder children in its public fields,
// then runs frames and feeds the commands typed on stdin.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Lengths of placeholder arrays by field name; any other array field gets 3 elements, so a
	/// field named "pages" holds 2 placeholders and an unlisted one holds 3.
	/// </summary>
	static readonly Dictionary<string, int> sizes = new Dictionary<string, int> { { "contents", 8 }, { "pages", 2 }, { "sprite", 2 }, { "sprites", 2 } };
	/// <summary>
	/// Placeholders with these names are made inactive by Make; every other placeholder starts
	/// active.
	/// </summary>
	static readonly string[] hidden = { "manObj", "fingureObj" };
	/// <summary>
	/// Child puts an object with one of these names under the named descendant of the given parent
	/// instead of the parent itself.
	/// </summary>
	static readonly Dictionary<string, string> parents = new Dictionary<string, string> { { "txtTutorial", "tutoObj" }, { "btnFree|reward", "rewardFreeHintObj" } };
	/// <summary>
	/// An extra component Make adds to a placeholder of that name before the field's own type is
	/// handled.
	/// </summary>
	static readonly Dictionary<string, Type> extras = new Dictionary<string, Type> { { "fingureObj", typeof(SpriteRenderer) }, { "absetObj", typeof(tk2dTextMesh) } };

	public static void Main(string[] args)
	{
		// Registering first puts the scene builders and prefabs in place before any level is
		// loaded.
		Register();
		Application.LoadLevelAsync(args.Contains("EditorScene") ? "EditorScene" : "Empty");
		// One simulated second of frames passes before the first front screen is read.
		Frames(1f);
		string front = Front();
		Console.WriteLine("[screen] " + front);
		string line;
		// Commands are read until stdin ends or a line is "quit"; the front name is printed again
		// only when a command changed it.
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			Do(line.Trim().Split(' '));
			if (Front() != front)
				Console.WriteLine("[screen] " + (front = Front()));
		}
		Loop.Broadcast("OnApplicationQuit");
	}

	static void Register()
	{
		Application.levels["Empty"] = () => new GameObject("EmptyScene").AddComponent<EmptyScene>();
		Application.levels["Loading"] = () => new GameObject("Loading").AddComponent<LoadingHandler>();
		Type[] handlers = { typeof(IntroSceneHandler), typeof(PackageSceneHandler), typeof(LevelSceneHandler), typeof(PlaySceneHandler), typeof(EditorSceneHandler), typeof(PausePopupHandler), typeof(StorePopupHandler), typeof(MessagePopupHandler), typeof(SettingsPopupHandler), typeof(ClearPopupHandler), typeof(DailyRewardPopupHandler) };
		// Scene and prefab names come from the handler types, so IntroSceneHandler becomes
		// "IntroScene" and PausePopupHandler becomes "PausePopup".
		string[] names = handlers.Select(t => t.Name.Replace("SceneHandler", "Scene").Replace("PopupHandler", "Popup")).ToArray();
		for (int i = 0; i < handlers.Length; i++)
		{
			// Packs runs before Fill, so the widgets it sets are already non-null and Fill leaves
			// them as they are.
			Component h = Prefab(names[i]).AddComponent(handlers[i]);
			if (h is PackageSceneHandler)
				Packs((PackageSceneHandler)h);
			// At depth 0, fields whose types are MonoBehaviours are also built and filled one
			// level down.
			Fill(h, 0);
		}
		// The Play scene holds the Director and every screen and popup, each awake and hidden. The
		// editor's scene holds the same with the Director switched off, and shows the editor.
		Application.levels["Play"] = () => Play(names, true);
		Application.levels["EditorScene"] = () =>
		{
			Play(names, false);
			Scene.ChangeTo("EditorScene");
		};
		// A level slot is a LevelWidget with a "btn" child whose clicks go to the slot.
		Widget<LevelWidget>(Prefab("obj/LevelSlot"), "btn");
		// The text mesh is added first, then GainCoin on the same object.
		Prefab("obj/GainCoin").AddComponent<tk2dTextMesh>().gameObject.AddComponent<GainCoin>();
		Prefab("obj/StarParticle").AddComponent<ParticleControl>();
	}

	/// <summary>One widget a pack, and the Time Attack widget.</summary>
	static void Packs(PackageSceneHandler packs)
	{
		packs.constellationSprs = PackageSceneHandler.packNames.Select(n => new Sprite { name = n }).ToArray();
		// Each pack gets its own child named "PackageWidget" under the package screen.
		packs.packages = PackageSceneHandler.packNames.Select(n => Widget<PackageWidget>(Child("PackageWidget", packs.transform), "btn")).ToList();
		packs.timeAttackWidget = Widget<PackageWidget>(Child("TimeAttackWidget", packs.transform), "BtnTimeAttack");
	}

	static void Play(string[] screens, bool start)
	{
		GameObject go = new GameObject("Director");
		// The Director stays inactive while its fields are filled and its enabled flag is set, and
		// only then is switched on.
		go.SetActive(false);
		Director director = go.AddComponent<Director>();
		Fill(director, 0);
		director.enabled = start;
		go.SetActive(true);
		foreach (string name in screens)
			Scene.Get(name);
	}

	static GameObject Prefab(string path)
	{
		// "obj/LevelSlot" gives an object named "LevelSlot", registered under its full path.
		GameObject go = new GameObject(path.Replace("obj/", ""));
		Resources.Register(path, go);
		return go;
	}

	/// <summary>A widget, with a button child that sends its clicks to the widget.</summary>
	static T Widget<T>(GameObject go, string button) where T : MonoBehaviour
	{
		T w = (T)go.AddComponent(typeof(T));
		// Depth 1 leaves fields of MonoBehaviour types in the widget empty.
		Fill(w, 1);
		Child(button, go.transform).AddComponent<tk2dUIItem>().sendTo = go;
		return w;
	}

	/// <summary>A child of parent, or of the object below it that holds it in the scene.</summary>
	static GameObject Child(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		// First throws when the parent has no descendant with the expected name.
		go.transform.parent = parents.ContainsKey(name) ? Descendants(parent.gameObject).First(g => g.name == parents[name]).transform : parent;
		return go;
	}

	/// <summary>Fills the empty public fields as the scene would, with placeholder children made
	/// from the field's type; below the handler itself, only plain objects and renderers.</summary>
	static void Fill(Component c, int depth)
	{
		// DeclaredOnly leaves inherited public fields untouched.
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
		{
			// Fields already set, and generic ones such as lists, are left for the caller.
			if (f.GetValue(c) != null || f.FieldType.IsGenericType)
				continue;
			// An array gets named placeholders only when its element type is a UnityEngine.Object,
			// or else stays as defaults; a single field of a MonoBehaviour type is made only at
			// depth 0.
			if (f.FieldType.IsArray)
			{
				Type e = f.FieldType.GetElementType();
				int n = sizes.ContainsKey(f.Name) ? sizes[f.Name] : 3;
				Array a = Array.CreateInstance(e, n);
				for (int i = 0; i < n && typeof(UnityEngine.Object).IsAssignableFrom(e); i++)
					a.SetValue(Make(f.Name + i, e, c.transform, depth), i);
				f.SetValue(c, a);
			}
			else if (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) && (depth == 0 || !typeof(MonoBehaviour).IsAssignableFrom(f.FieldType)))
				f.SetValue(c, Make(f.Name, f.FieldType, c.transform, depth));
		}
	}

	static object Make(string name, Type t, Transform parent, int depth)
	{
		// Sprites are plain objects with no GameObject of their own.
		if (t == typeof(Sprite))
			return new Sprite { name = name };
		GameObject go = Child(name, parent);
		go.SetActive(!hidden.Contains(name));
		if (extras.ContainsKey(name))
			go.AddComponent(extras[name]);
		if (t == typeof(GameObject))
			return go;
		if (t == typeof(Transform))
			return go.transform;
		// Any other component type is added to the new object, and a MonoBehaviour is filled in
		// turn at the next depth.
		Component k = go.AddComponent(t);
		if (k is MonoBehaviour)
			Fill(k, depth + 1);
		return k;
	}

	static void Frames(float seconds)
	{
		// This runs about seconds divided by Loop.DeltaTime frames, and at least one for any
		// positive time.
		for (float t = 0; t < seconds; t += Loop.DeltaTime)
			Frame();
	}

	static void Frame()
	{
		Loop.Step();
		// Input is cleared after each step, so a touch or key set before a Frame lasts just that
		// frame.
		Input.Clear();
	}

	static string Front()
	{
		// The last popup in the list is the front one; with no popups, the current scene is.
		return Scene.popups.Count > 0 ? Scene.popups.Last() : Scene.current;
	}

	static Board FrontBoard()
	{
		GameObject go = Scene.Get(Scene.current);
		PlaySceneHandler play = go.GetComponent<PlaySceneHandler>();
		EditorSceneHandler edit = go.GetComponent<EditorSceneHandler>();
		// Screens other than Play and Editor have no board and give null.
		return play != null ? play.board : edit != null ? edit.board : null;
	}

	/// <summary>A dot by its number, or a grid point as column,row.</summary>
	static Vector2 Point(string arg)
	{
		Board b = FrontBoard();
		string[] cr = arg.Split(',');
		// "col,row" becomes cell row*sizex+col, so "2,3" on a board 5 wide is cell 17 placed from
		// the board's position; a bare number is a dot index. A board is needed on the current
		// scene.
		Vector3 p = cr.Length == 2 ? b.transform.position + b.Position(int.Parse(cr[1]) * b.sizex + int.Parse(cr[0])) : b.dots[int.Parse(arg)].transform.position;
		return b.cam.WorldToScreenPoint(p);
	}

	static void Do(string[] cmd)
	{
		switch (cmd[0])
		{
			case "click": Click(cmd[1]); break;
			case "draw":
			case "tap":
				// A touch begins at the first point, moves through each further point and ends at
				// the last; "tap 3" gives Began and Ended on dot 3 with no move.
				Input.SetTouch(TouchPhase.Began, Point(cmd[1]));
				Frame();
				for (int i = 2; i < cmd.Length; i++)
				{
					Input.SetTouch(TouchPhase.Moved, Point(cmd[i]));
					Frame();
				}
				Input.SetTouch(TouchPhase.Ended, Point(cmd[cmd.Length - 1]));
				Frame();
				break;
			case "back":
			case "key":
				// "back" is a key-up of escape.
				Input.SetKeyUp(cmd[0] == "back" ? "escape" : cmd[1]);
				Frame();
				break;
			case "scroll":
				// The first MonoBehaviour on the front screen is used, and its "area" field, if it
				// has one, is set directly.
				MonoBehaviour h = Scene.Get(Front()).GetComponent<MonoBehaviour>();
				FieldInfo area = h.GetType().GetField("area");
				if (area != null)
					((tk2dUIScrollableArea)area.GetValue(h)).Value = float.Parse(cmd[1]);
				break;
			// A wait runs just the given time, without the half-second that follows other
			// commands.
			case "wait": Frames(float.Parse(cmd[1])); return;
			case "pause":
				Loop.Broadcast("OnApplicationPause", true);
				Loop.Broadcast("OnApplicationPause", false);
				break;
			case "popup":
				// The number is cast to a POPUP_TYPE, and the popup's result prints its clickInfo.
				Scene.ShowPopup("MessagePopup", new PopupParam((POPUP_TYPE)int.Parse(cmd[1])), r => Console.WriteLine("[result] " + ((PopupParam)r).clickInfo));
				break;
			case "show": Show(); return;
			default: Console.WriteLine("unknown command: " + cmd[0]); return;
		}
		// Each command that breaks out of the switch is followed by half a second of frames.
		Frames(0.5f);
	}

	/// <summary>Touches the screen corner and lets go, as a press does, then presses the button:
	/// a pack widget or level slot by number, else the named button of the front screen.</summary>
	static void Click(string name)
	{
		GameObject root = Scene.Get(Front());
		GameObject target = null;
		int n;
		PackageSceneHandler packs = root.GetComponent<PackageSceneHandler>();
		LevelSceneHandler levels = root.GetComponent<LevelSceneHandler>();
		// Widget numbers start at 1, so "1" is packages[0]; a number out of range falls through to
		// a button of that name.
		if (packs != null && name == "BtnTimeAttack")
			target = packs.timeAttackWidget.gameObject;
		else if (packs != null && int.TryParse(name, out n) && n >= 1 && n <= packs.packages.Count)
			target = packs.packages[n - 1].gameObject;
		else if (levels != null && int.TryParse(name, out n) && n >= 1 && n <= levels.levelWidgets.Count)
			target = levels.levelWidgets[n - 1].gameObject;
		// On a widget, the first tk2dUIItem in its subtree is pressed, and First throws when there
		// is none.
		tk2dUIItem item = target != null ? Descendants(target).Select(g => g.GetComponent<tk2dUIItem>()).First(i => i != null) : Find(root, name);
		if (item == null)
		{
			Console.WriteLine(name + " is not shown");
			return;
		}
		// The corner touch is at (1, 1), and each phase gets its own frame before Press.
		Input.SetTouch(TouchPhase.Began, new Vector2(1, 1));
		Frame();
		Input.SetTouch(TouchPhase.Ended, new Vector2(1, 1));
		Frame();
		item.Press();
	}

	/// <summary>The button of that name on the screen, made on first use; null while hidden.</summary>
	static tk2dUIItem Find(GameObject root, string name)
	{
		// A name not found among the screen's objects becomes a new child, which is active
		// whenever the screen is.
		GameObject go = Descendants(root).FirstOrDefault(g => g.name == name) ?? Child(name, root.transform);
		if (!go.activeInHierarchy)
			return null;
		tk2dUIItem item = go.GetComponent<tk2dUIItem>() ?? go.AddComponent<tk2dUIItem>();
		item.sendTo = root;
		MonoBehaviour h = root.GetComponent<MonoBehaviour>();
		// The first three characters are dropped, so "btnPlay" looks for OnClickPlay and a name
		// under three characters looks for OnClick; only a method taking one tk2dUIItem becomes
		// the message.
		MethodInfo m = h.GetType().GetMethod("OnClick" + name.Substring(Math.Min(3, name.Length)), BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		if (m != null && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(tk2dUIItem))
			item.message = m.Name;
		return item;
	}

	static IEnumerable<GameObject> Descendants(GameObject go)
	{
		// The object comes first, then each child's subtree in depth-first order; children are
		// found by scanning every object in Loop.Objects.
		yield return go;
		foreach (GameObject c in Loop.Objects.Where(o => o.transform.parent == go.transform).SelectMany(Descendants))
			yield return c;
	}

	static void Show()
	{
		Console.WriteLine("== " + Scene.current + (Scene.popups.Count > 0 ? " | popups: " + string.Join(", ", Scene.popups) : "") + (Scene.IsLocked ? " | locked" : ""));
		Console.WriteLine("coins: " + PriveLio.Wallet.GetItemCount("coin"));
		foreach (string name in new[] { Scene.current }.Concat(Scene.popups))
		{
			GameObject root = Scene.Get(name);
			Console.WriteLine(name + ":");
			MonoBehaviour h = root.GetComponent<MonoBehaviour>();
			foreach (string f in Fields(h))
				Console.WriteLine("  " + f);
			// Each generic list field is listed element by element, numbered from 1.
			foreach (FieldInfo f in h.GetType().GetFields().Where(f => f.FieldType.IsGenericType && f.GetValue(h) is IList))
			{
				int i = 0;
				foreach (object w in (IList)f.GetValue(h))
					Console.WriteLine("  " + f.Name + "[" + ++i + "] " + string.Join(" ", Fields(w)));
			}
			// Active floating coin texts are shown under the screen they belong to.
			foreach (GameObject go in Descendants(root).Where(g => g.activeInHierarchy && g.name.StartsWith("GainCoin")))
				Console.WriteLine("  floating: " + Describe(go.GetComponent<tk2dTextMesh>()));
		}
		if (Loop.Objects.Any(o => o.activeInHierarchy && o.name == "StarParticle"))
			Console.WriteLine("star particle");
		Board b = FrontBoard();
		if (b == null)
			return;
		Console.WriteLine("board: " + b.packName + " level " + b.levelIdx + ", " + b.sizex + "x" + b.sizey + (b.clearCondition ? ", clear" : ""));
		for (int i = 0; i < b.cells.Count; i++)
			Console.WriteLine("  dot " + i + " at " + b.cells[i] % b.sizex + "," + b.cells[i] / b.sizex);
		for (int k = 0; k < b.lines.Count; k++)
		{
			Line l = b.lines[k];
			Console.WriteLine("  line " + k + ": " + l.from + (l.attr == ATTRIBUTE.ONE_WAY ? ">" : "-") + l.to + " " + l.attr + " " + (l.colorName ?? "default") + " filled " + l.filled + "/" + l.Passes);
		}
		// Each hint point is matched back to a grid cell by its local position and then to a dot
		// index, with flag@ when its flag is shown and its text when it is not empty.
		Console.WriteLine("  hint: " + string.Join(" ", b.hints.Select(p => (p.flagObj.activeSelf ? "flag@" : "") + b.cells.IndexOf(Cell(b, p.transform.localPosition)) + (p.txt.text != "" ? "(" + p.txt.text + ")" : ""))));
	}

	static int Cell(Board b, Vector3 p)
	{
		// The search is linear over every grid cell with a 0.01 tolerance, and gives -1 when
		// nothing is that close.
		for (int c = 0; c < b.sizex * b.sizey; c++)
			if (Vector3.Distance(b.Position(c), p) < 0.01f) return c;
		return -1;
	}

	static IEnumerable<string> Fields(object o)
	{
		foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
		{
			string d = Describe(f.GetValue(o));
			if (d != null)
				yield return f.Name + "=" + d;
		}
	}

	/// <summary>
	/// Null means the value is not shown, so Fields skips it; texts on inactive objects give null,
	/// and newlines are printed as \n.
	/// </summary>
	static string Describe(object v)
	{
		if (v is tk2dTextMesh)
			return ((tk2dTextMesh)v).gameObject.activeInHierarchy ? "\"" + ((tk2dTextMesh)v).text.Replace("\n", "\\n") + "\"" : null;
		if (v is TextMesh)
			return ((TextMesh)v).gameObject.activeInHierarchy ? "\"" + ((TextMesh)v).text.Replace("\n", "\\n") + "\"" : null;
		if (v is GameObject)
			return ((GameObject)v).activeSelf ? "on" : "off";
		if (v is SpriteRenderer)
			return (((SpriteRenderer)v).enabled && ((SpriteRenderer)v).gameObject.activeSelf ? "on" : "off") + (((SpriteRenderer)v).sprite != null ? ":" + ((SpriteRenderer)v).sprite.name : "");
		// White only when the red channel is exactly 1.
		if (v is MeshRenderer)
			return ((MeshRenderer)v).material.GetColor("_Color").r == 1 ? "white" : "grey";
		if (v is tk2dSlicedSprite)
			return ((tk2dSlicedSprite)v).transform.localScale.x == 0 ? "off" : "on";
		if (v is tk2dTiledSprite)
			return ((tk2dTiledSprite)v).spriteName;
		// Nested widgets show their own fields in braces, and a ButtonScaler adds pulse or still.
		if (v is PackageWidget || v is ButtonScaler)
			return "{" + string.Join(" ", Fields(v)) + (v is ButtonScaler ? ((ButtonScaler)v).Active ? "pulse" : "still" : "") + "}";
		// Arrays are joined by commas, except empty ones, Sprite[] and Color[].
		if (v is Array && ((Array)v).Length > 0 && !(v is Sprite[]) && !(v is Color[]))
			return string.Join(",", ((Array)v).Cast<object>().Select(Describe));
		if (v is bool || v is int || v is string)
			return v.ToString();
		return null;
	}
}
