/*
 * Holds a pet's inspector settings and runs its use. Tap only animates; Activate calls the
 * subclass's ApplyEffect and, only when that returns true, takes a charge through
 * PlayerDataManager, plays the activation animation and raises OnBoosterAmountUpdated. Init must
 * run before Activate so subclasses can reach the board and tray through manager. The unlock calls
 * hand this booster to its unlock condition before using it.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of every pet. A charge is used only when ApplyEffect reports that it changed something.
/// </summary>
public abstract class Booster : MonoBehaviour
{
	[SerializeField] private string boosterName;
	[SerializeField] private string description;
	[SerializeField] private int cost;
	[SerializeField] private Sprite sprite;
	[SerializeField] private BoosterAnimationController boosterAnimation;
	[SerializeField] private BoosterUnlockCondition unlockCondition;

	/// <summary>
	/// Set by Init; subclasses read board and shapeTray through it in ApplyEffect.
	/// </summary>
	protected BoosterManager manager;

	public event Action<BoosterType> OnBoosterAmountUpdated;

	public BoosterType Type
	{
		get { return GetBoosterType(); }
	}

	public string Name
	{
		get { return boosterName; }
	}

	public string Description
	{
		get { return description; }
	}

	/// <summary>
	/// Coins for one charge.
	/// </summary>
	public int Cost
	{
		get { return cost; }
	}

	public Sprite Sprite
	{
		get { return sprite; }
	}

	public BoosterAnimationController BoosterAnimation
	{
		get { return boosterAnimation; }
	}

	public BoosterUnlockCondition UnlockCondition
	{
		get { return unlockCondition; }
	}

	public void Init(BoosterManager manager)
	{
		this.manager = manager;
	}

	public void Tap()
	{
		boosterAnimation.TapBooster();
	}

	public void Activate()
	{
		if (ApplyEffect())
		{
			// The charge is used before the event fires, so listeners reading the amount see the
			// new count.
			PlayerDataManager.UseBooster(Type);
			boosterAnimation.PlayActivation();

			if (OnBoosterAmountUpdated != null)
			{
				OnBoosterAmountUpdated(Type);
			}
		}
	}

	public void GameOver()
	{
		boosterAnimation.GameOver();
	}

	public void UnlockBooster(Action<bool> callback)
	{
		// Init runs before each unlock call so the condition always refers to this booster.
		unlockCondition.Init(this);
		unlockCondition.UnlockBooster(callback);
	}

	public void DisplayUnlockConditionUI(Text conditionText, Button unlockButton, Text buttonText)
	{
		unlockCondition.Init(this);
		unlockCondition.DisplayCondition(conditionText, unlockButton, buttonText);
	}

	protected void PlayTileClearAnimation(TileContent content)
	{
		// Shrinks the content to zero over 0.3 s, then destroys its GameObject; callers detach it
		// from its tile first, as ColorClearBooster does.
		DOTween.Sequence()
			.Append(content.transform.DOScale(0, 0.3f))
			.AppendCallback(() => Destroy(content.gameObject));
	}

	protected abstract BoosterType GetBoosterType();

	/// <summary>
	/// Returns true when the effect changed the board or the tray.
	/// </summary>
	protected abstract bool ApplyEffect();
}
