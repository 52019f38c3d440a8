// Stand-in for the achievement sync: prints and answers at once.
using System;
using UnityEngine;

public static class AchievementReporter
{
	public static void SyncSocial(Action onDone)
	{
		Debug.Log("[Social] achievements synced");
		onDone();
	}
}
