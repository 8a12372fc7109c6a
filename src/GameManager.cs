/*
 * Wires the gameplay scene together. Awake initializes the board, stage, tray, booster and
 * line-clear animation in dependency order and subscribes to game-ending events. When the tray
 * reports no moves, GameOver blocks the tray and hands control to BoosterManager's continue offer.
 * Its answer either unblocks the tray or ends the game, which records the high score, adds
 * experience and shows the results popup. The settings popup blocks tray and booster input until
 * it closes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Misavan;

public class GameManager : MonoBehaviour
{
	[SerializeField] public Board board;
	[SerializeField] public ShapeTray shapeTray;
	[SerializeField] public BoosterManager boosterManager;
	[SerializeField] public StageManager stageManager;
	[SerializeField] public ScoreManager scoreManager;
	[SerializeField] public LineClearAnimator lineClearAnimator;

	[SerializeField] public GameObject debugButtons;
	[SerializeField] public GameObject gameOverGrayBackground;
	[SerializeField] public GameOverPopup gameOverScreen;
	[SerializeField] public Button settingsButton;
	[SerializeField] public Canvas canvas;

	/// <summary>
	/// Holds the most recent info from PlayerDataManager.OnRankUp so the game-over popup can show
	/// it.
	/// </summary>
	private RankUpInfo rankUpInfo;
	private bool isShowingSettings;
	private SettingsPopup currentSettingsPopup;

	public void Restart()
	{
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}

	public void ReturnToMenu()
	{
		SceneManager.LoadScene("MainScreen");
	}

	public void GameOver()
	{
		shapeTray.BlockInput();
		gameOverGrayBackground.gameObject.SetActive(true);
		boosterManager.ShowContinue(HandleContinue);
		AnalyticsManager.Instance.NoMovesShown();
	}

	private void Awake()
	{
		debugButtons.SetActive(Debug.isDebugBuild);

		// Order matters: lineClearAnimator reads BoosterAnimation, which only exists once
		// boosterManager.Init has instantiated the booster.
		board.Init();
		stageManager.Init();
		shapeTray.Init();
		boosterManager.Init(PlayerDataManager.CurrentBooster);
		lineClearAnimator.Init(boosterManager.BoosterAnimation);

		shapeTray.OnNoMoreMoves += GameOver;
		PlayerDataManager.OnRankUp += OnRankUp;
		gameOverGrayBackground.gameObject.SetActive(false);

		settingsButton.onClick.AddListener(ShowSettingsPopup);

		AnalyticsManager.Instance.StartBoard();
	}
	
	private void ShowSettingsPopup()
	{
		if (currentSettingsPopup == null)
		{
			shapeTray.BlockInput();
			boosterManager.BlockInput();

			currentSettingsPopup = SettingsPopup.GetInstance();
			currentSettingsPopup.transform.SetParent(canvas.transform, false);

			currentSettingsPopup.Init(Restart, ReturnToMenu);
			currentSettingsPopup.OnPopupClosed += OnSettingsPopupClosed;
		}
	}

	private void OnSettingsPopupClosed()
	{
		shapeTray.UnblockInput();
		boosterManager.UnblockInput();
	}

	private void OnRankUp(RankUpInfo rankUpInfo)
	{
		this.rankUpInfo = rankUpInfo;
	}

	private void HandleContinue(bool isContinue)
	{
		gameOverGrayBackground.gameObject.SetActive(false);

		if (isContinue)
		{
			Continue();
		}
		else
		{
			EndGame();
		}
	}

	private void EndGame()
	{
		var isNewHighscore = false;

		if (scoreManager.CurrentScore > PlayerDataManager.HighScore)
		{
			PlayerDataManager.SetHighscore(scoreManager.CurrentScore);
			isNewHighscore = true;
		}

		// Exp, the threshold and rank are captured before AddExpFromScore so the popup can animate
		// from the old values to currentExp + expFromScore.
		var currentExp = PlayerDataManager.Exp;
		var expForNextRank = PlayerDataManager.ExpToNextRank;
		var rankBeforeAddingExp = PlayerDataManager.Rank;
		var expFromScore = PlayerDataManager.AddExpFromScore(scoreManager.CurrentScore);

		var popup = GameObject.Instantiate(gameOverScreen);
		popup.transform.SetParent(canvas.transform, false);
		popup.Init(
			scoreManager.CurrentScore, 
			currentExp, 
			currentExp + expFromScore,
			expForNextRank, 
			rankBeforeAddingExp, 
			isNewHighscore, 
			rankUpInfo, 
			Restart, 
			ReturnToMenu
		);

		// The second argument is true when adding score experience raised the rank.
		AnalyticsManager.Instance.GameOver(stageManager.CurrentStage, rankBeforeAddingExp < PlayerDataManager.Rank, boosterManager.BoosterType.ToString(), boosterManager.ActivationAmount);
	}

	private void Continue()
	{
		shapeTray.UnblockInput();
	}
}
