/*
 * Opens the paint mode and checks the trash confirmation, picture stepping and exit. The paint
 * camera replaces the story camera while painting, painted[0] turns true after painting and false
 * only after a confirmed clear, and Back from picture 1 wraps to picture 3.
 */
using UnityEngine;
using Xunit;

public class PaintTests
{
	[Fact]
	public void TrashAsksPicturesStepAndExitTurnsTheStoryCameraBackOn()
	{
		using (TestGame game = new TestGame().Ready())
		{
			Camera story = game.Get<Camera>("Main Camera");
			game.Do("tap PlayModeButton", "wait 1.5", "tap PaintButton", "wait 3", "paint", "click TrashButton");
			UIEvents kit = game.Get<UIEvents>("EventSystem");
			Assert.False(story.enabled);
			Assert.True(game.Get<Camera>("PaintCamera").enabled);
			Assert.NotNull(GameObject.Find("TrashConfirmDialog"));
			game.Do("click ClearNoButton");
			Assert.Null(GameObject.Find("TrashConfirmDialog"));
			Assert.True(kit.painted[0]);
			game.Do("click TrashButton", "click ClearYesButton");
			Assert.False(kit.painted[0]);
			game.Do("click BackImgButton");
			Assert.NotNull(GameObject.Find("Picture3"));
			Assert.Null(GameObject.Find("Picture1"));
			// Two Next clicks from picture 3 wrap through 1 to 2.
			game.Do("click NextImgButton", "click NextImgButton");
			Assert.NotNull(GameObject.Find("Picture2"));
			game.Do("click ExitButton", "wait 3");
			Assert.True(story.enabled);
			Assert.Null(GameObject.Find("PaintPrefab(Clone)"));
			Assert.NotNull(GameObject.Find("PlayModePane"));
		}
	}
}
