// Stand-in for 2D Toolkit (tk2d): camera settings, sprites, text meshes, UI items and scrollable
// areas as plain components that hold their values. No drawing.
using System;
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	public class Settings
	{
		public float orthographicSize = 5f;
	}

	public Settings CameraSettings = new Settings();
}

public class tk2dTextMesh : Component
{
	public string text = "";
	public Color color = Color.white;
}

public class tk2dSprite : Component
{
	public Color color = Color.white;
}

public class tk2dSlicedSprite : Component
{
	public Color color = Color.white;
}

public class tk2dTiledSprite : Component
{
	public string spriteName;
	public Vector2 dimensions;
	public Vector3 scale = Vector3.one;
	public Color color = Color.white;

	public void SetSprite(string name) { spriteName = name; }
}

/// <summary>A button: a press sends its message, OnClick by default, with the item to the target.</summary>
public class tk2dUIItem : Component
{
	public GameObject sendTo;
	public string message = "OnClick";

	public void Press() { sendTo.SendMessage(message, this); }
}

public class tk2dUIScrollableArea : Component
{
	float value;
	public event Action<tk2dUIScrollableArea> OnScroll;

	/// <summary>The scroll position from 0 to 1; setting it scrolls and tells the listeners.</summary>
	public float Value
	{
		get { return value; }
		set
		{
			this.value = Mathf.Clamp01(value);
			if (OnScroll != null) OnScroll(this);
		}
	}

	public void SetScrollPercentWithoutEvent(float percent) { value = percent; }

	/// <summary>Nothing is laid out without a renderer, so there is no length to work out.</summary>
	public void CalculateContentAndVisibleLength(float contentLength, float visibleLength) { }
}

namespace tk2dRuntime.TileMap
{
	/// <summary>Two handlers import this namespace and use nothing from it.</summary>
	internal static class Imported { }
}
