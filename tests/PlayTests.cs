/*
 * Plays the game end to end through the Game helper, which sends host commands such as "wait",
 * "click", "tap", "drag", "press", "move", "key" and "release" and checks scene state, texts, logs
 * and the saved profile. Each test begins with Game.Start, a fresh install in a new temporary data
 * folder with a fixed random seed, and Game.Restart later stands for a new launch on the same
 * data. Game.Run fails a test as soon as the engine has recorded an exception. All tests share
 * static engine and profile state, so they rely on test parallelization being disabled in Helpers.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.Audio;
using VideoAds;
using Xunit;

/// <summary>One short test for each thing the game must do, played as a player plays it.</summary>
public class PlayTests : System.IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for every test and disposes it afterwards, so the engine is reset
	/// and the data folder deleted even when an assertion fails.
	/// </summary>
	public void Dispose() { Game.End(); }

	/// <summary>
	/// Game.Restart empties the mixer's parameters, so the assertion fails unless the game itself
	/// has set this parameter since the last start. The tests expect -80 for a muted channel and 0
	/// for one left on.
	/// </summary>
	private static float Volume(string parameter)
	{
		Assert.True(Resources.Load<AudioMixer>("MainMixer").GetFloat(parameter, out var volume));
		return volume;
	}

	[Fact]
	public void LoadingScreenPreparesAndOpensTheMainScreenWithMusic()
	{
		Game.Start();
		// Music is muted in the first run, and Restart keeps the data folder, so the -80 below can
		// only come from the saved setting.
		AudioManager.ToggleMusicVolume();
		Game.Restart();
		Game.Run("wait 1.9");
		Assert.Equal("Loading", Engine.ActiveSceneName);
		Assert.Equal(-80f, Volume("MusicVolume"));
		Assert.Equal(0f, Volume("SndFxVolume"));
		// Only Start clears the logs, so this single count covers both launches: the first-time
		// event is not sent again by the second.
		Assert.Equal(1, Game.Count("Analytics event firstTimeLoading"));
		Assert.True(VideoAdsManager.HasVideoAd(VideoAdsManager.VideoPlacement.MainMenuButton));
		// 1.9 s plus 0.2 s puts the switch from Loading to MainScreen between 1.9 s and 2.1 s
		// after the launch.
		Game.Run("wait 0.2");
		Assert.Equal("MainScreen", Engine.ActiveSceneName);
		Assert.True(Engine.Objects.Single(o => o.name == "Music").GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void MainScreenShowsCoinsRankProgressAndHighscore()
	{
		Game.Start();
		PlayerDataManager.AddExpFromScore(20);
		PlayerDataManager.AddExpFromScore(2);
		PlayerDataManager.SetHighscore(42);
		Game.ToMenu();
		Assert.Equal("50", Game.Text("Coins"));
		// Displayed ranks are one more than PlayerDataManager.Rank (compare "New Rank 2" with Rank
		// 1 in the game-over test).
		Assert.Equal("Rank 2", Game.Text("Rank"));
		Assert.Equal(0.1f, Host.Find<UnityEngine.UI.Slider>().value);
		Assert.Equal("Highscore\n 42", Game.Text("Highscore"));
	}

	[Fact]
	public void PlayButtonAndPetPopupPlayButtonStartAGame()
	{
		Game.Start();
		Game.ToMenu();
		Game.Run("click PlayButton");
		Assert.Equal("Gameplay", Engine.ActiveSceneName);
		Assert.Equal(3, Game.Tray.Count);
		// A second Start within the test is a new fresh install, so the pet popup path begins from
		// the same state as the first path.
		Game.Start();
		Game.ToMenu();
		Game.Run("tap PetChanger", "wait 0.1", "click PetPlayButton");
		Assert.Equal("Gameplay", Engine.ActiveSceneName);
	}

	[Fact]
	public void SettingsTogglesPersistAndBlockInputWhileOpen()
	{
		Game.Start();
		Game.ToMenu();
		// Clicking twice must still leave exactly one popup.
		Game.Run("click SettingsButton", "click SettingsButton");
		Assert.Single(Engine.Objects, o => o.name == "SettingsPopup(Clone)");
		Assert.False(Game.Active("RestartButton") || Game.Active("HomeButton"));
		// With settings open, tapping the pet changer must not open its popup.
		Game.Run("tap PetChanger", "wait 0.1");
		Assert.False(Game.Active("PetChangerPopup(Clone)"));
		Game.Run("click SoundButton", "click MusicButton", "click CloseButton");
		Assert.True(AudioManager.SndfxMuted && AudioManager.MusicMuted);
		Assert.Equal(-80f, Volume("SndFxVolume"));

		Game.Restart();
		Game.ToMenu();
		Assert.Equal(-80f, Volume("SndFxVolume"));
		Assert.Equal(-80f, Volume("MusicVolume"));
		// The drag happens while settings are open in gameplay, so it must not place anything:
		// every tile stays vacant.
		Game.Run("click PlayButton", "click SettingsButton", "drag 0 3 3");
		Assert.True(Game.Active("RestartButton"));
		Assert.All(Game.Tiles, t => Assert.True(t.IsVacant));
		Game.Run("click HomeButton", "wait 0.1");
		Assert.Equal("MainScreen", Engine.ActiveSceneName);
	}

	[Fact]
	public void PetChangerBrowsesPetsWithTheirChargesOrUnlockConditions()
	{
		Game.Start();
		Game.ToMenu();
		// The current pet's prefab is shown as a child of PetChanger.
		Assert.NotNull(Engine.Objects.SingleOrDefault(o => o.name == "SpaceClear(Clone)" && o.transform.parent.name == "PetChanger"));
		Game.Run("tap PetChanger", "wait 0.1");
		Assert.Equal("Space Clear", Game.Text("PetName"));
		Assert.Equal("x3", Game.Text("Charges"));
		Assert.True(Game.Active("PetPlayButton"));
		// The first pet has no left arrow. The second is locked by rank, with neither a play nor
		// an unlock button, and the last one is bought and has no right arrow.
		Assert.False(Game.Active("LeftArrow"));
		Game.Run("click RightArrow");
		Assert.Equal("This pet will be unlocked when you reach rank 3", Game.Text("UnlockCondition"));
		Assert.False(Game.Active("PetPlayButton") || Game.Active("UnlockButton"));
		Game.Run("click RightArrow");
		Assert.Equal("Buy this pet for 100 coins", Game.Text("UnlockCondition"));
		Assert.False(Game.Active("RightArrow"));
	}

	[Fact]
	public void PetIsUnlockedWithEnoughCoinsOnly()
	{
		// A debug build shows the AddCoins button. Each click gives 30 coins, so four clicks give
		// 120, and after the 100-coin pet 20 remain.
		Game.Start(debug: true);
		Game.ToMenu();
		Game.Run("tap PetChanger", "wait 0.1", "click RightArrow", "click RightArrow", "click UnlockButton");
		// At 0 coins the unlock offers the video popup instead and leaves the pet locked.
		Assert.True(Game.Active("VideoAdsPopup(Clone)"));
		Assert.False(PlayerDataManager.IsBoosterUnlocked(BoosterType.ColorClear));
		Game.Run("click CloseButton", "click AddCoins", "click AddCoins", "click AddCoins", "click AddCoins", "click UnlockButton");
		Assert.Equal(3, PlayerDataManager.GetBoosterAmount(BoosterType.ColorClear));
		Assert.Equal(20, PlayerDataManager.Coins);
		Assert.Equal("x3", Game.Text("Charges"));
		// Two presses of UnlockButton are counted, but only the second one succeeds.
		Assert.Equal(2, Game.Count("Analytics event petPurchaseScreenButtonPressed"));
		Assert.Equal(1, Game.Count("Analytics event petPurchaseScreenSuccess"));
	}

	[Fact]
	public void ChargesAreBoughtWithCoinsElseTheVideoIsOffered()
	{
		Game.Start(debug: true);
		Game.ToMenu();
		// One AddCoins gives 30 coins, exactly the price of 3 charges, so the purchase takes
		// charges from 3 to 6 and coins to 0. The second purchase then fails into the video popup.
		Game.Run("click AddCoins", "tap PetChanger", "wait 0.1", "click AddChargesButton");
		Assert.Equal("Buy 3 charges for 30 coins", Game.Text("Purchase"));
		Game.Run("click BuyButton");
		Assert.Equal(6, PlayerDataManager.GetBoosterAmount(BoosterType.SpaceClear));
		Assert.Equal("x6", Game.Text("Charges"));
		Assert.Equal("0", Game.Text("Coins"));
		Game.Run("click AddChargesButton", "click BuyButton");
		Assert.True(Game.Active("VideoAdsPopup(Clone)"));
		Assert.Equal(6, PlayerDataManager.GetBoosterAmount(BoosterType.SpaceClear));
	}

	[Fact]
	public void WatchingACachedVideoGivesItsCoinsAndWithoutOneTheNoticeShows()
	{
		Game.Start();
		Game.ToMenu();
		// The watch button adds 20 coins here. The unlock then lacks 80 for the 100-coin pet, yet
		// the popup offers 25, and watching brings the total to 45.
		Game.Run("click AdsButton", "click WatchButton");
		Assert.Equal("20", Game.Text("Coins"));
		Game.Run("tap PetChanger", "wait 0.1", "click RightArrow", "click RightArrow", "click UnlockButton");
		Assert.Equal("Get 25 more coins by watching a Video!", Game.Text("Description"));
		Game.Run("click WatchButton");
		Assert.Equal(45, PlayerDataManager.Coins);
		Assert.False(Game.Active("VideoAdsPopup(Clone)"));
		// At 45 coins a further unlock is still short, and this time no video is offered.
		Game.Run("click UnlockButton");
		Assert.Equal("You don't have enough coins for this!", Game.Text("Description"));
		Assert.False(Game.Active("WatchButton"));
	}

	/// <summary>
	/// A tile counts as previewed when the second SpriteRenderer found under it (index 1, after the
	/// tile's own) is enabled. Cells are sorted by their text, such as "(3, 3)", which orders them
	/// correctly because the board's coordinates are single digits, so the comparison does not
	/// depend on tile order.
	/// </summary>
	private static IEnumerable<Vector2Int> Previewed()
	{
		return Game.Tiles.Where(t => t.GetComponentsInChildren<SpriteRenderer>()[1].enabled).Select(t => new Vector2Int(t.xPos, t.yPos)).OrderBy(c => c.ToString());
	}

	[Fact]
	public void ShapesAreDraggedWithPreviewSnapBackRotatedDiscardedAndRefilled()
	{
		Game.Start();
		Game.ToGameplay();
		// The shapes dealt at the first stage are VeryEasy or Easy only.
		Assert.All(Game.Tray, s => Assert.Contains(s.Difficulty, new[] { ShapeDifficulty.VeryEasy, ShapeDifficulty.Easy }));
		// A shape of more than one cell is picked, so that turning it changes its coordinates.
		var shape = Game.Tray.First(s => s.Coordinates.Count > 1);
		int index = Game.Tray.IndexOf(shape);
		// The 64 indexes walk the 8×8 board row by row, for example i = 10 gives (2, 1). On the
		// empty board the first anchor that fails is one where the shape runs off the edge.
		var blocked = Enumerable.Range(0, 64).Select(i => new Vector2Int(i % 8, i / 8)).First(a => !Game.Board.CanPlaceShapeAt(shape, a));
		Game.Run("drag " + index + " " + blocked.x + " " + blocked.y, "wait 0.3");
		// After a failed drop and 0.3 s the shape is back at its tray spot, its start position
		// less its center.
		Assert.Equal(shape.initialPosition - shape.Center, shape.transform.localPosition);
		Assert.All(Game.Tiles, t => Assert.True(t.IsVacant));

		Game.Run("press " + index, "move 3 3");
		Assert.Equal(shape.Coordinates.Select(c => c + new Vector2Int(3, 3)).OrderBy(c => c.ToString()), Previewed());
		var before = shape.Coordinates.ToList();
		// Key S turns each cell (x, y) into (y, -x), for example (1, 0) becomes (0, -1), and the
		// preview follows the turned shape.
		Game.Run("key S", "move 3 3");
		Assert.Equal(before.Select(c => new Vector2Int(c.y, -c.x)), shape.Coordinates);
		Assert.Equal(shape.Coordinates.Select(c => c + new Vector2Int(3, 3)).OrderBy(c => c.ToString()), Previewed());
		Game.Run("key W");
		Assert.Empty(Previewed());
		// After key W has cleared the preview, releasing drops the shape from the tray without
		// placing it, leaving 2 shapes and an empty board.
		Game.Run("release");
		Assert.Equal(2, Game.Tray.Count);
		Assert.All(Game.Tiles, t => Assert.True(t.IsVacant));

		// Two placements empty the two-shape tray, and it refills to 3.
		Assert.True(Game.Place(true) && Game.Place(true));
		Assert.Equal(3, Game.Tray.Count);
		Assert.Contains(Game.Tiles, t => !t.IsVacant);
	}

	[Fact]
	public void TwoLinesClearedAtOnceScoreWithTheMultiplierAndThePetChomps()
	{
		Game.Start();
		Game.ToGameplay();
		// This fills columns 0–6 of rows 6 and 7 with 14 single cells, one point each. The Line2
		// turned once at (7, 7) then completes both rows, which the all-vacant check confirms,
		// taking the score from 14 to 45.
		Game.Fill(0, 6, 6, 7);
		Assert.Equal("14", Game.Text("Score"));
		Game.Put("Line2", 7, 7, rightTurns: 1);
		Game.Run("wait 0.05");
		Assert.Equal("45", Game.Text("Score"));
		Assert.Equal("2 Lines!\n", Game.Text("MultipleLineText"));
		Assert.All(Game.Tiles, t => Assert.True(t.IsVacant));
		Game.Run("wait 1");
		// One second after the clear, the pet's animator holds 2 in PlayChomp. After 3 more
		// seconds no food piece may be left loose at the top of the scene.
		Assert.Equal(2, Host.Find<BoosterAnimationController>().animator.GetInteger("PlayChomp"));
		Game.Run("wait 3");
		Assert.DoesNotContain(Engine.Objects, o => o.GetComponent<TileContent>() != null && o.transform.parent == null);
	}

	[Fact]
	public void PassingAStageThresholdChangesColoursDifficultyAndGivesCoins()
	{
		Game.Start();
		Game.ToGameplay();
		Assert.Equal("STAGE 1", Game.Text("Stage"));
		// 21 single cells (columns 0–6, rows 0–2) reach stage 2, which gives 5 coins and recolours
		// the board tiles.
		Game.Fill(0, 6, 0, 2);
		Assert.Equal("STAGE 2", Game.Text("Stage"));
		Assert.Equal("Stage 2\n Score Up!", Game.Text("StageUpText"));
		Assert.Equal("5", Game.Text("Coins"));
		var color = Resources.Load<BoardGraphicData>("Stages/Stage2Graphics").boardColor1;
		Assert.Equal(color, Game.Board.Tiles[0, 0].GetComponent<SpriteRenderer>().color);
		// At stage 2 the factory deals only Easy, Medium or Hard shapes, checked over 20 draws.
		for (int i = 0; i < 20; i++)
			Assert.Contains(Host.Find<ShapeFactory>().GetShape().Difficulty, new[] { ShapeDifficulty.Easy, ShapeDifficulty.Medium, ShapeDifficulty.Hard });
		Game.Run("wait 2");
		Assert.False(Game.Active("StageUpText"));
	}

	[Fact]
	public void ThreeLinesAtOnceGiveCoins()
	{
		Game.Start();
		Game.ToGameplay();
		// Column 7 rows 0–5 are added to the two partial rows, so the Line2 at (7, 7) completes
		// rows 6 and 7 and column 7 together. The expected total is taken from the stage reached,
		// because the filling also earns stage coins.
		Game.Fill(0, 6, 6, 7);
		Game.Fill(7, 7, 0, 5);
		Game.Put("Line2", 7, 7, rightTurns: 1);
		Game.Run("wait 0.05");
		Assert.Equal("+3 coins!", Game.Text("CoinsGet"));
		Assert.Equal(3 + 5 * Host.Find<StageManager>().CurrentStage, PlayerDataManager.Coins);
		Assert.Equal(PlayerDataManager.Coins.ToString(), Game.Text("Coins"));
	}

	[Fact]
	public void TappingThePetUsesAChargeOnlyWhenItClearsAndAsksToBuyWhenEmpty()
	{
		Game.Start();
		Game.ToGameplay();
		// On an empty board the tap clears nothing, so no charge is used.
		Game.Run("tap BoosterManager");
		Assert.Equal("x3", Game.Text("BoosterAmount"));
		Game.Fill(2, 4, 2, 3);
		// The 6 cells at (2–4, 2–3) are cleared by the tap, which costs one charge (3 to 2).
		Game.Run("tap BoosterManager", "wait 0.5");
		Assert.Equal("x2", Game.Text("BoosterAmount"));
		Assert.All(Game.Tiles, t => Assert.True(t.IsVacant));
		Assert.True(Host.Find<BoosterAnimationController>().animator.GetBool("BoosterActivation"));
		Game.Run("wait 5.1");
		Assert.True(Game.Active("Arrow"));
		// AddBooster with -2 takes the charges from 2 to 0, so the next tap asks to buy charges
		// and hides the arrow.
		PlayerDataManager.AddBooster(BoosterType.SpaceClear, -2);
		Game.Run("tap BoosterManager", "wait 0.6");
		Assert.True(Game.Active("ChargeBoosterPopup(Clone)"));
		Assert.False(Game.Active("Arrow"));
	}

	[Fact]
	public void NoMovesOffersThePetToContinueOrEndsTheGame()
	{
		Game.Start();
		Game.ToGameplay();
		// PlayUntilNoMoves fills the board without clearing lines until ContinuePopup appears, and
		// fails the test if it never does.
		Assert.True(Game.PlayUntilNoMoves());
		var pet = Host.Find<BoosterAnimationController>().animator;
		Game.Run("wait 0.5");
		Assert.True(pet.GetBool("IsCrying"));
		Assert.True(Game.Active("GrayBackground"));
		// Tray shapes are dimmed, so their first sprite has less than 0.75 red.
		Assert.All(Game.Tray, s => Assert.True(s.GetComponentsInChildren<SpriteRenderer>()[0].color.r < .75f));
		// Accepting the continue spends one pet charge (3 to 2) and removes the popup, the gray
		// background and the crying.
		Game.Run("click YesButton", "wait 0.1");
		Assert.False(Game.Active("ContinuePopup(Clone)") || Game.Active("GrayBackground") || pet.GetBool("IsCrying"));
		Assert.Equal(2, PlayerDataManager.GetBoosterAmount(BoosterType.SpaceClear));
		PlayerDataManager.AddBooster(BoosterType.SpaceClear, -2);
		Assert.True(Game.PlayUntilNoMoves());
		int coins = PlayerDataManager.Coins;
		// With 0 charges, the continue leads through BuyButton to the video, which adds 30 coins.
		// NoButton then ends the game.
		Game.Run("click YesButton", "click BuyButton", "click WatchButton");
		Assert.Equal(coins + 30, PlayerDataManager.Coins);
		Assert.Equal(1, Game.Count("Analytics event gameOverPetChargeScreenVdoAdsShown"));
		Game.Run("click CloseButton", "click NoButton");
		Assert.True(Game.Active("GameOverPopup(Clone)"));
	}

	[Fact]
	public void GameOverSavesHighscoreGivesExpAndShowsTheRankUp()
	{
		Game.Start();
		Game.ToGameplay();
		Assert.True(Game.PlayUntilNoMoves());
		int score = Game.Number("Score");
		Game.Run("click NoButton", "wait 0.1");
		Assert.Equal(score, PlayerDataManager.HighScore);
		Assert.Equal("HIGHSCORE : " + score, Game.Text("Highscore"));
		Assert.True(Game.Active("NewHighscore"));
		// Game over turns the score into 10 exp here, and Retry stays hidden until the rank-up
		// panel has been shown.
		Assert.Equal("10", Game.Text("Exp"));
		Assert.False(Game.Active("RetryButton"));
		Game.Run("wait 1.1");
		Assert.Equal("New Rank 2", Game.Text("NewRank"));
		Assert.Equal("Bonus Coins!", Game.Text("Reward"));
		// The display shows "New Rank 2" while Rank is 1, the zero-based value.
		Assert.Equal(1, PlayerDataManager.Rank);
		Game.Run("click OkButton", "click RetryButton", "wait 0.1");
		Assert.Equal("Gameplay", Engine.ActiveSceneName);
		Assert.Equal("0", Game.Text("Score"));
		Game.Run("click SettingsButton", "click HomeButton", "wait 0.1");
		Assert.Equal("Rank 2", Game.Text("Rank"));
	}

	[Fact]
	public void ProfileIsReadBackOnTheNextStartAndTheStartingPetIsGivenOnce()
	{
		Game.Start();
		PlayerDataManager.AddCoins(40);
		PlayerDataManager.SetHighscore(12);
		// The profile is written as soon as it changes, before any quit.
		Assert.True(File.Exists(Path.Combine(Game.DataFolder, "PlayerData.json")));
		Game.Restart();
		Game.ToMenu();
		Assert.Equal("40", Game.Text("Coins"));
		Assert.Equal("Highscore\n 12", Game.Text("Highscore"));
		// The starting pet keeps 3 charges after the restart, not 6, so it is given only on the
		// first install.
		Assert.Equal(3, PlayerDataManager.GetBoosterAmount(BoosterType.SpaceClear));
		Assert.Equal(BoosterType.SpaceClear, PlayerDataManager.CurrentBooster);
	}

	[Fact]
	public void AnalyticsSendsFirstTimeEventsOnceAndKeepsUserStats()
	{
		Game.Start();
		Game.ToMenu();
		// The country "CC" is served by the local geo server that Game's static constructor sets
		// up as the HTTP proxy.
		Assert.Equal(1, Game.Count("Analytics user property userCountry = CC"));
		Game.Run("click PlayButton");
		Game.Restart();
		Game.ToMenu();
		// The trailing space matches only the exact event name, not longer names that begin with
		// it.
		Assert.Equal(1, Game.Count("Analytics event firstTimeStart "));
		Assert.Equal(1, Game.Count("Analytics event firstTimeEnterBoard "));
		var stats = JsonUtility.FromJson<UserAnalyticData>(File.ReadAllText(Path.Combine(Game.DataFolder, "UserDataA.json")));
		// Two launches give 2 sessions, and the one PlayButton click gives 1 match.
		Assert.Equal(2, stats.sessionsPlayed);
		Assert.Equal(1, stats.userMatchesPlayed);
		Assert.Equal("CC", stats.userCountry);
		Assert.Equal(1, Game.Count("Analytics user property userCountry"));
	}

	[Fact]
	public void NotificationsAreScheduledOnPauseAndCancelledOnResumeQuitAndStart()
	{
		Game.Start();
		// The start cancels once, a pause schedules 3 notifications and the resume cancels those
		// 3. The quit's cancel makes 3 cancel lines in all.
		Assert.Equal(1, Game.Count("Notifications cancelled"));
		Game.Run("pause");
		Assert.Equal(3, Game.Count("scheduled in"));
		// 86400 s is 24 hours.
		Assert.Equal(1, Game.Count("scheduled in 86400s: Pet Picnic - Your pet is hungry! Come back and feed it."));
		Game.Run("resume");
		Assert.Equal(1, Game.Count("Notifications cancelled: 3"));
		Game.Run("quit");
		Assert.Equal(3, Game.Count("Notifications cancelled"));
	}

	[Fact]
	public void DebugButtonsShowInDebugBuildsOnlyAndChangeTheProfile()
	{
		Game.Start();
		Game.ToMenu();
		Assert.False(Game.Active("DebugButtons"));
		// Start again, this time as a debug build, on a fresh install.
		Game.Start(debug: true);
		Game.ToMenu();
		Game.Run("click AddCoins", "click AddShapeSimplifier");
		Assert.Equal("30", Game.Text("Coins"));
		Assert.Equal(3, PlayerDataManager.GetBoosterAmount(BoosterType.ShapeSimplifier));
		// 100 points of score are enough to reach Rank 1 from 0.
		PlayerDataManager.AddExpFromScore(100);
		Assert.Equal(1, PlayerDataManager.Rank);
		Game.Run("click ClearData");
		Assert.Equal(0, PlayerDataManager.Coins);
		// ClearData returns the profile to its first-install values: rank 0, exp 0, 10 exp to the
		// next rank, and the starting pet locked.
		Assert.Equal((0, 0, 10), (PlayerDataManager.Rank, PlayerDataManager.Exp, PlayerDataManager.ExpToNextRank));
		Assert.False(PlayerDataManager.IsBoosterUnlocked(BoosterType.SpaceClear));
		Game.Run("quit");
		Assert.False(File.Exists(Path.Combine(Game.DataFolder, "UserDataA.json")));
		Game.Restart(debug: true);
		Game.ToMenu();
		// After ClearData and a quit, the next launch behaves as a first install: a second
		// distinct userId, a second firstTimeLoading, and sessionsPlayed starting again at 1.
		Assert.Equal(2, Game.Logs.Where(l => l.Contains("user property userId")).Distinct().Count());
		Assert.Equal(2, Game.Count("Analytics event firstTimeLoading"));
		Assert.Equal(2, Game.Count("Analytics user property sessionsPlayed = 1"));
	}
}
