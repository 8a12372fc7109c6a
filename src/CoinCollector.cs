/*
 * Awards coins for stage-ups and for clearing more than one line in a single move, and shows a
 * fading "+N coins!" label. It keeps the coin counter synced with PlayerDataManager's coin event.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinCollector : MonoBehaviour
{
	public int coinsPerStageUp;
	public int coinsPerMultipleLines;

	public Board board;
    public StageManager stageManager;

    public Text coinsText;
	public Text coinsGetText;

	private int multipleLines;
	private bool isClearingLines;

	/// <summary>
	/// Starts transparent and hidden so the first award can fade the label in from zero.
	/// </summary>
	private void Awake()
	{
		board.OnLineCleared += OnLineCleared;
        stageManager.OnStageUp += OnStageUp;

		coinsGetText.gameObject.SetActive(false);
		coinsGetText.color = new Color(coinsGetText.color.r, coinsGetText.color.g, coinsGetText.color.b, 0);

		UpdateCoinsText();
		PlayerDataManager.OnCoinChanged += UpdateCoinsText;
	}

	/// <summary>
	/// Each cleared line raises its own event; only the first starts the coroutine, and later
	/// events in the same frame just raise the count.
	/// </summary>
	private void OnLineCleared(List<BoardTile> tiles)
	{
		multipleLines++;

		if (!isClearingLines)
		{
			StartCoroutine(LineClearedCoroutine());
		}
    }

	private IEnumerator LineClearedCoroutine()
	{
		isClearingLines = true;

		// Waiting one frame lets every line cleared by one placement be counted together. For
		// example, 3 lines with coinsPerMultipleLines = 2 give 1 + (3 - 2) * 2 = 3 coins, 2 lines
		// give 1 and a single line gives none.
		yield return null;

		if (multipleLines > 1)
		{
			var amount = 1 + (multipleLines - 2) * coinsPerMultipleLines;
			PlayerDataManager.AddCoins(amount);

			coinsGetText.text = "+" + amount + " coins!";
			coinsGetText.gameObject.SetActive(true);

			DOTween.Sequence()
				.Append(coinsGetText.DOFade(1, 0.5f))
				.AppendInterval(0.5f)
				.Append(coinsGetText.DOFade(0, 0.5f))
				.AppendCallback(() => coinsGetText.gameObject.SetActive(false));
		}

		multipleLines = 0;
		isClearingLines = false;
	}

    private void OnStageUp()
    {
        PlayerDataManager.AddCoins(coinsPerStageUp);
    }

	private void UpdateCoinsText(int amount = 0)
	{
		coinsText.text = PlayerDataManager.Coins.ToString();
	}

	private void OnDestroy()
	{
		PlayerDataManager.OnCoinChanged -= UpdateCoinsText;
	}
}
