// Stand-in for the Unity engine's player loop: runs Awake, Start, Update, coroutines, Invoke and
// Destroy frame by frame with a fixed deltaTime, copies objects for Instantiate, and loads the
// scenes that the host registers with Application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Loop
	{
		public const float DeltaTime = 1f / 60f;
		internal static List<GameObject> objects = new List<GameObject>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
		static List<Tuple<Object, float>> destroys = new List<Tuple<Object, float>>();
		internal static string pendingLevel;

		/// <summary>Every object of the scene, the host's view of it.</summary>
		public static IEnumerable<GameObject> Objects { get { return objects; } }

		public static void Step()
		{
			var live = Behaviours();
			foreach (MonoBehaviour m in live.Where(m => !m.started))
			{
				m.started = true;
				Call(m, "Start", null);
			}
			foreach (MonoBehaviour m in live) if (Alive(m)) Call(m, "Update", null);
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!Alive(c.owner)) coroutines.Remove(c);
				else if (Time.time >= c.wakeTime) Resume(c);
			}
			foreach (var i in invokes.ToArray().Where(i => Time.time >= i.Item3))
			{
				invokes.Remove(i);
				if (Alive(i.Item1)) Call(i.Item1, i.Item2, null);
			}
			foreach (var d in destroys.ToArray().Where(d => Time.time >= d.Item2))
			{
				destroys.Remove(d);
				Remove(d.Item1);
			}
			Time.time += DeltaTime;
			if (pendingLevel != null) LoadLevel();
		}

		/// <summary>Sends a message to every live behaviour, as the player does on pause and quit.</summary>
		public static void Broadcast(string method, object arg = null)
		{
			foreach (MonoBehaviour m in Behaviours()) Call(m, method, arg);
		}

		static List<MonoBehaviour> Behaviours()
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(m => m.enabled).ToList();
		}

		static bool Alive(MonoBehaviour m) { return !m.destroyed && m.gameObject.activeInHierarchy; }

		internal static void Call(Component c, string method, object arg)
		{
			MethodInfo mi = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (mi == null) return;
			ParameterInfo[] ps = mi.GetParameters();
			object result = mi.Invoke(c, ps.Length == 0 ? null : new object[] { arg });
			if (result is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
		}

		internal static void Wake(Component c)
		{
			MonoBehaviour m = c as MonoBehaviour;
			if (m == null || m.awoken) return;
			m.awoken = true;
			Call(m, "Awake", null);
		}

		internal static void WakeTree(GameObject go)
		{
			if (!go.activeSelf) return;
			foreach (Component c in go.components.ToArray()) Wake(c);
			foreach (Transform t in go.transform.children.ToArray()) WakeTree(t.gameObject);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			Resume(c);
			return c;
		}

		static void Resume(Coroutine c)
		{
			coroutines.Remove(c);
			if (!c.routine.MoveNext()) return;
			WaitForSeconds w = c.routine.Current as WaitForSeconds;
			// Any yield other than WaitForSeconds, including a nested Coroutine, resumes on the
			// next frame here. Unity instead waits for a yielded coroutine to finish.
			c.wakeTime = Time.time + (w == null ? 0f : w.seconds) + DeltaTime / 2;
			coroutines.Add(c);
		}

		internal static void Invoke(MonoBehaviour owner, string method, float time)
		{
			invokes.Add(Tuple.Create(owner, method, Time.time + time));
		}

		internal static void Destroy(Object obj, float t)
		{
			destroys.Add(Tuple.Create(obj, Time.time + t));
		}

		static void Remove(Object obj)
		{
			// Removal sends no OnDisable or OnDestroy here, unlike Unity, which calls them on a
			// destroyed active behaviour.
			Component c = obj as Component;
			if (c != null)
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			GameObject go = (GameObject)obj;
			go.destroyed = true;
			go.transform.parent = null;
			foreach (Transform t in go.transform.children.ToArray()) Remove(t.gameObject);
			objects.Remove(go);
			foreach (Component k in go.components) k.destroyed = true;
		}

		static void LoadLevel()
		{
			string name = pendingLevel;
			pendingLevel = null;
			// Every root object that is not a registered prefab is removed, with nothing exempted
			// as Unity's DontDestroyOnLoad would be.
			foreach (GameObject go in objects.ToArray().Where(o => !o.isAsset && o.transform.parent == null)) Remove(go);
			coroutines.Clear();
			invokes.Clear();
			Application.levels[name]();
		}

		/// <summary>Copies an object with its children and components; references inside the copied
		/// tree point at the copies.</summary>
		internal static Object Clone(Object original)
		{
			Component comp = original as Component;
			GameObject src = comp != null ? comp.gameObject : (GameObject)original;
			var map = new Dictionary<object, object>();
			GameObject copy = CloneTree(src, map);
			foreach (Component c in map.Values.OfType<Component>()) Remap(c, map);
			if (copy.activeInHierarchy) WakeTree(copy);
			return comp != null ? (Object)map[comp] : copy;
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			// The root copy keeps the source name here, whereas Unity's Instantiate appends
			// (Clone) to it.
			GameObject go = new GameObject(src.name);
			go.active = src.active;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localScale = src.transform.localScale;
			go.transform.localEulerAngles = src.transform.localEulerAngles;
			foreach (Component c in src.components.Where(c => !(c is Transform)))
			{
				// MemberwiseClone leaves arrays, lists and other non-engine objects shared with
				// the original. Unity's Instantiate gives the copy its own serialized arrays and
				// lists.
				Component k = (Component)c.Copy();
				k.gameObject = go;
				MonoBehaviour m = k as MonoBehaviour;
				if (m != null) m.awoken = m.started = false;
				go.components.Add(k);
				map[c] = k;
			}
			foreach (Transform t in src.transform.children)
				CloneTree(t.gameObject, map).transform.parent = go.transform;
			return go;
		}

		static void Remap(Component c, Dictionary<object, object> map)
		{
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					object mapped;
					if (v != null && map.TryGetValue(v, out mapped)) f.SetValue(c, mapped);
					else if (v is Array && typeof(Object).IsAssignableFrom(v.GetType().GetElementType()))
					{
						Array a = (Array)((Array)v).Clone();
						for (int i = 0; i < a.Length; i++)
							if (a.GetValue(i) != null && map.TryGetValue(a.GetValue(i), out mapped)) a.SetValue(mapped, i);
						f.SetValue(c, a);
					}
					else if (v is IList && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
					{
						IList l = (IList)Activator.CreateInstance(v.GetType());
						foreach (object e in (IList)v) l.Add(e != null && map.TryGetValue(e, out mapped) ? mapped : e);
						f.SetValue(c, l);
					}
				}
			}
		}
	}
}
