using UnityEngine;
using Xunit;

public class StartupTests
{
	[Fact]
	public void FirstRunChecksForUpdatesAndFillsTheVolumeScrolls()
	{
		using (TestGame game = new TestGame())
		{
			game.Do("wait 7");
			Assert.Equal(3, gamestate.Instance.volumeCount);
			Assert.True(game.Logged("Found config version: 2"));
		}
	}
}
