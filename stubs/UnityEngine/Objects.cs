// Stand-in for the Unity engine (UnityEngine): objects, components and transforms as plain C#
// objects. No drawing; the frame loop that drives them is in Loop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		public virtual string name { get { return objectName; } set { objectName = value; } }
		/// <summary>
		/// This class does not override ==, so a destroyed object is still non-null here, unlike
		/// Unity, where it equals null.
		/// </summary>
		internal bool destroyed;

		internal Object Copy() { return (Object)MemberwiseClone(); }

		public static Object Instantiate(Object original) { return Loop.Clone(original); }

		public static void Destroy(Object obj, float t = 0f) { Loop.Destroy(obj, t); }
	}

	public class GameObject : Object
	{
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool isAsset;

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Loop.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get
			{
				Transform p = transform.parent;
				return active && !destroyed && (p == null ? !isAsset : p.gameObject.activeInHierarchy);
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy) Loop.Wake(c);
			return c;
		}

		public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }

		public void SetActive(bool value)
		{
			active = value;
			// Only Awake is sent here; Unity's SetActive also sends OnEnable or OnDisable.
			if (activeInHierarchy) Loop.WakeTree(this);
		}

		/// <summary>Calls the named method on every behaviour of this object, by reflection.</summary>
		public void SendMessage(string method, object arg = null)
		{
			// A method that no component has is skipped silently here; Unity logs an error for a
			// message with no receiver.
			foreach (Component c in components.ToArray())
				Loop.Call(c, method, arg);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component
	{
		Transform parentTr;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent
		{
			get { return parentTr; }
			set
			{
				if (parentTr != null) parentTr.children.Remove(this);
				parentTr = value;
				if (value != null) value.children.Add(this);
			}
		}

		public Vector3 position
		{
			// Parent rotation and scale are ignored here; Unity's position applies them.
			get { return parentTr == null ? localPosition : parentTr.position + localPosition; }
			set { localPosition = parentTr == null ? value : value - parentTr.position; }
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Loop.StartCoroutine(this, routine); }

		public void Invoke(string method, float time) { Loop.Invoke(this, method, time); }
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float wakeTime;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class Sprite : Object
	{
	}

	public class Material
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public void SetColor(string key, Color c) { colors[key] = c; }
		public Color GetColor(string key) { Color c; return colors.TryGetValue(key, out c) ? c : Color.white; }
		public void SetTextureScale(string key, Vector2 scale) { }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		/// <summary>
		/// Instantiate's shallow copy shares this Material between original and copy, whereas
		/// Unity's material property gives each renderer its own instance.
		/// </summary>
		public Material material = new Material();
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public void Clear() { }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying;
		public void Play() { isPlaying = true; }
	}

	/// <summary>Orthographic: screen pixels map to world units around the camera's position.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		float PixelsPerUnit { get { return Screen.height / 2f / orthographicSize; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - Screen.width / 2f) / PixelsPerUnit + c.x, (p.y - Screen.height / 2f) / PixelsPerUnit + c.y, p.z + c.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
		}
	}
}
