// Stand-in for the Facebook SDK (Facebook.Unity): prints what it is given.
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public static class FB
	{
		public static bool IsInitialized;

		public static void Init(InitDelegate onInit)
		{
			IsInitialized = true;
			Debug.Log("[Facebook] init");
			onInit();
		}

		public static void ActivateApp() { Debug.Log("[Facebook] app activated"); }
	}
}
