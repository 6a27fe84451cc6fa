/*
 * Starts the game on first and later runs, with the content server up or down and with a version 1
 * config, then checks the update dialog, saved defaults, the volume count and the volume scroll
 * labels. Later runs reuse an earlier game's data folder. The last test chains six starts to pin
 * down when the rate pop-up appears.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Job 1: start-up, the update check, first and later runs, the rate pop-up.
public class StartupTests
{
	/// <summary>
	/// Reads the text of each volume scroll's first child, in child order.
	/// </summary>
	static string[] ScrollLabels()
	{
		return GameObject.Find("VolumeScrolls").transform.Cast<Transform>()
			.Select(t => t.GetChild(0).GetComponent<TextMeshPro>().text).ToArray();
	}

	[Fact]
	public void FirstRunWritesDefaultsChecksForUpdatesAndFillsTheMenu()
	{
		using (TestGame game = new TestGame())
		{
			SyncCanvas sync = game.Get<SyncCanvas>("SyncCanvas");
			Assert.Equal("Checking for updates...", sync.dialogText.text);
			// Defaults are written before the update check ends: run count 0 and language EN.
			Assert.Equal(0, ES2.Load<int>("runCount"));
			Assert.Equal("EN", ES2.Load<string>("bomPrefs.txt?tag=languageTag"));
			game.Do("wait 7");
			Assert.True(game.Logged("Found config version: 2"));
			Assert.True(game.Logged("VolumePanes2x.assetBundle downloaded"));
			Assert.Equal(3, gamestate.Instance.volumeCount);
			Assert.Equal(2, ES2.Load<int>("bomConfig.txt?tag=versionTag"));
			Assert.Equal(new[] { "Farm Friends", "Forest Walk", "By the Sea" }, ScrollLabels());
			// Three volumes give a goal bar fill of 0.6, against 0.25 with the single bundled
			// volume.
			Assert.Equal(0.6, game.Get<Image>("MainPageGoalBar").fillAmount, 2);
			Assert.StartsWith("Welcome!", sync.dialogText.text);
			game.Do("click OkayButton", "wait 1");
			Assert.Null(GameObject.Find("SyncCanvas"));
			Assert.False(gamestate.Instance.modalOpen);
		}
	}

	[Fact]
	public void LaterRunLoadsTheSavedStateAndSkipsThePanesDownloadAndTheWelcome()
	{
		string data;
		using (TestGame first = new TestGame().Ready())
		{
			data = first.Data;
			first.Do("click PulldownButton", "wait 1", "slider MusicSlider 0.2", "click PulldownButton", "wait 1");
		}
		using (TestGame game = new TestGame(data: data))
		{
			game.Do("wait 1");
			Assert.Null(GameObject.Find("SyncCanvas"));
			Assert.Equal(1, ES2.Load<int>("runCount"));
			// The music level saved when the first run's pulldown closed is loaded on start.
			Assert.Equal(0.2, gamestate.Instance.musicVolume, 3);
			Assert.Equal(3, gamestate.Instance.volumeCount);
			Assert.True(game.Logged("VolumePanes2x.assetBundle loaded from the cache"));
			Assert.Equal(3, ScrollLabels().Length);
		}
	}

	[Fact]
	public void ServerDownUsesTheSavedConfigOrElseTheBundledDefault()
	{
		using (TestGame game = new TestGame(serverUp: false))
		{
			game.Do("wait 4");
			Assert.True(game.Logged("Request Finished with Error"));
			// With no server and no saved config, the bundled default gives one volume, and the
			// welcome still shows.
			Assert.Equal(1, gamestate.Instance.volumeCount);
			Assert.Equal(new[] { "Farm Friends" }, ScrollLabels());
			Assert.Equal(0.25, game.Get<Image>("MainPageGoalBar").fillAmount, 2);
			Assert.StartsWith("Welcome!", game.Get<SyncCanvas>("SyncCanvas").dialogText.text);
		}
		string data;
		// An online first run only saves the version 2 config for the offline run below.
		using (TestGame online = new TestGame().Ready()) data = online.Data;
		using (TestGame game = new TestGame(serverUp: false, data: data))
		{
			game.Do("wait 2");
			Assert.Equal(3, gamestate.Instance.volumeCount);
			Assert.Equal(new[] { "Farm Friends", "Forest Walk", "By the Sea" }, ScrollLabels());
			// With a saved config the welcome is skipped even offline.
			Assert.Null(GameObject.Find("SyncCanvas"));
		}
	}

	[Fact]
	public void AConfigOfVersionOneClosesTheCheckAndTakesTheBundledDefault()
	{
		string config = System.IO.Path.Combine(Engine.ServerContentFolder, "appcom", "bomtouch2x", "bomConfig.json");
		string served = System.IO.File.ReadAllText(config);
		try
		{
			// The served config file is edited on disk, and finally restores it so other tests
			// still get version 2.
			System.IO.File.WriteAllText(config, served.Replace("\"version\": 2", "\"version\": 1"));
			using (TestGame game = new TestGame())
			{
				game.Do("wait 4");
				Assert.Equal(new[] { "Farm Friends" }, ScrollLabels());
				// A version 1 config is handled like no update: bundled default, one scroll, and
				// the welcome.
				Assert.StartsWith("Welcome!", game.Get<SyncCanvas>("SyncCanvas").dialogText.text);
			}
		}
		finally { System.IO.File.WriteAllText(config, served); }
	}

	[Fact]
	public void RatePopUpAsksFromTheFourthStartUntilRated()
	{
		string data = null;
		bool[] asked = new bool[6];
		// Each run reuses the previous run's folder so the run count grows, while run 0 passes
		// null and gets a fresh folder.
		for (int run = 0; run < 6; run++)
			using (TestGame game = new TestGame(data: data))
			{
				data = game.Data;
				game.Do("wait 2.5");
				asked[run] = game.Logged("Rate pop-up: ");
				// Answering remind on the fourth start still asks on the fifth, and rated on the
				// fifth stops the sixth.
				if (run == 3) game.Do("rate remind");
				if (run == 4) game.Do("rate rated");
			}
		Assert.Equal(new[] { false, false, false, true, true, false }, asked);
	}
}
