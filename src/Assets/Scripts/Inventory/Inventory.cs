/*
 * Player backpack built on InventoryBase. It adds handlers for actions on the selected item, a
 * starter kit, and capacity changes caused by worn bags. Add, DropClick and a successful UseClick
 * also take 0.5 durability from each BagContainer under this object, so bags wear with use.
 * RemoveCapacity is called by PapperDoll when a bag is taken off, and it drops whatever no longer
 * fits.
 */
using System;
using UnityEngine;

/// <summary>
/// Рюкзак
/// </summary>
public class Inventory : InventoryBase
{


    public bool ShowInventory;
    

    public Texture2D ButtonPutOnTexture;

    private PlayerControl _control;
    private PapperDoll papperDoll;


    /// <summary>
    /// Puts the starter items straight into Items, bypassing Add's merging, the capacity limit and
    /// the Change event.
    /// </summary>
    public void GiveStart()
    {
        Items.Add(new InvenotryItem {ResourceType = ResourceType.Cord, Count = 15, MaxCount = 30});
        Items.Add(new InvenotryItem {ResourceType = ResourceType.Cloth, Count = 15, MaxCount = 30 });
        // Wearables are PapperDollItem entries that carry the slot they fit and their starting
        // durability.
        Items.Add(new PapperDollItem { ResourceType = ResourceType.PilotHelmet, Count = 1, MaxCount = 1, SlotType = PapperDollSlotType.Helmet,Durability = 200 });
        Items.Add(new PapperDollItem { ResourceType = ResourceType.SurviveBag, Count = 1, MaxCount = 1,Durability = 150,SlotType = PapperDollSlotType.Bags});
        Items.Add(new PapperDollItem { ResourceType = ResourceType.HandFire, Count = 1, MaxCount = 1,Durability = 250,SlotType = PapperDollSlotType.Light});
        Items.Add(new MedicalItem {ResourceType = ResourceType.MedicKit, Count = 3, MaxCount = 5,HpRestore = 10,

            MedicalItemEffects = new[]
            { new MedicalItemEffect{Restore = 0.1f,Type = AggressiveEffectType.Biological},
                new MedicalItemEffect{Restore = 0.1f,Type = AggressiveEffectType.Bleeding},
                new MedicalItemEffect{Restore = 0.1f,Type = AggressiveEffectType.Radiation},}
        });
    }
    protected override void Start()
    {
        // base.Start loads the item sprites that PapperDoll later shares.
        base.Start();
        papperDoll = GetComponent<PapperDoll>();
        _control = GetComponent<PlayerControl>();
    }

    void OnGUI()
    {
        GUI.skin = GUIskin;
    }

    /// <summary>
    /// Drops items from the end of the list down to index Capacity, going backwards so each removal
    /// does not shift indices still to visit. For example, 13 items and capacity 15 lowered by 5:
    /// the items at 12, 11 and 10 are dropped, leaving 10.
    /// </summary>
    public void RemoveCapacity(int removed)
    {
        Capacity -= removed;
        if (Items.Count > Capacity)
        {
            for (int i = Items.Count - 1; i >= Capacity ; i--)
            {
                Drop(Items[i]);
            }

            
        }
        RaiseChange();
    }

    void DammageBags()
    {
       var jackets =GetComponentsInChildren<BagContainer>();
        foreach (var jacket in jackets)
        {
            jacket.Durability -= 0.5f;
        }
    }

    public override void Add(InvenotryItem item)
    {

        base.Add(item);
        DammageBags();
        
        


    }
   

    public void DropClick()
    {
        // Drop ignores a null selection, and the selection is cleared either way.
        Drop(SelectedItem);
        SelectedItem = null;
        DammageBags();

    }

    public void UseClick()
    {
        // One unit is taken only when PlayerControl reports the item was used; Take removes the
        // stack once it reaches 0.
        if (_control.Use(SelectedItem))
        {
            Take(SelectedItem,1);
            DammageBags();

        }
        RaiseChange();

    }

    public void SplitClick()
    {
        // The clone gets the larger half and the selected stack keeps the smaller; for example, 7
        // splits into 4 new and 3 kept. AddNew appends the new stack, or drops it when the
        // inventory is full.
        InvenotryItem newItem = SelectedItem.Clone();
        newItem.Count -= SelectedItem.Count / 2;
        SelectedItem.Count -= newItem.Count;
        AddNew(newItem);

    }

    public void BreakClick()
    {
        if (SelectedItem is PapperDollItem)
        {
            // A temporary instance of the item's prefab is created only to read its refuse type
            // and count, then destroyed. The refuse is added as a stack capped at 30, and one unit
            // of the selected item is taken. Items that are not PapperDollItem are left unchanged.
            var instance = (GameObject)Instantiate(Resources.Load(SelectedItem.ResourceType.ToString()));
            Add(new InvenotryItem() { ResourceType =instance.GetComponent<PapperDolObject>().RefuseType,Count = instance.GetComponent<PapperDolObject>().RefuseCount,MaxCount = 30 });
            Destroy(instance);
            
            Take(SelectedItem, 1);

         
        }


    }

    public void DropAll()
    {

        for (int i = 0; i <Items.Count ; i++)
        {

            InvenotryItem item = Items[i];
            // DropQuiet leaves the list alone, so the loop can index safely; the list is then
            // cleared once and a single Change is raised.
            DropQuiet(item);
        }
        Items.Clear();
        RaiseChange();
    }
}
