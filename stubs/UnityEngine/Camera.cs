// Stand-in for Unity's Camera and Canvas (engine not available here): nothing is drawn; screen and
// viewport points convert to world points from the camera's position, rotation and view size.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		/// Half the view height in world units: 640 pixels / 2 / 100 pixels per unit.
		public float orthographicSize = 3.2f;
		public float fieldOfView = 60f;

		/// The first enabled camera on an active object tagged MainCamera, or null.
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>()) if (c.enabled && c.tag == "MainCamera") return c;
				return null;
			}
		}

		public int pixelWidth { get { return Engine.screenWidth; } }
		public int pixelHeight { get { return Engine.screenHeight; } }
		public float aspect { get { return pixelWidth / (float)pixelHeight; } }

		/// Half width and height of the view at a distance in front of the camera.
		Vector2 HalfView(float distance)
		{
			float h = orthographic ? orthographicSize : Mathf.Abs(distance) * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}

		/// z of the point is its distance in front of the camera.
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector2 e = HalfView(v.z);
			Vector3 local = new Vector3((v.x * 2f - 1f) * e.x, (v.y * 2f - 1f) * e.y, v.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 e = HalfView(local.z);
			return new Vector3(local.x / e.x * 0.5f + 0.5f, local.y / e.y * 0.5f + 0.5f, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return ViewportToWorldPoint(new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}
	}

	public class Canvas : Behaviour { }
}
