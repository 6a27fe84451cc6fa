/*
 * Taps the parents section's donate and share buttons, then checks the log: the donation link, the
 * bare click logs on the default platform, and the Android share intents and iOS posts. The
 * donation item name and share texts follow the chosen language.
 */
using Xunit;

public class ShareTests
{
	[Fact]
	public void DonateOpensTheUrlAndSharingPrintsOrSharesByPlatform()
	{
		using (TestGame game = new TestGame().Ready())
		{
			game.Do("tap ParentsSectionButton", "wait 1.5", "tap DonateNowButton", "tap FacebookButton", "tap TwitterButton");
			Assert.True(game.Logged("OpenURL: https://www.paypal.com/cgi-bin/webscr?cmd=_donations&business=donations@studio.example&lc=US&item_name=Gift%20for%20new%20stories&currency_code=USD"));
			Assert.True(game.Logged("Facebook Clicked") && game.Logged("Twitter Clicked"));
			// On the default platform the share buttons only log their click, with no intent or
			// iOS post.
			Assert.False(game.Logged("share intent") || game.Logged("iOS "));
			// Switching the reported platform makes the same buttons build Android share intents.
			game.Do("platform Android", "tap FacebookButton", "tap TwitterButton");
			Assert.True(game.Logged("Android share intent (facebook.katana): Share with friends | We read picture stories together. Try them!"));
			Assert.True(game.Logged("Android share intent (twi): Share a story | Free picture stories for kids!"));
		}
	}

	[Fact]
	public void IosSharesAndDonationFollowTheLanguage()
	{
		using (TestGame game = new TestGame().Ready())
		{
			game.Do("tap SettingsHitbox", "wait 0.5", "click SpanishButton", "click ModalScrim", "wait 0.5",
				"tap ParentsSectionButton", "wait 1.5", "platform IPhonePlayer", "tap FacebookButton", "tap TwitterButton", "tap DonateNowButton");
			// Only the Facebook post's prefix is checked, while the Twitter text and the donation
			// item name must be the Spanish ones.
			Assert.True(game.Logged("iOS Facebook post: "));
			Assert.True(game.Logged("iOS Twitter post: ¡Cuentos ilustrados gratis para niños!"));
			Assert.True(game.Logged("item_name=Donativo%20para%20nuevos%20cuentos&"));
			Assert.False(game.Logged("share intent"));
		}
	}
}
