/*
 * Animates cleared lines. Lines cleared in one frame are batched, and each tile's content is
 * detached, squeezed into a row or column, scaled up and flown one by one along a curved path to
 * tileTarget, then destroyed. OnStartLineCleared reports the batch size at the start, and
 * OnLineStartFly fires when the first tile begins flying. The booster plays a chomp timed to the
 * tiles' arrival, and a pending stop coroutine is cancelled so overlapping batches do not cut the
 * chomp short.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LineClearAnimator : MonoBehaviour
{
	public Board board;
	public Transform tileTarget;
	public Transform tileMiddleWaypoint;

	public float scaleDownAmount = 0.972f;
	public float scaleDownDuration = 0.17f;
	public float scaleUpAmount = 1.87f;
	public float scaleUpDuration = 0.125f;
	public float movementDelay = 0.5f;
	public float betweenTilesDelay = 0.2f;
	public float movementDuration = 0.2f;
	public float delayToStartScale = 0.1f;
	public float finalScale = 0.3f;

	public float boosterStartAnimationOffset = -0.2f;
	public float boosterAnimationDurationOffset = -0.15f;

	public event System.Action<int> OnStartLineCleared;
	public event System.Action OnLineStartFly;

	private BoosterAnimationController boosterAnimation;

	private List<List<BoardTile>> linesToAnimate = new List<List<BoardTile>>();
	private float chompAnimationDelay;
	private float chompAnimationDuration;

	private bool isClearingLines;
	private Coroutine stopBoosterAnim;

	/// <summary>
	/// With the defaults the chomp starts 0.125 + 0.17 + 0.5 + 0.2 - 0.2 = 0.795 s after the batch
	/// begins. With 8 columns it lasts 0.2 * 8 + 0.2 - 0.15 = 1.65 s, covering the staggered
	/// arrivals of every tile.
	/// </summary>
	public void Init(BoosterAnimationController boosterAnim)
	{
		board.OnLineCleared += HandleClearedLine;
		boosterAnimation = boosterAnim;

		chompAnimationDelay = scaleUpDuration + scaleDownDuration + movementDelay + movementDuration + boosterStartAnimationOffset;
		chompAnimationDuration = betweenTilesDelay * board.Columns + movementDuration + boosterAnimationDurationOffset;
	}

	private void HandleClearedLine(List<BoardTile> tiles)
	{
		linesToAnimate.Add(tiles);

		if (!isClearingLines)
		{
			StartCoroutine(LineClearedCoroutine());
		}
	}

	private IEnumerator LineClearedCoroutine()
	{
		isClearingLines = true;
		boosterAnimation.SetClearingLine(true);

		// One frame's wait collects all lines cleared by the same placement into linesToAnimate
		// before any animation starts.
		yield return null;

		if (OnStartLineCleared != null)
		{
			OnStartLineCleared(linesToAnimate.Count);
		}

		StartCoroutine(StartLineFlyingCallback());

		foreach (var line in linesToAnimate)
		{
			// Orientation is inferred from the first two tiles sharing a column, so every line
			// needs at least two tiles.
			var isVertical = line[0].xPos == line[1].xPos;

			PlayLineAnimation(line, isVertical);
		}

		var amountOfLines = linesToAnimate.Count;
		// The list and flag are reset before the long wait so a new clear can start its own batch
		// while this one is still chomping.
		linesToAnimate.Clear();
		isClearingLines = false;

		yield return new WaitForSeconds(chompAnimationDelay);

		// Cancelling the previous stop coroutine keeps an earlier batch's timer from stopping this
		// batch's chomp early.
		if (stopBoosterAnim != null)
		{
			StopCoroutine(stopBoosterAnim);
		}

		boosterAnimation.PlayChomp(amountOfLines);
		stopBoosterAnim = StartCoroutine(StopBoosterAnim());
	}

	private IEnumerator StopBoosterAnim()
	{
		yield return new WaitForSeconds(chompAnimationDuration);

		boosterAnimation.StopChomp();
		boosterAnimation.SetClearingLine(false);
	}

	private IEnumerator StartLineFlyingCallback()
	{
		// This delay matches the squeeze, scale-up and movementDelay steps, so the event fires
		// when tile 0 starts its path.
		yield return new WaitForSeconds(scaleDownDuration + scaleUpDuration + movementDelay);

		if (OnLineStartFly != null)
		{
			OnLineStartFly();
		}
	}

	private void PlayLineAnimation(List<BoardTile> line, bool isVertical)
	{
		for (int i = 0; i < line.Count; i++)
		{
			var content = line[i].DetachContent();

			if (content != null)
			{
				// Moving 9 units toward the camera draws the flying content over the board.
				content.transform.position += Vector3.forward * -9f;
				var scale = content.transform.localScale;

				// The middle waypoint shifts with the tile's column: xPos 0 gives -0.2 and xPos 4
				// gives 0, spreading the curves apart.
				var waypoints = new[]
				{
					tileMiddleWaypoint.position + Vector3.right * (-0.2f + line[i].xPos * 0.05f),
					tileTarget.position
				};

				var seq = DOTween.Sequence();

				// Horizontal lines squeeze along X and vertical lines along Y, spacing tiles by
				// their scaled-up size minus 0.05 from the board's edge.
				if (!isVertical)
				{
					seq.Append(content.transform.DOMoveX(
						-(board.Columns * board.TileSize) / 2f
						- board.transform.localPosition.x
						+ (scale.x * scaleUpAmount - 0.05f) * line[i].xPos,
						scaleDownDuration)
					);
				}
				else
				{
					seq.Append(content.transform.DOMoveY(
						(board.Rows * board.TileSize) / 2f
						+ board.transform.localPosition.y
						- (scale.y * scaleUpAmount - 0.05f) * line[i].yPos,
						scaleDownDuration)
					);
				}

				// The scale-down runs alongside the squeeze. Each tile waits i * betweenTilesDelay
				// longer before flying, and the shrink to finalScale is inserted delayToStartScale
				// into its flight so both end together.
				seq.Insert(0, content.transform.DOScale(scale * scaleDownAmount, scaleDownDuration))
					.Append(content.transform.DOScale(scale * scaleUpAmount, scaleUpDuration))
					.AppendInterval(movementDelay)
					.AppendInterval(i * betweenTilesDelay)
					.Append(content.transform.DOPath(waypoints, movementDuration, PathType.CatmullRom, PathMode.Sidescroller2D, 10, Color.red).SetEase(Ease.OutQuad))
					.Insert(scaleDownDuration + scaleUpDuration + movementDelay + i * betweenTilesDelay + delayToStartScale, content.transform.DOScale(finalScale, movementDuration - delayToStartScale))
					.AppendCallback(() =>
					{
						Destroy(content.gameObject);
					});
			}
		}
	}
}
