/*
 * A resource node whose payouts are FoodItems carrying this node's poison, health and hunger
 * restore values, with a stack limit of 30 per item.
 */
using UnityEngine;

public class FoodResource : BaseResource
{
    public float PoisionRestore = 0;
    public float HpRestore = 1;
    public float HungerRestore = 0.05f;

    protected override InvenotryItem GetResource(int resourceCount)
    {
        return new FoodItem()
                          { 
                            Count = resourceCount,
                            HpRestore = HpRestore,
                            HungerRestore = HungerRestore,
                            MaxCount = 30,
                            PoisionRestore = PoisionRestore,
                            ResourceType = ResourceType
                          };
    }
}
