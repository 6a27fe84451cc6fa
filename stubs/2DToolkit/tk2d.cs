// Stand-in for 2D Toolkit (plug-in not available here): camera zoom and size, sprite id, colour and sorting order, platform.
using UnityEngine;

/// <summary>The sprite collection platform ("1x", "2x", "4x") chosen at start-up.</summary>
public static class tk2dSystem
{
	public static string CurrentPlatform;

	static tk2dSystem()
	{
		Engine.Resetting += () => CurrentPlatform = null;
	}
}

/// <summary>What the scripts read of a tk2d camera's settings.</summary>
public class tk2dCameraSettings
{
	public float orthographicSize;
}

public class tk2dCamera : MonoBehaviour
{
	[SerializeField] float zoomFactor = 1f;
	/// <summary>Used when no Camera sits on the same object.</summary>
	[SerializeField] float orthographicSize = 1f;

	public float ZoomFactor
	{
		get { return zoomFactor; }
		set { zoomFactor = value; }
	}

	public tk2dCameraSettings CameraSettings
	{
		get
		{
			Camera cam = GetComponent<Camera>();
			return new tk2dCameraSettings { orthographicSize = cam != null ? cam.orthographicSize : orthographicSize };
		}
	}
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dSprite : MonoBehaviour
{
	public int spriteId;
	public Color color = new Color(1f, 1f, 1f, 1f);

	void Awake()
	{
		MeshRendererBeside();
	}

	public void SetSprite(int newSpriteId)
	{
		spriteId = newSpriteId;
	}

	public int SortingOrder
	{
		get { return MeshRendererBeside().sortingOrder; }
		set { MeshRendererBeside().sortingOrder = value; }
	}

	MeshRenderer MeshRendererBeside()
	{
		MeshRenderer r = GetComponent<MeshRenderer>();
		if (r == null)
			r = gameObject.AddComponent<MeshRenderer>();
		return r;
	}
}
