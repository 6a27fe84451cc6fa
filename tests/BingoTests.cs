/*
 * Plays the bingo mini-game from the Play menu: the deal, tapping cells on and off, a completed
 * line, the win screen with its cheerios, Finish and Replay. Start opens the game and returns its
 * BingoBehavior, At gives a cell's world position, and Deal joins the dealt labels so two deals
 * can be compared.
 */
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
using Xunit;

public class BingoTests
{
	static BingoBehavior Start(TestGame game)
	{
		game.Do("tap PlayModeButton", "wait 1.5", "tap BingoButton", "wait 3");
		return Object.FindObjectOfType<BingoBehavior>();
	}

	static Vector3 At(string cell) { return GameObject.Find(cell).transform.position; }

	static CheerioBehavior[] Cheerios() { return Object.FindObjectsOfType<CheerioBehavior>(); }

	static string Deal() { return string.Join(",", Object.FindObjectsOfType<TileEvent>().Select(t => t.label.text)); }

	[Fact]
	public void DealMarkWinAndFinish()
	{
		using (TestGame game = new TestGame().Ready())
		{
			BingoBehavior bingo = Start(game);
			HashSet<string> dealt = new HashSet<string>();
			foreach (TileEvent tile in Object.FindObjectsOfType<TileEvent>())
			{
				Sprite sprite = tile.GetComponent<SpriteRenderer>().sprite;
				dealt.Add(sprite.name);
				Assert.Equal(LocalizationManager.GetTermTranslation(sprite.name), tile.label.text);
			}
			// 24 distinct sprites fill the 5 by 5 board minus its free centre.
			Assert.Equal(24, dealt.Count);
			// A double tap toggles a cell on and off again, so R1C1 ends unmarked with no cheerio;
			// three taps on R2C2 leave it marked with one cheerio.
			game.Do("tap R1C1", "tap R1C1", "wait 0.6");
			Assert.Equal(0, bingo.selectedCells[0, 0]);
			Assert.Empty(Cheerios());
			game.Do("tap R2C2", "tap R2C2", "tap R2C2", "wait 0.6");
			Assert.Single(Cheerios());
			game.Do("tap R2C2", "wait 0.6");
			// R2C1 is tapped after the top row completes, and the test expects it to stay unmarked
			// while the win plays.
			game.Do("click PulldownButton", "wait 1", "tap R1C1", "tap R1C2", "tap R1C3", "tap R1C4", "tap R1C5", "tap R2C1", "wait 6");
			Assert.Equal(0, bingo.selectedCells[1, 0]);
			Assert.Null(GameObject.Find("ClickbackScrim"));	// the win hides the open pulldown and its scrim
			for (int i = 0; i < 5; i++)
			{
				Assert.Equal(At("R1C" + (i + 1)), bingo.winTiles[i].transform.position);
				Assert.Equal(0.25f, bingo.winTiles[i].transform.localScale.x, 3);
			}
			Assert.True(game.Logged("bingoStep5 on UISfxSource") && game.Logged("bingoSuccess on UISfxSource"));
			Assert.NotNull(GameObject.Find("WinScreen"));
			Assert.Equal(5, Cheerios().Length);
			foreach (CheerioBehavior c in Cheerios())
			{
				Assert.Equal(0.25f, c.transform.localScale.x, 3);
				// Each of the five cheerios sits 0.1 from its nearest top-row cell.
				Assert.Equal(0.1f, Enumerable.Range(1, 5).Min(i => Vector3.Distance(c.transform.position, At("R1C" + i))), 3);
			}
			game.Do("click FinishButton", "wait 3");
			Assert.Null(GameObject.Find("Bingo(Clone)"));
			Assert.NotNull(GameObject.Find("PlayModePane"));
		}
	}

	/// Marks a line (the free centre untapped): no win before its last mark, then highlighted; Replay deals a new, clear board.
	static void Line(TestGame game, BingoBehavior bingo, string cells)
	{
		string[] line = cells.Split(' ');
		string deal = Deal();
		// The free centre is skipped because it already counts as marked; a tap on it is expected
		// to do nothing, as the earlier R3C3 taps show.
		foreach (string cell in line.Where(c => c != "R3C3"))
		{
			Assert.False(bingo.isBingo);
			game.Do("tap " + cell);
		}
		Assert.True(bingo.isBingo);
		for (int i = 0; i < 5; i++) Assert.Equal(At(line[i]), bingo.winTiles[i].transform.position);
		game.Do("wait 6", "click ReplayButton", "wait 6");
		Assert.False(bingo.isBingo);
		Assert.NotEqual(deal, Deal());
		// After Replay the marks sum to 1, the one mark a new board starts with.
		Assert.Equal(1, bingo.selectedCells.Cast<int>().Sum());
		Assert.Null(GameObject.Find("WinScreen"));
		Assert.Empty(Cheerios());
	}

	[Fact]
	public void RowsColumnsAndDiagonalsWinWithTheFreeCentreAndReplayDealsAgain()
	{
		using (TestGame game = new TestGame().Ready())
		{
			// A fixed seed makes the deals repeatable, so the changed-deal check in Line gives the
			// same result on every run.
			Random.InitState(7);
			BingoBehavior bingo = Start(game);
			game.Do("tap R3C3", "tap R3C3", "wait 0.6");
			Assert.Empty(Cheerios());
			Assert.False(game.Logged("Exception"));
			Line(game, bingo, "R3C1 R3C2 R3C3 R3C4 R3C5");
			Line(game, bingo, "R1C2 R2C2 R3C2 R4C2 R5C2");
			Line(game, bingo, "R1C1 R2C2 R3C3 R4C4 R5C5");
			Line(game, bingo, "R5C1 R4C2 R3C3 R2C4 R1C5");
		}
	}
}
