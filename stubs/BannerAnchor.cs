// Stand-in for the banner ad anchor: prints when it is asked to place the banner.
using UnityEngine;

public class BannerAnchor : MonoBehaviour
{
	public void UpdatePosition() { Debug.Log("[Ads] banner placed"); }
}
