// Stand-in for the GDPR consent dialog: the region comes from the REGION environment variable
// (EU for the consent branch); the dialog prints, stores the consent it gives and answers yes.
using System;
using UnityEngine;

public static class BMGDPR
{
	public static bool IsEU() { return Environment.GetEnvironmentVariable("REGION") == "EU"; }

	public static void ShowGDPR(object parent, Action<bool> onDone)
	{
		Debug.Log("[GDPR] consent dialog shown: agreed");
		PriveLio.Platform.IsGDPRAgreed = true;
		onDone(true);
	}
}
