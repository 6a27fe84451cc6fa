/*
 * Drives the running game through the settings pulldown, the settings modal and the language
 * buttons, then checks slider values, audio source volumes, saved levels and translated text. Each
 * test starts a game through TestGame. Where a later start matters, the test reuses the data
 * folder so saved settings carry over. The helpers read sliders by object name and load saved
 * floats from the ES2 preferences file by tag.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests
{
	/// <summary>
	/// Returns the narrative, music and sfx slider values in that order. An empty prefix reads the
	/// pulldown sliders and "Settings" reads the settings modal's.
	/// </summary>
	static float[] Levels(TestGame game, string prefix)
	{
		return new[] { game.Get<Slider>(prefix + "NarrativeSlider").value, game.Get<Slider>(prefix + "MusicSlider").value, game.Get<Slider>(prefix + "SfxSlider").value };
	}

	/// <summary>
	/// Builds the key from the tag, so "music" loads the value stored under musicVolumeTag in
	/// bomPrefs.txt.
	/// </summary>
	static float Saved(string tag) { return ES2.Load<float>("bomPrefs.txt?tag=" + tag + "VolumeTag"); }

	[Fact]
	public void PulldownReadsSavedLevelsSetsVolumesAndSavesOnClose()
	{
		using (TestGame game = new TestGame().Ready())
		{
			gamestate state = gamestate.Instance;
			game.Do("click PulldownButton");
			// First-run defaults: narrative 0.75, music 0.5 and sfx 0.5.
			Assert.Equal(new[] { 0.75f, 0.5f, 0.5f }, Levels(game, ""));
			game.Do("slider NarrativeSlider 0.2", "slider MusicSlider 0.3", "slider SfxSlider 0.4");
			// Each slider sets its sources at once: narrative 0.2 goes to both narrative sources,
			// and sfx 0.4 goes to both the sfx and UI sfx sources.
			Assert.Equal(new[] { 0.2f, 0.2f, 0.3f, 0.4f, 0.4f }, new[] { state.narrativeSource1.volume, state.narrativeSource2.volume,
				state.musicSource.volume, state.sfxSource.volume, state.uiSfxSource.volume });
			// Moving a slider doesn't save, so the stored music level is still the 0.5 default.
			Assert.Equal(0.5f, Saved("music"));
			game.Do("wait 1", "click PulldownButton", "wait 1");
			// Closing the pulldown writes all three levels.
			Assert.Equal(new[] { 0.2f, 0.3f, 0.4f }, new[] { Saved("narrative"), Saved("music"), Saved("sfx") });
			game.Do("tap SettingsHitbox", "wait 0.5");
			// The modal's sliders start from the same saved levels.
			Assert.Equal(new[] { 0.2f, 0.3f, 0.4f }, Levels(game, "Settings"));
		}
	}

	[Fact]
	public void ModalIgnoresTapsWhileFadingAndClearsTheFlagOnceScaledDown()
	{
		using (TestGame game = new TestGame().Ready())
		{
			// The scrim click lands 0.1 s into the fade-in and is ignored, so the modal still
			// reaches full alpha.
			game.Do("tap SettingsHitbox", "wait 0.1", "click ModalScrim", "wait 0.5");
			Assert.Equal(1f, game.Get<CanvasGroup>("SettingsModal").alpha);
			game.Do("slider SettingsMusicSlider 0.1", "click ModalScrim", "wait 0.2");
			// 0.2 s into the fade-out the modal still counts as open, and the modal's music level
			// is already stored.
			Assert.True(gamestate.Instance.modalOpen);
			Assert.Equal(0.1f, Saved("music"));
			game.Do("wait 0.3");
			// By 0.5 s the modal and scrim are destroyed and the flag is cleared, so the info
			// modal can open next.
			Assert.False(gamestate.Instance.modalOpen);
			Assert.Null(GameObject.Find("SettingsModal"));
			Assert.Null(GameObject.Find("ModalScrim"));
			game.Do("tap InfoHitbox", "wait 0.5");
			Assert.True(gamestate.Instance.modalOpen);
			Assert.Equal(1f, game.Get<CanvasGroup>("InfoModal").alpha);
		}
	}

	[Fact]
	public void LanguageReachesThePickerStoryNamesNarrativeAndSpeechAndTheNextStart()
	{
		string data;
		using (TestGame game = new TestGame().Ready())
		{
			data = game.Data;
			game.Do("tap SettingsHitbox", "wait 0.5", "click SpanishButton", "click ModalScrim", "wait 0.5", "tap SettingsHitbox", "wait 0.5");
			Assert.True(game.Get<Toggle>("SpanishToggle").isOn);
			Assert.False(game.Get<Toggle>("EnglishToggle").isOn);
			game.Do("click ModalScrim", "wait 0.5", "tap StoryModeButton", "wait 1.5", "tap VolumeSelectButton", "wait 1.5");
			Assert.Equal("La oveja dormilona", game.Get<TextMeshPro>("StoryLabel1").text);
			game.Do("tap StoryButton1", "wait 3", "tap Page1/CowSticker/Cow", "wait 1");
			Assert.Equal("La oveja se despierta en la granja.", game.Get<TextMeshProUGUI>("NarrativeText").text);
			Assert.Equal("¡Muu!", game.Get<TextMeshProUGUI>("SpeechText").text);
			// In Spanish, page 1 shows its text but plays no narration clip.
			Assert.False(game.Logged("nar_v1s1p1"));
		}
		// A second game on the same data folder loads the saved language, and wait 7 covers its
		// start-up check.
		using (TestGame game = new TestGame(data: data))
		{
			game.Do("wait 7", "tap SettingsHitbox", "wait 0.5");
			Assert.True(game.Get<Toggle>("SpanishToggle").isOn);
			game.Do("click ModalScrim", "wait 0.5", "tap StoryModeButton", "wait 1.5", "tap VolumeSelectButton", "wait 1.5");
			Assert.Equal("La oveja dormilona", game.Get<TextMeshPro>("StoryLabel1").text);
		}
	}

	[Fact]
	public void PortugueseReachesBingoLabelsAndDialogs()
	{
		using (TestGame game = new TestGame().Ready())
		{
			game.Do("tap SettingsHitbox", "wait 0.5", "click PortugueseButton", "click ModalScrim", "wait 0.5", "tap PlayModeButton", "wait 1.5", "tap BingoButton", "wait 3");
			Assert.Equal("Portuguese", LocalizationManager.CurrentLanguage);
			// Each bingo tile shows the current language's translation of its sprite's name used
			// as the term.
			foreach (TileEvent tile in Object.FindObjectsOfType<TileEvent>())
				Assert.Equal(LocalizationManager.GetTermTranslation(tile.GetComponent<SpriteRenderer>().sprite.name), tile.label.text);
			// Called directly so that the download error dialog appears without a failing
			// download.
			gamestate.Instance.DisplayDLCErrorMessage();
			game.Do("wait 0.5");
			Assert.Equal("Não foi possível baixar este volume. Tente mais tarde.", game.Get<TextMeshProUGUI>("DialogText").text);
		}
	}
}
