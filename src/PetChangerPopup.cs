/*
 * Carousel popup for browsing pets. Init builds one Image per booster inside a horizontal layout
 * and greys out locked pets. ShowScreen and the arrow buttons slide the row so the current index
 * sits at the centre. ChangeCurrentPetInfo switches between the unlockedItems objects with the
 * charge count and the lockedItems objects with the unlock condition. Unlocking is delegated to
 * the booster, buying charges to ChargeBoosterPopup and selection to the owning PetChanger. The
 * background is hidden while a child popup is open.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PetChangerPopup : MonoBehaviour
{
    public Button leftArrow;
    public Button rightArrow;
    public Text petName;
    public Text petDescription;
    public Text boosterAmount;
    public GameObject[] unlockedItems;
    public Button playButton;
    public GameObject[] lockedItems;
    public Text unlockCondition;
    public Button unlockButton;
    public Text unlockButtonText;
    public Button closeButton;
    public Button addChargesButton;
    public RectTransform petSpriteParent;
    public ChargeBoosterPopup chargeBoosterPopup;
    public Image background;
    public float petSpriteSize = 150f;
    public float distanceBetweenSprites = 100f;
    private PetChanger petChanger;
    private int currentIndex;
    private Image[] petImages;

    /// <summary>
    /// The row's anchored x at Init, which every slide offset is measured from.
    /// </summary>
    private float initialPetListPos;
    public void ShowScreen(int startIndex)
    {
        gameObject.SetActive(true);
        currentIndex = startIndex;
        MovePetListToIndex(currentIndex);
        ChangeCurrentPetInfo();
    }

    public void Init(PetChanger petChanger)
    {
        // The layout spacing comes from the same field the slide maths uses, so each step is
        // petSpriteSize + distanceBetweenSprites.
        petSpriteParent.gameObject.GetComponent<HorizontalLayoutGroup>().spacing = distanceBetweenSprites;
        initialPetListPos = petSpriteParent.anchoredPosition.x;
        this.petChanger = petChanger;
        petImages = new Image[BoosterGlobalData.BoosterCount];
        for (int i = 0;i < BoosterGlobalData.BoosterCount;i++)
        {
            Booster booster = BoosterGlobalData.GetBoosterAt(i);
            // Children are added in booster order, so layout child i, petImages[i] and
            // BoosterGlobalData index i all refer to the same pet.
            GameObject go = new GameObject();
            go.name = booster.Name;
            go.transform.SetParent(petSpriteParent);
            RectTransform rtTransform = go.AddComponent<RectTransform>();
            rtTransform.sizeDelta = new Vector2(petSpriteSize, petSpriteSize);
            rtTransform.localScale = Vector3.one;
            Image image = go.AddComponent<Image>();
            image.sprite = booster.Sprite;
            image.preserveAspect = true;
            petImages[i] = image;
            if(!PlayerDataManager.IsBoosterUnlocked(booster.Type))
            {
                image.color = Color.gray;
            }
        }
        leftArrow.onClick.AddListener(MovePetListLeft);
        rightArrow.onClick.AddListener(MovePetListRight);
        closeButton.onClick.AddListener(CloseScreen);
        playButton.onClick.AddListener(ChangeSelectedPet);
        unlockButton.onClick.AddListener(UnlockCurrentPet);
        addChargesButton.onClick.AddListener(OpenChargeBooster);
        // Cached up front for the video popup that opens when a purchase unlock fails.
        VideoAds.VideoAdsManager.CacheVideoAd(VideoAds.VideoAdsManager.VideoPlacement.UnlockPetPopup);
    }

    private void RecalculateArrows()
    {
        // Hiding the arrows at the ends is what keeps currentIndex between 0 and BoosterCount - 1
        // in the move methods.
        if (currentIndex == 0)
            leftArrow.gameObject.SetActive(false);
        else
            leftArrow.gameObject.SetActive(true);
        if (currentIndex == BoosterGlobalData.BoosterCount - 1)
            rightArrow.gameObject.SetActive(false);
        else
            rightArrow.gameObject.SetActive(true);
    }

    public void CloseScreen()
    {
        gameObject.SetActive(false);
    }

    private void MovePetListLeft()
    {
        currentIndex--;
        MovePetListToIndex(currentIndex);
        ChangeCurrentPetInfo();
    }

    private void MovePetListRight()
    {
        currentIndex++;
        MovePetListToIndex(currentIndex);
        ChangeCurrentPetInfo();
    }

    private void MovePetListToIndex(int index)
    {
        // Centres item index: the initial x, plus half the row width, minus half a sprite, minus
        // one step per index. With width 1000, size 150, gap 100 and index 2, the offset is 500 -
        // 75 - 500 = -75 from the initial x.
        petSpriteParent.anchoredPosition = new Vector2(initialPetListPos+petSpriteParent.rect.width/2 - petSpriteSize/2 - (petSpriteSize+distanceBetweenSprites) * index, petSpriteParent.anchoredPosition.y);
    }

    private void ChangeCurrentPetInfo()
    {
        Booster currentBooster = BoosterGlobalData.GetBoosterAt(currentIndex);
        petName.text = currentBooster.Name;
        petDescription.text = currentBooster.Description;
        if (PlayerDataManager.IsBoosterUnlocked(currentBooster.Type))
        {
            foreach (GameObject go in unlockedItems)
            {
                go.SetActive(true);
            }
            foreach (GameObject go in lockedItems)
            {
                go.SetActive(false);
            }
            ChangeBoosterAmount(currentBooster.Type);
        }
        else
        {
            foreach (GameObject go in unlockedItems)
            {
                go.SetActive(false);
            }
            foreach (GameObject go in lockedItems)
            {
                go.SetActive(true);
            }
            // The booster fills the condition text, the unlock button and its label for its own
            // unlock condition.
            currentBooster.DisplayUnlockConditionUI(unlockCondition, unlockButton, unlockButtonText);
        }
        RecalculateArrows();
    }

    private void UnlockCurrentPet()
    {
        Booster booster = BoosterGlobalData.GetBoosterAt(currentIndex);
        // On success the image loses its grey tint and the panel refreshes to the unlocked state.
        // A failed purchase-type unlock opens the video-ad popup instead. Other failures change
        // nothing here.
        booster.UnlockBooster((bool isSuccess) =>
        {
            if (isSuccess)
            {
                petImages[currentIndex].color = Color.white;
                ChangeCurrentPetInfo();
            }
            else if (booster.UnlockCondition is PurchaseUnlockCondition)
            {
                background.gameObject.SetActive(false);
                VideoAdsPopup popup = VideoAdsPopup.GetInstance();
                popup.transform.SetParent(this.transform.parent, false);
                popup.Init(VideoAds.VideoAdsManager.VideoPlacement.UnlockPetPopup, (bool videoWatched) =>
                {
                    background.gameObject.SetActive(true);
                });
            }
        }
        );
    }

    private void ChangeBoosterAmount(BoosterType type)
    {
        boosterAmount.text = "x"+ PlayerDataManager.GetBoosterAmount(type);
    }

    private void OpenChargeBooster()
    {
        // The charge popup is placed beside this one under the same parent. The charge count
        // refreshes only on success, but the background is restored either way.
        ChargeBoosterPopup popup = Instantiate(chargeBoosterPopup);
        popup.transform.SetParent(this.transform.parent, false);
        Booster currentPet = BoosterGlobalData.GetBoosterAt(currentIndex);
        background.gameObject.SetActive(false);
        popup.Init(currentPet, false, (bool isSuccess) =>
        {
            if (isSuccess)
            {
                ChangeBoosterAmount(currentPet.Type);
            }
            background.gameObject.SetActive(true);
        });
    }    

    /// <summary>
    /// Confirms the pet under the carousel through PetChanger. This popup stays open.
    /// </summary>
    private void ChangeSelectedPet()
    {
        petChanger.ChangeSelectedPet(currentIndex);
    }
}
