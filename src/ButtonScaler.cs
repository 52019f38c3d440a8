/*
 * Makes its object pulse in scale while active, and Deactive puts it back to normal size.
 */
using UnityEngine;

/// <summary>
/// Pulses its button's scale while active.
/// </summary>
public class ButtonScaler : MonoBehaviour
{
	bool active = false;

	public bool Active
	{
		get { return active; }
	}

	public void Activate()
	{
		active = true;
	}

	public void Deactive()
	{
		active = false;
		transform.localScale = Vector3.one;
	}

	void Update()
	{
		// PingPong of twice the time goes 0 to 1 and back each second, so the scale swings between
		// 1 and 1.1.
		if (active)
			transform.localScale = Vector3.one * (1f + 0.1f * Mathf.PingPong(Time.time * 2f, 1f));
	}
}
