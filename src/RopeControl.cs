/*
 * Draws one rope segment as a tiled sprite stretched from this object's position to a target
 * point, with a shadow copy slightly offset beneath it. The last drawn length is kept so the rope
 * can later shrink to zero at a fixed speed before a callback runs. Dual ropes keep a half-rope
 * sprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class RopeControl : MonoBehaviour {
	public RopeControl dualRope;
	/// <summary>
	/// Shrink speed in sprite dimension units per second.
	/// </summary>
	const float DESC_SPEED = 2464;
	public const float ACTUAL_LINE_WIDTH = 1;
	public const float TEXTURE_WIDTH = 32;
	public const float SHADOW_WIDTH = 32;
	public bool enableTracking = false;
	public const float CAM_SIZE = 80f;
	public tk2dTiledSprite sprite;
	public tk2dTiledSprite shadow;
	float lastAngle = 0;
	float lastDist = 0;

	void Start () {
	}

	bool dual = false;
	/// <summary>
	/// length points from the target back to this rope, so 180 is added to aim the sprite toward
	/// the target. The width is CAM_SIZE times the distance. For example, a distance of 2 gives a
	/// tiled width of 160. Returns false for a zero-length segment.
	/// </summary>
	public bool Draw (Vector3 to,Color c)
	{
		sprite.scale = Vector3.one * ACTUAL_LINE_WIDTH;
		shadow.scale = Vector3.one * ACTUAL_LINE_WIDTH;
		SetColor (c);
		
		Vector3 length = transform.position - to;
		
		Vector3 lengthS = shadow.transform.position - to + (new Vector3 (0, 0.2f, 1));
		
		
		// Converts the Atan2 radians to about degrees for the Z rotation.
		float angle = Mathf.Atan2 (length.y, length.x) * 57.32484f;
		float shadowAngle = Mathf.Atan2 (lengthS.y, lengthS.x) * 57.32484f;
		
		
		sprite.transform.localEulerAngles = new Vector3 (0, 0, angle + 180);
		
		float size = Mathf.Sqrt (length.x * length.x + length.y * length.y) / ACTUAL_LINE_WIDTH;
		
		sprite.dimensions = (new Vector2 ((CAM_SIZE) * size, SHADOW_WIDTH));
		lastDist = CAM_SIZE * size;
		shadow.dimensions = (new Vector2 ((CAM_SIZE) * size, SHADOW_WIDTH));
		
		
		shadow.dimensions = (new Vector2 ((CAM_SIZE * size), SHADOW_WIDTH));
		
		
		// The shadow is positioned and angled under the shared parent, then reparented to the
		// sprite with zero local rotation so it turns with the rope. After that its z is pushed to
		// 3 and it is nudged slightly down.
		shadow.transform.parent = sprite.transform.parent.transform;
		shadow.transform.position = sprite.transform.position - new Vector3 (0, 0.1f, 1);
		shadow.transform.localEulerAngles = new Vector3 (0, 0, shadowAngle + 180);
		shadow.transform.parent = sprite.transform;
		shadow.transform.localEulerAngles = Vector3.zero;
		Vector3 p = shadow.transform.position;
		p.z = 3 ;
		shadow.transform.position = p + new Vector3(0,-0.03f,0);
		
		return size != 0;
	}

	public Color GetColor {
		get{
			return sprite.color;
		}
	}
	public void TryDownSizing(float speed , System.Action onDone){
		StartCoroutine( CoTryDownSizing( speed , onDone ));
	}

	/// <summary>
	/// A speed of 0 collapses the rope at once. Any other value shrinks from lastDist by DESC_SPEED
	/// per second. A 160-wide rope therefore empties in about 0.065 seconds, after which onDone
	/// runs.
	/// </summary>
	IEnumerator CoTryDownSizing( float speed, System.Action onDone){
		if (speed == 0f) {
			sprite.dimensions = (new Vector2 (0, SHADOW_WIDTH));
			shadow.dimensions = (new Vector2 (0, SHADOW_WIDTH));
		} else {
			do {
				lastDist = Mathf.Max (lastDist - Time.deltaTime * DESC_SPEED, 0);
				sprite.dimensions = (new Vector2 (lastDist, SHADOW_WIDTH));
				shadow.dimensions = (new Vector2 (lastDist, SHADOW_WIDTH));
				yield return null;
			} while(lastDist > 0);
		}
		
		if( onDone != null )
			onDone();
	}
	void Update () {
	}

	/// <summary>
	/// Picks the sprite by name, but a dual rope always uses the half-rope sprite.
	/// </summary>
	public void SetColor(string str){
		if (dual) {
			sprite.SetSprite ("rope_half");
			dualRope = this;
		} else {
			sprite.SetSprite (str);
		}
	}

	public void SetColor(Color _c){
		if (enableTracking) {
			Debug.LogError ("set rope color : " + _c);
		}

		if (sprite != null) {
			sprite.color = _c;
		}
	}

	public void SetRopeDual(){
		dual = true;
		sprite.SetSprite ("rope_half");
		sprite.transform.localPosition = Vector3.zero;
	}
}
