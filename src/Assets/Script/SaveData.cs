/*
 * Describes a whole saved game as plain public members that System.Xml.Serialization can write and
 * read: terrain maps, game time, placed world objects, mobs, teleports, transports and the player.
 * Containers and transports build on BuildingSaveData, so every placed object shares position,
 * prefab, biome and flip fields. The item lists and fields carry attributes naming each
 * InvenotryItem subclass they may hold, because XmlSerializer only accepts derived instances whose
 * types it has been told about.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[System.Serializable]
public class SaveData
{


    public int[] HeightMap;

    public TerrainSaveData[] BiomMap;

    public float GameTime;

    public List<ResourceSaveData> Resources;

    public List<BuildingSaveData> Buildings;

    public List<DropSaveData> Drops;

    public List<ContainerSaveData> Containers;

    public List<MobSaveData> Mobs;

    public PlayerSaveData PlayerSaveData;

    public List<Teleport> Teleports;

    public List<TransportSaveData> Transports { get; set; }
}

public class ContainerSaveData : BuildingSaveData
{
    /// <summary>
    /// Each XmlArrayItem names one allowed subclass; an item of an unlisted derived type would make
    /// XmlSerializer fail on this list.
    /// </summary>
    [XmlArrayItem(typeof(PapperDollItem)), XmlArrayItem(typeof(BuidingItem)), XmlArrayItem(typeof(MedicalItem)), XmlArrayItem(typeof(ReceptItem)), XmlArrayItem(typeof(FoodItem)), XmlArrayItem(typeof(InvenotryItem))]
    public List<InvenotryItem> Items;
}

public class TerrainSaveData
{
    public int Index;

    public int StartIndex;
    public int Width;

}

public class DropSaveData
{
    public UnityEngine.Vector2 Position;

    /// <summary>
    /// Listing every subclass lets this single field hold any of them.
    /// </summary>
    [XmlElement(typeof(InvenotryItem)), XmlElement(typeof(PapperDollItem)), XmlElement(typeof(BuidingItem)), XmlElement(typeof(MedicalItem)), XmlElement(typeof(ReceptItem)), XmlElement(typeof(FoodItem))]
    public InvenotryItem Item;

    public int BiomIndex;
}

public class ResourceSaveData
{
    public UnityEngine.Vector2 Position;

    public int BiomIndex;

    /// <summary>
    /// A resource can store several resource types, one count per entry.
    /// </summary>
    public List<StoreResourceSaveData> ResourceAmont;

    public string Prefab;
}

public class StoreResourceSaveData
{

    public int ResourceCount;

    public ResourceType ResourceType;
}

public class BuildingSaveData
{
    public UnityEngine.Vector2 Position;
    public string Prefab;
    public int BiomIndex;
    public float Flip;


}

public class PlayerSaveData
{
    [XmlArrayItem(typeof(PapperDollItem)), XmlArrayItem(typeof(BuidingItem)), XmlArrayItem(typeof(MedicalItem)), XmlArrayItem(typeof(ReceptItem)), XmlArrayItem(typeof(FoodItem)), XmlArrayItem(typeof(InvenotryItem))]
    public List<InvenotryItem> Inventory;

    /// <summary>
    /// Dictionary keys are unique, so at most one item per slot is saved.
    /// </summary>
    public SerializableDictionary<PapperDollSlotType, PapperDollItem> PapperDoll;
    public List<Recept> Crafting;

    public UnityEngine.Vector2 Position;
    public float Hp;
    public float SummaryDammage;

    public List<AggressiveEffets> Effects;
    public float Hunger;

    public UnityEngine.Vector2 Respawn;


}

public class MobSaveData
{
    public UnityEngine.Vector2 Position;

    public string Prefab;

    public int BiomIndex;

    public float Hp;

    public float Bleeding;

    public List<StoreResourceSaveData> Resources;

    public float Armor;
    public float SummaryDammage;

}
