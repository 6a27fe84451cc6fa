/*
 * Checks the volume menu: arrow browsing, opening volume 1, the download prompt and download of
 * volume 2, and failure when a bundle is missing or volume 3 isn't on the server. It also covers
 * reopening a cached volume after a restart, the DLC sticker badge, and which volume comes next.
 * AskForVolume taps right once per volume past the first, then selects. Installed volumes are
 * indexed by volume number, both in the game state and in the saved array.
 */
using TMPro;
using UnityEngine;
using Xunit;
using State = scriptMainMenuNavigation.MENU_STATE;

/// Jobs 3-5: browsing the volume scrolls, opening volume 1, downloading volumes 2 and 3.
public class VolumeTests
{
	static string Label(int story) { return GameObject.Find("StoryLabel" + story).GetComponent<TextMeshPro>().text; }

	static State MenuState() { return GameObject.Find("MainMenuManager").GetComponent<scriptMainMenuNavigation>().menuState; }

	/// From the title to the prompt for volume 2 (or a later one with more arrow taps).
	static void AskForVolume(TestGame game, int volume)
	{
		game.Do("tap StoryModeButton", "wait 1.5");
		// Volume 2 takes one right tap and volume 3 takes two.
		for (int v = 1; v < volume; v++) game.Do("tap ArrowRight", "wait 1");
		game.Do("tap VolumeSelectButton", "wait 1");
	}

	[Fact]
	public void ArrowsBrowseTheVolumeScrollsAndFadeAtTheEnds()
	{
		using (TestGame game = new TestGame().Ready())
		{
			game.Do("tap StoryModeButton", "wait 1.5");
			Transform scrolls = GameObject.Find("VolumeScrolls").transform;
			tk2dSprite left = game.Get<tk2dSprite>("ArrowLeft"), right = game.Get<tk2dSprite>("ArrowRight");
			// On the first scroll the left arrow is transparent.
			Assert.Equal(0, left.color.a, 2);
			// Two taps without a wait move only one step of 5, because the second tap lands during
			// the move.
			game.Do("tap ArrowRight", "tap ArrowRight", "wait 1");
			Assert.Equal(-5, scrolls.localPosition.x, 2);
			Assert.Equal(1, left.color.a, 2);
			// The second tap comes at the last scroll, -10, and doesn't move it, and the right
			// arrow fades out.
			game.Do("tap ArrowRight", "wait 1", "tap ArrowRight", "wait 1");
			Assert.Equal(-10, scrolls.localPosition.x, 2);
			Assert.Equal(0, right.color.a, 2);
			game.Do("tap ArrowLeft", "wait 1");
			Assert.Equal(-5, scrolls.localPosition.x, 2);
			Assert.Equal(1, right.color.a, 2);
			Transform view = GameObject.Find("VolumeScrollView").transform;
			Assert.Equal(3, view.childCount);
			Assert.Equal(600, ((RectTransform)view).anchoredPosition.x, 2);
		}
	}

	[Fact]
	public void DlcBadgeShowsOnlyOnceADlcStickerVolumeIsCached()
	{
		using (TestGame game = new TestGame().Ready())
		{
			AskForVolume(game, 2);
			// Volume 2 is downloaded first, then build-a-scene's sticker picker is opened.
			game.Do("click ConfirmButton", "wait 2", "tap PlayModeButton", "wait 1.5", "tap BuildASceneButton", "wait 2.5",
				"click OpenBSStickerButton", "wait 1");
			Assert.Null(GameObject.Find("DLCVolumeBadge"));
			// After stepping to the next sticker volume and closing and reopening the picker, the
			// badge shows on the toolbar.
			game.Do("click NextStickerVolumeButton", "wait 1", "click OpenBSStickerButton", "wait 1", "click OpenBSStickerButton", "wait 1");
			Assert.NotNull(GameObject.Find("BuildASceneToolbar/DLCVolumeBadge"));
		}
	}

	[Fact]
	public void VolumeOneOpensItsStorySelect()
	{
		using (TestGame game = new TestGame().Ready())
		{
			game.Do("tap StoryModeButton", "wait 1.5", "tap VolumeSelectButton", "wait 1.5");
			Assert.Equal(State.STORY_SELECT, MenuState());
			Assert.Equal(11.4, GameObject.Find("Main Camera").transform.position.x, 2);
			Assert.Equal("volume1StoriesPane@2x", game.Get<SpriteRenderer>("StoryPane").sprite.name);
			Assert.Equal(new[] { "Sleepy Sheep", "Pig and the Puddle", "Duck Goes Swimming", "The Red Barn" },
				new[] { Label(1), Label(2), Label(3), Label(4) });
		}
	}

	[Fact]
	public void VolumeTwoDownloadsAfterThePromptIsConfirmed()
	{
		using (TestGame game = new TestGame().Ready())
		{
			AskForVolume(game, 2);
			SyncCanvas sync = game.Get<SyncCanvas>("SyncCanvas");
			Assert.Equal("Download this volume?", sync.dialogText.text);
			Assert.True(sync.button1.activeSelf && sync.button2.activeSelf);
			game.Do("click DenyButton", "wait 1");
			// Deny closes the prompt without fetching any bundle.
			Assert.False(sync.gameObject.activeSelf);
			Assert.False(game.Logged("V2S1Content.assetBundle"));
			game.Do("tap VolumeSelectButton", "wait 1", "click ConfirmButton", "wait 0.8");
			// 0.8 s after confirming, the progress bar shows and has advanced.
			Assert.True(sync.progressBar.gameObject.activeSelf && sync.progressBar.fillAmount > 0);
			game.Do("wait 2");
			// A volume is six bundles: manager, animal sfx and four story contents.
			foreach (string bundle in new[] { "Manager", "AnimalSfx", "S1Content", "S2Content", "S3Content", "S4Content" })
				Assert.True(game.Logged("V2" + bundle + ".assetBundle downloaded"), bundle);
			Assert.True(gamestate.Instance.installedVolumes[2]);
			Assert.True(ES2.LoadArray<bool>("bomConfig.txt?tag=installedVolumesTag")[2]);
			Assert.False(sync.gameObject.activeSelf);
			Assert.Equal(State.STORY_SELECT, MenuState());
			Assert.Equal("volume2StoriesPane@2x", game.Get<SpriteRenderer>("StoryPane").sprite.name);
			Assert.Equal("Fox Finds a Rock", Label(1));
		}
	}

	[Fact]
	public void AVolumeWhoseManagerFailsToDownloadInformsAndLetsTheScreenSleepAgain()
	{
		string manager = System.IO.Path.Combine(Engine.ServerContentFolder, "bundles", "V2Manager.assetBundle");
		// Renaming the manager bundle makes its download fail, and finally moves it back.
		System.IO.Directory.Move(manager, manager + ".gone");
		try
		{
			using (TestGame game = new TestGame().Ready())
			{
				AskForVolume(game, 2);
				game.Do("click ConfirmButton", "wait 3");
				Assert.Equal("This volume could not be downloaded. Try again later.", game.Get<SyncCanvas>("SyncCanvas").dialogText.text);
				// -2 is SleepTimeout.SystemSetting, so the device's own sleep setting applies
				// again after the failed download.
				Assert.Equal(-2, Screen.sleepTimeout);
				Assert.False(gamestate.Instance.installedVolumes[2]);
			}
		}
		finally { System.IO.Directory.Move(manager + ".gone", manager); }
	}

	[Fact]
	public void CachedVolumeTwoOpensWithoutThePromptAfterARestartAndReadsFromItsBundles()
	{
		string data;
		using (TestGame first = new TestGame().Ready())
		{
			data = first.Data;
			AskForVolume(first, 2);
			// The first run downloads volume 2 into the shared data folder.
			first.Do("click ConfirmButton", "wait 2");
		}
		using (TestGame game = new TestGame(data: data))
		{
			game.Do("wait 2");
			AskForVolume(game, 2);
			// With volume 2 cached there is no prompt, and the menu goes straight to its story
			// select.
			Assert.Null(GameObject.Find("SyncCanvas"));
			Assert.True(game.Logged("V2S1Content.assetBundle loaded from the cache"));
			Assert.Equal(State.STORY_SELECT, MenuState());
			Assert.Equal("Breakfast for Bear", Label(2));
			game.Do("wait 0.5", "tap StoryButton2", "wait 3");
			Assert.NotNull(GameObject.Find("V2S2_Container@2x(Clone)/Page1/BearSticker"));
			Assert.Equal("Bear is hungry.", game.Get<TextMeshProUGUI>("NarrativeText").text);
			Assert.True(game.Logged("Audio: nar_v2s2p1 on NarrativeSource1"));
		}
	}

	[Fact]
	public void VolumeThreeMissingOnTheServerEndsInTheDlcErrorNotice()
	{
		using (TestGame game = new TestGame().Ready())
		{
			AskForVolume(game, 3);
			game.Do("click ConfirmButton", "wait 2");
			SyncCanvas sync = game.Get<SyncCanvas>("SyncCanvas");
			Assert.Equal("This volume could not be downloaded. Try again later.", sync.dialogText.text);
			// The error offers only the okay button, and the menu stays at volume select.
			Assert.True(sync.button3.activeSelf);
			Assert.False(gamestate.Instance.installedVolumes[3]);
			Assert.Equal(State.VOLUME_SELECT, MenuState());
			game.Do("click OkayButton", "wait 1");
			Assert.False(sync.gameObject.activeSelf);
			Assert.False(gamestate.Instance.modalOpen);
			game.Do("tap ArrowLeft", "wait 1");
			// The scrolls still move afterwards: left from volume 3 lands on volume 2 at -5.
			Assert.Equal(-5, GameObject.Find("VolumeScrolls").transform.localPosition.x, 2);
		}
	}

	[Fact]
	public void NextAvailableVolumeWrapsBothWays()
	{
		using (TestGame game = new TestGame())
		{
			gamestate state = gamestate.Instance;
			// With only volume 1 installed, the next volume in either direction is 1.
			Assert.Equal(1, state.GetNextAvailableVolumeNumber(1, true));
			Assert.Equal(1, state.GetNextAvailableVolumeNumber(1, false));
			// Once volume 2 is marked installed, forward from 1 goes to 2 and from 2 wraps to 1,
			// while backward from 1 wraps to 2.
			state.DLCVolumeModified(2, true);
			Assert.Equal(2, state.GetNextAvailableVolumeNumber(1, true));
			Assert.Equal(1, state.GetNextAvailableVolumeNumber(2, true));
			Assert.Equal(1, state.GetNextAvailableVolumeNumber(2, false));
			Assert.Equal(2, state.GetNextAvailableVolumeNumber(1, false));
		}
	}
}
