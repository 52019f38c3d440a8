// Stand-in for the feedback mail sharing (SeltaVex.Share, and BMCommon.Share that hands on to it):
// prints the request.
using UnityEngine;

namespace SeltaVex
{
	public static class Share
	{
		public static void SendFeedback() { Debug.Log("[Share] feedback mail opened"); }
	}
}

namespace BMCommon
{
	public static class Share
	{
		public static void SendFeedback() { SeltaVex.Share.SendFeedback(); }
	}
}
