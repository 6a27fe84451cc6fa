/*
 * Checks the SyncCanvas dialog: the startup check and welcome notice, the download prompt,
 * reopening with new callbacks, the progress bar and the DLC error notice. On and Text read
 * whether an object exists and a label's text; a dialog counts as closed only after its
 * scale-down, so each close is followed by a wait.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class DialogTests
{
	static bool On(string name) { return GameObject.Find(name) != null; }

	static string Text(TestGame game, string name) { return game.Get<TextMeshProUGUI>(name).text; }

	[Fact]
	public void NoticesAndPromptsShowTheirButtonsAndCloseAfterScalingDown()
	{
		using (TestGame game = new TestGame())
		{
			game.Do("wait 1");
			Assert.Equal("Checking for updates...", Text(game, "DialogText"));
			Assert.True(On("SheepAnimation") && !On("OkayButton") && !On("DenyButton") && gamestate.Instance.modalOpen);
			game.Do("wait 6");
			Assert.StartsWith("Welcome!", Text(game, "DialogText"));
			Assert.Equal("OK", Text(game, "OkayButton/Label"));
			Assert.False(On("SheepAnimation") || On("DenyButton") || On("ConfirmButton"));
			game.Do("click OkayButton");
			// The modal flag stays set right after the click and clears once the half-second close
			// has run.
			Assert.True(gamestate.Instance.modalOpen);
			game.Do("wait 0.5");
			Assert.False(gamestate.Instance.modalOpen || On("SyncCanvas"));
			Assert.False(gamestate.Instance.syncCanvas.button3.activeSelf);
			game.Do("tap StoryModeButton", "wait 1.5", "tap ArrowRight", "wait 1", "tap VolumeSelectButton", "wait 1");
			Assert.Equal("Download this volume?", Text(game, "DialogText"));
			Assert.Equal("Not now", Text(game, "DenyButton/Label"));
			Assert.Equal("Download", Text(game, "ConfirmButton/Label"));
			Assert.False(On("OkayButton"));
			// Not now closes the prompt without downloading, so the volume 2 bundle is not cached.
			game.Do("click DenyButton", "wait 1");
			Assert.False(On("SyncCanvas") || gamestate.Instance.modalOpen);
			Assert.False(DownloadManager.Instance.IsBundleCached("V2Manager.assetBundle"));
		}
	}

	[Fact]
	public void ReopeningReplacesCallbacksProgressBarHidesOnCloseAndDlcErrorInforms()
	{
		using (TestGame game = new TestGame().Ready())
		{
			SyncCanvas sync = gamestate.Instance.syncCanvas;
			int first = 0, second = 0;
			// The third argument shows the progress bar, starting at fill 0; the second call
			// passes false.
			sync.ToggleWindow(true, "one", true, "downloadContent", () => first++, () => first++);
			game.Do("wait 0.5");
			Assert.True(On("ProgressBar"));
			Assert.Equal(0f, sync.progressBar.fillAmount);
			sync.ToggleWindow(false);
			sync.ToggleWindow(true, "two", false, "downloadContent", () => second++, () => second += 10);
			game.Do("wait 0.5");
			Assert.True(gamestate.Instance.modalOpen && sync.syncWindow.alpha == 1f);
			// Confirm runs the last callback of the latest call, so second becomes 10 and the
			// replaced first callbacks never run.
			game.Do("click ConfirmButton", "wait 0.5");
			Assert.Equal(0, first);
			Assert.Equal(10, second);
			Assert.False(sync.progressBar.gameObject.activeSelf || gamestate.Instance.modalOpen);
			gamestate.Instance.DisplayDLCErrorMessage();
			game.Do("wait 0.5");
			Assert.Equal("This volume could not be downloaded. Try again later.", Text(game, "DialogText"));
			game.Do("click OkayButton", "wait 0.5");
			Assert.False(On("SyncCanvas") || gamestate.Instance.modalOpen);
		}
	}
}
