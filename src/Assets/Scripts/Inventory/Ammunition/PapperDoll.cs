/*
 * Tracks which item is worn in each PapperDollSlotType and keeps the worn GameObject, the player's
 * stats and the Inventory in step. PutOn instantiates the item's prefab and takes off whatever
 * occupies that slot. A per-slot Get method then parents the object under the slot's HostObject
 * and applies its effect: armor defence and protection, bag capacity, or a weapon or instrument
 * handed to PlayerControl. Taking off runs in reverse: RemoveItem copies the object's current
 * durability and charges back into the stored PapperDollItem and undoes its effect, a clone goes
 * to the Inventory, and the object is destroyed. Update periodically replaces broken worn objects
 * with their refuse material, and Change is raised by PutOn, the public PutOff and that breakage
 * handling.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Скрипт доступа к предметам, которые можно надеть
/// </summary>
public class PapperDoll : MonoBehaviour
{

    /// <summary>
    /// Видна ли доступная пользователю информация об игроке
    /// </summary>
    public bool ShowPaperDoll;


    /// <summary>
    /// Holds the Inventory's sprite array reference, taken in Start.
    /// </summary>
    public Sprite[] itemsTexture;

    /// <summary>
    /// Слоты надеваемых вещей
    /// </summary>
    public PapperDollSlot[] Slots;

    /// <summary>
    /// Вместо чего рисуется предмет в руках
    /// </summary>
    Vector2 handPos = new Vector2(0.12f,-0.09f);

    /// <summary>
    /// Слоты и какие вещи в них одеты
    /// </summary>
    public SerializableDictionary<PapperDollSlotType, PapperDollItem> ItemSlots = new SerializableDictionary<PapperDollSlotType, PapperDollItem>();

    /// <summary>
    /// Доступ к рюкзаку
    /// </summary>
    private Inventory inventory;


    /// <summary>
    /// Как часто проверять повреждения вещей
    /// </summary>
    public float CheckTime = 5.0f;

    /// <summary>
    /// Seconds counted toward the next durability check; Update resets it to 0 once it reaches
    /// CheckTime.
    /// </summary>
    private float timeToCheck = 0;

    /// <summary>
    /// Последний одетый слот
    /// </summary>
    public PapperDollSlotType? _selectedSlotType;

    private PlayerControl playerControl;

    /// <summary>
    /// Тут просто размер вложения
    /// </summary>
    private Vector2 scrollPosition;

    /// <summary>
    /// Gives ItemSlots one null entry per slot type, so any slot can be indexed directly and
    /// DropAll can count slots from it.
    /// </summary>
    public PapperDoll()
    {
        var values = Enum.GetValues(typeof(PapperDollSlotType));

        foreach (PapperDollSlotType slotItem in values)
        {
            ItemSlots.Add(slotItem,null);
        }

    }

    public event EventHandler StartEvent;
    public event EventHandler<EventArgs> Change;

    // Use this for initialization
    void Start()
    {
        inventory = GetComponent<Inventory>();
        playerControl = GetComponent<PlayerControl>();
        // Copies the reference to the sprite array that InventoryBase.Start assigns.
        itemsTexture = inventory.itemsTexture;
        // Raised after the component references are cached, so handlers run with the Inventory and
        // PlayerControl already available.
        if (StartEvent != null)
        {
            StartEvent(this, new EventArgs());
        }
    }



    /// <summary>
    /// Takes off the item in a slot, doing nothing for a null slot type or an empty slot. Raising
    /// Change is left to the caller.
    /// </summary>
    void PutOff(PapperDollSlotType? papperDollSlotType)
    {

        if (papperDollSlotType == null || ItemSlots[(PapperDollSlotType)papperDollSlotType] == null)
            return;


        // RemoveItem runs before the clone is made, so the clone carries the object's current
        // durability and charges and the item's bonuses are already undone.
        RemoveItem((PapperDollSlotType)papperDollSlotType);
        // The clone goes through Inventory.Add, so it may merge into a stack, take a new slot, or
        // be dropped in the world when the inventory is full.
        inventory.Add(ItemSlots[(PapperDollSlotType) papperDollSlotType].Clone());
        DestroyItem(papperDollSlotType);
        ItemSlots[(PapperDollSlotType) papperDollSlotType] = null;
        // Every PutOff clears the selected slot, even when a different slot was taken off.
        _selectedSlotType = null;

    }


    public void PutOff()
    {
        // Takes off the last slot put on; because _selectedSlotType is null afterwards, a second
        // call does nothing.
        PutOff(_selectedSlotType);
        RaiseChange();
    }




    /// <summary>
    /// Снять рюкзак
    /// </summary>
    /// <param name="item"></param>
    void RemoveBag(PapperDollSlotType item)
    {
        // Lowers inventory capacity by the bag's own capacity; Inventory.RemoveCapacity drops
        // whatever lies beyond the new limit.
        var bag = Slots.First(c => c.SlotType == item).HostObject.GetComponentInChildren<BagContainer>();
        inventory.RemoveCapacity(bag.Capacity);
    }
    /// <summary>
    /// Снять доспех
    /// </summary>
    /// <param name="item"></param>
    void RemoveArmor(PapperDollSlotType item)
    {
        // Copies durability back, then reverses GetArmorItem: defence is subtracted, and each
        // protection effect's Restore is taken off the first Survive protection entry of the same
        // type.
        var armor = Slots.First(c => c.SlotType == item).HostObject.GetComponentInChildren<Armor>();

        if(ItemSlots[item] == null)
            return;
        ItemSlots[item].Durability = armor.Durability;
        
        GetComponent<PlayerDammage>().Armor -= armor.Deffence;
        
        
        var protection = GetComponent<Survive>().Protection;
        foreach (var effect in protection)
        {
            // Armor without a Protection list only gives back its defence.
            if(armor.Protection == null)
                continue;
            foreach (var medicalItemEffect in armor.Protection)
            {
                if (medicalItemEffect.Type == effect.Type)
                {
                    effect.Restore -= medicalItemEffect.Restore;
                    break;
                }
            }
        }

       
    }

    /// <summary>
    /// Уничтожить выбранный предмет
    /// </summary>
    void DestroySelectedItem()
    {
        DestroyItem(_selectedSlotType);

    }

    /// <summary>
    /// Уничтожить определенный предмет
    /// </summary>
    /// <param name="selectedSlotType"></param>
    void DestroyItem(PapperDollSlotType? selectedSlotType)
    {
        // Expects a non-null slot type whose host holds a PapperDolObject child; it clears the
        // slot entry and destroys that child's GameObject.
        var gameObj = Slots.First(c => c.SlotType == selectedSlotType && selectedSlotType != null).HostObject.GetComponentInChildren<PapperDolObject>().gameObject;
        ItemSlots[(PapperDollSlotType) selectedSlotType] = null;
        Destroy(gameObj);
    }

    /// <summary>
    /// Снять огнестрельное оружие
    /// </summary>
    /// <param name="item"></param>
    void RemoveWeapon(PapperDollSlotType item)
    {
        // Saves durability and the remaining cartridges into the stored item so they return on the
        // next PutOn. When the slot entry is null, only the PlayerControl weapon is cleared.
        RangedWeapon weapon = Slots.First(c => c.SlotType == item).HostObject.GetComponentInChildren<RangedWeapon>();
        if (ItemSlots[item] != null)
        {
            ItemSlots[item].Durability = weapon.Durability;
            ItemSlots[item].Chardges = weapon.cartriges;
        }
        playerControl.SetRangetWeapon(null);
    }

    void RemoveInstrument(PapperDollSlotType item)
    {
        // Expects the slot entry to be set; it copies durability back and clears the PlayerControl
        // instrument.
        Instrument instrument = Slots.First(c => c.SlotType == item).HostObject.GetComponentInChildren<Instrument>();

        ItemSlots[item].Durability = instrument.Durability;
        playerControl.SetInstrument(null);
    }

    // Update is called once per frame
    void Update()
    {
        // Every CheckTime seconds (5 by default) all slots are scanned. The counter resets to 0,
        // so time beyond the threshold is not carried over.
        timeToCheck += Time.deltaTime;
        if (timeToCheck >= CheckTime)
        {
            timeToCheck = 0;
            foreach (PapperDollSlot papperDollSlot in Slots)
            {
              var  paperDollItems =papperDollSlot.HostObject.GetComponentsInChildren<PapperDolObject>();
                foreach (PapperDolObject dollItem in paperDollItems)
                {
                    if(dollItem == null) continue;
                    
                    // A worn object at durability 0 or below is replaced by its refuse. A stack of
                    // RefuseCount of RefuseType, with a maximum of 30, is spawned in the world,
                    // then the slot's effect is undone and the object destroyed; the item does not
                    // return to the inventory.
                    if (dollItem.Durability <= 0)
                    {
                        // Drop spawns the pickup, and its Remove does nothing because this stack
                        // was never in Items.
                        inventory.Drop(new InvenotryItem(){Count = dollItem.RefuseCount,ResourceType = dollItem.RefuseType,MaxCount = 30});
                        PapperDollSlotType slotType = papperDollSlot.SlotType;
                        RemoveItem(slotType);
                        DestroyItem(slotType);
                        RaiseChange();
                    }

                }

             
            }


        }
    }

    /// <summary>
    /// Снять определенный тип предмета
    /// </summary>
    /// <param name="slotType"></param>
   void RemoveItem(PapperDollSlotType slotType)
    {
        // Bags, Vest and BackPack change capacity; the five armor slots change defence and
        // protection; Weapon, Instrument and Light each have their own handler. Other slot types
        // have no effect to undo.
        if (new[] { PapperDollSlotType.Bags, PapperDollSlotType.Vest, PapperDollSlotType.BackPack }.Contains(slotType))
        {
            RemoveBag(slotType);

        }

        if (new[] { PapperDollSlotType.Armor, PapperDollSlotType.Legs, PapperDollSlotType.Helmet, PapperDollSlotType.Hands, PapperDollSlotType.Face }.Contains(slotType))
        {
            RemoveArmor(slotType);
        }
        if (slotType == PapperDollSlotType.Weapon)
        {
            RemoveWeapon(slotType);
        }
        if (slotType == PapperDollSlotType.Instrument)
        {
            RemoveInstrument(slotType);
        }

        if (slotType == PapperDollSlotType.Light)
        {
            RemoveLight(slotType);
        }

        

    }

   /// <summary>
   /// Снять фонарик
   /// </summary>
   /// <param name="item"></param>
    void RemoveLight(PapperDollSlotType item)
    {
        var light = Slots.First(c => c.SlotType == item).HostObject.GetComponentInChildren<HandLight>();
        if (ItemSlots[item] != null)
        {
            ItemSlots[item].Durability = light.Durability;
        }
    }
    /// <summary>
    /// Одеть предмет
    /// </summary>
    /// <param name="item"></param>
    public void PutOn(PapperDollItem item)
    {
       
        
       // The prefab is loaded by the ResourceType's name and instantiated before the old item is
       // taken off. It is not parented yet, so PutOff's search under the slot host finds only the
       // old object.
       GameObject instantiateObj = Instantiate(Resources.Load<GameObject>(item.ResourceType.ToString()));

        // The previous occupant, if any, returns to the inventory with its saved durability.
        PutOff(item.SlotType);
        _selectedSlotType = item.SlotType;



        // Each slot type routes to the Get method that parents the object and applies its effect.
        // A slot type with no case throws ArgumentOutOfRangeException after the prefab has already
        // been instantiated.
        switch (item.SlotType)
        {
            case PapperDollSlotType.Armor:
                GetArmorItem(instantiateObj, item);
                break;
            case PapperDollSlotType.Weapon:
                GetWeapon(instantiateObj, item);
                break;
            case PapperDollSlotType.Instrument:
                GetInstrument(instantiateObj, item);
                break;
            case PapperDollSlotType.Helmet:
                GetArmorItem(instantiateObj, item);
                break;
            case PapperDollSlotType.BackPack:
                GetBagItem(instantiateObj, item);
                break;
            case PapperDollSlotType.Face:
                GetArmorItem(instantiateObj, item);
                break;
            case PapperDollSlotType.Legs:
                GetArmorItem(instantiateObj, item);
                break;
            case PapperDollSlotType.Bags:
                GetBagItem(instantiateObj, item);
                break;
            case PapperDollSlotType.Hands:
                GetArmorItem(instantiateObj, item);
                break;
            case PapperDollSlotType.Vest:
                GetBagItem(instantiateObj, item);
                break;
            case PapperDollSlotType.Light:
                GetLightItem(instantiateObj, item);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // Recorded after the Get call, so the slot names the item only once its object is
        // attached.
        ItemSlots[item.SlotType] = item;

        // Durability goes onto the object's PapperDolObject, and a RangedWeapon also receives the
        // item's Chardges.
        instantiateObj.GetComponent<PapperDolObject>().Durability = item.Durability;
        if (instantiateObj.GetComponent<RangedWeapon>())
        {
            instantiateObj.GetComponent<RangedWeapon>().cartriges = item.Chardges;
        }
        RaiseChange();






    }

    /// <summary>
    /// Получить доспех
    /// </summary>
    /// <param name="instantiateObj"></param>
    /// <param name="item"></param>
    void GetArmorItem(GameObject instantiateObj, PapperDollItem item)
    {
        // Parents the armor, adds its defence, and adds each protection effect's Restore to the
        // first Survive entry of the same type; RemoveArmor subtracts the same amounts. For
        // example, 0.1 Radiation protection raises the Survive Radiation entry's Restore by 0.1
        // and lowers it by 0.1 again on removal.
        PapperDollSlot slot = Slots.First(c => c.SlotType == item.SlotType);

        var armor = instantiateObj.GetComponent<Armor>();
        armor.Durability = item.Durability;
        instantiateObj.transform.SetParent(slot.HostObject.transform, false);
        GetComponent<PlayerDammage>().Armor += armor.Deffence;

        var protection = GetComponent<Survive>().Protection;
        foreach (var effect in protection)
        {
            foreach (var medicalItemEffect in armor.Protection)
            {
                if (medicalItemEffect.Type == effect.Type)
                {
                    effect.Restore += medicalItemEffect.Restore;
                    break;
                }
            }
        }




    }
    /// <summary>
    /// Получить рюкзак
    /// </summary>
    /// <param name="instantiateObj"></param>
    /// <param name="item"></param>
    void GetBagItem(GameObject instantiateObj, PapperDollItem item)
    {


        // Parents the bag and raises inventory capacity by the bag's capacity; RemoveBag lowers it
        // again.
        PapperDollSlot slot = Slots.First(c => c.SlotType == item.SlotType);

        var bag = instantiateObj.GetComponent<BagContainer>();
        instantiateObj.transform.SetParent(slot.HostObject.transform, false);
        inventory.Capacity += bag.Capacity;


    }

    /// <summary>
    /// Получить фонарик
    /// </summary>
    /// <param name="light"></param>
    /// <param name="item"></param>
    void GetLightItem(GameObject light, PapperDollItem item)
    {


        // A light only needs parenting under its slot host, with no stat change.
        PapperDollSlot slot = Slots.First(c => c.SlotType == item.SlotType);

        light.transform.SetParent(slot.HostObject.transform, false);

    }
    /// <summary>
    /// Получить инструмент
    /// </summary>
    /// <param name="instrument"></param>
    /// <param name="item"></param>
    void GetInstrument(GameObject instrument, PapperDollItem item)
    {


        // The instrument prefab must carry both an Instrument and a Weapon component. Both get the
        // item's durability, and PlayerControl receives the object as its melee weapon and as its
        // instrument.
        PapperDollSlot slot = Slots.First(c => c.SlotType == item.SlotType);
        var thisInstrument = instrument.GetComponent<Instrument>();
        thisInstrument.Durability = item.Durability;
        var weapon = instrument.GetComponent<Weapon>();
        weapon.Durability = item.Durability;
        instrument.transform.SetParent(slot.HostObject.transform, false);

        playerControl.SetMeeleWeapon(weapon);
        playerControl.SetInstrument(thisInstrument);

    }

    /// <summary>
    /// Получить огнестрельное оружие
    /// </summary>
    /// <param name="weapon"></param>
    /// <param name="item"></param>
    void GetWeapon(GameObject weapon, PapperDollItem item)
    {


        // Restores durability and loaded cartridges from the item, then hands the weapon to
        // PlayerControl as its ranged weapon.
        PapperDollSlot slot = Slots.First(c => c.SlotType == item.SlotType);

        var shotWeapon = weapon.GetComponent<RangedWeapon>();
        shotWeapon.Durability = item.Durability;
        shotWeapon.cartriges = item.Chardges;
        weapon.transform.SetParent(slot.HostObject.transform, false);

        playerControl.SetRangetWeapon(shotWeapon);


    }

    /// <summary>
    /// Загразка слотов из базы
    /// </summary>
    /// <param name="papperDollItems"></param>
    public void LoadSlots(SerializableDictionary<PapperDollSlotType, PapperDollItem> papperDollItems)
    {
        
        // Each non-null saved item is put on through PutOn, which first takes off whatever the
        // slot holds and returns it to the inventory.
        foreach (var itemSlot in papperDollItems)
        {
            if(itemSlot.Value == null)
                continue;

            PutOn(itemSlot.Value);
        }
    }

    private void RaiseChange()
    {
        if (Change != null)
        {
            Change(this,new EventArgs());
        }
    }

    /// <summary>
    /// Выбросить все вещи
    /// </summary>
    public void DropAll()
    {
        // Casts each index from 0 to ItemSlots.Count-1 to a slot type, so it relies on slot type
        // values running from 0 without gaps. Each worn item is moved into the inventory through
        // PutOff rather than spawned in the world.
        for (int i = 0; i < ItemSlots.Count; i++)
        {
            PutOff((PapperDollSlotType)i);
        }
    }
}

/// <summary>
/// Serializable pairing of a slot type with the scene object that worn items of that slot are
/// parented under.
/// </summary>
[Serializable]
public class PapperDollSlot
{
    public PapperDollSlotType SlotType;

    public GameObject HostObject;
}
