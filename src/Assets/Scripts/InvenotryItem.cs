/*
 * Inventory item hierarchy made of a base stack with a MaxCount limit plus building, food, medical
 * and paper-doll variants. Each variant overrides Clone to copy its own fields into a new instance
 * of its own type, so the concrete type survives copying. MedicalItemResource is the node that
 * pays out MedicalItems. MedicalItemEffect pairs an aggressive effect type with a restore amount.
 */
using System;
using UnityEngine;

[Serializable]
public class InvenotryItem : ResourceBundle
{
    /// <summary>
    /// Stack limit. It defaults to 1, so an item doesn't stack unless this is raised.
    /// </summary>
    public int MaxCount = 1;
    public virtual InvenotryItem Clone()
    {
        return new InvenotryItem()
        {
            Count = Count,
            MaxCount = MaxCount,
            ResourceType = ResourceType
        };
    }
}

[Serializable]
public class BuidingItem : InvenotryItem
{
    public override InvenotryItem Clone()
    {
        return new BuidingItem()
        {
            Count = Count,
            MaxCount = MaxCount,
            ResourceType = ResourceType
        };
    }
}


[Serializable]
public class FoodItem : InvenotryItem
{

    public float PoisionRestore = 0;
    public float HpRestore = 1;
    public float HungerRestore = 0.05f;

    public override InvenotryItem Clone()
    {
        return new FoodItem()
        {
            Count = Count,
            MaxCount = MaxCount,
            ResourceType = ResourceType,
            HpRestore = HpRestore,
            HungerRestore = HungerRestore,
            PoisionRestore = PoisionRestore
        };
    }
}

[Serializable]
public class MedicalItem : InvenotryItem
{

    /// <summary>
    /// By default holds one effect each for bleeding, biological and radiation, all with Restore 0.
    /// </summary>
    public MedicalItemEffect[] MedicalItemEffects = new[] 
                                                    { 
                                                        new MedicalItemEffect() { Type = AggressiveEffectType.Bleeding},
                                                        new MedicalItemEffect() { Type = AggressiveEffectType.Biological},
                                                        new MedicalItemEffect() { Type = AggressiveEffectType.Radiation},
                                                    };
    public float HpRestore = 1;

    public override InvenotryItem Clone()
    {
        return new MedicalItem()
        {
            Count = Count,
            MaxCount = MaxCount,
            ResourceType = ResourceType,
            HpRestore = HpRestore,
            MedicalItemEffects = MedicalItemEffects
        };
    }
}

[Serializable]
public class MedicalItemEffect
{
    public AggressiveEffectType Type;
    public float Restore;

}

public class MedicalItemResource : BaseResource
{
    public MedicalItemEffect[] MedicalItemEffects;
    public float HpRestore;

    protected override InvenotryItem GetResource(int resourceCount)
    {
        // Medical payouts stack to 5, and every item gets this node's own effects array.
        return new MedicalItem()
        {
            Count = resourceCount,
            HpRestore = HpRestore,
            MaxCount = 5,
            MedicalItemEffects = MedicalItemEffects,
            ResourceType = ResourceType
        };
    }
}

[Serializable]
public class PapperDollItem : InvenotryItem
{
    public float Durability = 0;
    public int Chardges = 0;

    public PapperDollSlotType SlotType;

    /// <summary>
    /// Raised after each durability change made through DammageItem.
    /// </summary>
    public event EventHandler<EventArgs> Dammage;

    protected virtual void OnDammage()
    {
        var handler = Dammage;
        if (handler != null) handler(this, EventArgs.Empty);
    }

    /// <summary>
    /// Durability is reduced by the full amount with no floor, then subscribers are notified.
    /// </summary>
    public void DammageItem(float dammage)
    {
        Durability -=  dammage;
        OnDammage();
    }

    public override InvenotryItem Clone()
    {
        // The clone is a new object, so handlers subscribed to Dammage on the original are not
        // carried over.
        return new PapperDollItem()
        {
            Count = Count,
            MaxCount = MaxCount,
            ResourceType = ResourceType,
            Durability = Durability,
            Chardges = Chardges,
            SlotType = SlotType
        };
    }
}
