/*
 * Opens story one of volume 1 and checks how stickers answer taps and drags: the shake and sound,
 * the speech bubble's text, size and place, the half-unit drag limit and spring back. It also
 * checks sticker mode, which shrinks stickers into the tray and lets them be dropped. The helpers
 * look up stickers, the bubble and the flow manager by object name on every call. Drag formats
 * offsets with the invariant culture so the command's numbers use dots in any locale.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

/// Jobs 8 and 9: stickers in a story and sticker mode.
public class StickerTests
{
	/// <summary>
	/// Runs first-run start-up, then opens story one, and the 3 s wait covers the story load.
	/// </summary>
	static TestGame OpenStoryOne()
	{
		TestGame game = new TestGame().Ready();
		game.Do("tap StoryModeButton", "wait 1.5", "tap VolumeSelectButton", "wait 1.5", "tap StoryButton1", "wait 3");
		return game;
	}

	static Transform Sticker(string path) { return GameObject.Find(path).transform; }

	static Transform Bubble() { return GameObject.Find("SpeechBox").transform; }

	static string Line() { return GameObject.Find("SpeechText").GetComponent<TMPro.TextMeshProUGUI>().text; }

	static scriptContentFlowManager Flow() { return GameObject.Find("ContentFlowManager").GetComponent<scriptContentFlowManager>(); }

	static void Drag(TestGame game, string name, Vector3 by)
	{
		game.Do(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2}", name, by.x, by.y));
	}

	[Fact]
	public void TappingAStickerShakesItSpeaksItsLineAndDraggingItSpringsBack()
	{
		using (TestGame game = OpenStoryOne())
		{
			Transform sheep = Sticker("Page1/SheepSticker");
			Vector3 home = sheep.position;
			game.Do("tap Page1/SheepSticker/Sheep", "wait 0.1");
			// A tap may move or rotate the sticker, so either change counts as a shake.
			Assert.True(sheep.position != home || sheep.localRotation.eulerAngles != Vector3.zero);
			Assert.True(game.Logged("on AnimalSource") && game.Logged("Audio: Sheep"));
			game.Do("wait 1");
			Assert.Equal("Baa! Morning!", Line());
			// The bubble is at full scale, centred on the sticker's x and above it.
			Assert.Equal(1, Bubble().localScale.x, 2);
			Assert.Equal(home.x, Bubble().position.x, 2);
			Assert.True(Bubble().position.y > home.y);
			Assert.Equal(home, sheep.position);
			game.Do("drag Page1/SheepSticker/Sheep 2 0");
			// A two-unit drag is held 0.5 units from home.
			Assert.Equal(0.5, Vector3.Distance(sheep.position, home), 2);
			game.Do("wait 1.5");
			Assert.Equal(home, sheep.position);
		}
	}

	[Fact]
	public void BubbleShowsTheTappedStickersLineOnThisPageOrNothing()
	{
		using (TestGame game = OpenStoryOne())
		{
			game.Do("tap Page1/TreeSticker/Tree", "wait 1");
			// A sticker with no line keeps the bubble collapsed at scale 0.01 and parked at y
			// -100, with no sound and no exception.
			Assert.Equal(0.01, Bubble().localScale.x, 3);
			Assert.Equal(-100, Bubble().position.y, 2);
			Assert.False(game.Logged("on AnimalSource") || game.Logged("Exception"));
			// Background objects on the page speak as well.
			game.Do("tap Page1/Background/Sun", "wait 1");
			Assert.Equal("Rise and shine!", Line());
			Assert.Equal(1, Bubble().localScale.x, 2);
			game.Do("tap Page1/CowSticker/Cow", "wait 1.5");
			Assert.Equal("Moo!", Line());
			Assert.Equal(1, Bubble().localScale.x, 2);
			Assert.Equal(Sticker("Page1/CowSticker").position.x, Bubble().position.x, 2);
			// Tapping the same sticker while its bubble shows hides the bubble.
			game.Do("tap Page1/CowSticker/Cow", "wait 1");
			Assert.Equal(0.01, Bubble().localScale.x, 3);
			game.Do("drag CameraDrag -3 0", "wait 1", "tap Page2/CowSticker/Cow", "wait 1");
			// The same cow on page 2 speaks page 2's line.
			Assert.Equal("Hello, Sheep!", Line());
			// from page 2 of story 3, page 1's duck sits at the screen's left edge: its box is shifted just inside, with page 2's line
			game.Do("click ExitButton", "wait 3", "tap StoryButton3", "wait 3", "tap Page1/DuckSticker/Duck", "wait 1", "drag CameraDrag -3 0", "wait 1", "tap Page1/DuckSticker/Duck", "wait 1");
			Assert.Equal("The pond!", Line());
			// A bubble that would run off the left edge is held 1.6 units inside it.
			Assert.Equal(Camera.main.ScreenToWorldPoint(Vector3.zero).x + 1.6, Bubble().position.x, 2);
		}
	}

	[Fact]
	public void StickerFollowsOneFingerUpToHalfAUnitFromHome()
	{
		using (TestGame game = OpenStoryOne())
		{
			Transform cow = Sticker("Page1/CowSticker");
			Vector3 home = cow.position;
			game.Do("drag Page1/CowSticker/Cow 0.3 0");
			Assert.Equal(home.x + 0.3, cow.position.x, 2);
			// The trailing 2 makes it a two-finger drag, which leaves the sticker at home.
			game.Do("wait 1.5", "drag Page1/CowSticker/Cow 1 0 2");
			Assert.Equal(home, cow.position);
		}
	}

	[Fact]
	public void StickerModeShrinksStickersIntoTheTrayAndMovesNeighboursAside()
	{
		using (TestGame game = OpenStoryOne())
		{
			Transform sheep = Sticker("Page1/SheepSticker"), nextSheep = Sticker("Page2/SheepSticker");
			Vector3 home = sheep.position, nextHome = nextSheep.position;
			game.Do("click StoryStickerButton", "wait 1.5");
			Assert.True(Flow().stickerMode);
			Assert.NotNull(GameObject.Find("StickerModeGraphic"));
			Assert.Null(GameObject.Find("StoryModeGraphic"));
			Assert.Equal(0.5, sheep.localScale.x, 2);
			Assert.Equal(GameObject.Find("StickerTray").transform.position.y, sheep.position.y, 2);
			// The next page's stickers move 5 units down, out of the way.
			Assert.Equal(nextHome.y - 5, nextSheep.position.y, 2);
			game.Do("click StoryStickerButton", "wait 1.5");
			Assert.False(Flow().stickerMode);
			Assert.NotNull(GameObject.Find("StoryModeGraphic"));
			Assert.Equal(home, sheep.position);
			Assert.Equal(1, sheep.localScale.x, 2);
			Assert.Equal(nextHome, nextSheep.position);
		}
	}

	[Fact]
	public void InStickerModeADropNearHomeSnapsBackAndFlashesAndOthersStay()
	{
		using (TestGame game = OpenStoryOne())
		{
			Transform sheep = Sticker("Page1/SheepSticker"), cow = Sticker("Page1/CowSticker");
			Vector3 home = sheep.position, cowHome = cow.position;
			game.Do("click StoryStickerButton", "wait 1.5");
			// The offset runs from where the sticker now sits to 0.1, 0.1 past home, close enough
			// to snap.
			Drag(game, "Page1/SheepSticker/Sheep", home - sheep.position + new Vector3(0.1f, 0.1f, 0));
			game.Do("wait 1.05");
			Assert.Equal(home, sheep.position);
			Material material = sheep.GetComponent<MeshRenderer>().material;
			// The snapped sticker flashes at half strength and is back on the default shader 0.5 s
			// later.
			Assert.Equal("Sprites/DefaultColorFlash", material.shader.name);
			Assert.Equal(0.5, material.GetFloat("_FlashAmount"), 2);
			game.Do("wait 0.5");
			Assert.Equal("Sprites/Default", material.shader.name);
			Vector3 left = cowHome - new Vector3(1, 0, 0);
			Drag(game, "Page1/CowSticker/Cow", left - cow.position);
			game.Do("wait 1.5", "tap Page1/CowSticker/Cow", "wait 1");
			// A drop one unit away stays, and in sticker mode a tap on it doesn't open the bubble.
			Assert.Equal(left, cow.position);
			Assert.Equal(0.01, Bubble().localScale.x, 3);
		}
	}

	[Fact]
	public void StickerModeCannotBeToggledOnTheFooterPageAndEndsWithTheStory()
	{
		using (TestGame game = OpenStoryOne())
		{
			// Three page drags reach the footer, the final page.
			game.Do("click StoryStickerButton", "wait 1.5", "drag CameraDrag -3 0", "wait 1", "drag CameraDrag -3 0", "wait 1", "drag CameraDrag -3 0", "wait 1");
			Assert.Equal(Flow().finalPageNumber, Flow().pageNumber);
			// On the footer the button doesn't toggle, so sticker mode stays on.
			game.Do("click StoryStickerButton", "wait 1");
			Assert.True(Flow().stickerMode);
			Assert.Null(GameObject.Find("StoryModeGraphic"));
			game.Do("click ExitButton", "wait 3");
			// Exit parks the narrative scroll at -100.
			Assert.Equal(-100, ((RectTransform)GameObject.Find("NarrativeScroll").transform).anchoredPosition.y, 1);
			game.Do("tap StoryButton3", "wait 3");
			// The next story opens outside sticker mode.
			Assert.False(Flow().stickerMode);
			Assert.NotNull(GameObject.Find("StoryModeGraphic"));
			Assert.Null(GameObject.Find("StickerModeGraphic"));
		}
	}
}
