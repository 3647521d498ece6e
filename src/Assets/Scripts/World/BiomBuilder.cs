/*
 * Populates a stretch of generated terrain with multi-floor buildings assembled from prefab parts,
 * and fills containers inside them and in nearby vehicles with random loot. The static constructor
 * builds one shared list of recipe items the first time the type is used. Generate, which
 * something else must call, merges the per-instance loot arrays, then walks the terrain left to
 * right looking for flat runs and hands each accepted run to GenerateBuilding. GenerateBuilding
 * picks one prefab set per building, stacks its floors and places each tile's platform, stair,
 * wall, edge pieces, roof and optional container through PutColumn, PutContainer and the two
 * PutPart overloads. PutContainer and PutTransport draw from the merged list and the static recipe
 * list, so the merge at the top of Generate has to run before any building is placed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene component whose public arrays are prefab pools and loot tables set in the inspector.
/// Several pools are read with an index drawn from another pool, so they are paired by position and
/// must be at least as long as their partner.
/// </summary>
public class BiomBuilder : MonoBehaviour
{
    /// <summary>
    /// Replaced in Generate by GetComponent on this same GameObject, so any inspector value is
    /// overwritten and a GenerateTerrain must sit next to this component.
    /// </summary>
    public GenerateTerrain terrain;
    /// <summary>
    /// Platform tiles. The index drawn here also selects the Stairs entry, so Stairs needs at least
    /// as many entries as Basements.
    /// </summary>
    public GameObject[] Basements;
    /// <summary>
    /// One entry is chosen per building and used for every inner boundary between tiles that does
    /// not get a door.
    /// </summary>
    public GameObject[] Columns;
    /// <summary>
    /// The index drawn from Walls also selects the Windows entry, so Windows must be at least as
    /// long as Walls. Walls go on odd tiles and windows on even tiles.
    /// </summary>
    public GameObject[] Walls;
    /// <summary>
    /// The index drawn from Doors also selects the SideWalls entry, so SideWalls must be at least
    /// as long as Doors.
    /// </summary>
    public GameObject[] Doors;
    /// <summary>
    /// One roof prefab is chosen per building and repeated across every tile of the top floor.
    /// </summary>
    public GameObject[] Roof;
    public GameObject[] Windows;
    /// <summary>
    /// Each prefab needs a Container on its root object, because PutContainer uses GetComponent
    /// rather than GetComponentInChildren. Through PutPart it also needs a Builder.
    /// </summary>
    public GameObject[] Containers;
    /// <summary>
    /// Paired with Basements by index rather than drawn on its own.
    /// </summary>
    public GameObject[] Stairs;
    /// <summary>
    /// Paired with Doors by index; used on outer edges above the ground floor.
    /// </summary>
    public GameObject[] SideWalls;
    /// <summary>
    /// Every entry is tried once per building with a 3-in-10 chance, so one building can get
    /// several vehicles or none. Each prefab needs a Container on itself or a child.
    /// </summary>
    public GameObject[] Transport;

    /// <summary>
    /// Upper bound for floors. Each building draws from Levels / 2 to Levels inclusive and then
    /// rounds up to a multiple of PlatformByLevel, so the result can exceed Levels: with Levels 5
    /// and PlatformByLevel 2 a draw of 5 becomes 6.
    /// </summary>
    public int Levels;
    /// <summary>
    /// This and the other four loot arrays are appended into loot by Generate. Every entry in the
    /// merged list is equally likely, so a longer array gets proportionally more picks.
    /// </summary>
    public InvenotryItem[] SimpleLoot;
    public MedicalItem[] MedicalLoot;
    public PapperDollItem[] PapperDollLoot;
    public BuidingItem[] BuidingLoot;
    /// <summary>
    /// Merged loot pool, filled only in Generate. PutContainer and PutTransport index it with
    /// Random.Range(0, loot.Count), so it must not be empty by the time a building or vehicle is
    /// placed.
    /// </summary>
    List<InvenotryItem> loot = new List<InvenotryItem>();
    /// <summary>
    /// Chance per tile, in percent, of trying a container. Random.Range(1, 100) returns 1 to 99, so
    /// 30 passes on 30 of 99 values and any value of 99 or more always passes.
    /// </summary>
    public int BoxPercent = 30;

    /// <summary>
    /// Maximum number of buildings one Generate call places; zero or less places none.
    /// </summary>
    public int BuildingMaxCount;
    /// <summary>
    /// Countdown copied from BuildingMaxCount at the start of Generate and decremented on each
    /// placed building.
    /// </summary>
    private int buildingCount;

    /// <summary>
    /// Static, so one list is shared by every BiomBuilder in the scene. It is filled once by the
    /// static constructor and later entries are only read through Clone.
    /// </summary>
    public static List<ReceptItem> ReceptLoot;
    /// <summary>
    /// Also merged into loot, after the other four arrays.
    /// </summary>
    public FoodItem[] FoodLoot;

    /// <summary>
    /// Widest building in tiles, exclusive. Generate draws from BuildingWidth / 2 up to
    /// BuildingWidth - 1: 8 gives 4 to 7, and 1 gives 0.
    /// </summary>
    public int BuildingWidth;
    /// <summary>
    /// Gap in tiles. It is added both to the start tile and to the scan cursor after a building, so
    /// consecutive buildings are at least this far apart.
    /// </summary>
    public int BuildingDistance;
    /// <summary>
    /// Floors per platform. 1 puts a platform under every floor, 2 under every other floor, and so
    /// on. It also sets the vertical offsets and is used as a modulus, so it has to be at least 1.
    /// </summary>
    public int PlatformByLevel = 1;

    /// <summary>
    /// An inner boundary after tile index n gets a door when n + 1 is a multiple of this. With the
    /// default of 1000, any building narrower than 1000 tiles gets columns only.
    /// </summary>
    public int RoomTileCount = 1000;
    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Runs once, before the first instance is created or any static member is read, so ReceptLoot
    /// is ready before any Generate call.
    /// </summary>
    static BiomBuilder()
    {
        GetRecepts();
    }

    /// <summary>
    /// Builds every recipe as data. Each has a Components map of resource type to amount, a
    /// SpentTime, a Result item template and optionally IsNeedWorckBench. Some results are
    /// ingredients of later recipes: Cord feeds tools, armour and packs, Nail (from MetalSlugs)
    /// feeds wooden building parts, Powder feeds cartridges and bullets, and GunBolt, GunBarrel,
    /// GunSpring and GunPiston feed the hand-made firearms.
    /// </summary>
    private static void GetRecepts()
    {
        // The 31 recipes in this list are wrapped in ReceptItem with an object initializer below.
        // The 32 added after that go through ReceptItem's constructor, giving 63 recipe items in
        // all.
        List<Recept> list = new List<Recept>()
        {
            new Recept()
            {
                // Maps one Lether to a Cord result with Count 3 and MaxCount 30. The Cord this
                // produces appears as an ingredient in many later recipes.
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Lether,1 }
                },
                SpentTime = 10,
                Result = new InvenotryItem()
                {
                    Count =3,
                    MaxCount = 30,
                    ResourceType = ResourceType.Cord
                }
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Nylon, 1 },
                    {ResourceType.Gum, 1 },
                    {ResourceType.Sulfur, 1 },
                },
                SpentTime = 10,
                Result = new InvenotryItem()
                {
                    Count = 1,
                    MaxCount = 30,
                    ResourceType = ResourceType.ResinCloth
                }
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.MetalSlugs, 1 },
                },
                SpentTime = 10,
                Result = new InvenotryItem()
                {
                    Count = 15,
                    MaxCount = 30,
                    ResourceType = ResourceType.Nail,
                },
                IsNeedWorckBench = true
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Cord, 1 },
                    {ResourceType.Wood, 2 },
                    {ResourceType.Stone, 2 },
                },
                Result = new PapperDollItem()
                {
                    Count = 1,
                    MaxCount = 1,
                    ResourceType = ResourceType.StoneHatchet,
                    SlotType = PapperDollSlotType.Instrument,
                    Durability = 50,
                },
                SpentTime = 10
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Cord, 1 },
                    {ResourceType.Wood, 1 },
                    {ResourceType.Stone, 1 },
                },
                Result = new PapperDollItem()
                {
                    Count = 1,
                    MaxCount = 1,
                    ResourceType = ResourceType.StoneSpear,
                    SlotType = PapperDollSlotType.Instrument,
                    Durability = 25
                },
                SpentTime = 10
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Wood, 2 },
                    {ResourceType.Stone, 1 },
                    {ResourceType.Cord, 1 },
                    {ResourceType.Gum, 1 },
                },
                Result = new InvenotryItem()
                {
                    Count = 5,
                    MaxCount = 30,
                    ResourceType = ResourceType.Arrow
                },
                SpentTime = 10
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Wood, 3 },
                    {ResourceType.Gum, 1 },
                    {ResourceType.Cord, 3 },
                },
                Result = new PapperDollItem()
                {
                    Count = 1,
                    MaxCount = 1,
                    ResourceType = ResourceType.WoodCrossbow,
                    SlotType = PapperDollSlotType.Weapon,
                    Durability = 15
                },
                SpentTime = 20
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Wood, 5 },
                    {ResourceType.Cord, 2 },
                },
                Result = new BuidingItem()
                {
                    Count = 1,
                    MaxCount = 10,
                    ResourceType = ResourceType.WoodFence,
                },
                SpentTime = 20
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Wood, 4 },
                    {ResourceType.Nail, 2 },
                },
                Result = new BuidingItem()
                {
                    Count = 1,
                    MaxCount = 10,
                    ResourceType = ResourceType.WoodBasement,
                },
                SpentTime = 20
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Wood, 3 },
                    {ResourceType.Nail, 1 },
                },
                Result = new BuidingItem()
                {
                    Count = 1,
                    MaxCount = 10,
                    ResourceType = ResourceType.WoodColumn,
                },
                SpentTime = 20
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Wood, 5 },
                    {ResourceType.Nail, 3 },
                },
                Result = new BuidingItem()
                {
                    Count = 1,
                    MaxCount = 10,
                    ResourceType = ResourceType.WoodWall,
                },
                SpentTime = 20
            },
                        new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Wood, 6 },
                    {ResourceType.Stone, 1 },
                    {ResourceType.Cord, 4 },
                },
                Result = new BuidingItem()
                {
                    Count = 1,
                    MaxCount = 10,
                    ResourceType = ResourceType.WoodGate,
                },
                SpentTime = 20
            },
                        new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Wood, 3 },
                    {ResourceType.Stone, 2 },
                },
                Result = new BuidingItem()
                {
                    Count = 1,
                    MaxCount = 1,
                    ResourceType = ResourceType.CampFire,
                },
                SpentTime = 10
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Wood, 4 },
                    {ResourceType.Nail, 4 },
                },
                Result = new BuidingItem()
                {
                    Count = 1,
                    MaxCount = 10,
                    ResourceType = ResourceType.WoodBox,
                },
                SpentTime = 10
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Wood, 4 },
                    {ResourceType.Lether, 2 },
                    {ResourceType.Stone, 12 },
                    {ResourceType.IronOre, 2 },
                },
                Result = new BuidingItem()
                {
                    Count = 1,
                    MaxCount = 1,
                    ResourceType = ResourceType.Furnance,
                },
                SpentTime = 10
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Wood, 6 },
                    {ResourceType.Nail, 4 },
                    {ResourceType.Lether, 1 },
                },
                Result = new BuidingItem()
                {
                    Count = 1,
                    MaxCount = 10,
                    ResourceType = ResourceType.WoodDoor,
                },
                SpentTime = 10
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Wood, 6 },
                    {ResourceType.Nail, 3 },
                },
                Result = new BuidingItem()
                {
                    Count = 1,
                    MaxCount = 10,
                    ResourceType = ResourceType.WoodRoof,
                },
                SpentTime = 10
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Cloth, 3 },
                },
                Result = new PapperDollItem()
                {
                    Count = 1,
                    MaxCount = 10,
                    ResourceType = ResourceType.Respirator,
                    Durability = 20,
                    SlotType = PapperDollSlotType.Face
                },
                SpentTime = 20
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Lether, 3 },
                    {ResourceType.Cord, 2 },
                    {ResourceType.Cloth, 1 },
                },
                Result = new PapperDollItem()
                {
                    Count = 1,
                    MaxCount = 10,
                    ResourceType = ResourceType.LetherBodyArmor,
                    Durability = 50,
                    SlotType = PapperDollSlotType.Armor,
                },
                SpentTime = 10
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Lether, 2 },
                    {ResourceType.Cord, 1 },

                },
                Result = new PapperDollItem()
                {
                    Count = 1,
                    MaxCount = 1,
                    ResourceType = ResourceType.LetherLegArmor,
                    Durability = 20,
                    SlotType = PapperDollSlotType.Legs
                },
                SpentTime = 10
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Lether, 2 },
                    {ResourceType.Cord, 1 },
                },
                Result = new PapperDollItem()
                {
                    Count = 1,
                    MaxCount = 1,
                    ResourceType = ResourceType.LetherHelmet,
                    Durability = 30,
                    SlotType = PapperDollSlotType.Helmet
                },
                SpentTime = 10
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Lether, 2 },
                },
                Result = new PapperDollItem()
                {
                    Count = 1,
                    MaxCount = 1,
                    ResourceType = ResourceType.LetherArmArmor,
                    Durability = 20,
                    SlotType = PapperDollSlotType.Hands
                },
                SpentTime = 10
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.MetalSlugs, 2 },
                    {ResourceType.Wood, 3 },
                    {ResourceType.Stone, 1 },
                },
                Result = new PapperDollItem()
                {
                    Count = 1,
                    MaxCount = 1,
                    ResourceType = ResourceType.MetalHatchet,
                    Durability = 100,
                    SlotType = PapperDollSlotType.Instrument
                },
                SpentTime = 10,
                IsNeedWorckBench = true
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Cloth, 5 },
                    {ResourceType.Cord, 3 },
                },
                Result = new PapperDollItem()
                {
                    Count = 1,
                    MaxCount = 1,
                    ResourceType = ResourceType.ClothBackPack,
                    Durability = 75,
                    SlotType = PapperDollSlotType.BackPack
                },
                SpentTime = 10,
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Lether, 5 },
                    {ResourceType.Cord, 3 },
                },
                Result = new PapperDollItem()
                {
                    Count = 1,
                    MaxCount = 1,
                    ResourceType = ResourceType.LetherBackPack,
                    Durability = 100,
                    SlotType = PapperDollSlotType.BackPack
                },
                SpentTime = 10,
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Lether, 3 },
                    {ResourceType.Cord, 1 },
                },
                Result = new PapperDollItem()
                {
                    Count = 1,
                    MaxCount = 1,
                    ResourceType = ResourceType.LetherBag,
                    Durability = 75,
                    SlotType = PapperDollSlotType.Bags
                },
                SpentTime = 10,
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Cloth, 2 },
                    {ResourceType.Cord, 1 },
                },
                Result = new PapperDollItem()
                {
                    Count = 1,
                    MaxCount = 1,
                    ResourceType = ResourceType.ClothBag,
                    Durability = 50,
                    SlotType = PapperDollSlotType.Bags
                },
                SpentTime = 10,
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Stone, 2 },
                    {ResourceType.Wood, 5 },
                    {ResourceType.MetalSlugs, 2 },
                    {ResourceType.Gum, 2 },
                },
                Result = new BuidingItem()
                {
                    Count = 1,
                    MaxCount = 1,
                    ResourceType = ResourceType.WorckBench
                },
                SpentTime = 10,
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.Cloth, 1 },
                    {ResourceType.Wood, 1 },
                    {ResourceType.Gum, 1 },
                },
                Result = new PapperDollItem()
                {
                    Count = 1,
                    MaxCount = 1,
                    ResourceType = ResourceType.Torch,
                    Durability = 300,
                    Chardges = 1,
                    SlotType = PapperDollSlotType.Light
                },
                SpentTime = 10,
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {

                    {ResourceType.Cloth, 2 },
                    {ResourceType.MetalSlugs, 2 },
                    {ResourceType.Gum, 2 },
                },
                Result = new PapperDollItem()
                {
                    Count = 1,
                    MaxCount = 5,
                    ResourceType = ResourceType.Lamp,
                    Durability = 600,
                    Chardges = 1,
                    SlotType = PapperDollSlotType.Light
                },
                SpentTime = 30,
            },
            new Recept()
            {
                Components = new SerializableDictionary<ResourceType, int>()
                {
                    {ResourceType.MetalScrap, 3 },
                },
                Result = new PapperDollItem()
                {
                    Count = 1,
                    MaxCount = 1,
                    ResourceType = ResourceType.RustHatchet,
                    Durability = 50,
                    Chardges = 1,
                    SlotType = PapperDollSlotType.Instrument
                },
                SpentTime = 30,
            },
        };

        // A new list is assigned rather than appended to, so ReceptLoot holds exactly the items
        // built in this method.
        ReceptLoot = new List<ReceptItem>();

        // Wraps each recipe from the first batch with ResourceType.Recept so it can sit in a
        // container like any other item.
        foreach (var item in list)
        {
            // The Recept instance is shared, not rebuilt. Any copy made later comes only from
            // ReceptItem.Clone in PutContainer or PutTransport.
            ReceptLoot.Add(new ReceptItem()
            {
                Recept = item,
                ResourceType = ResourceType.Recept
            });
        }

        // From here on, recipes go through ReceptItem's constructor instead of the initializer
        // above. Both kinds end up in the same list and are equally likely to be drawn.
        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>()
            {
                {ResourceType.MetalSlugs, 2 },
            },
            Result = new InvenotryItem()
            {
                Count = 1,
                MaxCount = 5,
                ResourceType = ResourceType.GunBarrel,
            },
            SpentTime = 30,
            IsNeedWorckBench = true
        }));

        // Powder made here is consumed by the HandMadeCartrige and HandMadeBullet recipes below.
        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>() {
                {ResourceType.Cloth, 1 },
                {ResourceType.Coal, 1 },
                {ResourceType.Sulfur, 1 },
            },
            Result = new InvenotryItem()
            {
                Count = 3,
                MaxCount = 15,
                ResourceType = ResourceType.Powder,
            },
            SpentTime = 20,
        }));

        // Takes one Powder and one MetalSlugs for a result of Count 5. Twenty of these cartridges
        // feed the HandMadeMagazine recipe that follows.
        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>() {
                {ResourceType.Powder, 1 },
                {ResourceType.MetalSlugs, 1 },

            },
            Result = new InvenotryItem()
            {
                Count = 5,
                MaxCount = 30,
                ResourceType = ResourceType.HandMadeCartrige,
            },
            SpentTime = 20,
            IsNeedWorckBench = true
        }));

        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>() {
                {ResourceType.Powder, 1 },
                {ResourceType.MetalSlugs, 1 },
                {ResourceType.Cloth, 1 },
            },
            Result = new InvenotryItem()
            {
                Count = 3,
                MaxCount = 30,
                ResourceType = ResourceType.HandMadeBullet,
            },
            SpentTime = 20,
            IsNeedWorckBench = true
        }));

        // Consumes 20 HandMadeCartrige and one MetalSlugs for a single magazine.
        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>() {
                {ResourceType.HandMadeCartrige, 20 },
                {ResourceType.MetalSlugs, 1 },

            },
            Result = new InvenotryItem()
            {
                Count = 1,
                MaxCount = 10,
                ResourceType = ResourceType.HandMadeMagazine,
            },
            SpentTime = 20,
            IsNeedWorckBench = true
        }));

        // This and the next two recipes turn a fixed number of cartridges into one magazine: 10
        // pistol cartridges, 30 pistol cartridges, or 30 rifle cartridges. No recipe in this
        // method produces PistolCartrige or RifleCartrige.
        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>() {
                {ResourceType.PistolCartrige, 10 },
            },
            Result = new InvenotryItem()
            {
                Count = 1,
                MaxCount = 15,
                ResourceType = ResourceType.PistolMagazine,
            },
            SpentTime = 20,
            IsNeedWorckBench = true
        }));

        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>() {
                {ResourceType.PistolCartrige, 30 },
            },
            Result = new InvenotryItem()
            {
                Count = 1,
                MaxCount = 15,
                ResourceType = ResourceType.SMGMagazine,
            },
            SpentTime = 20,
            IsNeedWorckBench = true
        }));

        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>() {
                {ResourceType.RifleCartrige, 30 },
            },
            Result = new InvenotryItem()
            {
                Count = 1,
                MaxCount = 15,
                ResourceType = ResourceType.StanagMagazine,
            },
            SpentTime = 20,
            IsNeedWorckBench = true
        }));

        // Face-slot result needing Cloth, Lether, MetalSlugs and Coal at a workbench.
        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>()
            {
                {ResourceType.Cloth, 5 },
                {ResourceType.Lether, 1 },
                {ResourceType.MetalSlugs, 1 },
                {ResourceType.Coal, 3 },
            },
            Result = new PapperDollItem()
            {
                Count = 1,
                MaxCount = 1,
                ResourceType = ResourceType.RespiratorA,
                SlotType = PapperDollSlotType.Face,
                Durability = 15
            },
            SpentTime = 30,
            IsNeedWorckBench = true
        }));

        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>()
            {
                {ResourceType.Cloth, 1 },
                {ResourceType.Lether, 2 },
                {ResourceType.MetalSlugs, 2 },
                {ResourceType.Coal, 3 },
            },
            Result = new PapperDollItem()
            {
                Count = 1,
                MaxCount = 1,
                ResourceType = ResourceType.HandMadeGasMask,
                SlotType = PapperDollSlotType.Face,
                Durability = 20
            },
            SpentTime = 30,
            IsNeedWorckBench = true
        }));

        // Needs ResinCloth from the first batch plus Aramid and GasMask, neither of which any
        // recipe in this method produces.
        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>()
            {
                {ResourceType.ResinCloth, 3 },
                {ResourceType.Aramid, 2 },
                {ResourceType.GasMask, 1 },
            },
            Result = new PapperDollItem()
            {
                Count = 1,
                MaxCount = 1,
                ResourceType = ResourceType.StalkerGasMask,
                SlotType = PapperDollSlotType.Face,
                Durability = 35
            },
            SpentTime = 30,
            IsNeedWorckBench = true
        }));

        // Backpack-slot result with Durability 200, built from ResinCloth, Aramid and Nylon.
        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>()
            {
                {ResourceType.ResinCloth, 4 },
                {ResourceType.Aramid, 1 },
                {ResourceType.Nylon, 1 },
                },
            Result = new PapperDollItem()
            {
                Count = 1,
                MaxCount = 1,
                ResourceType = ResourceType.StalkerBackPack,
                SlotType = PapperDollSlotType.BackPack,
                Durability = 200
            },
            SpentTime = 30,
            IsNeedWorckBench = true
        }));

        // IsNeedWorckBench is set to false here, the only entry in this second batch to do so.
        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>()
            {
                {ResourceType.ResinCloth, 2 },
                {ResourceType.Aramid, 1 },
                {ResourceType.Nylon, 1 },
              },
            Result = new PapperDollItem()
            {
                Count = 1,
                MaxCount = 1,
                ResourceType = ResourceType.StalkerBag,
                SlotType = PapperDollSlotType.Bags,
                Durability = 200
            },
            SpentTime = 30,
            IsNeedWorckBench = false
        }));

        // This and the next two recipes each turn one MetalSlugs into a gun part. The firearm
        // recipes below consume those parts.
        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>()
            {
                {ResourceType.MetalSlugs, 1 },
                },
            Result = new InvenotryItem()
            {
                Count = 1,
                MaxCount = 5,
                ResourceType = ResourceType.GunBolt
            },
            SpentTime = 30,
            IsNeedWorckBench = true
        }));

        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>()
            {
                {ResourceType.MetalSlugs, 1 },
                },
            Result = new InvenotryItem()
            {
                Count = 1,
                MaxCount = 5,
                ResourceType = ResourceType.GunPiston
            },
            SpentTime = 30,
            IsNeedWorckBench = true
        }));

        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>()
            {
                {ResourceType.MetalSlugs, 1 },
                },
            Result = new InvenotryItem()
            {
                Count = 1,
                MaxCount = 5,
                ResourceType = ResourceType.GunSpring
            },
            SpentTime = 30,
            IsNeedWorckBench = true
        }));

        // HandMadeGun uses only raw materials, while the three firearms after it also need crafted
        // gun parts.
        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>()
            {
                {ResourceType.MetalSlugs, 4 },
                {ResourceType.Wood, 3 },
                {ResourceType.Cord, 2 },
                },
            Result = new PapperDollItem()
            {
                Count = 1,
                MaxCount = 1,
                ResourceType = ResourceType.HandMadeGun,
                Durability = 20,
                SlotType = PapperDollSlotType.Weapon
            },
            SpentTime = 30,
            IsNeedWorckBench = true
        }));

        // Needs one each of GunBolt, GunBarrel and GunSpring. SpentTime 30 * 2 evaluates to 60.
        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>()
            {
                {ResourceType.MetalParts, 2 },
                {ResourceType.MetalSlugs, 1 },
                {ResourceType.Wood, 2 },
                {ResourceType.GunBolt, 1 },
                {ResourceType.GunBarrel, 1 },
                {ResourceType.GunSpring, 1 },
            },
            Result = new PapperDollItem()
            {
                Count = 1,
                MaxCount = 1,
                ResourceType = ResourceType.HandMadeSMG,
                Durability = 65,
                SlotType = PapperDollSlotType.Weapon
            },
            SpentTime = 30 * 2,
            IsNeedWorckBench = true
        }));

        // Takes two GunBarrel and one GunBolt, with no spring or piston.
        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>()
            {
                {ResourceType.MetalParts, 2 },
                {ResourceType.MetalSlugs, 1 },
                {ResourceType.Wood, 2 },
                {ResourceType.GunBolt, 1 },
                {ResourceType.GunBarrel, 2 },
                },
            Result = new PapperDollItem()
            {
                Count = 1,
                MaxCount = 1,
                ResourceType = ResourceType.HandMadeRifle,
                Durability = 90,
                SlotType = PapperDollSlotType.Weapon
            },
            SpentTime = 80,
            IsNeedWorckBench = true
        }));

        // The only recipe that uses all four gun parts, with the longest SpentTime in the list at
        // 100.
        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>()
            {
                {ResourceType.MetalParts, 2 },
                {ResourceType.MetalSlugs, 2 },
                {ResourceType.Wood, 2 },
                {ResourceType.GunBolt, 1 },
                {ResourceType.GunBarrel, 2 },
                {ResourceType.GunSpring, 1 },
                {ResourceType.GunPiston, 1 },
                },
            Result = new PapperDollItem()
            {
                Count = 1,
                MaxCount = 1,
                ResourceType = ResourceType.HandMadeAutoRifle,
                Durability = 90,
                SlotType = PapperDollSlotType.Weapon
            },
            SpentTime = 100,
            IsNeedWorckBench = true
        }));

        // First of a metal armour set covering armour, helmet, legs and hands, each needing
        // MetalSlugs and a workbench.
        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>()
            {
                {ResourceType.MetalSlugs, 4 },
                {ResourceType.Lether, 2 },
                {ResourceType.Cloth, 2 },
            },
            Result = new PapperDollItem()
            {
                Count = 1,
                MaxCount = 1,
                ResourceType = ResourceType.MetalBodyArmor,
                Durability = 50,
                SlotType = PapperDollSlotType.Armor,
            },
            SpentTime = 30 * 2,
            IsNeedWorckBench = true
        }));

        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>()
            {
                {ResourceType.MetalSlugs, 2 },
                {ResourceType.Cloth, 2 },
                {ResourceType.Cord, 4 },
            },
            Result = new PapperDollItem()
            {
                Count = 1,
                MaxCount = 1,
                ResourceType = ResourceType.MetalHelmet,
                Durability = 30,
                SlotType = PapperDollSlotType.Helmet
            },
            SpentTime = 30,
            IsNeedWorckBench = true
        }));

        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>()
            {
                {ResourceType.MetalSlugs, 2 },
                {ResourceType.Lether, 1 },
                {ResourceType.Cloth, 1 },
                {ResourceType.Cord, 2 },

                },
            Result = new PapperDollItem()
            {
                Count = 1,
                MaxCount = 1,
                ResourceType = ResourceType.MetalLegArmor,
                Durability = 25,
                SlotType = PapperDollSlotType.Legs
            },
            SpentTime = 30,
            IsNeedWorckBench = true
        }));

        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>()
            {
                {ResourceType.MetalSlugs, 2 },
                {ResourceType.Lether, 1 },
                {ResourceType.Cloth, 1 },
                {ResourceType.Cord, 1 },
                },
            Result = new PapperDollItem()
            {
                Count = 1,
                MaxCount = 1,
                ResourceType = ResourceType.MetalArmArmor,
                Durability = 25,
                SlotType = PapperDollSlotType.Hands
            },
            SpentTime = 30,
            IsNeedWorckBench = true
        }));

        // First of a metal and leather set, with more Lether and fewer MetalSlugs than the metal
        // set above.
        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>()
            {
                {ResourceType.MetalSlugs, 1 },
                {ResourceType.Lether, 5 },
                {ResourceType.Cloth, 2 },
            },
            Result = new PapperDollItem()
            {
                Count = 1,
                MaxCount = 1,
                ResourceType = ResourceType.MetalLetherBodyArmor,
                Durability = 45,
                SlotType = PapperDollSlotType.Armor
            },
            SpentTime = 30 * 2,
            IsNeedWorckBench = true
        }));

        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>()
            {
                {ResourceType.MetalSlugs, 1 },
                {ResourceType.Lether, 3 },
                {ResourceType.Cloth, 2 },
                {ResourceType.Cord, 1 },
            },
            Result = new PapperDollItem()
            {
                Count = 1,
                MaxCount = 1,
                ResourceType = ResourceType.MetalLetherHelmet,
                Durability = 25,
                SlotType = PapperDollSlotType.Helmet
            },
            SpentTime = 30,
            IsNeedWorckBench = true
        }));

        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>()
            {
                {ResourceType.MetalSlugs, 1 },
                {ResourceType.Lether, 3 },
                {ResourceType.Cloth, 1 },
                {ResourceType.Cord, 1 },
                },
            Result = new PapperDollItem()
            {
                Count = 1,
                MaxCount = 1,
                ResourceType = ResourceType.MetalLetherLegArmor,
                Durability = 25,
                SlotType = PapperDollSlotType.Legs
            },
            SpentTime = 30,
            IsNeedWorckBench = true
        }));

        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>()
            {
                {ResourceType.MetalSlugs, 1 },
                {ResourceType.Lether, 2 },
                {ResourceType.Cloth, 1 },
                {ResourceType.Cord, 1 },
                },
            Result = new PapperDollItem()
            {
                Count = 1,
                MaxCount = 1,
                ResourceType = ResourceType.MetalLetherArmArmor,
                Durability = 25,
                SlotType = PapperDollSlotType.Hands
            },
            SpentTime = 30,
            IsNeedWorckBench = true
        }));

        // First of a set with a 40 SpentTime, built from Aramid, Nylon and either Gum or
        // ResinCloth.
        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>()
            {
                {ResourceType.Aramid, 4 },
                {ResourceType.Gum, 3 },
                {ResourceType.Nylon, 1 },
                },
            Result = new PapperDollItem()
            {
                Count = 1,
                MaxCount = 1,
                ResourceType = ResourceType.StalkerHelmet,
                Durability = 80,
                SlotType = PapperDollSlotType.Helmet
            },
            SpentTime = 40,
            IsNeedWorckBench = true
        }));

        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>()
            {
                {ResourceType.ResinCloth, 5 },
                {ResourceType.Aramid, 5 },
                {ResourceType.Nylon, 2 },
                {ResourceType.MetalSlugs, 1 },
                },
            Result = new PapperDollItem()
            {
                Count = 1,
                MaxCount = 1,
                ResourceType = ResourceType.StalkerBodyArmor,
                Durability = 100,
                SlotType = PapperDollSlotType.Armor,
            },
            SpentTime = 40,
            IsNeedWorckBench = true
        }));

        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>()
            {
                {ResourceType.ResinCloth, 2 },
                {ResourceType.Aramid, 2 },
                {ResourceType.Nylon, 1 },

                },
            Result = new PapperDollItem()
            {
                Count = 1,
                MaxCount = 1,
                ResourceType = ResourceType.StalkerArmArmor,
                Durability = 60,
                SlotType = PapperDollSlotType.Hands
            },
            SpentTime = 40,
            IsNeedWorckBench = true
        }));

        ReceptLoot.Add(new ReceptItem(new Recept()
        {
            Components = new SerializableDictionary<ResourceType, int>()
            {
                {ResourceType.ResinCloth, 3 },
                {ResourceType.Aramid, 2 },
                {ResourceType.Nylon, 1 },
                },
            Result = new PapperDollItem()
            {
                Count = 1,
                MaxCount = 1,
                ResourceType = ResourceType.StalkerLegArmor,
                Durability = 60,
                SlotType = PapperDollSlotType.Legs
            },
            SpentTime = 40,
            IsNeedWorckBench = true
        }));
    }

    /// <summary>
    /// Places buildings along the terrain. All five loot arrays must be non-null, since
    /// List.AddRange throws ArgumentNullException on null.
    /// </summary>
    public void Generate()
    {
        terrain = GetComponent<GenerateTerrain>();

        // Each call appends again without clearing, so calling Generate twice duplicates every
        // entry in loot.
        loot.AddRange(SimpleLoot);
        loot.AddRange(MedicalLoot);
        loot.AddRange(PapperDollLoot);
        loot.AddRange(BuidingLoot);
        loot.AddRange(FoodLoot);

        int distance = BuildingDistance;
        // Resets the countdown, so each call can place up to BuildingMaxCount buildings.
        buildingCount = BuildingMaxCount;

        // Scan cursor in tiles, relative to terrain.StartIndex. Scanning starts at 2 and stops 5
        // tiles before terrain.Width.
        int tempIndex = 2;
        int buildingIndex = 0;
        while (tempIndex < terrain.Width - 5)
        {
            // Stops as soon as the cap is used up, even if terrain remains.
            if (buildingCount < 1) break;

            // Left tile of the candidate building: the cursor plus the gap plus a jitter of 0 to
            // 2. Example: StartIndex 0, tempIndex 2, distance 4 and a jitter of 1 give tile 7.
            int tile = terrain.StartIndex + tempIndex + distance + Random.Range(0, 3);
            // A new width is drawn on every attempt, including retries after a rejected spot.
            int buildingWidth = Random.Range(BuildingWidth / 2, BuildingWidth);

            // Caps the width so that cursor plus width stays within Width - 4. With Width 50,
            // tempIndex 40 and a drawn width of 7, 47 exceeds 46, so the width becomes 6.
            if (buildingWidth + tempIndex > terrain.Width - 4)
            {
                buildingWidth = terrain.Width - tempIndex - 4;
            }

            // Terrain height at the left tile's world X, which becomes the building's base Y.
            float height = terrain.GetHeight(tile * World.TileWidth);

            // Accepts the spot only when the heights at the left and right end tiles differ by
            // less than 0.01 and the base is above zero. Tiles in between are not sampled.
            if (Mathf.Abs(terrain.GetHeight(tile * World.TileWidth) - terrain.GetHeight((tile + buildingWidth) * World.TileWidth)) < 0.01f && height > 0)
            {
                // On success the cursor jumps past the building and the gap. Otherwise it moves
                // one tile and tries again with fresh random values.
                tempIndex += buildingWidth + distance;
                GenerateBuilding(tile * World.TileWidth, height, buildingWidth);
                buildingIndex++;
                buildingCount--;
            }
            else
            {
                tempIndex++;
            }
        }
    }

    /// <summary>
    /// Builds one building whose first tile is at world positionX and whose base is at positionY,
    /// spanning width tiles, floor by floor from the ground up.
    /// </summary>
    private void GenerateBuilding(float positionX, float positionY, int width)
    {
        // wallIndex, baseIndex and doorIndex are each reused for a paired array below, so each
        // building's walls match its windows, its platforms match its stairs, and its doors match
        // its side walls.
        int wallIndex = Random.Range(0, Walls.Length);
        int baseIndex = Random.Range(0, Basements.Length);

        GameObject basement = Basements[baseIndex];
        GameObject wall = Walls[wallIndex];
        GameObject stair = Stairs[baseIndex];
        // Columns and Roof use their own independent draws and have no paired array.
        GameObject column = Columns[Random.Range(0, Columns.Length)];
        int doorIndex = Random.Range(0, Doors.Length);
        GameObject door = Doors[doorIndex];
        GameObject roof = Roof[Random.Range(0, Roof.Length)];
        GameObject windows = Windows[wallIndex];
        GameObject sideWall = SideWalls[doorIndex];

        // Draws the floor count, then the loop below raises it to the next multiple of
        // PlatformByLevel. Levels 4 with PlatformByLevel 2 gives a draw of 2 to 4, and a draw of 3
        // becomes 4. If Levels is 0 or 1 the draw can be 0, and then no floor is built.
        int levels = Random.Range(Levels / 2, Levels + 1);

        while (levels % PlatformByLevel != 0) levels++;

        // With one floor per platform, walls are lifted 0.19 and each floor step is 1.165. With
        // PlatformByLevel of 2 or more there is no lift and the step is 0.975.
        float platformOffset = PlatformByLevel < 2 ? 0.19f : 0;
        float platformHeight = platformOffset + 0.975f;

        // Vehicles are placed before the floors, and each Transport prefab has its own independent
        // chance.
        foreach (var item in Transport)
        {
            // Random.Range(0, 10) returns 0 to 9, and only 7, 8 and 9 pass the check below: a
            // 3-in-10 chance.
            var r = Random.Range(0, 10);
            if (r > 6)
            {
                // Every chosen vehicle goes to the same spot, 3 units left of the first tile and
                // one floor step plus 0.1 above the base.
                PutTransport(positionX - 3, positionY + platformHeight + 0.1f, item);
            }
        }

        // Floors are numbered from 1 to levels inclusive, so modulus tests below use height - 1 to
        // treat the ground floor as 0.
        for (int height = 1; height < levels + 1; height++)
        {
            // Buildings with more than one floor are forced to at least 3 tiles. Since this
            // overwrites the parameter, the new width holds for every remaining floor.
            if (levels > 1 && width < 3) width = 3;
            // Index of the stair tile: width 5 gives 2, width 4 gives 2, and width 1 gives 0.
            int middle = Mathf.FloorToInt(width / 2f);
            // Base Y of this floor: floor 1 sits at positionY, and each higher floor adds one
            // platformHeight.
            float h = positionY + (height - 1) * platformHeight;
            // Platforms sit 0.02 above the floor base.
            float platformHeightForContainer = h + 0.02f;

            for (int i = 0; i < width; i++)
            {
                // The ground floor gets a full platform row. Higher platform floors leave the
                // middle tile open for the stair below. A platform floor is any floor where height
                // - 1 is a multiple of PlatformByLevel: with 2, that is floors 1, 3, 5 and so on.
                if ((height == 1 || i != middle) && ((height - 1) % PlatformByLevel == 0))
                {
                    PutPart(positionX + i * World.TileWidth, platformHeightForContainer, basement);
                }

                // The extra 0.19 applies only when PlatformByLevel is above 1 and divisible by
                // height. With PlatformByLevel 2, floors 1 and 2 get it and floor 3 does not (2 %
                // 3 is 2). With PlatformByLevel 1 only platformOffset applies.
                float regularHeight = h + platformOffset + (PlatformByLevel % height == 0 && PlatformByLevel > 1 ? 0.19f : 0);

                // Stairs stand on the middle tile of every floor below levels - (PlatformByLevel -
                // 1). With levels 4 and PlatformByLevel 2 that is floors 1 and 2; with
                // PlatformByLevel 1 it is every floor but the top. They are mirrored on even
                // floors so that flights alternate direction.
                if (i == middle && levels > 0 && height < levels - (PlatformByLevel - 1))
                {
                    PutPart(positionX + i * World.TileWidth, h + platformOffset, stair, height % 2 == 0);
                }

                // Tiles alternate starting with windows at i = 0: windows on even indices, walls
                // on odd ones.
                PutPart(positionX + i * World.TileWidth, regularHeight, i % 2 == 0 ? windows : wall);

                // Adds the vertical pieces at the tile's edges: doors and side walls on the
                // outside, columns or doors inside.
                PutColumn(i, height, door, sideWall, column, width, positionX, regularHeight, RoomTileCount);

                // Only the top floor gets roof tiles, one unit above that floor's base plus
                // platformOffset.
                if (height == levels)
                {
                    PutPart(positionX + i * World.TileWidth, h + platformOffset + 1, roof);
                }

                // Container roll for this tile, using the BoxPercent odds. It runs on every tile
                // and floor before the position checks below.
                if (Random.Range(1, 100) <= BoxPercent)
                {
                    // Containers go only on platform floors and never on the stair tile. The
                    // exception is width 1, where the middle tile is the only tile.
                    if ((i != middle || middle == 0) && ((height - 1) % PlatformByLevel == 0))
                    {
                        // X jitters inside the tile by up to 0.6 either way, but only inward at
                        // the ends: the first tile draws 0 to 0.6, the last draws -0.6 to 0, and a
                        // single-tile building gets 0. The inner test repeats the outer condition,
                        // so Y is always h + 0.19.
                        PutContainer(positionX + i * World.TileWidth + Random.Range(i > 0 ? -.6f : 0, i < width - 1 ? .6f : 0), h + ((height - 1) % PlatformByLevel == 0 ? 0.19f : 0), Containers[Random.Range(0, Containers.Length)]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Places the boundary piece to the right of tile horizontal on floor vertical, plus the left
    /// outer edge when horizontal is 0. Together these leave exactly one piece between each pair of
    /// neighbouring tiles.
    /// </summary>
    private void PutColumn(int horizontal, int vertical, GameObject door, GameObject sideWall, GameObject column, int width, float positionX, float positionY, int roomTileCount)
    {
        // Only the first tile gets a left outer edge.
        if (horizontal == 0)
        {
            // Half a tile left of the first tile, nudged 0.001. Floor 1 gets the door and higher
            // floors get the side wall.
            PutPart(positionX - World.TileWidth / 2 + 0.001f, positionY, vertical < 2 ? door : sideWall);
        }

        // The last tile gets an outer edge on its right instead of an inner column. For width 1
        // this tile is also the first, so it gets both edges.
        if (horizontal == width - 1)
        {
            // Mirrored copy of the left edge, placed half a tile right of the last tile.
            PutPart(positionX + horizontal * World.TileWidth + World.TileWidth / 2 + 0.001f, positionY, vertical < 2 ? door : sideWall, true);
        }
        else
        {
            // An inner boundary is a door when horizontal + 1 is a multiple of RoomTileCount, and
            // otherwise a column. Pieces from the middle tile onward are mirrored: with width 5
            // and middle 2, the boundaries after tiles 0 and 1 face one way and those after 2 and
            // 3 face the other.
            PutPart(positionX + horizontal * World.TileWidth + World.TileWidth / 2 + 0.001f, positionY, horizontal != 0 && (horizontal + 1) % RoomTileCount == 0 ? door : column, horizontal >= Mathf.FloorToInt(width / 2f));
        }
    }

    /// <summary>
    /// Places a container prefab through PutPart and fills it with random items. Its loot logic
    /// matches PutTransport.
    /// </summary>
    private void PutContainer(float positionX, float positionY, GameObject part)
    {
        GameObject instance = PutPart(positionX, positionY, part);
        Container container = instance.GetComponent<Container>();
        // Tries each slot once. Random.Range(1, 100) % 2 == 0 holds for the 49 even values from 2
        // to 98, so each slot is filled with a Clone of a random loot entry with odds of 49 in 99.
        for (int i = 0; i < container.Capacity; i++)
        {
            if (Random.Range(1, 100) % 2 == 0)
            {
                container.Add(loot[Random.Range(0, loot.Count)].Clone());
            }
        }

        // If any slot is still free, a 5-in-10 roll (the even values from 0 to 8) may add one
        // cloned recipe from the shared ReceptLoot.
        if (container.Items.Count < container.Capacity)
        {
            if (Random.Range(0, 10) % 2 == 0)
                container.Add(ReceptLoot[Random.Range(0, ReceptLoot.Count)].Clone());
        }
    }

    /// <summary>
    /// Places a vehicle and loads its container. Unlike PutPart it never touches a Builder, and it
    /// finds the Container on the instance or any child.
    /// </summary>
    private void PutTransport(float positionX, float positionY, GameObject part)
    {
        // Instantiate names the copy with a "(Clone)" suffix; the next line restores the prefab
        // name.
        var instance = Instantiate(part);
        instance.name = part.name;
        // Parenting under this object keeps every generated piece under the BiomBuilder in the
        // hierarchy.
        instance.transform.parent = transform;
        // The Vector2 converts to a Vector3 with z set to 0.
        instance.transform.position = new Vector2(positionX, positionY);

        // The same loot roll as PutContainer, with the same 49-in-99 odds per slot and a 5-in-10
        // odds of one extra recipe.
        Container container = instance.GetComponentInChildren<Container>();
        for (int i = 0; i < container.Capacity; i++)
        {
            if (Random.Range(1, 100) % 2 == 0)
            {
                container.Add(loot[Random.Range(0, loot.Count)].Clone());
            }
        }

        if (container.Items.Count < container.Capacity)
        {
            if (Random.Range(0, 10) % 2 == 0)
                container.Add(ReceptLoot[Random.Range(0, ReceptLoot.Count)].Clone());
        }
    }

    /// <summary>
    /// Shared placement for every building piece: instantiate, restore the prefab name, parent
    /// under this object and set the world position with z 0. It then calls PlaceWithoutCheck on
    /// the prefab's Builder and records this GameObject as Placer, so each prefab passed in must
    /// carry a Builder.
    /// </summary>
    private GameObject PutPart(float positionX, float positionY, GameObject part)
    {
        GameObject instance = Instantiate(part);
        instance.name = part.name;
        instance.transform.parent = transform;
        instance.transform.position = new Vector2(positionX, positionY);
        // Called right after the position is set and before Placer is assigned.
        instance.GetComponent<Builder>().PlaceWithoutCheck();
        instance.GetComponent<Builder>().Placer = gameObject;
        return instance;
    }

    /// <summary>
    /// Mirrors a piece horizontally when flip is true. It sets the x scale to exactly -1 or 1 and
    /// keeps y and z, so any other x scale on the prefab is lost.
    /// </summary>
    private void PutPart(float positionX, float positionY, GameObject part, bool flip)
    {
        // Does all the placement and Builder setup first, then changes the scale.
        var instance = PutPart(positionX, positionY, part);
        instance.transform.localScale = new Vector3(flip ? -1 : 1, instance.transform.localScale.y, instance.transform.localScale.z);
    }
}
