// Stand-in for the light analytics logger: prints each event it is given.
using UnityEngine;

public static class DWATTLight
{
	public static void logEvent(string name, string value, string tag) { Debug.Log("[Analytics] " + name + " " + value + " " + tag); }
}
