/*
 * Keeps the running score and its on-screen text up to date from two board events. Placing a shape
 * adds a score looked up by the shape's difficulty. Each cleared line adds a base amount that
 * grows with the stage. Lines cleared in the same frame are scored together one frame later, with
 * a multi-line bonus and a fading banner and graphic showing the count. OnScoreChanged fires after
 * each score change, and SetCurrentStage sets the stage used by later clears.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class ScoreManager : MonoBehaviour
{
   public Board board;

   public Text scoreText;
   public Image multipleLineGraphic;
   public Text multipleLineText;
   public Text highscoreText;
   public Sprite[] multipleLinesSprites;
   public int scorePerLine = 10;
   [SerializeField]
   private List<ShapeScore> scorePerDifficulty;
   private int currentScore = 0;
   private int currentStage = 1;
   private int multipleLineScore = 0;
   private int multipleLines = 0;
   private bool isClearingLines = false;

   public event Action OnScoreChanged;

   public int CurrentScore
   {
      get { return currentScore; }
   }

   [Serializable]
   private class ShapeScore
   {
      public ShapeDifficulty difficulty;
      public int score;
   }

   public void SetCurrentStage(int stage)
   {
      currentStage = stage;
   }

   private void Awake()
   {
      board.OnShapePlaced += AddShapeScore;
      board.OnLineCleared += AddLineScore;
      scoreText.text = currentScore.ToString();
      highscoreText.text = PlayerDataManager.HighScore.ToString();
      multipleLineText.gameObject.SetActive(false);
      multipleLineText.color = new Color(multipleLineText.color.r, multipleLineText.color.g, multipleLineText.color.b, 1);
      multipleLineGraphic.gameObject.SetActive(false);
      multipleLineGraphic.color = new Color(multipleLineGraphic.color.r, multipleLineGraphic.color.g, multipleLineGraphic.color.b, 1);
   }

   private void AddShapeScore(Shape shape)
   {
      // Every entry whose difficulty matches adds its score, so duplicate entries for one
      // difficulty add up and a difficulty with no entry adds nothing.
      foreach (var shapeScore in scorePerDifficulty)
      {
         if (shapeScore.difficulty == shape.Difficulty)
         {
            currentScore += shapeScore.score;
            if (OnScoreChanged != null)
            {
               OnScoreChanged();
            }
            scoreText.text = currentScore.ToString();
         }
      }
   }

	private void AddLineScore(List<BoardTile> tiles)
	{
		// Each cleared line adds scorePerLine plus twice the stage, e.g. 10 + 2 * 3 = 16 at stage
		// 3.
		multipleLineScore += scorePerLine + 2 * currentStage;
		multipleLines++;
		// Only the first clear of a burst starts the coroutine; later clears just add to the
		// pending totals.
		if (!isClearingLines)
		{
			StartCoroutine(LineClearedCoroutine());
		}
	}

	private IEnumerator LineClearedCoroutine()
	{
		isClearingLines = true;
		// Waiting one frame lets every line cleared by the same placement arrive before scoring.
		yield return null;
		// One line scores its pending amount; n lines score the total times (n + 1) / 2, e.g. 3
		// lines of 16 give 48 * 4 / 2 = 96, truncated to int.
		currentScore += multipleLines == 1 ? multipleLineScore : (int)(multipleLineScore * (multipleLines + 1f) / 2f);
		scoreText.text = currentScore.ToString();
		if (OnScoreChanged != null)
		{
			OnScoreChanged();
		}
		if (multipleLines > 1)
		{
			multipleLineText.text = multipleLines + " Lines!\n";
			multipleLineText.gameObject.SetActive(true);
			Sequence sequence = DOTween.Sequence();
			sequence.Append(multipleLineText.DOFade(1, 0.5f))
				.AppendInterval(0.5f)
				.Append(multipleLineText.DOFade(0, 0.5f))
				.AppendCallback(() => multipleLineText.gameObject.SetActive(false));

			// Two lines use the first sprite, and higher counts clamp to the last sprite in the
			// array.
			int spriteIndex = multipleLines - 2;
			if (spriteIndex >= multipleLinesSprites.Length)
			{
				spriteIndex = multipleLinesSprites.Length - 1;
			}
			multipleLineGraphic.sprite = multipleLinesSprites[spriteIndex];
			multipleLineGraphic.gameObject.SetActive(true);
			Sequence graphicSequence = DOTween.Sequence();
			graphicSequence.Append(multipleLineGraphic.DOFade(1, 0.5f))
				.AppendInterval(0.5f)
				.Append(multipleLineGraphic.DOFade(0, 0.5f))
				.AppendCallback(() => multipleLineGraphic.gameObject.SetActive(false));
		}

		multipleLineScore = 0;
		multipleLines = 0;
		isClearingLines = false;
	}
}
