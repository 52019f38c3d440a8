// Stand-in for the app-resume ad manager: prints the unit it is given.
using UnityEngine;

public static class ResumeAdManager
{
	public static void Initialize(GameObject owner, string unitId) { Debug.Log("[Ads] resume ads for " + unitId); }
}
