using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Starts the game for one test as a player does (the example's scene, the server stand-in, a
/// fresh data folder) and keeps what it prints.
public sealed class TestGame : IDisposable
{
	public readonly string Data;
	public readonly List<string> Log = new List<string>();

	public TestGame(bool serverUp = true, string data = null)
	{
		Data = data ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Engine.Printed += Log.Add;
		Host.Start(Data, serverUp);
	}

	/// Start-up on a first run: the update check, the panes download and the welcome notice closed.
	public TestGame Ready()
	{
		Do("wait 7", "click OkayButton", "wait 1");
		return this;
	}

	public void Do(params string[] commands)
	{
		foreach (string command in commands) Host.Do(command);
	}

	public T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

	public bool Logged(string text) { return Log.Exists(line => line.Contains(text)); }

	public void Dispose()
	{
		Host.Stop();
		Engine.Printed -= Log.Add;
	}
}
