/*
 * Sells a fixed number of charges for one booster in exchange for coins, and opens a video-ad
 * popup when the player can't afford them. Init must be called once after the popup is created. It
 * fills in the texts, wires up the buttons, subscribes to coin changes and caches the ad for the
 * placement chosen by the continue flag. Both a successful purchase and the close button report to
 * the optional callback and then destroy the popup. OnDestroy removes the coin subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using VideoAds;

public class ChargeBoosterPopup : MonoBehaviour {
    public Text petName;
    public Image petSprite;
    public Text petDescription;
    public Text purchaseText;
    public Text coinText;
    public Button closeButton;
    public Button buyButton;
    public Image background;
    public int numberOfCharges = 3;

    private Booster booster;
    private System.Action<bool> purchaseCallback;
    private bool isContinueScreen;

    /// <summary>
    /// Popups shown on the continue screen use their own ad placement, so ad caching, analytics and
    /// the fallback video popup are kept separate for each context.
    /// </summary>
    private VideoAdsManager.VideoPlacement VideoPlacement
    {
        get { return isContinueScreen ? VideoAdsManager.VideoPlacement.NoMovesChargeBoosterPopup : VideoAdsManager.VideoPlacement.ChargeBoosterPopup; }
    }

    public void Init(Booster booster, bool isContinue, System.Action<bool> purchaseCallback = null)
    {
        isContinueScreen = isContinue;
        this.purchaseCallback = purchaseCallback;
        this.booster = booster;
        petName.text = booster.Name;
        petDescription.text = booster.Description;
        petSprite.sprite = booster.Sprite;
        // purchaseText holds a format string from the scene. For example, 3 charges at cost 20
        // fill it with 3 and "60". A second Init would find its placeholders already replaced.
        purchaseText.text = string.Format(purchaseText.text, numberOfCharges,(numberOfCharges* booster.Cost).ToString());
        closeButton.onClick.AddListener(CloseButtonPressed);
        buyButton.onClick.AddListener(Purchase);

        UpdateCoinText();
        PlayerDataManager.OnCoinChanged += UpdateCoinText;
        VideoAdsManager.CacheVideoAd(VideoPlacement);
        if (isContinueScreen)
            AnalyticsManager.Instance.NoMovesChargePetShown(booster.Type.ToString(),numberOfCharges*booster.Cost);
        else
            AnalyticsManager.Instance.PetChargeShown(booster.Type.ToString(), numberOfCharges * booster.Cost);
    }

    /// <summary>
    /// The amount parameter only exists to match the OnCoinChanged signature. The label always
    /// shows the current balance.
    /// </summary>
    private void UpdateCoinText(int amount = 0)
    {
        coinText.text = PlayerDataManager.Coins.ToString();
    }

    private void Purchase()
    {
        int cost = numberOfCharges * booster.Cost;
        if (isContinueScreen)
            AnalyticsManager.Instance.NoMovesChargePetPressed(booster.Type.ToString(), cost);
        else 
            AnalyticsManager.Instance.PetChargePressed(booster.Type.ToString(), cost);

        // Charges are added before coins are deducted. The callback reports success before the
        // popup is destroyed.
        if (PlayerDataManager.Coins >= cost)
        {
            PlayerDataManager.AddBooster(booster.Type, numberOfCharges);
            PlayerDataManager.DeductCoins(cost);
            if (purchaseCallback != null)
                purchaseCallback(true);
            ClosePopup();
        }
        else
        {
            // When coins are short, this popup's background is hidden while a video-ad popup is
            // shown beside it under the same parent. The background comes back when that popup
            // reports, whatever the result.
            background.gameObject.SetActive(false);

            VideoAdsPopup popup = VideoAdsPopup.GetInstance();
            popup.transform.SetParent(this.transform.parent, false);
            popup.Init(VideoPlacement, (bool isSuccess) =>
            {
                background.gameObject.SetActive(true);
            });
        }
    }

    private void CloseButtonPressed()
    {
        if (purchaseCallback != null)
            purchaseCallback(false);
        ClosePopup();
    }

    private void ClosePopup()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// OnCoinChanged is a static event, so this handler must be removed here or it would keep being
    /// called after the popup is gone.
    /// </summary>
    private void OnDestroy()
    {
        PlayerDataManager.OnCoinChanged -= UpdateCoinText;
    }
}
