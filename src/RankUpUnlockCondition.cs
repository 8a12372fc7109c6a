/*
 * Rank-gated unlock rule: it only shows the required rank, hides the buy button and never unlocks
 * on request.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RankUpUnlockCondition : BoosterUnlockCondition
{
	[SerializeField] public int rankToUnlock;

	public override void DisplayCondition(Text conditionText, Button unlockButton, Text buttonText)
	{
		conditionText.text = "This pet will be unlocked when you reach rank " + rankToUnlock;
		unlockButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Always reports false, since this condition cannot be bought.
	/// </summary>
	public override void UnlockBooster(Action<bool> callback = null)
	{
		if (callback != null)
		{
			callback.Invoke(false);
		}
	}
}
