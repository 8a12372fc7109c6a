/*
 * Unlock rule that sells the booster for unlockCost coins, granting unlockCharges charges on
 * success.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PurchaseUnlockCondition : BoosterUnlockCondition
{
	[SerializeField] public int unlockCost;
	[SerializeField] public int unlockCharges = 3;

	public override void DisplayCondition(Text conditionText, Button unlockButton, Text buttonText)
	{
		unlockButton.gameObject.SetActive(true);
		conditionText.text = "Buy this pet for " + unlockCost + " coins";
		buttonText.text = unlockCost.ToString();
	}

	/// <summary>
	/// The press is logged whether or not the purchase succeeds. With enough coins it deducts the
	/// cost, unlocks the booster and adds the charges, then reports true; otherwise nothing changes
	/// and it reports false. Both reports are skipped when the callback is null.
	/// </summary>
	public override void UnlockBooster(Action<bool> callback = null)
	{
		AnalyticsManager.Instance.PetPurchasePressed(booster.Type.ToString(), unlockCost);

		if (PlayerDataManager.Coins >= unlockCost)
		{
			AnalyticsManager.Instance.PetPurchaseSuccess(booster.Type.ToString(), unlockCost);

			PlayerDataManager.DeductCoins(unlockCost);
			PlayerDataManager.UnlockBooster(booster.Type);
			PlayerDataManager.AddBooster(booster.Type, unlockCharges);

			if(callback != null)
			{
				callback.Invoke(true);
			}
		}
		else
		{
			if (callback != null)
			{
				callback.Invoke(false);
			}
		}
	}
}
