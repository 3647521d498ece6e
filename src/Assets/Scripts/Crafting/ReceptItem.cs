/*
 * Inventory item that carries a crafting recipe; the recipe constructor and Clone both fix Count
 * and MaxCount at 1 and keep the Recept and resource type.
 */
using UnityEngine;
using System;

[Serializable]
public class ReceptItem : InvenotryItem
{

    public Recept Recept;

    public ReceptItem()
    {
    }

    public ReceptItem(Recept recept)
    {
        Recept = recept;
        Count = 1;
        MaxCount = 1;
        ResourceType = global::ResourceType.Recept;

    }

    #region Overrides of InvenotryItem

    public override InvenotryItem Clone()
    {
        return new ReceptItem() { Count = 1, MaxCount = 1, Recept = Recept,ResourceType = ResourceType};
    }

    #endregion
}
