using System.Collections.Generic;
using UnityEngine;

public enum SceneName
{
	Intro,
	Play
}

public interface IGameScene
{
	void OnEnterScene(object param);
	void OnLeaveScene();
	void DoDataExchange();
}

public interface IPopupWnd
{
	void OnEnterPopup(object param);
	void OnLeavePopup();
	void DoDataExchange();
}

/// <summary>
/// What the screen and popup handlers share.
/// </summary>
public interface IHandlerBase
{
	void DoDataExchange();
}

/// <summary>
/// The screen flow: one screen at a time, popups stacked over it. Each screen or popup is loaded
/// from Resources by its name the first time it is used and kept for later visits.
/// </summary>
public class Scene : MonoBehaviour
{
	public static string current;
	public static List<string> popups = new List<string>();
	public static bool EnableAndroidEscapeEvent = false;
	static string lockName;
	static Scene runner;
	static Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();
	static Dictionary<string, System.Action<object>> callbacks = new Dictionary<string, System.Action<object>>();

	public static bool IsLocked
	{
		get { return lockName != null; }
	}

	public static GameObject Get(string name)
	{
		if (runner == null)
		{
			runner = new GameObject("Scene").AddComponent<Scene>();
		}
		if (!loaded.ContainsKey(name))
		{
			loaded[name] = Instantiate(Resources.Load(name)) as GameObject;
			loaded[name].SetActive(false);
		}
		return loaded[name];
	}

	public static void ChangeTo(SceneName name, object param = null)
	{
		ChangeTo(name + "Scene", param);
	}

	/// <summary>
	/// The screen left gets OnLeaveScene and is hidden; the one entered is shown and gets
	/// OnEnterScene with param.
	/// </summary>
	public static void ChangeTo(string name, object param = null)
	{
		if (current != null)
		{
			Get(current).GetComponent<IGameScene>().OnLeaveScene();
			Get(current).SetActive(false);
		}
		current = name;
		Get(name).SetActive(true);
		Get(name).GetComponent<IGameScene>().OnEnterScene(param);
	}

	/// <summary>
	/// Opens the popup over the screen; callback gets the result given to ClosePopup.
	/// </summary>
	public static void ShowPopup(string name, object param = null, System.Action<object> callback = null)
	{
		popups.Remove(name);
		popups.Add(name);
		callbacks[name] = callback;
		Get(name).SetActive(true);
		Get(name).GetComponent<IPopupWnd>().OnEnterPopup(param);
	}

	public static void ClosePopup(string name, object result = null)
	{
		if (!popups.Remove(name))
			return;
		Get(name).GetComponent<IPopupWnd>().OnLeavePopup();
		Get(name).SetActive(false);
		System.Action<object> callback = callbacks[name];
		callbacks.Remove(name);
		if (callback != null)
			callback(result);
	}

	public static void Lock(string name)
	{
		lockName = name;
	}

	public static void Unlock()
	{
		lockName = null;
	}

	/// <summary>
	/// The back key goes to the front popup, else to the screen.
	/// </summary>
	void Update()
	{
		if (EnableAndroidEscapeEvent && Input.GetKeyUp("escape"))
		{
			string front = popups.Count > 0 ? popups[popups.Count - 1] : current;
			if (front != null)
				Get(front).SendMessage("OnEscape");
		}
	}
}
