using UnityEngine;

public class ShapeSimplifierBooster : Booster
{
	protected override BoosterType GetBoosterType()
	{
		return BoosterType.ShapeSimplifier;
	}

	/// <summary>
	/// Turns every tray shape that has a prototype into it; shapes without one stay as they are.
	/// </summary>
	protected override bool ApplyEffect()
	{
		var simplified = false;

		foreach (var shape in manager.shapeTray.CurrentShapes)
		{
			var removedTiles = shape.SimplifyShape();

			if (removedTiles == null)
			{
				continue;
			}

			simplified = true;

			foreach (var tile in removedTiles)
			{
				PlayTileClearAnimation(tile);
			}
		}

		return simplified;
	}
}
