using System.Collections.Generic;
using UnityEngine;

public class ColorClearBooster : Booster
{
	protected override BoosterType GetBoosterType()
	{
		return BoosterType.ColorClear;
	}

	/// <summary>
	/// Clears every tile holding the food that is most common on the board; ties go to the food
	/// found first.
	/// </summary>
	protected override bool ApplyEffect()
	{
		var counts = new Dictionary<TileContent.ContentType, int>();
		var mostCommonCount = 0;
		var mostCommon = TileContent.ContentType.Meat;

		foreach (var tile in manager.board.Tiles)
		{
			if (tile.IsVacant)
			{
				continue;
			}

			var type = tile.Content.type;
			counts[type] = counts.ContainsKey(type) ? counts[type] + 1 : 1;

			if (counts[type] > mostCommonCount)
			{
				mostCommonCount = counts[type];
				mostCommon = type;
			}
		}

		// An empty board reports failure so no charge is used.
		if (mostCommonCount == 0)
		{
			return false;
		}

		foreach (var tile in manager.board.Tiles)
		{
			if (!tile.IsVacant && tile.Content.type == mostCommon)
			{
				tile.Clear();
				var content = tile.DetachContent();
				PlayTileClearAnimation(content);
			}
		}

		return true;
	}
}
