/*
 * Base for a booster's unlock rule: Init stores the booster, and subclasses render the condition
 * and attempt the unlock, reporting through an optional callback.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class BoosterUnlockCondition : MonoBehaviour 
{
	protected Booster booster;

	public void Init(Booster booster)
	{
		this.booster = booster;
	}

	public abstract void DisplayCondition(Text conditionText, Button unlockButton, Text buttonText);
	public abstract void UnlockBooster(System.Action<bool> callback = null);
}
