/*
 * Rank-up reward asset that adds a fixed number of charges to one booster. If that booster is
 * still locked, it logs an error and adds nothing.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Rank/RankUpReward/BoosterChargesReward", fileName = "PetChargesReward.asset")]
public class BoosterChargesReward : RankUpReward
{
   public BoosterType boosterType;
   public int numberOfCharges;

   public override void GiveReward()
   {
      if (PlayerDataManager.IsBoosterUnlocked(boosterType))
      {
         PlayerDataManager.AddBooster(boosterType, numberOfCharges);
      }
      else
      {
         Debug.LogError("Cannot add charges to booster " + boosterType + " because it hasn't been unlocked");
      }
   }
}
