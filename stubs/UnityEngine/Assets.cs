// Stand-in for Unity's Resources and asset types (engine not available here): TextAsset, Sprite,
// Texture2D and AudioClip made from the files of the Resources folder, or prefabs the host registered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string content;
		public TextAsset() : this("") { }
		public TextAsset(string text) { content = text ?? ""; }
		public string text { get { return content; } }
		public override string ToString() { return content; }
	}

	public class Texture2D : Object
	{
		public Texture2D(int width, int height) { }
	}

	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
		/// Seconds of audio (0 for the blank files).
		public float length { get; private set; }
		public bool UnloadAudioData() { return true; }
	}

	public static class Resources
	{
		static readonly string[] extensions = { ".json", ".txt", ".csv", ".png", ".wav" };
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		static Resources() { Engine.Resetting += () => cache.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		/// A registered prefab first (or its component of that type), then a file; null when missing.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			GameObject prefab;
			if (Engine.prefabs.TryGetValue(path, out prefab) && prefab != null)
			{
				if (type.IsAssignableFrom(typeof(GameObject))) return prefab;
				if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
			}
			foreach (string ext in extensions)
			{
				string file = Path.Combine(Engine.ResourcesFolder, path + ext);
				Object asset;
				if (!cache.TryGetValue(file, out asset) || asset == null)
				{
					if (!File.Exists(file)) continue;
					cache[file] = asset = AssetFromFile(file);
				}
				if (type.IsInstanceOfType(asset)) return asset;
			}
			return null;
		}

		/// Makes the asset a file holds (also used for bundle files).
		public static Object AssetFromFile(string file)
		{
			Object asset;
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".json": case ".txt": case ".csv": asset = new TextAsset(File.ReadAllText(file)); break;
				case ".png": asset = new Sprite(""); break;
				case ".wav": asset = new AudioClip("", WavLength(file)); break;
				default: return null;
			}
			asset.name = Path.GetFileNameWithoutExtension(file);
			return asset;
		}

		/// Length of a RIFF/WAVE file from its fmt and data chunks; 0 for an empty or unreadable one.
		static float WavLength(string file)
		{
			byte[] b = File.ReadAllBytes(file);
			if (b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE") return 0f;
			int byteRate = 0;
			for (int p = 12; p + 8 <= b.Length;)
			{
				string id = Encoding.ASCII.GetString(b, p, 4);
				int size = BitConverter.ToInt32(b, p + 4);
				if (id == "fmt " && p + 20 <= b.Length) byteRate = BitConverter.ToInt32(b, p + 16);
				else if (id == "data") return byteRate > 0 ? (uint)Math.Min((uint)size, (uint)(b.Length - p - 8)) / (float)byteRate : 0f;
				if (size < 0) break;
				p += 8 + size + (size & 1);
			}
			return 0f;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (string key in new List<string>(cache.Keys))
				if (ReferenceEquals(cache[key], assetToUnload)) cache.Remove(key);
		}

		/// Forgets the loaded files: a later Load reads them again, as after Unity unloads unused assets.
		public static void UnloadUnusedAssets() { cache.Clear(); }
	}
}
