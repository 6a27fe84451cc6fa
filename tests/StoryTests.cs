/*
 * Opens story one of volume 1 and checks loading, text, narration and music. It then checks page
 * turns by dragging the background: where a drag snaps, what resets while dragging, and which
 * drags are ignored. OpenStoryOne can run extra commands, such as a language change, before the
 * menu path. Page n sits at camera x 6.2 × (n − 1), giving 0, 6.2, 12.4 and 18.6.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Jobs 6 and 7: reading a story and turning its pages.
public class StoryTests
{
	/// <summary>
	/// The commands in before run after start-up and ahead of opening the story.
	/// </summary>
	static TestGame OpenStoryOne(params string[] before)
	{
		TestGame game = new TestGame().Ready();
		game.Do(before);
		game.Do("tap StoryModeButton", "wait 1.5", "tap VolumeSelectButton", "wait 1.5", "tap StoryButton1", "wait 3");
		return game;
	}

	static string Narrative() { return GameObject.Find("NarrativeText").GetComponent<TextMeshProUGUI>().text; }

	static scriptContentFlowManager Flow() { return GameObject.Find("ContentFlowManager").GetComponent<scriptContentFlowManager>(); }

	static float CameraX() { return GameObject.Find("Main Camera").transform.position.x; }

	[Fact]
	public void StoryOneOpensWithItsTextNarrationAndMusic()
	{
		using (TestGame game = new TestGame().Ready())
		{
			game.Do("tap StoryModeButton", "wait 1.5", "tap VolumeSelectButton", "wait 1.5", "tap StoryButton1", "wait 0.5");
			// Half a second in, the loading fill is past 0.3 and the menu still exists, and both
			// are gone by 3 s.
			Assert.True(game.Get<Image>("LoadingFill").fillAmount > 0.3f);
			Assert.NotNull(GameObject.Find("MainMenu(Clone)"));
			game.Do("wait 2.5");
			Assert.Null(GameObject.Find("MainMenu(Clone)"));
			Assert.NotNull(GameObject.Find("V1S1_Container@2x(Clone)/Page3/CowSticker"));
			Assert.Equal(new Vector3(0, -12, -10), GameObject.Find("Main Camera").transform.position);
			Assert.Equal("Sheep wakes up on the farm.", Narrative());
			Assert.True(game.Logged("Audio: nar_v1s1p1 on NarrativeSource1"));
			Assert.Equal("music_v1s1t1", game.Get<AudioSource>("MusicSource").clip.name);
			Assert.NotNull(GameObject.Find("ExitButton"));
			Assert.NotNull(GameObject.Find("StoryStickerButton"));
			Assert.Equal(0, game.Get<Image>("LoadingFill").fillAmount, 2);
		}
	}

	[Fact]
	public void StoryInSpanishShowsSpanishTextWithoutNarration()
	{
		using (TestGame game = OpenStoryOne("tap SettingsHitbox", "wait 1", "click SpanishButton", "click ModalScrim", "wait 1"))
		{
			Assert.Equal("La oveja se despierta en la granja.", Narrative());
			Assert.False(game.Logged("Audio: nar_"));
			Assert.True(game.Logged("Audio: music_v1s1t1"));
		}
	}

	[Fact]
	public void DraggingTheBackgroundTurnsThePageAndLoadsItsTextAndSound()
	{
		using (TestGame game = OpenStoryOne())
		{
			RectTransform scroll = (RectTransform)GameObject.Find("NarrativeScroll").transform;
			Transform bubble = GameObject.Find("SpeechBox").transform;
			game.Do("tap Page1/SheepSticker/Sheep", "wait 1");
			Assert.Equal(1, bubble.localScale.x, 2);
			game.Do("drag CameraDrag -3 0", "wait 0.4");
			Assert.True(Flow().pageDragging);
			// While a drag is under way the narrative scroll drops to -100 and the bubble
			// collapses, and after the snap the scroll comes back to 60.
			Assert.Equal(-100, scroll.anchoredPosition.y, 1);
			Assert.Equal(0.01, bubble.localScale.x, 3);
			game.Do("wait 1");
			Assert.False(Flow().pageDragging);
			Assert.Equal(2, Flow().pageNumber);
			Assert.Equal(6.2, CameraX(), 2);
			Assert.Equal(60, scroll.anchoredPosition.y, 1);
			Assert.Equal("Sheep says hello to Cow.", Narrative());
			Assert.True(game.Logged("Audio: nar_v1s1p2 on NarrativeSource1"));
			// Page 2 keeps the first music track, and the second track starts on page 3.
			Assert.False(game.Logged("music_v1s1t2"));
			game.Do("drag CameraDrag -3 0", "wait 2");
			Assert.Equal("Sheep naps under the tree.", Narrative());
			Assert.True(game.Logged("Audio: nar_v1s1p3 on NarrativeSource1"));
			Assert.Equal("music_v1s1t2", game.Get<AudioSource>("MusicSource").clip.name);
		}
	}

	[Fact]
	public void PagesSnapToTheNearestOrFlickedPageWithinTheStory()
	{
		using (TestGame game = OpenStoryOne())
		{
			// drag, then the page and the camera's x it must end on
			object[][] steps = {
				new object[] { "-0.4 0", 1, 0.0 },	// short and slow: nearest is still page 1
				new object[] { "8 0", 1, 0.0 },		// flick right on page 1: nothing before it
				new object[] { "-3 0", 2, 6.2 },	// flick left: next page, though page 1 is nearer
				new object[] { "3 0", 1, 0.0 },		// flick right: previous page, though page 2 is nearer
				new object[] { "-4 -3", 2, 6.2 },	// long diagonal drag (no flick): nearest is page 2
				new object[] { "-3 0", 3, 12.4 },
				new object[] { "-3 0", 4, 18.6 },	// the footer, the final page
				new object[] { "-5 0", 4, 18.6 },	// flick left on the final page: nothing past it
				new object[] { "20 0", 1, 0.0 },	// wide swipe back over all pages: held at page 1
				new object[] { "-9 0", 3, 12.4 },	// wide swipe: two pages on
			};
			// Each drag starts from where the previous step ended, so the steps depend on their
			// order.
			foreach (object[] step in steps)
			{
				game.Do("drag CameraDrag " + step[0], "wait 1");
				Assert.Equal((int)step[1], Flow().pageNumber);
				Assert.Equal((double)step[2], CameraX(), 2);
			}
			Assert.Equal("Sheep naps under the tree.", Narrative());
			// From page 3 a wide drag stops at the footer, at 18.6.
			game.Do("drag CameraDrag -9 0", "wait 1");
			Assert.Equal(18.6, CameraX(), 2);
		}
	}

	[Fact]
	public void MultiTouchUIAndPulldownDragsDoNotTurnThePage()
	{
		using (TestGame game = OpenStoryOne())
		{
			// A two-finger drag, a drag while hovering over UI and a drag with the pulldown open
			// each leave the story on page 1.
			game.Do("drag CameraDrag -3 0 2", "wait 1");
			game.Do("hover CameraDrag on", "drag CameraDrag -3 0", "wait 1", "hover CameraDrag off");
			game.Do("click PulldownButton", "wait 1", "drag CameraDrag -3 0", "wait 1", "click PulldownButton", "wait 1");
			Assert.Equal(1, Flow().pageNumber);
			Assert.Equal(0, CameraX(), 2);
			Assert.False(game.Logged("nar_v1s1p2"));
			// Once the pulldown is closed, the same drag turns to page 2.
			game.Do("drag CameraDrag -3 0", "wait 1");
			Assert.Equal(2, Flow().pageNumber);
			Assert.Equal(6.2, CameraX(), 2);
		}
	}
}
