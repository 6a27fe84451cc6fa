/*
 * Drives the running game through TestGame scripts and checks small timed behaviours: the loading
 * sheep's bounce and shadow, the activity spinner, background loading, cache cleanup, arrow-key
 * camera control and sticker drop shadows. Each test owns one TestGame inside a using block; tests
 * that call Ready start from the menu, while the first test samples the startup animation
 * directly.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BehaviourTests
{
	[Fact]
	public void SheepBouncesWhileCheckingAndTrayAndTrailAreSetAtStart()
	{
		using (TestGame game = new TestGame())
		{
			RectTransform sheep = (RectTransform)GameObject.Find("SheepAnimation/Sheep").transform;
			Transform shadow = GameObject.Find("SheepAnimation/Shadow").transform;
			// At 1.1 seconds the sheep is near the top of its bounce (y above 19) and the shadow
			// is shrunk to 0.25; one second later the sheep is near the ground and the shadow has
			// grown past 0.45.
			game.Do("wait 1.1");
			Assert.True(sheep.anchoredPosition.y > 19);
			Assert.Equal(0.25f, shadow.localScale.x, 2);
			game.Do("wait 1");
			Assert.True(sheep.anchoredPosition.y < 5 && shadow.localScale.x > 0.45f);
			Assert.Equal(Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0, 0)), GameObject.Find("StickerTray").transform.position);
			TrailRenderer trail = game.Get<TrailRenderer>("Trail");
			Assert.Equal("Trail", trail.sortingLayerName);
			Assert.Equal(2, trail.sortingOrder);
		}
	}

	[Fact]
	public void IndicatorSpinsOnlyWhileEnabledAndBackgroundsLoadOnlyWhileShown()
	{
		using (TestGame game = new TestGame().Ready())
		{
			GameObject spinner = gamestate.Instance.mainMenuNavigation.contentFlowManager.activityIndicator;
			spinner.SetActive(true);
			// One enabled second gives 6 degrees, a disabled second adds nothing, and half a
			// second more reaches 9, so the spin is 6 degrees per second of enabled time only.
			game.Do("wait 1");
			Assert.Equal(6f, spinner.transform.localRotation.eulerAngles.z, 2);
			spinner.SetActive(false);
			game.Do("wait 1");
			Assert.Equal(6f, spinner.transform.localRotation.eulerAngles.z, 2);
			spinner.SetActive(true);
			game.Do("wait 0.5");
			Assert.Equal(9f, spinner.transform.localRotation.eulerAngles.z, 2);
			game.Do("tap SettingsHitbox", "wait 0.5");
			Image background = game.Get<Image>("SettingsBackground");
			Assert.Equal("settingsBackground", background.sprite.name);
			game.Do("click ModalScrim", "wait 0.5");
			Assert.Null(background.sprite);
		}
	}

	[Fact]
	public void CacheIsCleanedWhenInfoFirstOpensAndFromItsButton()
	{
		using (TestGame game = new TestGame().Ready())
		{
			// BundleCache exists once Ready finishes; the first Info open deletes it, and a later
			// download is removed only by CleanCacheButton.
			string cache = Path.Combine(game.Data, "BundleCache");
			Assert.True(Directory.Exists(cache));
			game.Do("tap InfoHitbox", "wait 0.5");
			Assert.False(Directory.Exists(cache));
			game.Do("click ModalScrim", "wait 0.5", "tap StoryModeButton", "wait 1.5", "tap ArrowRight", "wait 1", "tap VolumeSelectButton", "wait 1", "click ConfirmButton", "wait 5");
			Assert.True(DownloadManager.Instance.IsBundleCached("V2Manager.assetBundle"));
			game.Do("tap InfoHitbox", "wait 0.5", "click CleanCacheButton");
			Assert.False(DownloadManager.Instance.IsBundleCached("V2Manager.assetBundle"));
			Assert.True(game.Logged("Cleaned cache? True"));
		}
	}

	[Fact]
	public void ArrowKeysTurnThePivotAndTheTreeGetsADropShadow()
	{
		using (TestGame game = new TestGame().Ready())
		{
			// Two LeftArrow presses leave the pivot at 1 degree, so each press is expected to add
			// half a degree.
			game.Do("key LeftArrow", "key LeftArrow", "key DownArrow");
			Assert.Equal(1f, GameObject.Find("CameraPivot").transform.rotation.eulerAngles.y, 3);
			Assert.Equal(60.25f, Camera.main.fieldOfView, 3);
			game.Do("tap StoryModeButton", "wait 1.5", "tap VolumeSelectButton", "wait 1.5", "tap StoryButton1", "wait 3");
			Transform tree = GameObject.Find("Page1/TreeSticker").transform;
			Transform shadow = tree.GetChild(1);
			Assert.Equal(2, shadow.GetComponent<tk2dSprite>().spriteId);
			Assert.Equal(tree.position, shadow.position);
			Assert.Equal("Stickers", shadow.GetComponent<MeshRenderer>().sortingLayerName);
		}
	}
}
