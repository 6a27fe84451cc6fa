/*
 * Covers main menu navigation: taps between the title and its sections, Back and Escape, the
 * guards that ignore input under a modal, under the pulldown or during a camera move, the press
 * scaling of buttons and the scrolling character reel. Menu states are read from
 * scriptMainMenuNavigation and each section is checked by the main camera's position.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using State = scriptMainMenuNavigation.MENU_STATE;

/// Job 2: the main menu's taps, Back and Escape, the guards and the character reel.
public class MenuTests
{
	[Fact]
	public void MenuButtonsMoveBetweenTheTitleAndItsSections()
	{
		using (TestGame game = new TestGame().Ready())
		{
			scriptMainMenuNavigation nav = game.Get<scriptMainMenuNavigation>("MainMenuManager");
			Transform camera = GameObject.Find("Main Camera").transform;
			game.Do("tap StoryModeButton", "wait 1.5");
			Assert.Equal(State.VOLUME_SELECT, nav.menuState);
			// Volume and play selection move the camera to x 5.7; the Parents section moves it to
			// y 6.4.
			Assert.Equal(5.7, camera.position.x, 2);
			Assert.Null(GameObject.Find("PlayModePane"));
			game.Do("tap BackButton", "wait 1.5");
			Assert.Equal(State.TITLE, nav.menuState);
			Assert.Equal(0, camera.position.x, 2);
			game.Do("tap PlayModeButton", "wait 1.5");
			Assert.Equal(State.PLAY_SELECT, nav.menuState);
			Assert.Equal(5.7, camera.position.x, 2);
			Assert.NotNull(GameObject.Find("PlayModePane"));
			game.Do("key Escape", "wait 1.5", "tap ParentsSectionButton", "wait 4.5");
			Assert.Equal(State.SUPPORT_US, nav.menuState);
			Assert.Equal(6.4, camera.position.y, 2);
			Assert.NotNull(GameObject.Find("SupportSection/DonateNowButton"));
			Assert.Equal(0.6, game.Get<Image>("DonatePageGoalBar").fillAmount, 2);
			game.Do("key Escape", "wait 1.5");
			Assert.Equal(State.TITLE, nav.menuState);
			Assert.Equal(0, camera.position.y, 2);
			Assert.Null(GameObject.Find("SupportSection"));
			Assert.False(game.Logged("Application.Quit"));
			// Escape on the title menu logs Application.Quit instead of navigating.
			game.Do("key Escape");
			Assert.True(game.Logged("Application.Quit"));
		}
	}

	[Fact]
	public void MenuIgnoresTouchesUnderAModalOrThePulldownAndBackDuringAMove()
	{
		using (TestGame game = new TestGame())
		{
			scriptMainMenuNavigation nav = game.Get<scriptMainMenuNavigation>("MainMenuManager");
			// Without Ready the startup dialog is still open after 7 seconds, so this tap is
			// ignored.
			game.Do("wait 7", "tap StoryModeButton", "wait 1.5");
			Assert.Equal(State.TITLE, nav.menuState);
			game.Do("click OkayButton", "wait 1", "tap SettingsHitbox", "wait 1", "tap StoryModeButton", "wait 1.5");
			Assert.Equal(State.TITLE, nav.menuState);
			game.Do("click ModalScrim", "wait 1", "click PulldownButton", "wait 1", "tap StoryModeButton", "wait 1.5");
			Assert.Equal(State.TITLE, nav.menuState);
			game.Do("click PulldownButton", "wait 1", "tap StoryModeButton", "wait 1.5", "tap VolumeSelectButton", "wait 1.5");
			Assert.Equal(State.STORY_SELECT, nav.menuState);
			// The second Escape arrives during the first one's camera move and is ignored, so the
			// menu goes back one step only.
			game.Do("key Escape", "key Escape", "wait 1.5");
			Assert.Equal(State.VOLUME_SELECT, nav.menuState);
			Assert.Equal(5.7, GameObject.Find("Main Camera").transform.position.x, 2);
		}
	}

	[Fact]
	public void PressingGrowsOnlyTheBackAndArrowButtons()
	{
		using (TestGame game = new TestGame().Ready())
		{
			// A drag of 0 0 acts as a press; the story button keeps scale 1, while the arrow grows
			// past 1.1 and is back at 1 a second later.
			game.Do("drag StoryModeButton 0 0");
			Assert.Equal(1, GameObject.Find("StoryModeButton").transform.localScale.x, 3);
			game.Do("wait 1.5", "drag ArrowRight 0 0");
			Transform arrow = GameObject.Find("ArrowRight").transform;
			Assert.True(arrow.localScale.x > 1.1f);
			game.Do("wait 1");
			Assert.Equal(1, arrow.localScale.x, 3);
		}
	}

	[Fact]
	public void CharacterReelScrollsOnlyOnTheTitleMenu()
	{
		using (TestGame game = new TestGame().Ready())
		{
			Transform reel1 = GameObject.Find("Reel1").transform, reel2 = GameObject.Find("Reel2").transform;
			float x = reel1.position.x;
			game.Do("wait 0.5");
			// The reel moves 0.5 in half a second, 1 unit per second, and stops once the menu
			// leaves the title.
			Assert.Equal(x + 0.5, reel1.position.x, 2);
			game.Do("wait 8");
			Assert.True(reel1.position.x < 0 && reel2.position.x > 0);
			game.Do("tap StoryModeButton", "wait 0.1");
			x = reel1.position.x;
			game.Do("wait 1");
			Assert.Equal(x, reel1.position.x, 3);
		}
	}
}
