// Stand-in for Unity's AssetBundle, WWW and Caching (engine not available here): a bundle is a cached folder of files plus host-registered prefabs.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class AssetBundle
	{
		readonly string bundleFile;
		readonly string folder;
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		bool unloaded;

		internal AssetBundle(string bundleFile, string folder)
		{
			this.bundleFile = bundleFile;
			this.folder = folder;
		}

		/// <summary>A prefab the host registered for this bundle, else the bundle file named so (without extension); null when missing or unloaded.</summary>
		public Object LoadAsset(string name)
		{
			if (unloaded || name == null) return null;
			if (loaded.TryGetValue(name, out Object cached)) return cached;
			Object asset = null;
			if (Engine.bundlePrefabs.TryGetValue(bundleFile, out Dictionary<string, GameObject> prefabs) && prefabs.TryGetValue(name, out GameObject prefab))
				asset = prefab;
			else if (Directory.Exists(folder))
				foreach (string path in Directory.GetFiles(folder))
					if (Path.GetFileNameWithoutExtension(path) == name) { asset = Resources.AssetFromFile(path); break; }
			if (asset != null) loaded[name] = asset;
			return asset;
		}

		public Object LoadAsset(string name, Type type)
		{
			Object asset = LoadAsset(name);
			return asset != null && type.IsInstanceOfType(asset) ? asset : null;
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return LoadAsset(name, typeof(T)) as T;
		}

		/// <summary>Afterwards the bundle loads nothing; assets already handed out stay usable (as with Unload(false)).</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			unloaded = true;
			loaded.Clear();
		}
	}

	public class WWW : IDisposable
	{
		public AssetBundle assetBundle { get; private set; }
		internal WWW(AssetBundle bundle) { assetBundle = bundle; }

		public void Dispose() { assetBundle = null; }
	}

	public static class Caching
	{
		/// <summary>Deletes the bundle cache under the data folder.</summary>
		public static bool CleanCache()
		{
			string dir = DownloadManager.CacheRoot;
			if (dir != null && Directory.Exists(dir)) Directory.Delete(dir, true);
			return true;
		}
	}
}
