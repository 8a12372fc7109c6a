/*
 * Base asset type for rank-up rewards; each concrete subclass grants its reward in GiveReward.
 */
using UnityEngine;

public abstract class RankUpReward : ScriptableObject
{
   public abstract void GiveReward();
}
