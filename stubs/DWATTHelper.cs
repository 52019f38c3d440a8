// Stand-in for the analytics helper: prints each event it is given.
using UnityEngine;

public static class DWATTHelper
{
	public static void startStageEvent(string title) { Debug.Log("[Analytics] stage start " + title); }

	public static void endStageEvent(bool clear, int starCount) { Debug.Log("[Analytics] stage end " + (clear ? "clear" : "fail") + " " + starCount); }

	public static void logEvent(string name, params object[] args) { Debug.Log("[Analytics] " + name + " " + string.Join(",", args)); }
}
