/*
 * Announces a new rank, shown one-based, and its reward. The sprite and text are chosen by the
 * reward's concrete type, and the OK button destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankUpPopup : MonoBehaviour {
    public Text newRankText;
    public Text rewardText;
    public Sprite coinSprite;
    public Image rewardImage;
    public Text amountText;
    public Button okButton;
	public void Init(RankUpInfo rankUpInfo)
    {
        newRankText.text = "New Rank " + (rankUpInfo.newRank + 1);
        // A pet unlock has no amount, so the amount label is hidden.
        if (rankUpInfo.reward is UnlockBoosterReward)
        {
            UnlockBoosterReward reward = rankUpInfo.reward as UnlockBoosterReward;
            rewardText.text = "New Unlocked Pet!";
            rewardImage.sprite = BoosterGlobalData.GetBoosterSprite(reward.boosterType);
            amountText.gameObject.SetActive(false);
        }
        else if(rankUpInfo.reward is CoinsReward)
        {
            CoinsReward reward = rankUpInfo.reward as CoinsReward;
            rewardText.text = "Bonus Coins!";
            rewardImage.sprite = coinSprite;
            amountText.text = reward.coinsAmount.ToString();
        }
        else if(rankUpInfo.reward is BoosterChargesReward)
        {
            BoosterChargesReward reward = rankUpInfo.reward as BoosterChargesReward;
            rewardText.text = "Extra Pet Charges!";
            rewardImage.sprite = BoosterGlobalData.GetBoosterSprite(reward.boosterType);
            amountText.text = reward.numberOfCharges.ToString();
        }
        okButton.onClick.AddListener(ClosePopup);
    }

    private void ClosePopup()
    {
        Destroy(gameObject);
    }
}
