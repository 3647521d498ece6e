/*
 * xUnit tests that each open a disposable Game harness and check its effects through static
 * accessors such as Game.World, Game.Bag and Game.Get<T>, with Game.Run advancing time between
 * steps. WorldTests walks every generated biom, checking that bioms are contiguous, height steps
 * are bounded, ground meshes are well formed, resources sit on the ground and mobs are kept away
 * from the centre, then checks the town and the player's start. BuildTests places wood parts in
 * stacking order through the Constructor ghost. StartTests round-trips a save through Restart,
 * switches game modes and samples day and night lighting.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
    /// <summary>
    /// Looks only at direct children of the biom transform, not grandchildren, and keeps them in
    /// child order, filtered by exact tag match.
    /// </summary>
    static GameObject[] Children(GenerateTerrain biom, string tag)
    {
        return Enumerable.Range(0, biom.transform.childCount).Select(i => biom.transform.GetChild(i).gameObject).Where(c => c.tag == tag).ToArray();
    }

    [Fact]
    public void NewGameGeneratesBiomsGroundResourcesAndMobs()
    {
        using (new Game())
        {
            var bioms = Game.World.Bioms;
            Assert.Equal(10, bioms.Length);
            // With 10 bioms, middle is 5, the starting biom.
            int middle = bioms.Length / 2;
            for (int i = 0; i < bioms.Length; i++)
            {
                var biom = bioms[i];
                // Bioms must be contiguous: a previous biom with start 0 and width 30 forces this
                // one to start at 30.
                if (i > 0)
                    Assert.Equal(bioms[i - 1].StartIndex + bioms[i - 1].Width, biom.StartIndex);
                // Starting at StartIndex + 1 keeps x - 1 inside the biom, so the step across a
                // biom border is never bounded.
                for (int x = biom.StartIndex + 1; x < biom.StartIndex + biom.Width; x++)
                    Assert.InRange(World.HeightMap[x] - World.HeightMap[x - 1], -biom.MaxStep, biom.MaxStep);
                // InBiom takes a world x: the first tile's left edge is inside and the edge after
                // the last tile is outside.
                Assert.True(biom.InBiom(biom.StartIndex * World.TileWidth));
                Assert.False(biom.InBiom((biom.StartIndex + biom.Width) * World.TileWidth));

                var ground = biom.GetComponent<EdgeCollider2D>();
                Assert.True(ground.points.Length > 2);
                var mesh = biom.GetComponent<MeshFilter>().mesh;
                // One triangle per vertex beyond the first two, e.g. 10 vertices give 8 triangles
                // and 24 indices.
                Assert.Equal((mesh.vertices.Length - 2) * 3, mesh.triangles.Length);

                var resources = Children(biom, "Resource");
                Assert.Equal(biom.ResourceCount, resources.Length);
                foreach (var resource in resources)
                {
                    Assert.True(biom.InBiom(resource.transform.position.x));
                    // Each resource must sit on the biom surface to two decimal places.
                    Assert.Equal(biom.GetHeight(resource.transform.position.x), resource.transform.position.y, 2);
                }
                var mobs = Children(biom, "Mob");
                // With middle 5, bioms 4, 5 and 6 must have no mobs and every other biom exactly
                // MobCount.
                Assert.Equal(i < middle - 1 || i > middle + 1 ? biom.MobCount : 0, mobs.Length);
                foreach (var mob in mobs)
                {
                    var x = mob.transform.position.x;
                    // The ground line is the highest collider point within 0.64 horizontally of
                    // the mob; Max throws if no point is that close, failing the test.
                    var line = ground.points.Where(p => System.Math.Abs(p.x - x) < 0.64f).Max(p => p.y);
                    Assert.True(mob.transform.position.y - 0.5f >= line, mob.name + " starts on the ground line");
                }
            }
            // First throws if no biom carries a BiomBuilder; the component converts to bool
            // through Unity's object check.
            var town = bioms.First(b => b.GetComponent<BiomBuilder>());
            Assert.Contains(Children(town, "build"), c => c.GetComponent<Builder>().isPlaced);
            Assert.All(Children(town, "transport"), c => Assert.True(c.transform.position.y > town.GetHeight(c.transform.position.x), "a town car stands on the ground"));
            Assert.NotEmpty(Children(town, "transport"));
            // Items are flattened across all town containers, so one non-empty container is
            // enough.
            Assert.NotEmpty(Children(town, "Container").SelectMany(c => c.GetComponent<Container>().Items));

            var start = bioms[middle];
            Assert.True(start.InBiom(Game.Player.transform.position.x));
            // The starting bag is compared in order, not as a set.
            Assert.Equal(new[] { ResourceType.Cord, ResourceType.Cloth, ResourceType.PilotHelmet, ResourceType.SurviveBag, ResourceType.HandFire, ResourceType.MedicKit },
                Game.Bag.Items.Select(c => c.ResourceType));
            Assert.True(Game.Player.transform.position.y < start.GetHeight(Game.Player.transform.position.x) + 1.4f, "he fell onto the ground");
        }
    }
}

public class BuildTests
{
    /// <summary>
    /// Using a building item makes the Constructor hold an unplaced ghost Builder, returned through
    /// currentBuild.
    /// </summary>
    static Builder Ghost(ResourceType type)
    {
        Game.Use(new BuidingItem { ResourceType = type, Count = 1, MaxCount = 10 });
        return Game.Get<Constructor>().currentBuild;
    }

    /// <summary>
    /// Placement validity is read from the exact tint, so any change to that colour breaks these
    /// checks.
    /// </summary>
    static bool Green(Builder ghost) { return ghost.GetComponent<SpriteRenderer>().color == new Color(0.5f, 1f, 0.5f, 0.8f); }

    [Fact]
    public void AColumnStandsByABasementAWallByAColumnARoofOnAWall()
    {
        using (new Game())
        {
            var constructor = Game.Get<Constructor>();
            // A column with no basement under it must not be green, and Build must leave it
            // unplaced; Cancel clears it before the loop.
            var lonely = Ghost(ResourceType.WoodColumn);
            Assert.False(Green(lonely));
            constructor.Build();
            Assert.False(lonely.isPlaced);
            constructor.Cancel();

            // Order matters: each part is expected to stand on the one placed before it.
            foreach (var type in new[] { ResourceType.WoodBasement, ResourceType.WoodColumn, ResourceType.WoodWall, ResourceType.WoodRoof })
            {
                var ghost = Ghost(type);
                Assert.True(Green(ghost), type + " can stand");
                constructor.Build();
                Assert.True(ghost.isPlaced, type + " placed");
                // A successful Build clears currentBuild, so the next Ghost call starts fresh.
                Assert.Null(constructor.currentBuild);
            }
            var over = Ghost(ResourceType.WoodBasement);
            // One short step lets the ghost update its tint over the parts already placed.
            Game.Run(0.1f);
            Assert.False(Green(over), "a ghost over a placed part");
            constructor.Build();
            Assert.False(over.isPlaced);
            Assert.Equal(1, Game.Count(ResourceType.WoodColumn));
        }
    }
}

public class StartTests
{
    [Fact]
    public void SaveAndResumeBringsTheWorldAndThePlayerBack()
    {
        // The harness is kept in a variable so Restart can reload within the same test.
        using (var game = new Game())
        {
            var control = Game.Control;
            var survive = Game.Get<Survive>();
            // The equipped hatchet is checked after restore in the paper doll slot and as an
            // Instrument under the player.
            Game.Use(Game.Item(ResourceType.StoneHatchet, PapperDollSlotType.Instrument, 42));
            Game.Bag.Add(new InvenotryItem { ResourceType = ResourceType.Wood, Count = 7, MaxCount = 30 });
            var stone = new InvenotryItem { ResourceType = ResourceType.Stone, Count = 2, MaxCount = 30 };
            Game.Bag.Items.Add(stone);
            // The stone goes into the bag and is dropped at once, so after restore it must exist
            // as a DropItem with count 2.
            Game.Bag.Drop(stone);
            // The (true) argument includes inactive objects, and First picks a vehicle not active
            // in the hierarchy.
            var trunk = Game.World.Bioms.SelectMany(b => b.GetComponentsInChildren<TransportVehicle>(true)).First(t => !t.gameObject.activeInHierarchy);
            trunk.Items.Add(new BuidingItem { ResourceType = ResourceType.CampFire, Count = 2, MaxCount = 10 });
            var trunkPlace = trunk.transform.position;
            // Item lists are snapshotted as "TypexCount" strings so they can be compared after
            // Restart.
            var trunkItems = trunk.Items.Select(i => i.ResourceType + "x" + i.Count).ToArray();
            var box = Game.Spawn("WoodBox", -1f);
            box.GetComponent<Builder>().PlaceWithoutCheck();
            box.GetComponent<Container>().Items.Add(new FoodItem { ResourceType = ResourceType.MeatCan, Count = 2, MaxCount = 10, HungerRestore = 0.3f });
            // RemoveRange(5, 10) needs at least 15 recipes and throws otherwise; the reduced count
            // is checked after restore.
            Game.Get<Crafting>().AwailbeRecepts.RemoveRange(5, 10);
            Game.Run(1f);
            control.HitPoints = 33;
            control.RespawnPoint = new Vector3(12, 34, 0);
            survive.Hunger = 0.4f;
            survive.Effects[2].Amount = 0.25f;
            var position = Game.Player.transform.position;
            // Each biom is fingerprinted as "start:width:childCount", so restore must rebuild the
            // same children count per biom.
            var bioms = Game.World.Bioms.Select(b => b.StartIndex + ":" + b.Width + ":" + b.transform.childCount).ToArray();
            var heights = World.HeightMap.ToArray();
            var mob = Game.World.Bioms.SelectMany(b => b.GetComponentsInChildren<BotControl>(true)).First();
            mob.HitPoints = 4;
            var tree = Game.World.Bioms.SelectMany(b => b.GetComponentsInChildren<BaseResource>()).First();
            tree._count = 1;
            var treePlace = tree.transform.position;
            var mobPlace = mob.transform.position;
            var bag = Game.Bag.Items.Select(i => i.ResourceType + "x" + i.Count).ToArray();
            int recipes = Game.Get<Crafting>().AwailbeRecepts.Count;

            // Saving must request an application quit before Restart reloads the saved state.
            Game.World.SaveAndExit();
            Assert.True(Application.QuitRequested);
            game.Restart();

            Assert.Equal(heights, World.HeightMap);
            Assert.Equal(bioms, Game.World.Bioms.Select(b => b.StartIndex + ":" + b.Width + ":" + b.transform.childCount));
            Assert.Equal(33, Game.Control.HitPoints);
            // Only x is compared, to one decimal, since the player may settle vertically after
            // load.
            Assert.Equal(position.x, Game.Player.transform.position.x, 1);
            Assert.Equal(new Vector3(12, 34, 0), Game.Control.RespawnPoint);
            Assert.Equal(0.4f, Game.Get<Survive>().Hunger, 2);
            Assert.Equal(0.25f, Game.Get<Survive>().Effects[2].Amount, 3);
            Assert.Equal(bag, Game.Bag.Items.Select(i => i.ResourceType + "x" + i.Count));
            Assert.Equal(ResourceType.StoneHatchet, Game.Get<PapperDoll>().ItemSlots[PapperDollSlotType.Instrument].ResourceType);
            Assert.NotNull(Game.Player.GetComponentInChildren<Instrument>());
            Assert.Equal(recipes, Game.Get<Crafting>().AwailbeRecepts.Count);
            Assert.Contains(Game.World.GetComponentsInChildren<DropItem>(true), d => d.Item.ResourceType == ResourceType.Stone && d.Item.Count == 2);
            var boxes = Game.World.GetComponentsInChildren<Container>(true).Where(c => c.Items.Any(i => i is FoodItem && i.ResourceType == ResourceType.MeatCan && i.Count == 2));
            Assert.NotEmpty(boxes);
            // The vehicle is found again by exact position, so restore must place it back
            // precisely.
            Assert.Equal(trunkItems, Game.World.Bioms.SelectMany(b => b.GetComponentsInChildren<TransportVehicle>(true)).First(t => t.transform.position == trunkPlace).Items.Select(i => i.ResourceType + "x" + i.Count));
            var restored = Game.World.Bioms.SelectMany(b => b.GetComponentsInChildren<BotControl>(true)).First(m => m.transform.position == mobPlace);
            Assert.Equal(4, restored.HitPoints);
            // restored at 1, then grown by one at once (a resource starts its regrowth due)
            Assert.Equal(2, Game.World.Bioms.SelectMany(b => b.GetComponentsInChildren<BaseResource>()).First(r => r.transform.position == treePlace)._count);
        }
    }

    [Fact]
    public void GameModesStoreTheModeAndReloadTheLevel()
    {
        using (new Game())
        {
            // Each mode change is followed by a half-second Run so the reload completes before
            // checks.
            Game.World.StartNormal();
            Game.Run(0.5f);
            Assert.Equal(1, PlayerPrefs.GetInt("normal"));
            Assert.Single(Game.Get<Crafting>().AwailbeRecepts);
            Assert.True(Game.Bag.Items.Count > 0, "a new game");
            Game.World.StartHardCore();
            Game.Run(0.5f);
            Assert.Equal(0, PlayerPrefs.GetInt("normal"));
            // Hardcore stores 0 under "normal" and gives every ReceptLoot recipe, where normal
            // mode gives one.
            Assert.Equal(BiomBuilder.ReceptLoot.Count, Game.Get<Crafting>().AwailbeRecepts.Count);
        }
    }

    [Fact]
    public void DayAndNightFollowTheTime()
    {
        using (new Game())
        {
            var sun = Game.World.GetComponentInChildren<Light>();
            // At time 500 the sun is at full intensity 8 and the sky red is 131/260, about 0.504,
            // to two decimals; at time 50 the sun is off and the sky blue stays below 0.2.
            Game.World.timeSinceStart = 500;
            Game.Run(0.02f);
            Assert.Equal(8f, sun.intensity);
            Assert.Equal(131f / 260, Camera.main.backgroundColor.r, 2);
            Game.World.timeSinceStart = 50;
            Game.Run(0.02f);
            Assert.Equal(0f, sun.intensity);
            Assert.True(Camera.main.backgroundColor.b < 0.2f);
        }
    }
}
