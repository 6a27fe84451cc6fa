/*
 * Exercises Build a Scene: stickers dragged from the tray onto the stage, pinch, twist and
 * double-tap gestures, the trash, background and sticker-volume paging, panel tabs, draw order and
 * exit. Start readies the game, runs any extra setup steps, opens the mode and then the sticker
 * page with the Open click, so every test begins with the tray shown; T returns a transform, or
 * null when the object is absent.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BuildASceneTests
{
	/// <summary>
	/// The same click opens and closes the sticker page: open leaves the page at y 0, closed at y
	/// -3.6.
	/// </summary>
	const string Open = "click OpenBSStickerButton";

	static TestGame Start(params string[] first)
	{
		TestGame game = new TestGame().Ready();
		game.Do(first);
		game.Do("tap PlayModeButton", "wait 1.5", "tap BuildASceneButton", "wait 3", Open, "wait 1");
		return game;
	}

	static Transform T(string name) { GameObject go = GameObject.Find(name); return go == null ? null : go.transform; }

	[Fact]
	public void TrayStickerPutsADraggedCopyOnTheStageAndExitEmptiesIt()
	{
		using (TestGame game = Start())
		{
			Assert.Equal("1", game.Get<SpriteRenderer>("BuildASceneStage/Background").sprite.name);
			Assert.Equal(0f, T("BSStickerPage").localPosition.y);
			Assert.Equal(1f, game.Get<CanvasGroup>("BuildASceneToolbar").alpha);
			Vector3 home = T("BSSheepSticker").position;
			// Dragging a tray sticker leaves the tray copy at home and places a clone on the stage
			// offset by the drag, here 1 and 2.
			game.Do("drag BSSheep 1 2", "wait 0.5");
			Assert.Equal(home, T("BSSheepSticker").position);
			Assert.Equal(home + new Vector3(1, 2, 0), T("StickerStage/BSSheepSticker(Clone)").position);
			game.Do(Open, "wait 1");
			Assert.Equal(-3.6f, T("BSStickerPage").localPosition.y, 3);
			Assert.Null(T("BuildASceneToolbar"));
			Transform stage = T("StickerStage");
			game.Do("click ExitButton", "wait 3");
			Assert.Equal(0, stage.childCount);
			Assert.Null(T("BuildASceneStage"));
			Assert.NotNull(T("PlayModePane"));
		}
	}

	[Fact]
	public void GesturesStayWithinLimitsAndTheTrashDeletes()
	{
		using (TestGame game = Start())
		{
			game.Do("drag BSSheep 1 2", "drag BSCow 3 2", Open, "wait 1");
			string sheep = "StickerStage/BSSheepSticker(Clone)/BSSheep";
			Transform s = T("StickerStage/BSSheepSticker(Clone)");
			// A pinch of -30 brings the scale down to 0.5 and the next pinches are expected to
			// keep it there; after the double tap mirrors x to -0.5, pinches of 15 and 90 end at
			// 0.75 with the sign of x kept.
			game.Do("pinch " + sheep + " -30");
			Assert.Equal(0.5f, s.localScale.y, 3);
			game.Do("pinch " + sheep + " -30", "pinch " + sheep + " 60");
			Assert.Equal(0.5f, s.localScale.y, 3);
			game.Do("twist " + sheep + " 45", "doubletap " + sheep);
			Assert.Equal(45f, s.localRotation.eulerAngles.z, 2);
			Assert.Equal(-0.5f, s.localScale.x, 3);
			game.Do("pinch " + sheep + " 15", "pinch " + sheep + " 90");
			Assert.Equal(-0.75f, s.localScale.x, 3);
			Assert.Equal(0.75f, s.localScale.y, 3);
			// The cow is dropped while the trashcan is hovered and is deleted; the sheep is
			// dropped after the hover ends and stays.
			game.Do("hover Trashcan on", "drag StickerStage/BSCowSticker(Clone)/BSCow 1 1", "wait 0.1", "hover Trashcan off", "drag " + sheep + " 1 1", "wait 0.1");
			Assert.Null(T("BSCowSticker(Clone)"));
			Assert.NotNull(T("BSSheepSticker(Clone)"));
			Assert.True(game.Logged("stickerTrash on"));
		}
	}

	[Fact]
	public void BackgroundsWrapBothWaysAndPanelsSwitch()
	{
		using (TestGame game = Start())
		{
			SpriteRenderer background = game.Get<SpriteRenderer>("BuildASceneStage/Background");
			// Stepping back from background 1 wraps to 21, and stepping forward from 21 wraps back
			// to 1.
			game.Do("click PrevBackgroundButton");
			Assert.Equal("21", background.sprite.name);
			game.Do("click NextBackgroundButton");
			Assert.Equal("1", background.sprite.name);
			game.Do("click Section2", "wait 0.1");
			Assert.Equal("Section2(Clone)", T("SectionPanel").GetChild(0).name);
			Assert.Equal(1, T("SectionPanel").childCount);
			game.Do("tap StickerPanelTab", "wait 1");
			Assert.Equal(0f, T("SectionPanel").localPosition.y, 3);
			game.Do("tap StickerPanelTab", "wait 1");
			Assert.Equal(-1f, T("SectionPanel").localPosition.y, 3);
		}
	}

	[Fact]
	public void StickerVolumesStepThroughInstalledVolumesBothWays()
	{
		// Downloading volume 2 first gives two installed volumes, so Next goes from volume 1 to 2
		// and then wraps to 1.
		using (TestGame game = Start("tap StoryModeButton", "wait 1.5", "tap ArrowRight", "wait 1", "tap VolumeSelectButton", "wait 1", "click ConfirmButton", "wait 5"))
		{
			game.Do("click NextStickerVolumeButton", "wait 1");
			Assert.NotNull(T("BSStickerPage/Volume2BuildAScene@2x(Clone)"));
			game.Do("click NextStickerVolumeButton", "wait 1");
			Assert.NotNull(T("BSStickerPage/Volume1BuildAScene@2x(Clone)"));
			game.Do("click PrevStickerVolumeButton", "wait 1");
			Assert.NotNull(T("BSStickerPage/Volume2BuildAScene@2x(Clone)"));
			Assert.Equal(1, T("BSStickerPage").childCount);
		}
	}

	[Fact]
	public void NewestStageStickerIsDrawnOnTop()
	{
		using (TestGame game = Start())
		{
			game.Do("drag BSSheep 1 2", "drag BSCow 3 2", "wait 0.1");
			Assert.True(game.Get<MeshRenderer>("StickerStage/BSCowSticker(Clone)").sortingOrder > game.Get<MeshRenderer>("StickerStage/BSSheepSticker(Clone)").sortingOrder);
			// Each new stage sticker gets a higher order (2 for the second one), while the tray
			// copy stays at 0.
			Assert.Equal(2, game.Get<MeshRenderer>("StickerStage/BSCowSticker(Clone)").sortingOrder);
			Assert.Equal(0, game.Get<MeshRenderer>("BSStickerPage/Volume1BuildAScene@2x(Clone)/BSCowSticker").sortingOrder);
		}
	}
}
