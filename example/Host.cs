// The host's part: starts a run (data folder, server stand-in, scene) and carries out the typed
// commands, printing what the screen shows.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Static entry points for the host: Start builds a run, Do runs one typed command against the live
/// scene, and Show reports what active objects display.
/// </summary>
public static class Host
{
	/// Starts the game as a player does: a data folder, the server stand-in (unless offline), the
	/// Main scene, and its first frame.
	public static void Start(string dataFolder, bool serverUp = true)
	{
		// Stopping any earlier server and resetting the engine first lets Start be called again
		// for a fresh run; dataPath is assigned only after Reset.
		ServerStandIn.Stop();
		Engine.Reset();
		Engine.dataPath = dataFolder;
		if (serverUp)
		{
			string server = "http://127.0.0.1:" + ServerStandIn.Start(Engine.ServerContentFolder);
			BestHTTP.HTTPManager.Proxy = new Uri(server);
			DownloadManager.serverUrl = server + "/bundles/";
		}
		// The picker is set before the scene is built, so touch gestures resolve their target
		// through Pick from the first frame on.
		EasyTouch.Picker = Pick;
		MainScene.Build();
		Engine.Step();
	}

	public static void Stop()
	{
		Engine.Quit();
		ServerStandIn.Stop();
	}

	/// The newest sticker whose sprite lies under the screen point, as a touch would pick it.
	static GameObject Pick(Vector2 screen)
	{
		// A depth of 10 from the story camera at z = -10 lands the point on the z = 0 plane where
		// the scene objects sit.
		Vector3 world = Camera.main.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 10));
		scriptStickerManipulate[] stickers = UnityEngine.Object.FindObjectsOfType<scriptStickerManipulate>();
		// Walks the array from the end, treating later entries as newer, so the first hit wins
		// when stickers overlap.
		for (int i = stickers.Length - 1; i >= 0; i--)
		{
			// The sticker component sits on a child of the sprite holder, so the bounds come from
			// the parent's renderer.
			Renderer r = stickers[i].transform.parent.GetComponent<Renderer>();
			// The point takes the renderer's own centre z, so only x and y decide the hit.
			if (r != null && r.bounds.Contains(new Vector3(world.x, world.y, r.bounds.center.z))) return stickers[i].gameObject;
		}
		return null;
	}

	static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		// GameObject.Find sees only active objects, so a hidden or misspelt target stops the
		// command with an exception instead of acting on null.
		if (go == null) throw new ArgumentException("no active object named " + name);
		return go;
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same on every locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// Carries out one command line.
	public static void Do(string line)
	{
		// Splits on single spaces only, so doubled spaces give empty words; a blank line or one
		// starting with "#" does nothing.
		string[] a = line.Trim().Split(' ');
		if (a[0] == "" || a[0].StartsWith("#")) return;
		string name = a.Length > 1 ? a[1] : null;
		switch (a[0])
		{
			case "wait": Engine.Run(F(name)); break;
			case "tap": EasyTouch.Tap(Find(name)); break;
			case "doubletap": EasyTouch.DoubleTap(Find(name)); break;
			// Usage "drag Name dx dy [n]": the optional fifth word is an integer that defaults to
			// 1.
			case "drag": EasyTouch.Drag(Find(name), new Vector2(F(a[2]), F(a[3])), a.Length > 4 ? int.Parse(a[4]) : 1); break;
			case "pinch": EasyTouch.Pinch(Find(name), F(a[2])); break;
			case "twist": EasyTouch.Twist(Find(name), F(a[2])); break;
			// Commands that act without EasyTouch step one frame afterwards, so the result is
			// visible to the next "show".
			case "click": Find(name).GetComponent<Button>().onClick.Invoke(); Engine.Step(); break;
			case "slider": Find(name).GetComponent<Slider>().value = F(a[2]); Engine.Step(); break;
			case "hover":
				// Hover only sets the engine's pointer flag and swaps the image if the object has
				// an ImageSwapHover; no frame is stepped.
				Engine.pointerOverUI = a[2] == "on";
				ImageSwapHover hover = Find(name).GetComponent<ImageSwapHover>();
				if (hover != null) hover.SwapImage(Engine.pointerOverUI);
				break;
			case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), name)); Engine.Step(); break;
			// The word is upper-cased to match the enum, so "yes" parses as "YES".
			case "rate": MobileNativeRateUs.Answer((MNDialogResult)Enum.Parse(typeof(MNDialogResult), name.ToUpperInvariant())); Engine.Step(); break;
			case "platform": Engine.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), name); break;
			case "paint": Find("EventSystem").GetComponent<UIEvents>().Paint(); break;
			// The filter is everything after "show ", so it may contain spaces: "show Main Camera"
			// filters on "Main Camera".
			case "show": Console.Write(Show(name == null ? null : line.Trim().Substring(5))); break;
			default: throw new ArgumentException("unknown command " + a[0]);
		}
	}

	/// What the screen shows: each active object's text, sprite, fill, alpha and position.
	public static string Show(string name)
	{
		StringBuilder sb = new StringBuilder();
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			GameObject go = t.gameObject;
			// The filter is a substring test on the full path, so "Sticker" matches every object
			// with that text anywhere in its path.
			if (name != null && !Path(go).Contains(name)) continue;
			StringBuilder parts = new StringBuilder();
			TextMeshPro t1 = go.GetComponent<TextMeshPro>();
			TextMeshProUGUI t2 = go.GetComponent<TextMeshProUGUI>();
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			Image image = go.GetComponent<Image>();
			CanvasGroup group = go.GetComponent<CanvasGroup>();
			Camera camera = go.GetComponent<Camera>();
			if (t1 != null) parts.Append(" text=\"" + t1.text + "\"");
			if (t2 != null) parts.Append(" text=\"" + t2.text + "\"");
			if (sr != null && sr.sprite != null) parts.Append(" sprite=" + sr.sprite.name);
			if (image != null && image.sprite != null) parts.Append(" sprite=" + image.sprite.name);
			if (image != null && image.fillAmount > 0) parts.Append(" fill=" + image.fillAmount.ToString("F2", CultureInfo.InvariantCulture));
			if (group != null) parts.Append(" alpha=" + group.alpha.ToString("F2", CultureInfo.InvariantCulture));
			if (camera != null) parts.Append(camera.enabled ? " camera" : " camera(off)");
			// Scale and rotation are listed only when they differ from the defaults, keeping
			// untouched objects short.
			if (go.transform.localScale != Vector3.one) parts.Append(" scale=" + go.transform.localScale);
			if (go.transform.localRotation.eulerAngles != Vector3.zero) parts.Append(" rotation=" + go.transform.localRotation.eulerAngles);
			// Objects with nothing to report are skipped, unless a filter is given, in which case
			// every match is printed with its position.
			if (parts.Length > 0 || name != null)
				sb.AppendLine(Path(go) + parts + " pos=" + go.transform.position);
		}
		return sb.ToString();
	}

	static string Path(GameObject go)
	{
		string path = go.name;
		// Prepends each parent's name in turn, giving a root-first path such as "Main
		// Camera/StickerTray".
		for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}
}
