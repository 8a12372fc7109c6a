/*
 * Hosts the player's chosen booster on the gameplay screen. It shows the remaining charge count
 * and activates the booster when tapped, opening a buy-charges popup when no charges remain. When
 * no moves are left, it also runs the continue offer. An idle timer shows a bouncing hint arrow if
 * nothing happens for timeUntilArrowAppear seconds. Placing a shape, tapping the booster or
 * blocking input hides the arrow and restarts the timer. While a continue offer is open,
 * continueCallback is non-null, and activation, purchase and analytics branch on that.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class BoosterManager : MonoBehaviour
{
	[SerializeField] private Canvas HUD;

	[SerializeField] private ChargeBoosterPopup chargeBoosterPopupPrefab;
	[SerializeField] private ContinuePopup retryPopup;

	[SerializeField] private Text boosterAmountText;
	[SerializeField] private Image boosterSprite;

	[SerializeField] private SpriteRenderer arrow;
	[SerializeField] private float timeUntilArrowAppear;

	public Board board;
	public ShapeTray shapeTray;

	private Booster booster;
	private Action<bool> continueCallback;

	private int activationAmount;
	private float shapePlacedTimer;
	private Sequence arrowAnim;
	private bool isShowingArrow;
	private bool isGameOver;
	private bool inputBlocked;

	public BoosterAnimationController BoosterAnimation
	{
		get { return booster.BoosterAnimation; }
	}

	public int ActivationAmount
	{
		get { return activationAmount; }
	}

	public BoosterType BoosterType
	{
		get { return booster.Type; }
	}

	/// <summary>
	/// Scans every registered booster and instantiates a copy of the one whose type matches,
	/// parenting it here and subscribing to its amount changes; if none matches, booster stays null
	/// and the properties reading it will fail.
	/// </summary>
	public void Init(BoosterType type)
	{
		for (var i = 0; i < BoosterGlobalData.BoosterCount; i++)
		{
			var b = BoosterGlobalData.GetBoosterAt(i);

			if (b.Type == type)
			{
				booster = Instantiate(b);
				booster.transform.SetParent(transform);
				booster.transform.localPosition = Vector3.zero;
				booster.transform.localScale = Vector3.one;
				boosterSprite.sprite = booster.Sprite;
				UpdateAmountText(booster.Type);
				booster.Init(this);
				booster.OnBoosterAmountUpdated += UpdateAmountText;
			}
		}

		board.OnShapePlaced += OnShapePlaced;
		arrow.gameObject.SetActive(false);
		// The arrow starts fully transparent so the DOFade in ShowArrow visibly fades it in from
		// zero.
		arrow.color = new Color(arrow.color.r, arrow.color.g, arrow.color.b, 0);
	}

	public void BlockInput()
	{
		HideArrow();
		inputBlocked = true;
	}

	public void UnblockInput()
	{
		inputBlocked = false;
	}

	/// <summary>
	/// The stored continueCallback wraps the caller's callback so that any outcome closes the retry
	/// popup and clears the field before reporting, which ends the continue mode that other methods
	/// test for.
	/// </summary>
	public void ShowContinue(Action<bool> continueCallback)
	{
		booster.BoosterAnimation.PlayCrying();
		var popup = Instantiate(retryPopup);
		popup.transform.SetParent(HUD.transform, false);

		this.continueCallback = (isSuccess) =>
		{
			popup.ClosePopup();
			this.continueCallback = null;
			continueCallback(isSuccess);
		};

		// Retrying goes through the same path as a tap, so with zero charges it lands in the buy
		// popup, which still sees continueCallback set.
		popup.Init(booster, (isRetry) =>
		{
			if (isRetry)
			{
				booster.BoosterAnimation.StopCrying();
				TapBooster();
			}
			else
			{
				isGameOver = true;
				booster.GameOver();
				this.continueCallback(false);
			}
		});
	}

	private void OnShapePlaced(Shape shape)
	{
		HideArrow();
	}

	private void UpdateAmountText(BoosterType type)
	{
		boosterAmountText.text = "x" + PlayerDataManager.GetBoosterAmount(type).ToString();
	}

	private void ShowBuyBoosterChargesPopup()
	{
		var popup = Instantiate(chargeBoosterPopupPrefab);
		popup.transform.SetParent(HUD.transform, false);

		// The second argument tells the popup whether this purchase is part of a continue offer; a
		// declined purchase during that offer reports false through continueCallback and ends the
		// game.
		popup.Init(booster, continueCallback != null, isPurchased =>
		{
			if (isPurchased)
			{
				if (continueCallback != null)
				{
					ActivateBooster();
				}

				UpdateAmountText(booster.Type);
			}
			else
			{
				if (continueCallback != null)
				{
					continueCallback(isPurchased);

					if (!isPurchased)
					{
						isGameOver = true;
						booster.GameOver();
					}
				}
			}
		});
	}

	private void TapBooster()
	{
		HideArrow();

		if (continueCallback != null)
		{
			AnalyticsManager.Instance.NoMovesUsePetButtonPressed(BoosterType.ToString(), PlayerDataManager.GetBoosterAmount(booster.Type));
		}

		booster.Tap();

		ActivateBooster();
	}

	/// <summary>
	/// With zero charges it opens the purchase popup instead; otherwise it counts the activation
	/// and fires the booster. During a continue offer, it reports success, which closes the retry
	/// popup. It then rescans the tray, since the board has changed.
	/// </summary>
	private void ActivateBooster()
	{
		if (PlayerDataManager.GetBoosterAmount(booster.Type) == 0)
		{
			ShowBuyBoosterChargesPopup();
		}
		else
		{
			activationAmount++;
			booster.Activate();

			if (continueCallback != null)
			{
				booster.BoosterAnimation.StopCrying();
				continueCallback(true);
			}

			shapeTray.ScanBoard();
		}
	}

	/// <summary>
	/// The timer only advances while the arrow is hidden, the game is running and input is free.
	/// For example, with timeUntilArrowAppear at 5, five idle seconds bring the arrow up.
	/// </summary>
	private void Update()
	{
		if (!isShowingArrow && !isGameOver && !inputBlocked)
		{
			shapePlacedTimer += Time.deltaTime;

			if (shapePlacedTimer >= timeUntilArrowAppear)
			{
				ShowArrow();
			}
		}
	}

	private void ShowArrow()
	{
		if (!isShowingArrow)
		{
			isShowingArrow = true;
			arrow.gameObject.SetActive(true);
			arrow.DOFade(1, 0.5f);

			// The looping yoyo sequence is built once and later restarted, so repeated shows do
			// not stack tweens on the arrow.
			if (arrowAnim != null)
			{
				arrowAnim.Restart(true, -1);
			}
			else
			{
				arrowAnim = DOTween.Sequence()
					.Append(arrow.transform.DOLocalMoveY(1, 0.5f))
					.SetLoops(-1, LoopType.Yoyo);
			}
		}
	}

	/// <summary>
	/// The timer resets on every call, even when the arrow is already hidden. The looping move is
	/// paused only after the 0.5 s fade-out finishes, so the arrow keeps bobbing while it fades.
	/// </summary>
	private void HideArrow()
	{
		shapePlacedTimer = 0;

		if (isShowingArrow)
		{
			isShowingArrow = false;

			DOTween.Sequence()
				.Append(arrow.DOFade(0, 0.5f))
				.AppendCallback(() =>
				{
					if (arrowAnim != null)
					{
						arrowAnim.Pause();
					}

					arrow.gameObject.SetActive(false);
				});
		}
	}

	/// <summary>
	/// Unity calls this when the booster's collider is clicked or touched.
	/// </summary>
	private void OnMouseDown()
	{
		if (!isGameOver && !inputBlocked)
		{
			TapBooster();
		}
	}
}
