// Stand-in for the terms-of-service dialog: prints when shown and stores the agreement.
using UnityEngine;

public static class BMTerms
{
	public static bool IsTermsAgree() { return PlayerPrefs.GetInt("BMTerms.agreed") == 1; }

	public static void ShowTerms()
	{
		Debug.Log("[Terms] terms dialog shown: agreed");
		PlayerPrefs.SetInt("BMTerms.agreed", 1);
	}
}
