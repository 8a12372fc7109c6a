/*
 * Booster that empties the most-filled spaceWidth-by-spaceHeight area of the board. It scores
 * every window position by occupied tiles and picks randomly among ties, then clears the tiles and
 * animates their removed content. It reports failure when no window holds any occupied tile.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpaceClearerBooster : Booster
{
	public int spaceWidth = 3;
	public int spaceHeight = 3;

	protected override BoosterType GetBoosterType()
	{
		return BoosterType.SpaceClear;
	}

	protected override bool ApplyEffect()
	{
		var maxPotentialLines = 0;
		var maxPotentialLinesPositions = new List<Vector2Int>();

		// The bounds keep every window inside the board; an 8x8 board with a 3x3 window has 6 * 6
		// = 36 positions.
		for (var x = 0; x < manager.board.Columns - spaceWidth + 1; x++)
		{
			for (var y = 0; y < manager.board.Rows - spaceHeight + 1; y++)
			{
				// Counts occupied tiles in the window.
				var potentialLines = 0;

				for (var i = 0; i < spaceWidth; i++)
				{
					for (var j = 0; j < spaceHeight; j++)
					{
						if (!manager.board.Tiles[x + i, y + j].IsVacant)
						{
							potentialLines++;
						}
					}
				}

				if (potentialLines > maxPotentialLines)
				{
					maxPotentialLines = potentialLines;
					maxPotentialLinesPositions.Clear();
					maxPotentialLinesPositions.Add(new Vector2Int(x, y));
				}
				else if(potentialLines == maxPotentialLines)
				{
					maxPotentialLinesPositions.Add(new Vector2Int(x, y));
				}
			}
		}

		// Zero means every window is empty, so nothing is cleared and the activation reports no
		// effect.
		if(maxPotentialLines == 0)
		{
			return false;
		}

		// Choosing among equally filled windows at random varies which area clears.
		var idx = Random.Range(0, maxPotentialLinesPositions.Count);
		var space = maxPotentialLinesPositions[idx];

		for (var i = 0; i < spaceWidth; i++)
		{
			for (var j = 0; j < spaceHeight; j++)
			{
				var tile = manager.board.Tiles[space.x + i, space.y + j];
				tile.Clear();
				var content = tile.DetachContent();

				if (content != null)
				{
					PlayTileClearAnimation(content);
				}
			}
		}

		return true;
	}
}
