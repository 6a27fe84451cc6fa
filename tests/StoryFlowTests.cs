/*
 * Checks the story's end buttons: next story after volume 1's last story wraps to story one,
 * restart returns to page one, and exit rebuilds the main menu at story select. While the pulldown
 * is open, next story and restart do nothing.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class StoryFlowTests
{
	static string Text(TestGame game) { return game.Get<TextMeshProUGUI>("NarrativeText").text; }

	[Fact]
	public void NextStoryWrapsRestartRewindsAndExitRebuildsTheMenu()
	{
		using (TestGame game = new TestGame().Ready())
		{
			scriptMainMenuNavigation nav = gamestate.Instance.mainMenuNavigation;
			// Story 4 is the last of volume 1, so next story loads story one and removes story
			// four's container.
			game.Do("tap StoryModeButton", "wait 1.5", "tap VolumeSelectButton", "wait 1.5", "tap StoryButton4", "wait 3", "click NextStoryButton", "wait 3");
			Assert.Equal(1, gamestate.Instance.storyNumber);
			Assert.NotNull(GameObject.Find("V1S1_Container@2x(Clone)"));
			Assert.Null(GameObject.Find("V1S4_Container@2x(Clone)"));
			Assert.Equal("Sheep wakes up on the farm.", Text(game));
			game.Do("drag CameraDrag -3 0", "wait 1");
			Assert.Equal("Sheep says hello to Cow.", Text(game));
			game.Do("click RestartButton", "wait 2.5");
			Assert.Equal(1, nav.contentFlowManager.pageNumber);
			// Restart puts the camera back at x 0, page 1.
			Assert.Equal(0f, nav.storyCamera.position.x, 3);
			Assert.Equal("Sheep wakes up on the farm.", Text(game));
			game.Do("click ExitButton", "wait 3");
			Assert.Null(GameObject.Find("V1S1_Container@2x(Clone)"));
			Assert.NotNull(GameObject.Find("MainMenu(Clone)/StorySelectPane/StoryButton1"));
			Assert.Equal(scriptMainMenuNavigation.MENU_STATE.STORY_SELECT, nav.menuState);
			// After exit the camera sits at the story select's x of 11.4, and the menu music plays
			// again.
			Assert.Equal(11.4f, nav.storyCamera.position.x, 3);
			Assert.Equal("menuMusic", gamestate.Instance.musicSource.clip.name);
			Assert.Null(GameObject.Find("LoadingFill"));
			Assert.Null(GameObject.Find("ExitButton"));
		}
	}

	[Fact]
	public void NextStoryAndRestartWaitWhileThePulldownIsOpen()
	{
		using (TestGame game = new TestGame().Ready())
		{
			game.Do("tap StoryModeButton", "wait 1.5", "tap VolumeSelectButton", "wait 1.5", "tap StoryButton1", "wait 3",
				"drag CameraDrag -3 0", "wait 1", "click PulldownButton", "click NextStoryButton", "click RestartButton", "wait 3");
			Assert.Equal(1, gamestate.Instance.storyNumber);
			Assert.Equal(2, gamestate.Instance.mainMenuNavigation.contentFlowManager.pageNumber);
			Assert.Equal("Sheep says hello to Cow.", Text(game));
		}
	}
}
