/*
 * Main menu screen. It shows coins, rank progress and high score from PlayerDataManager and keeps
 * the coin count live through its event. Play, or changing the pet, loads the gameplay scene. The
 * ads and settings buttons open popups, each at most once at a time. The debug buttons, shown only
 * in debug builds, reset player data or grant boosters and coins.
 */
using Misavan;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VideoAds;

public class MainMenuUI : MonoBehaviour
{
	[SerializeField] public Text coinsText;
    [SerializeField] public Text rankText;
    [SerializeField] public Slider rankSlider;
    [SerializeField] public Text highScoreText;
	[SerializeField] public Button playButton;
	[SerializeField] public Button adsButton;
	[SerializeField] public Button settingsButton;
	[SerializeField] public PetChanger petChanger;

    [SerializeField] public GameObject debugButtons;

	private SettingsPopup currentSettingsPopup;
	private VideoAdsPopup videoAdsPopup;

	/// <summary>
	/// Clears PlayerDataManager data, analytics user data and every PlayerPrefs key.
	/// </summary>
	public void DebugClearPlayerData()
	{
		PlayerDataManager.ClearData();
		AnalyticsManager.Instance.DebugClearUserData();
		PlayerPrefs.DeleteAll();
	}

	public void DebugAddSpaceClear()
	{
		PlayerDataManager.UnlockBooster(BoosterType.SpaceClear);
		PlayerDataManager.AddBooster(BoosterType.SpaceClear, 3);
	}

	public void DebugAddShapeSimplifier()
	{
		PlayerDataManager.UnlockBooster(BoosterType.ShapeSimplifier);
		PlayerDataManager.AddBooster(BoosterType.ShapeSimplifier, 3);
	}

	public void DebugAddColorClear()
	{
		PlayerDataManager.UnlockBooster(BoosterType.ColorClear);
		PlayerDataManager.AddBooster(BoosterType.ColorClear, 3);
	}

	public void DebugAddCoins()
	{
		PlayerDataManager.AddCoins(30);
	}
	
	private void Awake()
	{
		debugButtons.SetActive(Debug.isDebugBuild);

        // Picking a pet starts a game straight away, the same as pressing play.
        petChanger.OnPetChanged += PlayGame;
        playButton.onClick.AddListener(PlayGame);
        PlayerDataManager.OnCoinChanged += ChangeCoinText;

        ChangeCoinText();
        // The stored rank is shown plus one, so stored rank 0 displays as "Rank 1".
        rankText.text = "Rank " + (PlayerDataManager.Rank + 1).ToString();
		// The float cast avoids integer division. Any nonzero progress below 10% is raised to 10%
		// so the bar is visibly filled; for example 5 / 100 = 0.05 displays as 0.1.
		var rankPercent = (float)PlayerDataManager.Exp / PlayerDataManager.ExpToNextRank;

		if(rankPercent > 0 && rankPercent < 0.1f)
		{
			rankPercent = 0.1f;
		}

		rankSlider.value = rankPercent;
        highScoreText.text = "Highscore\n " +  PlayerDataManager.HighScore;

		// The ads button shows only while the main menu's video is ready.
		adsButton.gameObject.SetActive(VideoAdsManager.HasVideoAd(VideoAdsManager.VideoPlacement.MainMenuButton));
		adsButton.onClick.AddListener(ShowVideoAds);
		settingsButton.onClick.AddListener(ShowSettingsButton);

		AnalyticsManager.Instance.StartMainScreen();
	}

	private void ShowSettingsButton()
	{
		if (currentSettingsPopup == null)
		{
			petChanger.BlockInput();

			currentSettingsPopup = SettingsPopup.GetInstance();
			currentSettingsPopup.transform.SetParent(transform, false);

			// Both actions are null because the menu has no game to restart or leave.
			currentSettingsPopup.Init(null, null);
			currentSettingsPopup.OnPopupClosed += OnSettingsPopupClosed;
		}
	}

	private void OnSettingsPopupClosed()
	{
		petChanger.UnblockInput();
	}

	private void ChangeCoinText(int amount = 0)
    {
        coinsText.text = PlayerDataManager.Coins.ToString();
    }

    private void PlayGame()
	{
		AnalyticsManager.Instance.PressPlayButton();
		AnalyticsManager.Instance.StartBoardLoading();
        SceneManager.LoadScene("Gameplay");
    }

	/// <summary>
	/// The null check keeps repeated taps from opening a second ads popup while one exists.
	/// </summary>
	private void ShowVideoAds()
	{
		if(videoAdsPopup == null)
		{
			videoAdsPopup = VideoAdsPopup.GetInstance();
			videoAdsPopup.transform.SetParent(transform, false);

			videoAdsPopup.Init(VideoAdsManager.VideoPlacement.MainMenuButton, null);
		}
	}

	private void OnDestroy()
    {
        PlayerDataManager.OnCoinChanged -= ChangeCoinText;
    }
}
