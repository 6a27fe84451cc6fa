// Stand-in for 2D Toolkit (plug-in not available here): camera zoom and size, sprite collection and id, colour and sorting order, platform.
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

	public float ZoomFactor
	{
		get { return zoomFactor; }
		set { zoomFactor = value; }
	}

	public tk2dCameraSettings CameraSettings
	{
		get { return new tk2dCameraSettings { orthographicSize = GetComponent<Camera>().orthographicSize }; }
	}
}

/// <summary>A sprite collection: the sprites a sprite id picks from.</summary>
public class tk2dSpriteCollectionData
{
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dSprite : MonoBehaviour
{
	public int spriteId;
	public Color color = new Color(1f, 1f, 1f, 1f);
	public tk2dSpriteCollectionData Collection;

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		Collection = newCollection;
		spriteId = newSpriteId;
	}

	public int SortingOrder
	{
		get { return GetComponent<MeshRenderer>().sortingOrder; }
		set { GetComponent<MeshRenderer>().sortingOrder = value; }
	}
}
