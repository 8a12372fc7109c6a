/*
 * Shows the selected pet as a child object and owns the pet-selection popup. Start finds the index
 * of PlayerDataManager.CurrentBooster, builds that pet's graphic and creates the popup hidden.
 * Clicking the pet opens the popup at that index unless input is blocked. ChangeSelectedPet
 * replaces the graphic, stores the new booster type and raises OnPetChanged.
 */
using UnityEngine;
using System;
using System.Collections;

public class PetChanger : MonoBehaviour
{
    public RectTransform popupParent;
    private Booster selectedPet;
    private int selectedIndex;
    private PetChangerPopup petChangerPopup;
    public PetChangerPopup petChangerPopupPrefab;
    private bool inputBlocked;

    public event Action OnPetChanged;

    public void ShowPopup()
    {
        // petChangerPopup is created in Start, so this must not run before Start. An already open
        // popup is not reopened.
        if (!inputBlocked && !petChangerPopup.gameObject.activeInHierarchy)
            StartCoroutine(ShowPopupCoroutine());
    }

    public void ChangeSelectedPet(int petIndex)
    {
        if (selectedPet != null)
            Destroy(selectedPet.gameObject);
        SetupSelectedPetGraphic(petIndex);
        selectedIndex = petIndex;
        PlayerDataManager.CurrentBooster = BoosterGlobalData.GetBoosterAt(petIndex).Type;
        if (OnPetChanged != null)
            OnPetChanged();
    }

    public void BlockInput()
    {
        inputBlocked = true;
    }

    public void UnblockInput()
    {
        inputBlocked = false;
    }

    private IEnumerator ShowPopupCoroutine()
    {
        // The popup is activated one frame after the request.
        yield return null;
        petChangerPopup.ShowScreen(selectedIndex);
    }

    private void SetupSelectedPetGraphic(int petIndex)
    {
        Booster selectedPrefab = BoosterGlobalData.GetBoosterAt(petIndex);
        selectedPet = Instantiate(selectedPrefab);
        selectedPet.transform.SetParent(this.transform);
        selectedPet.transform.localPosition = Vector3.zero;
        selectedPet.transform.localScale = Vector3.one;
    }

    private void Start()
    {
        // The last matching booster wins. If none matches, selectedIndex keeps its current value,
        // 0 on a fresh component.
        for (int i = 0;i < BoosterGlobalData.BoosterCount;i++)
        {
            if (BoosterGlobalData.GetBoosterAt(i).Type == PlayerDataManager.CurrentBooster)
                selectedIndex = i;
        }
        SetupSelectedPetGraphic(selectedIndex);

        // The popup is created under popupParent, initialised with this changer and hidden until
        // ShowPopup.
        petChangerPopup = Instantiate(petChangerPopupPrefab);
        petChangerPopup.transform.SetParent(popupParent, false);
        petChangerPopup.Init(this);
        petChangerPopup.CloseScreen();
    }

    private void OnMouseDown()
    {
        ShowPopup();
    }
}
