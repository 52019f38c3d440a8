// Stand-in for the local notification service: prints that it started.
using UnityEngine;

public static class Alarm
{
	public static void Init() { Debug.Log("[Alarm] notifications ready"); }
}
