/*
 * Equipment type whose Use and Leave overrides are empty, so neither has any effect.
 */
using UnityEngine;

public class FitnessItem_Fixed : FitnessItemBase
{
    public override void Leave(FitnessPlayer player)
    {
        
    }

    public override void Use(FitnessPlayer player, FitnessOrder order)
    {
        
    }
}
