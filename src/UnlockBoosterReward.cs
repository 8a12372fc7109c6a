/*
 * Rank-up reward asset that unlocks a booster and then, in the same call, adds the configured
 * number of charges to it.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Rank/RankUpReward/UnlockBoosterReward", fileName = "UnlockPetReward.asset")]
public class UnlockBoosterReward : RankUpReward
{
   public BoosterType boosterType;
   public int petCharges;
   
   public override void GiveReward()
   {
      PlayerDataManager.UnlockBooster(boosterType);
      PlayerDataManager.AddBooster(boosterType, petCharges);
   }
}
