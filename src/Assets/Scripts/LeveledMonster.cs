/*
 * A monster that equips itself according to the Level of the GenerateTerrain on its parent. For
 * each equipment slot it picks a random item type among level entries between half the level and
 * the level, and attaches it to the slot's host. For armour, it raises its damage component's
 * armour by the defence of the pieces attached. It also darkens two groups of sprite renderers by
 * separate random amounts. MonsterEquipment, ResourceTypeByLevel and EnemyEquipiment are the
 * serializable data describing these choices.
 */
using System;
using UnityEngine;
using System.Linq;

public class LeveledMonster : EquipedMonster
{
    
    public string[] EquipimentTypes;
    public EnemyEquipiment[] Equipiment;
    public EnemyEquipiment[] Loot;
    public EnemyEquipiment Weapons;
    public EnemyEquipiment Instruments;

    public SpriteRenderer[] LowPart;
    public SpriteRenderer[] HighPart;

    private int _level;
    public bool IsNeedGenerate = true;
    protected override void Start()
    {
        // Requires the parent to carry GenerateTerrain. The level is stored before base.Start
        // runs.
        _level = transform.parent.gameObject.GetComponent<GenerateTerrain>().Level;
	    base.Start();
        Colorise(LowPart);
        Colorise(HighPart);
    }

    private void Colorise(SpriteRenderer[] part)
    {
        // One shift is drawn per call, subtracting 0 to 0.5 from each channel, so every renderer
        // in a group darkens alike. The three-argument Color constructor sets alpha back to 1.
        var colorShift = new Vector3(-UnityEngine.Random.Range(0f, 0.5f), -UnityEngine.Random.Range(0f, 0.5f), -UnityEngine.Random.Range(0f, 0.5f));
        foreach (SpriteRenderer spriteRenderer in part)
        {
            spriteRenderer.color = new Color(spriteRenderer.color.r + colorShift.x, spriteRenderer.color.g + colorShift.y, spriteRenderer.color.b + colorShift.z);
        }

    }

    protected override void GiveRanged()
    {
        var resourceType = GetResourceType(_level, Weapons);
        // No variant for this level, or no attached object, ends the call quietly. Ammo loot is
        // added only for a weapon actually attached.
        if (!resourceType.HasValue) return; 
        var attachObject = AttachObject(resourceType.Value, Weapons.Host);
        if (!attachObject) return;
        AddWeaponAmmoLoot(attachObject);

    }

    protected override void GiveInstrument()
    {
        var resourceType = GetResourceType(_level, Instruments);
        if (!resourceType.HasValue) return;
        Debug.Log(resourceType.Value);
        AttachObject(resourceType.Value, Instruments.Host);
    }

    protected override void GiveArmor()
    {
        // Integer Random.Range excludes its upper bound, so between 2 and EquipimentTypes.Length
        // slots are filled, taken from the start of Equipiment.
        var count = UnityEngine.Random.Range(2, EquipimentTypes.Length + 1);
        float deffence = 0;
        for (int i = 0; i < count; i++)
        {
            var resourceType = GetResourceType(_level, Equipiment[i]);
            if (!resourceType.HasValue) continue;
            var attachObject = AttachObject(resourceType.Value, Equipiment[i].Host);
            if (!attachObject) continue; 
            deffence += attachObject.GetComponent<Armor>().Deffence;

        }
        // A quarter of the summed defence is added: two pieces of defence 2 give BaseArmor + 1.
        dammage.Armor = BaseArmor + deffence / 4;
    }

    private ResourceType? GetResourceType(int level, EnemyEquipiment equipiment)
    {
        // An entry qualifies when level/2 <= Level <= level, halved as integers: at level 7,
        // entries for levels 3 to 7 count. Returns null when none qualify.
        if (GetVariantsCount(level, equipiment) < 1) return null;
        int number = UnityEngine.Random.Range(0, GetVariantsCount(level, equipiment));
        // The random index runs over the flattened items of all qualifying entries, so each item
        // type listed has an equal chance.
        return equipiment.EqupimentByLevel.Where(c => c.Level <= level && c.Level >= level / 2).SelectMany(c => c.Items).ToList()[number];
    }

    private int GetVariantsCount(int level, EnemyEquipiment equipiment)
    {
        // Counts the items across all qualifying entries, or returns 0 when no entry qualifies.
        return equipiment.EqupimentByLevel.Any(c => c.Level <= level && c.Level >= level / 2) ? equipiment.EqupimentByLevel.Where(c => c.Level <= level && c.Level >= level / 2).SelectMany(x => x.Items).Count() : 0;
    }

    protected override void Update()
    {
	    base.Update();
    }
}

[Serializable]
public class MonsterEquipment  
{
    public ResourceType ResourceType;
    public Transform Host;
}

[Serializable]
public class ResourceTypeByLevel
{
    public int Level;
    public ResourceType[] Items;

}

[Serializable]
public class EnemyEquipiment
{
    public Transform Host;
    /// <summary>
    /// Per-level lists of item types this slot can receive.
    /// </summary>
    public ResourceTypeByLevel[] EqupimentByLevel;

    public string Place;
}
