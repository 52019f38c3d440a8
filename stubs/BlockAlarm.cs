// Stand-in for the game's reminder notification: prints when it is registered.
using UnityEngine;

public static class BlockAlarm
{
	public static void RegisterAlarm() { Debug.Log("[Alarm] reminder notification registered"); }
}
