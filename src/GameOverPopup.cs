/*
 * End-of-game popup that shows score, high score, coins and gained experience, then animates the
 * experience bar with DOTween before revealing the retry and menu buttons. Init stores the rank-up
 * info and starts the bar. When the tween ends, or at once if the gain is small, CheckForRankUp
 * opens a RankUpPopup if a rank was gained and then shows the buttons.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameOverPopup : MonoBehaviour {
    public Button retryButton;
    public Button menuButton;
    public Image boosterImage;
    public Text scoreText;
    public Text highScoreText;
    public Text coinsText;
    public Text rankText;
    public GameObject newHighscoreGraphic;
    public Slider expSlider;
    public Text expText;

    public RankUpPopup rankUpPopup;
    public float expAnimationDuration = 3f;

    private RankUpInfo rankUpInfo;
    public void Init(int score,int initialExp, int finalExp, int expToNextRank,int oldRank, bool isHighscore, RankUpInfo rankUpInfo, System.Action retryCallback, System.Action menuCallback)
    {
        this.rankUpInfo = rankUpInfo;
        scoreText.text = score.ToString();
        rankText.text = "Rank " + (oldRank + 1);
        highScoreText.text = "HIGHSCORE : " + PlayerDataManager.HighScore;
        expText.text = (finalExp-initialExp).ToString();
        coinsText.text = PlayerDataManager.Coins.ToString();
        newHighscoreGraphic.SetActive(isHighscore);
        boosterImage.sprite = BoosterGlobalData.GetBoosterSprite(PlayerDataManager.CurrentBooster);
        // Both buttons stay hidden until CheckForRankUp runs, so the player can't leave while the
        // bar is still moving.
        retryButton.gameObject.SetActive(false);
        menuButton.gameObject.SetActive(false);
        retryButton.onClick.AddListener(() => { retryCallback.Invoke(); });
        menuButton.onClick.AddListener(() => { menuCallback.Invoke(); });

        AnimateExpBar(initialExp, finalExp, expToNextRank);
    }

    private void AnimateExpBar(int initialExp,int finalExp,int expToNextRank)
    {
        // Values are fractions of the current rank's requirement. A start below 10% is raised to
        // 10%, so 5/200 = 0.025 becomes 0.1.
        float initialExpPercentage = (float)initialExp / expToNextRank;
        if (initialExpPercentage >= 0 && initialExpPercentage < .1f)
            initialExpPercentage = .1f;
        expSlider.value = initialExpPercentage;
        float finalExpPercentage = (float)finalExp / expToNextRank;
        // The tween target is capped at 1. With the start at 0.1, a final value of 0.15 differs by
        // only 0.05, so the bar jumps straight to the rank-up check with no animation.
        if (finalExpPercentage - initialExpPercentage > 0.1f)//only animate if diff is > 10%
        {
            Sequence seq = DOTween.Sequence();
            seq.Append(expSlider.DOValue(finalExpPercentage > 1 ? 1 : finalExpPercentage, expAnimationDuration)).AppendCallback(() => { CheckForRankUp(); });
        }
        else
        {
            CheckForRankUp();
        }        
    }

    private void CheckForRankUp()
    {
        if (rankUpInfo != null)
        {
            // The label switches to the rank now stored in PlayerDataManager, and the bar resets
            // to empty for the new rank.
            rankText.text = "Rank " + (PlayerDataManager.Rank + 1);
            //Popup Gameobject
            RankUpPopup rankUpPopupInstance = Instantiate(rankUpPopup);
            rankUpPopupInstance.transform.SetParent(this.transform.parent, false);
            rankUpPopupInstance.Init(rankUpInfo);

            expSlider.value = 0;
        }
        retryButton.gameObject.SetActive(true);
        menuButton.gameObject.SetActive(true);
    }
}
