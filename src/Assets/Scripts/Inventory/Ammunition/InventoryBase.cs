/*
 * Holds a list of item stacks limited to Capacity entries, and raises Change after its mutations
 * so listeners can refresh. Add merges an incoming item into a partly filled stack of the same
 * type and passes any remainder to AddNew, which appends a separate stack. Anything that does not
 * fit becomes a world pickup through Drop and DropQuiet. Spent, the two Take overloads and Count
 * consume or measure stacks by ResourceType. Items are stored by reference, so the objects handed
 * in become the stacks and are changed in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InventoryBase : MonoBehaviour
{

    /// <summary>
    /// Список предметов инветаря
    /// </summary>
    public List<InvenotryItem> Items = new List<InvenotryItem>();

    

    public Sprite[] itemsTexture;

    public GUISkin GUIskin;


    protected GUIStyle _guiStyle;

    /// <summary>
    /// Вместимость инвентаря
    /// </summary>
    public int Capacity = 15;

    /// <summary>
    /// Звук выбрасывания предмета
    /// </summary>
    public AudioClip DropClip;

    /// <summary>
    /// Звук перезарядки
    /// </summary>
    public AudioClip UseClip;

    /// <summary>
    /// Выбранный предмет
    /// </summary>
    public InvenotryItem SelectedItem;

    

    /// <summary>
    /// Raised after each change to the stored stacks.
    /// </summary>
    public event EventHandler<EventArgs> Change;

    // Use this for initialization
    protected virtual void Start()
    {
        // Sized to the number of ResourceType values, so a type's position in the enum indexes its
        // sprite.
        itemsTexture = new Sprite[Enum.GetValues(typeof(ResourceType)).Length];
        _guiStyle = new GUIStyle() {fontSize = 12,normal = new GUIStyleState(){textColor = Color.white}};


        for (int i = 0; i < Enum.GetValues(typeof(ResourceType)).Length; i++)
        {
            // Index i is formatted as at least two digits; for example, 7 loads ResourceItem/07.
            itemsTexture[i] = Resources.Load<Sprite>(String.Format("ResourceItem/{0:00}", i));
            
        }
    }

    /// <summary>
    /// Appends the item as its own stack without merging. A negative count is ignored. A zero
    /// count, or a full inventory, sends the item to Drop, which spawns it in the world.
    /// </summary>
    public virtual void AddNew(InvenotryItem item)
    {
        if (GetComponent<AudioSource>())
            GetComponent<AudioSource>().PlayOneShot(UseClip);

        if (item.Count < 0) return;

        if (item.Count > 0 && Items.Count < Capacity)
        {
            
            Items.Add(item);
            RaiseChange();
        }
        else
        {
            Drop(item);
            RaiseChange();
        }
    }

    /// <summary>
    /// Добавить ресурс в инвентарь
    /// </summary>
    /// <param name="item"></param>
    public virtual void Add(InvenotryItem item)
    {
        if (GetComponent<AudioSource>())
            GetComponent<AudioSource>().PlayOneShot(UseClip);

        // Counts below 1 are ignored after the sound has already played.
        if (item.Count < 1) return;

        // Only the first partly filled stack of the same type is used. If the whole count fits, it
        // is merged and the item is zeroed; otherwise that stack is topped up and the rest becomes
        // a new stack through AddNew. For example, a 25/30 stack and 12 incoming: 5 fill the stack
        // and a new stack of 7 is added.
        foreach (InvenotryItem owned in Items.Where(c => c.ResourceType == item.ResourceType && c.Count < c.MaxCount))
        {
            if(item.Count < 0)
                break;
            if (owned.Count + item.Count <= owned.MaxCount)
            {
                owned.Count += item.Count;
                item.Count = 0;

                RaiseChange();
                return;
            }
            item.Count -= owned.MaxCount - owned.Count;
            owned.Count = owned.MaxCount;
            AddNew(item);
            
            RaiseChange();
            // Returning right after AddNew ends the enumeration over Items, which AddNew may have
            // just grown.
            return;


        }

        // With no partly filled stack of this type, the item is stored as a new stack if a slot is
        // free, and dropped otherwise.
        if (item.Count > 0 && Items.Count < Capacity)
        {
            Items.Add(item);
            RaiseChange();

        }
        else
        {
            Drop(item);
            RaiseChange();
        }


        
    }

    /// <summary>
    /// Выбросить предмет
    /// </summary>
    /// <param name="drop"></param>
    public void Drop(InvenotryItem drop)
    {
        if (drop == null) return;

        DropQuiet(drop);
     

        // Remove has no effect on an item that is not in Items, so items that were never stored
        // can also be dropped this way.
        Items.Remove(drop);
        RaiseChange();
    }

    /// <summary>
    /// Spawns the pickup without touching Items or raising Change, for callers that clear the list
    /// themselves.
    /// </summary>
    protected void DropQuiet(InvenotryItem drop)
    {
        if (drop == null) return;

        var gameObj = Instantiate(Resources.Load<GameObject>("Drop"));
        gameObj.GetComponent<DropItem>().Item = drop;
        // The drop point is 0.3 units along x, scaled by the holder's localScale.x, so a negative
        // scale puts it on the other side.
        Vector2 dropPosition = new Vector2(transform.position.x + 0.3f * transform.localScale.x,transform.position.y);

        // The pickup is parented to the biome object that World returns for that x, then shifted
        // by up to 0.1 horizontally and raised by 0.2.
        gameObj.transform.parent = GetComponentInParent<World>().GetBiom(dropPosition.x).transform;
        gameObj.transform.position = new Vector2(dropPosition.x + UnityEngine.Random.Range(-0.1f, 0.1f), dropPosition.y + 0.2f);
        AudioSource.PlayClipAtPoint(DropClip, gameObj.transform.position);
    }



    /// <summary>
    /// Потратить ресурс
    /// </summary>
    /// <param name="type"></param>
    /// <param name="count"></param>
    public void Spent(ResourceType type, int count)
    {
        // Draws from the first stack of the type until count is met or no stack is left. Take
        // returns the shortfall and removes emptied stacks, so the search repeats. For example,
        // stacks of 4 and 10 with count 6: the 4-stack is removed with 2 still owed, then the
        // 10-stack drops to 8.
        var resource = Items.FirstOrDefault(r => r.ResourceType == type);
        while (resource != null && count > 0)
        {
            count = Take(resource, count);
            resource = Items.FirstOrDefault(r => r.ResourceType == type);
        }



        
    }


    /// <summary>
    /// Takes count from one stack and returns how many units it could not cover. A stack that
    /// reaches 0 or falls short is removed. A null item returns 0.
    /// </summary>
    public int Take(InvenotryItem item, int count)
    {
        if (item == null)
            return 0;
        if (item.Count >= count)
        {
            item.Count -= count;
            if (item.Count == 0)
            {
                Items.Remove(item);
            }
           
           
            RaiseChange();
            return 0;
        }
        int rest = count - item.Count;
        Items.Remove(item);
       
        RaiseChange();
        return rest;




    }

    /// <summary>
    /// Получить определенный ресурс
    /// </summary>
    /// <param name="bulleType"></param>
    /// <param name="needToReload"></param>
    /// <returns></returns>
    public ResourceBundle Take(ResourceType bulleType, int needToReload)
    {
        // Walks the stacks in list order, drawing from each matching stack until needToReload is
        // met, and returns what was gathered, which can be less than asked or 0. For example, need
        // 5 with stacks of 3 and 10: 3 and then 2 are taken, leaving 8.
        ResourceBundle ammunition = new ResourceBundle {ResourceType = bulleType};
        foreach (InvenotryItem resource in Items)
        {

            if (resource.ResourceType == bulleType)
            {
                if (resource.Count >= needToReload)
                {

                    resource.Count -= needToReload;
                    ammunition.Count += needToReload;
                    needToReload = 0;
                }
                else
                {
                    needToReload -= resource.Count;
                    ammunition.Count += resource.Count;
                    resource.Count = 0;
                }


            }
            if (needToReload <= 0)
                break;
        }

        // Emptied stacks are removed only after the loop, because the list cannot change during
        // the foreach.
        Items.RemoveAll( c => c.Count < 1);
       
        RaiseChange();
        return ammunition;
    }

    /// <summary>
    /// Подсчет колличества ресурсов определенного типа
    /// </summary>
    /// <param name="resourceType"></param>
    /// <returns></returns>
    public int Count(ResourceType resourceType)
    {
        try
        {
            // Sum over int throws on overflow; that exception, and any other, is reported as 0.
            return Items.Where(c => c.ResourceType == resourceType).Sum(c => c.Count);
        }
        catch (Exception)
        {
            return 0;

        }
    }

    protected void RaiseChange()
    {
        if (Change != null)
        {
            Change(this, new EventArgs());
        }
    }

    /// <summary>
    /// Removes the item from the list without spawning a pickup, and clears the selection.
    /// </summary>
    public void PutToContainer(InvenotryItem selectedItem)
    {
        Items.Remove(selectedItem);
        SelectedItem = null;
        RaiseChange();
    }
}
