/*
 * Storage inventory that swaps items with the inventory passed to Open. Open toggles the open
 * state and shows or hides that inventory to match. Take, Put and TakeAll move items between the
 * two and need Open to have run first, since _inventory is set only there.
 */
using UnityEngine;

public class Container : InventoryBase
{

    public bool IsContainerOpen;

    InventoryBase _inventory;

    public Vector2 Position
    {
        get
        {
            // Screen-space position, for placing container UI next to the object.
            return Camera.main.WorldToScreenPoint(transform.position);
        }
    }

    public void Take()
    {
        _inventory.Add(SelectedItem);
        Items.Remove(SelectedItem);
        SelectedItem = null;
    }

    public void Put()
    {

        if (_inventory.SelectedItem != null)
        {
            Add(_inventory.SelectedItem);
            // Item is added here first, then the source inventory removes it through
            // PutToContainer.
            _inventory.PutToContainer(_inventory.SelectedItem);
        }

    }

    public void TakeAll()
    {
        foreach (var invenotryItem in Items)
        {
            _inventory.Add(invenotryItem);
        }
        // Items are cleared once after the loop rather than removed inside it, because a list
        // can't change while being enumerated.
        Items.Clear();
    }

    public void Open(Inventory inventory)
    {
        IsContainerOpen = !IsContainerOpen;
        inventory.ShowInventory = IsContainerOpen;
        _inventory = inventory;
    }

    public void Close()
    {
        IsContainerOpen = false;
    }

}
