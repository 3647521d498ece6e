/*
 * Arms a Zombee-derived mob when it starts: after the base Start it caches Dammage, then runs
 * GiveArmor, GiveInstrument and GiveRanged in that order. Only afterwards does it look up the
 * RangedWeapon and Instrument among its children, so anything those steps attached is found, and
 * an instrument replaces the melee weapon. Each Update, once the player is found and the mob is
 * alive, it fires at the player.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Монстр, которого при старте снаряжают бронёй, инструментом и оружием
/// </summary>
public abstract class EquipedMonster : Zombee
{
    public float BaseArmor = 1;

    protected Dammage dammage;

    protected RangedWeapon rangedWeapon;

    protected override void Start()
    {
        base.Start();
        dammage = GetComponent<Dammage>();
        GiveArmor();
        GiveInstrument();
        GiveRanged();
        rangedWeapon = GetComponentInChildren<RangedWeapon>();
        var instrument = GetComponentInChildren<Instrument>();
        if (instrument)
            weapon = instrument.gameObject;
    }

    protected abstract void GiveArmor();

    protected abstract void GiveInstrument();

    protected abstract void GiveRanged();

    /// <summary>
    /// Returns null when no prefab is registered under the type's name.
    /// </summary>
    protected GameObject AttachObject(ResourceType type, Transform host)
    {
        var prefab = Resources.Load<GameObject>(type.ToString());
        if (!prefab)
            return null;
        var item = Instantiate(prefab);
        item.transform.SetParent(host, false);
        return item;
    }

    /// <summary>
    /// Adds a clone of the World item matching the weapon's ammo to the bot's drop list; does
    /// nothing when the object is not ranged.
    /// </summary>
    protected void AddWeaponAmmoLoot(GameObject attached)
    {
        var ranged = attached.GetComponent<RangedWeapon>();
        var ammo = ranged ? World.Items.FirstOrDefault(c => c.ResourceType == ranged.GetAmmo()) : null;
        if (ammo != null)
            GetComponent<BotDrop>().Items.Add(ammo.Clone());
    }

    protected override void Update()
    {
        base.Update();
        if (playerIsFound && Player && rangedWeapon && control.HitPoints > 0)
            rangedWeapon.Fire(Player.transform.position, Time.deltaTime);
    }
}
