/*
 * Enumerates eleven equipment slots; PlayerSaveData keys its saved equipped items by these values.
 */
using UnityEngine;

public enum PapperDollSlotType
{
    Armor,
    Weapon,
    Instrument,
    Helmet,
    BackPack,
    Face,
    Legs,
    Bags,
    Hands,
    Vest,
    Light
}
