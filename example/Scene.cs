// The scene and prefabs that Unity's editor would hold: objects, components and inspector values.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Scene
{
    /// <summary>
    /// Layer numbers for Make's layer argument, and the source of every mask built as 1 &lt;&lt;
    /// layer: ResourceLayer 9 gives mask 512. The player also sits on GroundLayer 0, so the mobs'
    /// melee mask (1 &lt;&lt; 0) | (1 &lt;&lt; 14) = 16385 reaches the player, anything else on
    /// layer 0, and doors.
    /// </summary>
    public const int GroundLayer = 0, BuildLayer = 8, ResourceLayer = 9, DropLayer = 10, TransportLayer = 11,
        FactoryLayer = 12, MobLayer = 13, DoorLayer = 14, BulletLayer = 15, BiomLayer = 17, StairsLayer = 19;

    /// <summary>
    /// Build assigns World, Player and Camera each time it runs, and Program reads World and Player
    /// afterwards, so they hold the latest scene only.
    /// </summary>
    public static World World;
    public static GameObject Player;
    public static Camera Camera;

    /// <summary>
    /// Creates a bare object with the given tag and layer; SetParent(parent, false) keeps the local
    /// transform, so positions set afterwards are relative to the parent.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, string tag = "Untagged", int layer = 0)
    {
        var go = new GameObject(name) { tag = tag, layer = layer };
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Adds the component and runs the optional setter on it at once, so inspector values are in
    /// place before the caller gets the component back.
    /// </summary>
    static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        var c = go.AddComponent<T>();
        if (set != null) set(c);
        return c;
    }

    /// <summary>
    /// Puts the component on a new child named by child, which takes go's layer but not its tag.
    /// For example, WoodStairs' "Trigger" starts on BuildLayer, and its layer is then changed to
    /// StairsLayer.
    /// </summary>
    static T Add<T>(GameObject go, string child, Action<T> set = null) where T : Component
    {
        return Add(Make(child, go.transform, "Untagged", go.layer), set);
    }

    /// <summary>
    /// Loads a prefab by its registered name. Build calls it for the biome templates directly, so
    /// RegisterPrefabs must run before Build.
    /// </summary>
    static GameObject Prefab(string name) { return UnityEngine.Resources.Load<GameObject>(name); }

    static void Register(string name, Func<GameObject> build) { UnityEngine.Resources.Register(name, build); }

    /// <summary>
    /// Wraps the given types in one entry at Level 1.
    /// </summary>
    static ResourceTypeByLevel[] ByLevel(params ResourceType[] items) { return new[] { new ResourceTypeByLevel { Level = 1, Items = items } }; }

    /// <summary>The scene: camera, event system, the World with its light and the player inside it.</summary>
    public static void Build()
    {
        // The "MainCamera" tag is what Camera.main matches on, together with enabled and active.
        Camera = Add<Camera>(Make("Main Camera", null, "MainCamera"));
        Add<SmoothCamera2D>(Camera.gameObject);
        Add<EventSystem>(Make("EventSystem"));

        var worldObject = Make("World");
        World = Add<World>(worldObject, w =>
        {
            w.WorldWidth = 400;
            w.BiomMiddleWidth = 40;
            // BiomTemplates and BiomsMaxCount are paired by index: Plain with 10, Wasteland with
            // 2, Town with 1.
            w.BiomTemplates = new[] { Prefab("Plain"), Prefab("Wasteland"), Prefab("Town") };
            w.BiomsMaxCount = new[] { 10, 2, 1 };
            // Item list with counts and MaxCount 30; meat is a FoodItem, so it also carries hunger
            // and hit-point restore values.
            w.LazyInvenotryItems = new[]
            {
                new InvenotryItem { ResourceType = ResourceType.Wood, Count = 1, MaxCount = 30 },
                new InvenotryItem { ResourceType = ResourceType.Stone, Count = 1, MaxCount = 30 },
                new InvenotryItem { ResourceType = ResourceType.Lether, Count = 1, MaxCount = 30 },
                new FoodItem { ResourceType = ResourceType.Meat, Count = 1, MaxCount = 30, HungerRestore = 0.1f, HpRestore = 2 },
                new InvenotryItem { ResourceType = ResourceType.HandMadeBullet, Count = 10, MaxCount = 30 },
            };
            w.LazyPapperDollItems = new[]
            {
                new PapperDollItem { ResourceType = ResourceType.StoneHatchet, Count = 1, MaxCount = 1, SlotType = PapperDollSlotType.Instrument, Durability = 50 },
            };
        });
        Add<Light>(worldObject, "Sun");

        // The player is a child of World, tagged "Player" and on GroundLayer, and World.Player
        // points at it.
        Player = Make("Player", worldObject.transform, "Player", GroundLayer);
        World.Player = Player;
        Add<Rigidbody2D>(Player);
        Add<BoxCollider2D>(Player, c => c.size = new Vector2(0.5f, 1.6f));
        Add<Animator>(Player);
        Add<AudioSource>(Player);
        Add<SpriteRenderer>(Player);
        Add<PlayerControl>(Player);
        Add<PlayerDammage>(Player);
        Add<Inventory>(Player, i => i.Capacity = 15);
        // One slot per PapperDollSlotType value, each with its own child host named after the
        // type, such as "InstrumentSlot".
        Add<PapperDoll>(Player, p => p.Slots = Enum.GetValues(typeof(PapperDollSlotType)).Cast<PapperDollSlotType>()
            .Select(t => new PapperDollSlot { SlotType = t, HostObject = Make(t + "Slot", Player.transform) }).ToArray());
        // A hand 0.3 ahead of the player, shared as the Tester point of Gather and MeeleAtack.
        var hand = Make("Hand", Player.transform).transform;
        hand.localPosition = new Vector3(0.3f, 0, 0);
        // Each mask has a single bit set, taken from the layer constants above.
        Add<Gather>(Player, g =>
        {
            g.Tester = hand;
            g.SearchRadius = 1f;
            g.ResourceLayer = 1 << ResourceLayer;
            g.DropLayer = 1 << DropLayer;
            g.Transport = 1 << TransportLayer;
            g.FactoryMask = 1 << FactoryLayer;
        });
        Add<MeeleAtack>(Player, m => { m.Tester = hand; m.SearchRadius = 0.5f; m.EnemyLayer = 1 << MobLayer; });
        Add<Crafting>(Player);
        // PlayerControl was added above, so it can be fetched here and handed to every Survive
        // effect.
        var control = Player.GetComponent<PlayerControl>();
        Add<Survive>(Player, s =>
        {
            s.HungerSpeed = 0.004f;
            // One effect entry per AggressiveEffectType value, each linked to the same
            // PlayerControl.
            s.Effects = Enum.GetValues(typeof(AggressiveEffectType)).Cast<AggressiveEffectType>()
                .Select(t => new AggressiveEffets { Type = t, PlayerControl = control }).ToArray();
        });
        Add<LadderHelper>(Player);
        // Child object offset 1.28 to the right of the player; Constructor gets it as its Builder.
        var placer = Make("Placer", Player.transform);
        placer.transform.localPosition = new Vector3(1.28f, 0, 0);
        Add<Constructor>(Player, c => c.Builder = placer);
        Add<UIInterractor>(Player);
        Add<MouseLook>(Player, "Arm");
        // The camera follows the player's transform.
        Camera.GetComponent<SmoothCamera2D>().target = Player.transform;
    }

    /// <summary>Every prefab that the scripts load by name or that the inspector arrays hold.</summary>
    public static void RegisterPrefabs()
    {
        // Tag "Drop" on DropLayer, matching Gather's DropLayer mask; GenerateTerrain.PutDrop loads
        // this prefab by the name "Drop".
        Register("Drop", () =>
        {
            var go = Make("Drop", null, "Drop", DropLayer);
            Add<SpriteRenderer>(go);
            Add<DropItem>(go);
            Add<Rigidbody2D>(go);
            Add<BoxCollider2D>(go, c => c.size = new Vector2(0.3f, 0.3f));
            return go;
        });
        // Tree yields Wood plus Apple as food. Rock passes Stone twice, so Resource's second !=
        // first check adds no food part.
        Register("Tree", () => Resource("Tree", ResourceType.Wood, ResourceType.Apple));
        Register("Rock", () => Resource("Rock", ResourceType.Stone, ResourceType.Stone));
        // The deer drops meat through BotDrop, and its trigger "Body" child on ResourceLayer holds
        // a meat FoodResource and a leather BaseResource, each taking 1 second to extract.
        Register("Deer", () =>
        {
            var go = Mob("Deer");
            Add<BotDrop>(go, d => d.Loot = new[] { ResourceType.Meat });
            var body = Make("Body", go.transform, "Untagged", ResourceLayer);
            Add<BoxCollider2D>(body, c => c.isTrigger = true);
            Add<FoodResource>(body, r => { r.ResourceType = ResourceType.Meat; r.MaxCount = 3; r.SecondsToExtraction = 1; r.HungerRestore = 0.1f; });
            Add<BaseResource>(body, r => { r.ResourceType = ResourceType.Lether; r.MaxCount = 2; r.SecondsToExtraction = 1; r.SecondsToRestore = 0; });
            return go;
        });
        Register("Zombee", () => Aggressive<Zombee>("Zombee"));
        Register("MeleeWeaponEnemy", () => Aggressive<MeleeWeaponEnemy>("MeleeWeaponEnemy"));
        // Each equipment place is named by a string that also appears in EquipimentTypes. The
        // types used (LetherBodyArmor, PilotHelmet, HandMadeGun, StoneHatchet) are all registered
        // prefab names, which EquipedMonster.AttachObject finds by type.ToString().
        Register("LeveledMonster", () =>
        {
            var go = Aggressive<LeveledMonster>("LeveledMonster");
            var monster = go.GetComponent<LeveledMonster>();
            monster.EquipimentTypes = new[] { "Body", "Head" };
            monster.Equipiment = new[]
            {
                new EnemyEquipiment { Place = "Body", Host = Make("BodyHost", go.transform).transform, EqupimentByLevel = ByLevel(ResourceType.LetherBodyArmor) },
                new EnemyEquipiment { Place = "Head", Host = Make("HeadHost", go.transform).transform, EqupimentByLevel = ByLevel(ResourceType.PilotHelmet) },
            };
            // a mob faces left at scale 1 (BotControl), so its gun is turned to the left
            var gunHost = Make("GunHost", go.transform).transform;
            gunHost.localScale = new Vector3(-1, 1, 1);
            monster.Weapons = new EnemyEquipiment { Host = gunHost, EqupimentByLevel = ByLevel(ResourceType.HandMadeGun) };
            monster.Instruments = new EnemyEquipiment { Host = Make("HandHost", go.transform).transform, EqupimentByLevel = ByLevel(ResourceType.StoneHatchet) };
            // The mob's only SpriteRenderer is the low part; the high part is an empty array.
            monster.LowPart = new[] { go.GetComponent<SpriteRenderer>() };
            monster.HighPart = new SpriteRenderer[0];
            monster.BaseArmor = 1;
            return go;
        });

        // Armor(name, defence, refuse type, protected effect): the helmet gives 2 defence and
        // guards against radiation; the body armor gives 3 and guards against bleeding.
        Register("PilotHelmet", () => Armor("PilotHelmet", 2, ResourceType.Cloth, AggressiveEffectType.Radiation));
        Register("LetherBodyArmor", () => Armor("LetherBodyArmor", 3, ResourceType.Lether, AggressiveEffectType.Bleeding));
        // A bag with 5 slots that breaks down into 2 Cloth.
        Register("SurviveBag", () =>
        {
            var go = Make("SurviveBag");
            Add<SpriteRenderer>(go);
            Add<BagContainer>(go, b => { b.Capacity = 5; b.RefuseType = ResourceType.Cloth; b.RefuseCount = 2; });
            return go;
        });
        // A torch that burns at speed 1 and breaks down into Wood, with a child light named
        // "Flame".
        Register("HandFire", () =>
        {
            var go = Make("HandFire");
            Add<TorchLamp>(go, t => { t.RefuseType = ResourceType.Wood; t.BurnSpeed = 1; });
            Add<Light>(go, "Flame");
            return go;
        });
        // The hatchet and the club share Instrument's stats and differ only in the refuse type.
        Register("StoneHatchet", () => Instrument("StoneHatchet", ResourceType.Stone));
        Register("WoodenClub", () => Instrument("WoodenClub", ResourceType.Wood));
        // The third argument is the magazine capacity, which is also the starting cartridge count:
        // 1 for the gun, 10 for the auto rifle, which also takes a magazine item, and 2 for the
        // shotgun.
        Register("HandMadeGun", () => Ranged<RangedWeapon>("HandMadeGun", ResourceType.HandMadeBullet, 1));
        Register("HandMadeAutoRifle", () =>
        {
            var go = Ranged<MagazinedRifle>("HandMadeAutoRifle", ResourceType.HandMadeBullet, 10);
            go.GetComponent<MagazinedRifle>().MagazineType = ResourceType.HandMadeMagazine;
            return go;
        });
        Register("ShotGun", () => Ranged<ShotGun>("ShotGun", ResourceType.ShotGunShell, 2));
        // Bullet prefab names equal the ammo ResourceType names.
        Register("HandMadeBullet", () => Bullet("HandMadeBullet"));
        Register("ShotGunShell", () => Bullet("ShotGunShell"));

        // Part(name, type, collider size). WoodWindow reuses WallConstruct with the WoodWall type,
        // and WoodSideWall reuses ColumnConstruct with the WoodColumn type.
        Register("WoodBasement", () => Part<HouseConstruct>("WoodBasement", ResourceType.WoodBasement, new Vector2(1.28f, 0.2f)));
        Register("WoodColumn", () => Part<ColumnConstruct>("WoodColumn", ResourceType.WoodColumn, new Vector2(0.2f, 1f)));
        Register("WoodWall", () => Part<WallConstruct>("WoodWall", ResourceType.WoodWall, new Vector2(1.28f, 1f)));
        Register("WoodWindow", () => Part<WallConstruct>("WoodWindow", ResourceType.WoodWall, new Vector2(1.28f, 1f)));
        Register("WoodRoof", () => Part<RoofConstruct>("WoodRoof", ResourceType.WoodRoof, new Vector2(1.28f, 0.2f)));
        Register("WoodSideWall", () => Part<ColumnConstruct>("WoodSideWall", ResourceType.WoodColumn, new Vector2(0.2f, 1f)));
        // A door on DoorLayer, tagged "door"; Gate.Open turns all of its colliders into triggers
        // while it is open.
        Register("WoodDoor", () =>
        {
            var go = Part<HouseConstruct>("WoodDoor", ResourceType.WoodDoor, new Vector2(0.2f, 1f), "door", DoorLayer);
            Add<Gate>(go);
            Add<DammageGate>(go);
            return go;
        });
        // The edge collider is a ramp rising from (-0.64, 0) to (0.64, 1). The "Trigger" child
        // moves to StairsLayer, while the "Floor" child stays on BuildLayer.
        Register("WoodStairs", () =>
        {
            var go = Part<HouseConstruct>("WoodStairs", ResourceType.WoodBasement, new Vector2(1.28f, 0.1f));
            Add<EdgeCollider2D>(go, e => e.points = new[] { new Vector2(-0.64f, 0), new Vector2(0.64f, 1f) });
            Add<BoxCollider2D>(go, "Trigger", c => c.isTrigger = true).gameObject.layer = StairsLayer;
            Add<BoxCollider2D>(go, "Floor", c => c.size = new Vector2(1.28f, 0.1f));
            return go;
        });
        // The campfire is on FactoryLayer, so Gather's FactoryMask reaches it; it has 5 slots, a
        // light and a fire child.
        Register("CampFire", () =>
        {
            var go = Part<Builder>("CampFire", ResourceType.CampFire, new Vector2(0.8f, 0.5f), "build", FactoryLayer);
            Add<CampFire>(go, c => c.Capacity = 5);
            Add<Light>(go, "Glow");
            var fire = Make("Fire", go.transform);
            Add<SetParticleRenderLayerScript>(fire);
            return go;
        });
        // Tag "Container" on FactoryLayer, with 6 slots.
        Register("WoodBox", () =>
        {
            var go = Part<Builder>("WoodBox", ResourceType.WoodBox, new Vector2(0.6f, 0.6f), "Container", FactoryLayer);
            Add<Container>(go, c => c.Capacity = 6);
            Add<ColoredItem>(go);
            return go;
        });
        Register("WorckBench", () => Part<Builder>("WorckBench", ResourceType.WorckBench, new Vector2(1f, 0.6f), "WorckBench", FactoryLayer));
        // A car body of mass 10 with a 3 by 1 box collider.
        Register("Car", () =>
        {
            var go = Make("Car", null, "transport", TransportLayer);
            Add<SpriteRenderer>(go);
            Add<Rigidbody2D>(go, b => b.mass = 10);
            Add<BoxCollider2D>(go, c => c.size = new Vector2(3f, 1f));
            // Adds two wheels at x = -1 and x = 1, 0.5 below the body. Each gets a WheelJoint2D on
            // the car body connected to it, so the car ends with two joints.
            foreach (var x in new[] { -1f, 1f })
            {
                var wheel = Add<Rigidbody2D>(go, "Wheel");
                wheel.transform.localPosition = new Vector3(x, -0.5f, 0);
                Add<CircleCollider2D>(wheel.gameObject, c => c.radius = 0.3f);
                Add<WheelJoint2D>(go, j => j.connectedBody = wheel);
            }
            Add<TransportDammage>(go);
            var trunk = Make("Trunk", go.transform, "Untagged", FactoryLayer);
            Add<BoxCollider2D>(trunk, c => c.isTrigger = true);
            // The trunk trigger on FactoryLayer holds 6 items, the exhaust particles and the
            // lights, which start switched off.
            Add<TransportVehicle>(trunk, t =>
            {
                t.Capacity = 6;
                t.BackDrop = Add<ParticleSystem>(trunk, "Exhaust");
                t.Lights = Add<Light>(trunk, "Lights", l => l.enabled = false);
            });
            Add<DriveController>(go, d =>
            {
                // GetComponents runs after the loop has added both joints, so both become motor
                // wheels.
                d.MotorWheels = go.GetComponents<WheelJoint2D>();
                d.SeatPlace = new Vector2(0, 0.5f);
                d.Acceleration = 100;
                d.MaxSpeed = 300;
            });
            return go;
        });

        // Biom(name, level, maxStep, resources, resourceCount, mobs, mobCount): Plain is level 0
        // with steps of up to 1, 8 trees or rocks and 2 deer.
        Register("Plain", () => Biom("Plain", 0, 1, new[] { Prefab("Tree"), Prefab("Rock") }, 8, new[] { Prefab("Deer") }, 2));
        Register("Wasteland", () =>
        {
            var go = Biom("Wasteland", 1, 1, new[] { Prefab("Rock") }, 4, new[] { Prefab("Zombee"), Prefab("MeleeWeaponEnemy"), Prefab("LeveledMonster") }, 3);
            // The wasteland adds a radiation danger zone of 0.01 and spawns any of the three
            // aggressive mobs, 3 in all.
            Add<DangerZone>(go, d => { d.Type = AggressiveEffectType.Radiation; d.Amount = 0.01f; });
            return go;
        });
        Register("Town", () =>
        {
            // With maxStep 0, GenerateTerrain adds Random.Range(0, 1) = 0 on every tile, so the
            // town's ground stays flat for the buildings.
            var go = Biom("Town", 1, 0, new[] { Prefab("Tree") }, 2, new[] { Prefab("Zombee") }, 2);
            Add<RangedWeaponContainer>(go, "WeaponRack");
            // Every pool holds one prefab: 2 levels, up to 3 buildings 6 wide with 3 between them,
            // rooms of 3 tiles, a box chance of 40, and one loot list per category.
            Add<BiomBuilder>(go, b =>
            {
                b.Basements = new[] { Prefab("WoodBasement") };
                b.Stairs = new[] { Prefab("WoodStairs") };
                b.Columns = new[] { Prefab("WoodColumn") };
                b.Walls = new[] { Prefab("WoodWall") };
                b.Windows = new[] { Prefab("WoodWindow") };
                b.Doors = new[] { Prefab("WoodDoor") };
                b.SideWalls = new[] { Prefab("WoodSideWall") };
                b.Roof = new[] { Prefab("WoodRoof") };
                b.Containers = new[] { Prefab("WoodBox") };
                b.Transport = new[] { Prefab("Car") };
                b.Levels = 2;
                b.BuildingMaxCount = 3;
                b.BuildingWidth = 6;
                b.BuildingDistance = 3;
                b.RoomTileCount = 3;
                b.BoxPercent = 40;
                b.SimpleLoot = new[] { new InvenotryItem { ResourceType = ResourceType.HandMadeBullet, Count = 5, MaxCount = 30 }, new InvenotryItem { ResourceType = ResourceType.Nail, Count = 4, MaxCount = 30 } };
                b.MedicalLoot = new[] { new MedicalItem { ResourceType = ResourceType.Bandage, Count = 1, MaxCount = 10, HpRestore = 0 } };
                b.PapperDollLoot = new[] { new PapperDollItem { ResourceType = ResourceType.LetherBodyArmor, Count = 1, MaxCount = 1, SlotType = PapperDollSlotType.Armor, Durability = 40 } };
                b.BuidingLoot = new[] { new BuidingItem { ResourceType = ResourceType.CampFire, Count = 1, MaxCount = 10 } };
                b.FoodLoot = new[] { new FoodItem { ResourceType = ResourceType.MeatCan, Count = 1, MaxCount = 10, HungerRestore = 0.3f, HpRestore = 5 } };
            });
            return go;
        });
    }

    /// <summary>
    /// Every biome is 40 tiles wide, with heights capped at 20.
    /// </summary>
    static GameObject Biom(string name, int level, int maxStep, GameObject[] resources, int resourceCount, GameObject[] mobs, int mobCount)
    {
        var go = Make(name, null, "Untagged", BiomLayer);
        Add<GenerateTerrain>(go, t =>
        {
            t.Width = 40;
            t.Level = level;
            t.MaxStep = maxStep;
            t.MaxHeight = 20;
            t.ResourcePrefabs = resources;
            t.ResourceCount = resourceCount;
            t.MobPrefabs = mobs;
            t.MobCount = mobCount;
        });
        return go;
    }

    /// <summary>
    /// A trigger box 2 tall, offset up by 1 so it rises from the object's origin. The first type
    /// restores after 5 seconds, the food type after 10.
    /// </summary>
    static GameObject Resource(string name, ResourceType first, ResourceType second)
    {
        var go = Make(name, null, "Resource", ResourceLayer);
        Add<SpriteRenderer>(go);
        Add<BoxCollider2D>(go, c => { c.isTrigger = true; c.size = new Vector2(0.6f, 2f); c.offset = new Vector2(0, 1f); });
        Add<BaseResource>(go, r => { r.ResourceType = first; r.MaxCount = 5; r.SecondsToExtraction = 1; r.SecondsToRestore = 5; });
        if (second != first)
            Add<FoodResource>(go, r => { r.ResourceType = second; r.MaxCount = 3; r.SecondsToExtraction = 2; r.SecondsToRestore = 10; });
        return go;
    }

    /// <summary>
    /// Shared mob body: 10 hit points, speed 1.5, and Dammage to take hits.
    /// </summary>
    static GameObject Mob(string name)
    {
        var go = Make(name, null, "Mob", MobLayer);
        Add<SpriteRenderer>(go);
        Add<Rigidbody2D>(go);
        Add<BoxCollider2D>(go, c => c.size = new Vector2(0.6f, 1f));
        Add<Animator>(go);
        Add<Dammage>(go);
        Add<BotControl>(go, b => { b.HitPoints = 10; b.Speed = 1.5f; });
        return go;
    }

    /// <summary>
    /// The hidden "Claws" child carries the WeaponMelee and becomes the T component's weapon.
    /// EquipedMonster.Start replaces it when an Instrument is found among the children.
    /// </summary>
    static GameObject Aggressive<T>(string name) where T : AnimalAggrssiveBase
    {
        var go = Mob(name);
        Add<BotDrop>(go, d => d.Loot = new[] { ResourceType.Cord, ResourceType.Wood });
        // The test point is the mob itself, with reach 0.6 against ground-layer objects and doors.
        Add<MeeleAtack>(go, m => { m.Tester = go.transform; m.SearchRadius = 0.6f; m.EnemyLayer = (1 << GroundLayer) | (1 << DoorLayer); });
        var claws = Make("Claws", go.transform);
        Add<SpriteRenderer>(claws, r => r.enabled = false);
        Add<WeaponMelee>(claws, w => { w.Dammage = 1f; w.Atack = 3; w.AttackFrequncy = 0.5f; w.Durability = 1000; });
        Add<T>(go, m => m.weapon = claws);
        return go;
    }

    static GameObject Armor(string name, float deffence, ResourceType refuse, AggressiveEffectType protection)
    {
        var go = Make(name);
        Add<SpriteRenderer>(go);
        Add<Armor>(go, a =>
        {
            a.Deffence = deffence;
            a.RefuseType = refuse;
            a.RefuseCount = 2;
            // A single protection entry against the given effect, with Restore 0.5.
            a.Protection = new[] { new MedicalItemEffect { Type = protection, Restore = 0.5f } };
        });
        return go;
    }

    static GameObject Instrument(string name, ResourceType refuse)
    {
        var go = Make(name);
        Add<SpriteRenderer>(go, r => r.enabled = false);
        // Gathers 2 wood, 1 stone and 1 meat; the renderer stays hidden.
        Add<Instrument>(go, i => { i.Name = name; i.WoodCollect = 2; i.StoneCollect = 1; i.MeatCollect = 1; i.RefuseType = refuse; });
        Add<WeaponMelee>(go, w => { w.Dammage = 2f; w.InjectDammage = 0.01f; w.Atack = 3; w.AttackFrequncy = 0.5f; });
        return go;
    }

    /// <summary>
    /// "Hole" sits 0.6 ahead of the weapon, and the magazine starts full because cartriges equals
    /// capacity.
    /// </summary>
    static GameObject Ranged<T>(string name, ResourceType bullet, int capacity) where T : RangedWeapon
    {
        var go = Make(name);
        Add<SpriteRenderer>(go, r => r.enabled = false);
        Add<AudioSource>(go);
        var hole = Make("Hole", go.transform);
        hole.transform.localPosition = new Vector3(0.6f, 0, 0);
        var flash = Make("Flash", go.transform);
        Add<ParticleSystem>(flash);
        Add<SpriteRenderer>(flash);
        Add<T>(go, w =>
        {
            w.Hole = hole;
            w.BulleType = bullet;
            w.MagazineCapacity = capacity;
            w.cartriges = capacity;
            w.StartSpeed = 11;
            w.AttackFrequncy = 0.2f;
            w.ReloadTime = 0.5f;
            w.Recoil = 1;
            w.RefuseType = ResourceType.MetalScrap;
        });
        return go;
    }

    static GameObject Bullet(string name)
    {
        var go = Make(name, null, "Untagged", BulletLayer);
        // Zero gravity scale keeps the bullet on its firing line.
        Add<Rigidbody2D>(go, b => { b.gravityScale = 0; b.mass = 0.01f; });
        Add<CircleCollider2D>(go, c => c.radius = 0.05f);
        Add<Bullet>(go, b => { b.Dammage = 3; b.Attack = 5; });
        return go;
    }

    /// <summary>
    /// A building part with a frozen body; the tag and layer default to "build" and BuildLayer.
    /// </summary>
    static GameObject Part<T>(string name, ResourceType type, Vector2 size, string tag = "build", int layer = BuildLayer) where T : Builder
    {
        var go = Make(name, null, tag, layer);
        Add<SpriteRenderer>(go);
        Add<BoxCollider2D>(go, c => c.size = size);
        Add<Rigidbody2D>(go, b => b.constraints = RigidbodyConstraints2D.FreezeAll);
        Add<T>(go, b => b.ResourceType = type);
        return go;
    }
}
