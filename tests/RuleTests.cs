/*
 * Exercises the core play rules end to end through the Game test host: shape placement, line
 * clears and scoring, rotation and simplifying, weighted shape draws, stage progress, rank-ups,
 * the saved profile and the pet boosters. Each test builds its own game with Game.Start, and
 * Game.ToGameplay is called first wherever a test needs the board. Board fills use Game.Fill with
 * an inclusive x range, then an inclusive y range.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>The rules that play rests on: placement, clears, rotation, draws, stages, ranks, the profile and the pets.</summary>
public class RuleTests : System.IDisposable
{
	/// <summary>
	/// xUnit makes a new instance per test and disposes it afterwards, so Game.End runs after every
	/// test and no game state carries into the next one.
	/// </summary>
	public void Dispose() { Game.End(); }

	private static Vector2Int At(int x, int y) { return new Vector2Int(x, y); }

	/// <summary>
	/// Turns flat x,y pairs into positions, so Cells(0, -1, 0, 0) gives (0,-1) and (0,0); the pair
	/// count uses integer division, so an odd trailing value is dropped.
	/// </summary>
	private static List<Vector2Int> Cells(params int[] xy)
	{
		return Enumerable.Range(0, xy.Length / 2).Select(i => At(xy[2 * i], xy[2 * i + 1])).ToList();
	}

	[Fact]
	public void ShapesFitOnlyInsideTheBoardOnVacantTiles()
	{
		Game.Start();
		Game.ToGameplay();
		var board = Game.Board;
		var line = Game.Make("Line3");
		var upright = Game.Make("Line3", rightTurns: 1);
		// A flat Line3 anchored at (5,7) fits but not at (6,7), so the test expects it to reach
		// two columns right of its anchor, ending at the last column, 7.
		Assert.True(board.CanPlaceShapeAt(line, At(5, 7)));
		Assert.False(board.CanPlaceShapeAt(line, At(6, 7)));
		Assert.False(board.CanPlaceShapeAt(line, At(-1, 0)));
		Assert.False(board.CanPlaceShapeAt(line, At(0, 8)));
		// The upright line spans y-2 to y, as the rotation test shows, so anchoring at row 1 would
		// put a cell at row -1.
		Assert.True(board.CanPlaceShapeAt(upright, At(0, 2)));
		Assert.False(board.CanPlaceShapeAt(upright, At(0, 1)));
		Game.Put("Single", 3, 3);
		// The line at (1,3) covers columns 1 to 3 and hits the single at (3,3), while the one at
		// (4,3) starts just past it.
		Assert.False(board.CanPlaceShapeAt(line, At(1, 3)));
		Assert.True(board.CanPlaceShapeAt(line, At(4, 3)));
		// Placing through the tile directly over an occupied cell is expected to do nothing: the
		// shape stays unplaced and only the single's tile is filled.
		board.Tiles[1, 3].PlaceShape(line);
		Assert.False(line.isPlaced);
		Assert.Equal(1, Game.Tiles.Count(t => !t.IsVacant));
	}

	[Fact]
	public void ARowAndAColumnClearedByOnePlacementShareOneTileAndScoreAsTwoLines()
	{
		Game.Start();
		Game.ToGameplay();
		// These two fills leave only (7,7) open in row 7 and in column 7, so one single completes
		// both lines.
		Game.Fill(0, 6, 7, 7);
		Game.Fill(7, 7, 0, 6);
		var lines = new List<List<BoardTile>>();
		Game.Board.OnLineCleared += lines.Add;
		Game.Put("Single", 7, 7);
		// The row is reported before the column, each in increasing order, and both include the
		// shared tile (7,7).
		Assert.Equal(Enumerable.Range(0, 8).Select(x => At(x, 7)), lines[0].Select(t => At(t.xPos, t.yPos)));
		Assert.Equal(Enumerable.Range(0, 8).Select(y => At(7, y)), lines[1].Select(t => At(t.xPos, t.yPos)));
		Game.Run("wait 0.05");
		Assert.Equal("45", Game.Text("Score"));
		// 8 + 8 - 1 = 15: the shared tile's content is detached once, not once per line.
		Assert.Equal(15, Engine.Objects.Count(o => o.GetComponent<TileContent>() != null && o.transform.parent == null));
		Assert.All(Game.Tiles, t => Assert.True(t.IsVacant && t.DetachContent() == null));
	}

	[Fact]
	public void OneLineScoresWithTheStageBonusAndGivesNoCoins()
	{
		Game.Start();
		Game.ToGameplay();
		Game.Fill(0, 6, 7, 7);
		Game.Fill(0, 6, 0, 1);
		// The stage label already reads STAGE 2 after these fills, before the clearing placement.
		Assert.Equal("STAGE 2", Game.Text("Stage"));
		Game.Put("Single", 7, 7);
		Game.Run("wait 0.05");
		Assert.Equal("34", Game.Text("Score"));
		// A single-line clear is expected to leave the coin count at 5 and show neither the coin
		// text nor the multi-line text.
		Assert.Equal(5, PlayerDataManager.Coins);
		Assert.False(Game.Active("CoinsGet") || Game.Active("MultipleLineText"));
	}

	[Fact]
	public void RotationTurnsCoordinatesAndSimplifyingKeepsTheTurn()
	{
		Game.Start();
		Game.ToGameplay();
		var shape = Game.Make("Line3");
		var original = shape.Coordinates.ToList();
		for (int i = 0; i < 4; i++)
			shape.Rotate(TurnDirection.Right);
		// Assert.Equal compares in order, so four right turns must restore the exact coordinate
		// list.
		Assert.Equal(original, shape.Coordinates);
		for (int i = 0; i < 3; i++)
			shape.Rotate(TurnDirection.Left);
		// Three left turns equal one right turn, giving the upright offsets used for placement
		// above.
		Assert.Equal(Cells(0, -2, 0, -1, 0, 0), shape.Coordinates);
		var removed = shape.SimplifyShape();
		Assert.Single(removed);
		// The removed cell is (0,-2), and the rest keep the turned, upright layout.
		Assert.Equal(Cells(0, -1, 0, 0), shape.Coordinates);
		Assert.All(shape.Coordinates, c => Assert.NotNull(shape.GetTileAt(c.x, c.y)));
		// A one-cell shape has nothing to trim, and null is returned rather than an empty list.
		Assert.Null(Game.Make("Single").SimplifyShape());
	}

	[Fact]
	public void DifficultiesAreDrawnByWeightAndNeverWithZeroWeight()
	{
		Game.Start();
		Game.ToGameplay();
		var factory = Host.Find<ShapeFactory>();
		// With weights 0, 3 and 1, Medium should come up about 3/4 of 200 = 150 times; the 130 to
		// 170 range allows for randomness.
		factory.SetDifficultyConfig(new List<StageData.DifficultyChance>
		{
			new StageData.DifficultyChance { difficulty = ShapeDifficulty.Hard, percentage = 0 },
			new StageData.DifficultyChance { difficulty = ShapeDifficulty.Medium, percentage = 3 },
			new StageData.DifficultyChance { difficulty = ShapeDifficulty.VeryHard, percentage = 1 },
		});
		var drawn = Enumerable.Range(0, 200).Select(i => factory.GetShape().Difficulty).ToList();
		Assert.DoesNotContain(ShapeDifficulty.Hard, drawn);
		Assert.InRange(drawn.Count(d => d == ShapeDifficulty.Medium), 130, 170);
		Assert.Equal(200, drawn.Count(d => d == ShapeDifficulty.Medium || d == ShapeDifficulty.VeryHard));
	}

	[Fact]
	public void StagesAdvanceOneAtATimeAndStopAtTheLast()
	{
		Game.Start();
		Game.ToGameplay();
		// Rows 5 to 7 get columns 0 to 6 filled, and the upright Line3 at (7,7) then covers (7,5)
		// to (7,7), clearing three rows at once.
		for (int y = 5; y < 8; y++)
		{
			Game.Put("Line4", 0, y);
			Game.Put("Line3", 4, y);
		}
		Game.Put("Line3", 7, 7, rightTurns: 1);
		Game.Run("wait 0.05");
		Assert.Equal("77", Game.Text("Score"));
		Assert.Equal("STAGE 2", Game.Text("Stage"));
		Game.Put("Single", 0, 0);
		Assert.Equal("STAGE 3", Game.Text("Stage"));
		Game.Put("Single", 2, 0);
		// The label showed STAGE 3 while the index is 2, and a further placement is expected to
		// leave it there.
		Assert.Equal(2, Host.Find<StageManager>().CurrentStage);
		Assert.Equal(13, PlayerDataManager.Coins);
	}

	[Fact]
	public void RankUpsClampTheExpGiveTheirRewardsAndStopAtTheLastRank()
	{
		Game.Start();
		var rankUps = new List<RankUpInfo>();
		PlayerDataManager.OnRankUp += rankUps.Add;
		// Rank 1 with Exp 0 after this call shows the exp left over after a rank-up is clamped.
		Assert.Equal(10, PlayerDataManager.AddExpFromScore(100));
		Assert.Equal(1, PlayerDataManager.Rank);
		Assert.Equal(0, PlayerDataManager.Exp);
		Assert.Equal(50, PlayerDataManager.Coins);
		Assert.Equal(5, PlayerDataManager.AddExpFromScore(10));
		Assert.Equal(15, PlayerDataManager.AddExpFromScore(1000));
		Assert.Equal(3, PlayerDataManager.GetBoosterAmount(BoosterType.ShapeSimplifier));
		Assert.Equal(30, PlayerDataManager.AddExpFromScore(1000));
		Assert.Equal(6, PlayerDataManager.GetBoosterAmount(BoosterType.SpaceClear));
		Assert.Equal(40, PlayerDataManager.AddExpFromScore(1000));
		Assert.Equal(new[] { 1, 2, 3 }, rankUps.Select(r => r.newRank));
		Assert.Equal(3, PlayerDataManager.Rank);
		Assert.Equal(1, Game.Count("Maximum Rank Reached"));
		Game.Restart();
		// 10 + 5 + 15 + 30 + 40 = 100, so TotalExp sums every call, and rank and exp survive
		// Game.Restart.
		Assert.Equal(100, PlayerDataManager.TotalExp);
		Assert.Equal(3, PlayerDataManager.Rank);
		Assert.Equal(40, PlayerDataManager.Exp);
	}

	[Fact]
	public void ProfileFallsBackToAnUnlockedPetKeepsChargesAboveZeroAndNeedsAHigherHighscore()
	{
		Game.Start();
		PlayerDataManager.CurrentBooster = BoosterType.ColorClear;
		// ColorClear is not yet unlocked, so the setter falls back to SpaceClear.
		Assert.Equal(BoosterType.SpaceClear, PlayerDataManager.CurrentBooster);
		PlayerDataManager.AddBooster(BoosterType.ColorClear, 5);
		Assert.Equal(0, PlayerDataManager.GetBoosterAmount(BoosterType.ColorClear));
		PlayerDataManager.AddBooster(BoosterType.SpaceClear, -3);
		PlayerDataManager.UseBooster(BoosterType.SpaceClear);
		// Removing 3 charges and then using one is expected to floor the count at 0, not go
		// negative.
		Assert.Equal(0, PlayerDataManager.GetBoosterAmount(BoosterType.SpaceClear));
		PlayerDataManager.SetHighscore(10);
		PlayerDataManager.SetHighscore(10);
		PlayerDataManager.SetHighscore(5);
		Assert.Equal(10, PlayerDataManager.HighScore);
		// The equal score and the lower score are each refused with a logged message, so two are
		// counted.
		Assert.Equal(2, Game.Count("Cannot save a highscore"));
	}

	[Fact]
	public void ColorClearEatsTheMostCommonFoodAndNothingOnAnEmptyBoard()
	{
		Game.Start();
		Game.UsePet(BoosterType.ColorClear, 3);
		Game.ToGameplay();
		Game.Run("tap BoosterManager");
		// On the empty board the tap has nothing to eat and keeps all three charges.
		Assert.Equal("x3", Game.Text("BoosterAmount"));
		Game.Fill(0, 1, 0, 0, TileContent.ContentType.Meat);
		Game.Fill(3, 5, 2, 2, TileContent.ContentType.Egg);
		Game.Run("tap BoosterManager");
		Assert.Equal("x2", Game.Text("BoosterAmount"));
		// Three egg tiles outnumber two meat tiles, so only the eggs are eaten and the meat stays.
		Assert.Equal(Cells(0, 0, 1, 0), Game.Tiles.Where(t => !t.IsVacant).Select(t => At(t.xPos, t.yPos)));
	}

	[Fact]
	public void ShapeSimplifierTrimsTheTrayUntilNothingIsLeftToTrim()
	{
		Game.Start();
		Game.UsePet(BoosterType.ShapeSimplifier, 5);
		Game.ToGameplay();
		while (Game.Tray.Any(s => s.Coordinates.Count > 1))
		{
			var sizes = Game.Tray.Select(s => s.Coordinates.Count).ToList();
			Game.Run("tap BoosterManager", "wait 0.5");
			// Each tap trims every tray shape larger than one cell by exactly one cell and leaves
			// singles as they are.
			Assert.Equal(sizes.Select(n => n > 1 ? n - 1 : 1), Game.Tray.Select(s => s.Coordinates.Count));
			Assert.All(Game.Tray, s => Assert.Equal(s.Coordinates.Count, s.GetComponentsInChildren<TileContent>().Length));
		}
		var charges = Game.Text("BoosterAmount");
		Game.Run("tap BoosterManager");
		// Once every tray shape is a single cell, a tap spends no charge.
		Assert.Equal(charges, Game.Text("BoosterAmount"));
	}

	[Fact]
	public void ContinuingWithoutChargesBuysThemOrEndsTheGame()
	{
		Game.Start();
		// Starting with no SpaceClear charges and 30 added coins makes continuing go through the
		// buy offer.
		PlayerDataManager.AddBooster(BoosterType.SpaceClear, -3);
		PlayerDataManager.AddCoins(30);
		Game.ToGameplay();
		Assert.True(Game.PlayUntilNoMoves());
		Game.Run("click YesButton");
		Assert.Equal(1, Game.Count("Analytics event chargePetFromGameOverShown"));
		Game.Run("click BuyButton", "wait 0.1");
		// Buying brings the pet to 2 charges and closes the continue popup and its gray
		// background.
		Assert.Equal(2, PlayerDataManager.GetBoosterAmount(BoosterType.SpaceClear));
		Assert.False(Game.Active("ContinuePopup(Clone)") || Game.Active("GrayBackground"));
		PlayerDataManager.AddBooster(BoosterType.SpaceClear, -2);
		Assert.True(Game.PlayUntilNoMoves());
		// With charges at zero again, closing the offer instead of buying ends the game.
		Game.Run("click YesButton", "click CloseButton");
		Assert.False(Game.Active("ContinuePopup(Clone)"));
		Assert.True(Game.Active("GameOverPopup(Clone)"));
	}
}
