// Stand-in for the EasyTouch plug-in (touch input not available here): static gesture events, raised by the host's Tap/DoubleTap/Drag/Pinch/Twist helpers.
using System;
using UnityEngine;

public class Gesture
{
	public GameObject pickedObject;
	public int touchCount = 1;
	public int fingerIndex;
	public Vector2 position, startPosition, deltaPosition, swipeVector;
	public float actionTime, swipeLength, deltaPinch, twistAngle;
	public EasyTouch.SwipeDirection swipe;

	// What is under the finger now: the touch's pick, changed by EasyTouch.ResetTouch.
	public GameObject GetCurrentPickedObject()
	{
		Gesture t = EasyTouch.touch;
		return t != null && t.fingerIndex == fingerIndex ? t.pickedObject : pickedObject;
	}

	// The touch position in world space, at the depth of worldPos from the main camera.
	public Vector3 GetTouchToWorldPoint(Vector3 worldPos)
	{
		Camera cam = Camera.main;
		if (cam == null) return new Vector3(position.x, position.y, worldPos.z);
		return cam.ScreenToWorldPoint(new Vector3(position.x, position.y, cam.WorldToScreenPoint(worldPos).z));
	}

	internal Gesture Copy() { return (Gesture)MemberwiseClone(); }
}

public class EasyTouch
{
	public enum SwipeDirection { None, Left, Right, Up, Down, UpLeft, UpRight, DownLeft, DownRight, Other, All }
	public delegate void TouchHandler(Gesture gesture);

	public static event TouchHandler On_SimpleTap, On_DoubleTap, On_TouchStart, On_TouchDown, On_TouchUp,
		On_DragStart, On_Drag, On_DragEnd, On_Pinch, On_Twist;

	// Set by the host: screen position (pixels) -> topmost object there; re-picks after ResetTouch (null keeps the old pick).
	public static Func<Vector2, GameObject> Picker;

	internal static Gesture touch;	// the finger now down (null when none)
	static bool repicked;
	static float startTime;
	static int depth;

	static EasyTouch() { Engine.Resetting += Clear; }

	static void Clear()
	{
		On_SimpleTap = On_DoubleTap = On_TouchStart = On_TouchDown = On_TouchUp = null;
		On_DragStart = On_Drag = On_DragEnd = On_Pinch = On_Twist = null;
		Picker = null;
		touch = null;
		repicked = false;
		depth = 0;
	}

	// Ends the finger's current pick: what is now under the finger takes the rest of the touch.
	public static void ResetTouch(int fingerIndex)
	{
		if (touch == null || touch.fingerIndex != fingerIndex) return;
		if (Picker != null) touch.pickedObject = Picker(touch.position);
		repicked = true;
	}

	// Host: tap on go: TouchStart, TouchDown, (frame), TouchUp, SimpleTap.
	public static void Tap(GameObject go)
	{
		Run(go, 1, () => { Frame(); Raise(On_TouchUp); Raise(On_SimpleTap); });
	}

	// Host: two quick taps on go, then DoubleTap.
	public static void DoubleTap(GameObject go)
	{
		Run(go, 1, () => { Frame(); Raise(On_TouchUp); });
		Engine.Step();
		Run(go, 1, () => { Frame(); Raise(On_TouchUp); Raise(On_DoubleTap); });
	}

	// Host: drag from go's place by worldDelta (world units) over `frames` frames, with `fingers` fingers.
	public static void Drag(GameObject go, Vector2 worldDelta, int fingers = 1, int frames = 10)
	{
		Vector3 w = go.transform.position;
		Vector2 total = ToScreen(w + new Vector3(worldDelta.x, worldDelta.y, 0f)) - ToScreen(w);
		if (frames < 1) frames = 1;
		Run(go, fingers, () =>
		{
			Frame();
			repicked = false;
			Raise(On_DragStart);
			for (int i = 0; i < frames; i++)
			{
				if (repicked) { repicked = false; touch.deltaPosition = Vector2.zero; Raise(On_DragStart); }
				touch.deltaPosition = total / frames;
				touch.position = touch.position + touch.deltaPosition;
				Measure();
				Raise(On_Drag);
				Raise(On_TouchDown);
				Frame();
			}
			touch.deltaPosition = Vector2.zero;
			Raise(On_DragEnd);
			Raise(On_TouchUp);
		});
	}

	// Host: a two-finger pinch on go; the whole delta in one On_Pinch.
	public static void Pinch(GameObject go, float delta)
	{
		Run(go, 2, () => { Frame(); touch.deltaPinch = delta; Raise(On_Pinch); touch.deltaPinch = 0f; Raise(On_TouchUp); });
	}

	// Host: a two-finger twist on go by degrees, in one On_Twist.
	public static void Twist(GameObject go, float degrees)
	{
		Run(go, 2, () => { Frame(); touch.twistAngle = degrees; Raise(On_Twist); touch.twistAngle = 0f; Raise(On_TouchUp); });
	}

	// One touch from finger down (TouchStart, TouchDown) through body to the end of the touch.
	static void Run(GameObject go, int fingers, Action body)
	{
		if (depth > 0 || touch != null) throw new InvalidOperationException("EasyTouch: a gesture helper was called inside a touch");
		Vector2 p = ToScreen(go.transform.position);
		touch = new Gesture { pickedObject = go, touchCount = fingers, position = p, startPosition = p };
		startTime = Time.time;
		try
		{
			Measure();
			Raise(On_TouchStart);
			Raise(On_TouchDown);
			body();
		}
		finally
		{
			touch = null;
			repicked = false;
		}
	}

	// One engine frame with the finger held.
	static void Frame()
	{
		Engine.Step();
		Measure();
	}

	static void Measure()
	{
		touch.actionTime = Time.time - startTime;
		touch.swipeVector = touch.position - touch.startPosition;
		touch.swipeLength = touch.swipeVector.magnitude;
		touch.swipe = Direction(touch.swipeVector);
	}

	static readonly SwipeDirection[] sectors = { SwipeDirection.Left, SwipeDirection.DownLeft, SwipeDirection.Down,
		SwipeDirection.DownRight, SwipeDirection.Right, SwipeDirection.UpRight, SwipeDirection.Up, SwipeDirection.UpLeft, SwipeDirection.Left };

	// The nearest of the eight directions (45 degree sectors); None when there was no movement.
	static SwipeDirection Direction(Vector2 v)
	{
		if (v.x == 0f && v.y == 0f) return SwipeDirection.None;
		double a = Math.Atan2(v.y, v.x) * 180.0 / Math.PI;
		return sectors[(int)Math.Round(a / 45.0) + 4];
	}

	static Vector2 ToScreen(Vector3 world)
	{
		Camera cam = Camera.main;
		Vector3 s = cam == null ? world : cam.WorldToScreenPoint(world);
		return new Vector2(s.x, s.y);
	}

	// Each handler runs on its own through Engine.Safe, so one that throws does not stop the rest.
	static void Raise(TouchHandler h)
	{
		if (h == null || touch == null) return;
		Gesture g = touch.Copy();
		depth++;
		try
		{
			foreach (TouchHandler d in h.GetInvocationList()) Engine.Safe(() => d(g));
		}
		finally { depth--; }
	}
}
