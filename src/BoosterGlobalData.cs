/*
 * Loads one asset from Resources on first use and serves the pet list from it by index or by type.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pet prefabs in the order the pet screens list them, read from Resources/BoosterGlobalData.
/// </summary>
[CreateAssetMenu(fileName = "BoosterGlobalData.asset")]
public class BoosterGlobalData : ScriptableObject
{
	[SerializeField] private List<Booster> boosters;

	private static BoosterGlobalData instance;

	private static BoosterGlobalData Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.Load<BoosterGlobalData>("BoosterGlobalData");
			}
			return instance;
		}
	}

	public static int BoosterCount
	{
		get { return Instance.boosters.Count; }
	}

	public static Booster GetBoosterAt(int index)
	{
		// An index outside 0..BoosterCount-1 throws.
		return Instance.boosters[index];
	}

	public static Sprite GetBoosterSprite(BoosterType type)
	{
		// Returns the sprite of the first booster whose Type matches, or null when none does.
		foreach (var booster in Instance.boosters)
		{
			if (booster.Type == type)
			{
				return booster.Sprite;
			}
		}
		return null;
	}
}
