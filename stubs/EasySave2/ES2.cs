// Stand-in for Easy Save 2 (plug-in not available here): values kept as JSON files under the data folder.
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

/// <summary>An id is "file?tag=name", or a plain key kept in the default file.</summary>
public static class ES2
{
	const string DefaultFile = "ES2.txt";

	public static void Save<T>(T value, string id)
	{
		Split(id, out string file, out string tag);
		JsonObject data = Read(file);
		data[tag] = JsonSerializer.SerializeToNode(value);
		string path = PathOf(file);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, data.ToJsonString());
	}

	public static T Load<T>(string id)
	{
		return JsonSerializer.Deserialize<T>(Find(id));
	}

	public static T[] LoadArray<T>(string id)
	{
		return JsonSerializer.Deserialize<T[]>(Find(id));
	}

	public static bool Exists(string id)
	{
		Split(id, out string file, out string tag);
		return Read(file).ContainsKey(tag);
	}

	static JsonNode Find(string id)
	{
		Split(id, out string file, out string tag);
		JsonObject data = Read(file);
		if (!data.TryGetPropertyValue(tag, out JsonNode node))
			throw new InvalidOperationException("ES2: no data saved with tag '" + tag + "' in file '" + file + "'");
		return node;
	}

	static void Split(string id, out string file, out string tag)
	{
		int at = id.IndexOf("?tag=", StringComparison.Ordinal);
		file = at < 0 ? DefaultFile : id.Substring(0, at);
		tag = at < 0 ? id : id.Substring(at + 5);
	}

	static string PathOf(string file)
	{
		return Path.GetFullPath(Path.Combine(Engine.dataPath ?? "", file));
	}

	static JsonObject Read(string file)
	{
		string path = PathOf(file);
		return File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsObject() : new JsonObject();
	}
}
