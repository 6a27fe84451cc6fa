// The host's part: `dotnet run --project example [--data FOLDER] [--offline]` starts the game and
// reads commands, one a line, from standard input (see the README).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string data = Path.Combine(Path.GetTempPath(), "game-run-" + Guid.NewGuid().ToString("N"));
		bool serverUp = true;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data") data = args[++i];
			else if (args[i] == "--offline") serverUp = false;
		}
		Console.WriteLine("Data folder: " + data + (serverUp ? "" : " (server down)"));
		Host.Start(data, serverUp);
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			try { Host.Do(line); }
			catch (Exception e) { Console.WriteLine("Command failed: " + e.Message); }
		}
		Host.Stop();
		return 0;
	}
}
