/*
 * Tests of the survival systems: paper doll slots, crafting and recipe learning, the fire and
 * containers, the building constructor, hunger and effects, death, and small visual helpers. Each
 * runs in a fresh Game and takes items such as PilotHelmet, SurviveBag and Cloth from the player's
 * starting bag. Checks read components after Game.Run has advanced time. Press turns a screen
 * offset from the constructor's ghost into a GUI click, and the constructor test picks one of
 * three actions by that offset.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SurviveTests
{
    [Fact]
    public void PapperDollPutsOnAndOffEachKindOfSlot()
    {
        using (new Game())
        {
            var doll = Game.Get<PapperDoll>();
            var armor = Game.Get<PlayerDammage>();
            // The helmet raises Armor from 1 to 3 and this Protection entry's Restore from 1 to
            // 1.5. PutOff restores both and returns the helmet to the bag.
            var radiation = Game.Get<Survive>().Protection[2];
            Game.Use(Game.Bag.Items.First(i => i.ResourceType == ResourceType.PilotHelmet));
            Assert.Equal(3, armor.Armor);
            Assert.Equal(1.5f, radiation.Restore);
            doll.PutOff();
            Assert.Equal(1, armor.Armor);
            Assert.Equal(1f, radiation.Restore);
            Assert.Equal(1, Game.Count(ResourceType.PilotHelmet));

            // The worn SurviveBag raises bag Capacity from 15 to 20, and PutOff brings it back to
            // 15.
            Game.Use(Game.Bag.Items.First(i => i.ResourceType == ResourceType.SurviveBag));
            Assert.Equal(20, Game.Bag.Capacity);
            doll.PutOff();
            Assert.Equal(15, Game.Bag.Capacity);

            // After the hatchet is taken off, meeleWeapon is gone only once a 0.1 s step has run.
            // The gun's rangedWeapon, by contrast, is null right after PutOff.
            Game.Use(Game.Item(ResourceType.StoneHatchet, PapperDollSlotType.Instrument));
            Assert.True(Game.Control.meeleWeapon);
            doll.PutOff();
            Game.Run(0.1f);
            Assert.False(Game.Control.meeleWeapon);

            Game.Use(Game.Item(ResourceType.HandMadeGun, PapperDollSlotType.Weapon));
            Assert.True(Game.Control.rangedWeapon);
            doll.PutOff();
            Assert.Null(Game.Control.rangedWeapon);

            Game.Bag.Items.Clear();
            // A HandFire at durability 2 is gone within 5.5 s. The Light slot is empty, the
            // HandLight child is removed, and Wood lies in the world as a DropItem.
            Game.Use(Game.Item(ResourceType.HandFire, PapperDollSlotType.Light, 2));
            Assert.NotNull(Game.Player.GetComponentInChildren<HandLight>());
            Game.Run(5.5f);
            Assert.Null(doll.ItemSlots[PapperDollSlotType.Light]);
            Assert.Null(Game.Player.GetComponentInChildren<HandLight>());
            Assert.Contains(Game.World.GetComponentsInChildren<DropItem>(), d => d.Item.ResourceType == ResourceType.Wood);
        }
    }

    [Fact]
    public void CraftingMakesKnownRecipesFromComponents()
    {
        using (new Game())
        {
            var crafting = Game.Get<Crafting>();
            crafting.currentRecept = Game.Recipe(ResourceType.StoneHatchet);
            // With an empty bag the hatchet craft does not start. With 2 Wood and 3 Stone it
            // starts and uses 2 of each. The hatchet arrives between 9.5 and 10.5 s.
            crafting.DoCraft();
            Assert.False(crafting.InProcess);
            Game.Bag.Add(Game.Stack(ResourceType.Wood, 2));
            Game.Bag.Add(Game.Stack(ResourceType.Stone, 3));
            crafting.DoCraft();
            Assert.True(crafting.InProcess);
            Assert.Equal(0, Game.Count(ResourceType.Wood));
            Assert.Equal(1, Game.Count(ResourceType.Stone));
            Game.Run(9.5f);
            Assert.Equal(0, Game.Count(ResourceType.StoneHatchet));
            Game.Run(1f);
            Assert.Equal(1, Game.Count(ResourceType.StoneHatchet));

            crafting.currentRecept = Game.Recipe(ResourceType.Nail);
            Game.Bag.Add(Game.Stack(ResourceType.MetalSlugs, 1));
            // One MetalSlugs is not enough to start the Nail recipe on its own. Once a WorckBench
            // is placed 1 to the right, the same call yields 15 nails within 10.5 s.
            crafting.DoCraft();
            Assert.False(crafting.InProcess);
            Game.Placed("WorckBench", 1f);
            crafting.DoCraft();
            Game.Run(10.5f);
            Assert.Equal(15, Game.Count(ResourceType.Nail));
        }
    }

    [Fact]
    public void ThinkingUpAndLearningRecipes()
    {
        using (new Game())
        {
            Game.World.StartNormal();
            Game.Run(0.1f);
            var crafting = Game.Get<Crafting>();
            Game.Bag.Add(Game.Stack(ResourceType.Wood, 5));
            Game.Bag.Add(Game.Stack(ResourceType.Stone, 5));
            // Thinking with 5 Wood and 5 Stone gives, after 10.5 s, exactly one ReceptItem, and
            // every component it needs is in the bag.
            crafting.DoThink();
            Game.Run(10.5f);
            var thought = Game.Bag.Items.OfType<ReceptItem>().Single();
            Assert.All(thought.Recept.Components, c => Assert.True(Game.Count(c.Key) > 0));

            var loot = BiomBuilder.ReceptLoot;
            // The query finds two different loot recipes that share a component entry, where that
            // component is itself the result of some loot recipe. Learning the first recipe does
            // not make the component's recipe available. Learning the second makes both its own
            // result and that component's recipe available.
            var pair = (from a in loot from b in loot where a != b
                        from c in a.Recept.Components
                        where b.Recept.Components.Contains(c) && loot.Any(r => r.Recept.Result.ResourceType == c.Key)
                        select new { a, b, c.Key }).First();
            Game.Use(pair.a.Clone());
            Assert.DoesNotContain(crafting.AwailbeRecepts, r => r.Result.ResourceType == pair.Key);
            Game.Use(pair.b.Clone());
            Assert.Contains(crafting.AwailbeRecepts, r => r.Result.ResourceType == pair.b.Recept.Result.ResourceType);
            Assert.Contains(crafting.AwailbeRecepts, r => r.Result.ResourceType == pair.Key);
        }
    }

    [Fact]
    public void CampFireCooksWhileOnAndContainersGiveAndTake()
    {
        using (new Game())
        {
            var gather = Game.Get<Gather>();
            var fire = Game.Placed("CampFire", 1f).GetComponent<CampFire>();
            // UseFactory lights the placed CampFire, so Meat put in becomes RoastedMeat within 0.1
            // s. After a second UseFactory the Light is gone, and Meat put in stays Meat for 0.5
            // s.
            gather.UseFactory();
            Assert.True(fire.IsInProcess);
            Assert.True(fire.GetComponentInChildren<Light>());
            gather.OpenContainer();
            var meat = new FoodItem { ResourceType = ResourceType.Meat, Count = 1, MaxCount = 30 };
            Game.Bag.Items.Add(meat);
            Game.Bag.SelectedItem = meat;
            fire.Put();
            Game.Run(0.1f);
            Assert.Equal(ResourceType.RoastedMeat, fire.Items.Single().ResourceType);
            Assert.Equal(0, Game.Count(ResourceType.Meat));

            gather.UseFactory();
            Assert.False(fire.GetComponentInChildren<Light>());
            meat = new FoodItem { ResourceType = ResourceType.Meat, Count = 1, MaxCount = 30 };
            Game.Bag.Items.Add(meat);
            Game.Bag.SelectedItem = meat;
            fire.Put();
            Game.Run(0.5f);
            Assert.Contains(fire.Items, i => i.ResourceType == ResourceType.Meat);
            Object.Destroy(fire.gameObject);

            // The WoodBox is filled directly, and Take moves only the selected can into the bag.
            // Put moves the whole Cloth stack into the box, then TakeAll empties the box. Cord
            // ends at 17, the box's 2 added to the bag's 15. Walking 5 units away closes the box.
            var box = Game.Placed("WoodBox", 1f).GetComponent<Container>();
            gather.UseFactory();
            var can = new FoodItem { ResourceType = ResourceType.MeatCan, Count = 1, MaxCount = 10 };
            box.Items.Add(can);
            box.Items.Add(Game.Stack(ResourceType.Cord, 2));
            box.Items.Add(Game.Item(ResourceType.LetherBodyArmor, PapperDollSlotType.Armor));
            gather.OpenContainer();
            Assert.True(box.IsContainerOpen);
            box.SelectedItem = can;
            box.Take();
            Assert.Equal(1, Game.Count(ResourceType.MeatCan));
            Game.Bag.SelectedItem = Game.Bag.Items.First(i => i.ResourceType == ResourceType.Cloth);
            box.Put();
            Assert.Equal(0, Game.Count(ResourceType.Cloth));
            box.TakeAll();
            Assert.Empty(box.Items);
            Assert.Equal(15, Game.Count(ResourceType.Cloth));
            Assert.Equal(17, Game.Count(ResourceType.Cord));
            Assert.Equal(1, Game.Count(ResourceType.LetherBodyArmor));
            Game.Player.transform.position += new Vector3(5, 0, 0);
            Game.Run(0.1f);
            Assert.False(box.IsContainerOpen);
        }
    }

    /// <summary>
    /// WorldToScreenPoint counts y from the bottom of the screen while the GUI click counts from
    /// the top, so y is flipped, then moved 32 down. The offset picks the button: 0 flips the
    /// ghost, -40 cancels it and 70 builds.
    /// </summary>
    static void Press(int offset)
    {
        var placer = Game.Get<Constructor>().currentBuild.Placer.transform.position;
        var screen = Camera.main.WorldToScreenPoint(placer);
        GUI.Click(new Vector2(screen.x + offset, Screen.height - screen.y + 32));
        Game.Run(0.02f);
    }

    [Fact]
    public void ConstructorButtonsBuildFlipAndCancel()
    {
        using (new Game())
        {
            var constructor = Game.Get<Constructor>();
            Game.Use(new BuidingItem { ResourceType = ResourceType.WoodBasement, Count = 1, MaxCount = 10 });
            var ghost = constructor.currentBuild;
            // When the player moves 3 units, the ghost follows the Builder's x.
            Assert.Equal(constructor.Builder.transform.position.x, ghost.transform.position.x, 0);
            Game.Player.transform.position += new Vector3(3, 0, 0);
            Game.Run(0.1f);
            Assert.Equal(constructor.Builder.transform.position.x, ghost.transform.position.x, 0);
            Color green = new Color(0.5f, 1f, 0.5f, 0.8f), red = new Color(1f, 0.5f, 0.5f, 0.8f);
            Assert.Equal(green, ghost.GetComponent<SpriteRenderer>().color);
            var left = Game.Placed("WoodColumn", 0).transform;
            var right = Game.Placed("WoodColumn", 0).transform;
            // Columns 0.4 to either side turn the ghost red. It stays red while one column
            // remains, even after a box has been placed on it and moved off. It turns green once
            // both columns are gone.
            left.position = ghost.transform.position - new Vector3(0.4f, 0, 0);
            right.position = ghost.transform.position + new Vector3(0.4f, 0, 0);
            Game.Run(0.1f);
            Assert.Equal(red, ghost.GetComponent<SpriteRenderer>().color);
            left.position += new Vector3(0, 5, 0);
            var box = Game.Placed("WoodBox", 0).transform;
            box.position = ghost.transform.position;
            Game.Run(0.1f);
            box.position += new Vector3(0, 5, 0);
            Game.Run(0.1f);
            Assert.Equal(red, ghost.GetComponent<SpriteRenderer>().color);
            right.position += new Vector3(0, 5, 0);
            Game.Run(0.1f);
            Assert.Equal(green, ghost.GetComponent<SpriteRenderer>().color);
            Press(0);
            Assert.Equal(-1, ghost.transform.localScale.x);
            // Cancel destroys the ghost and puts the WoodBasement back in the bag.
            Press(-40);
            Assert.False(ghost);
            Assert.Equal(1, Game.Count(ResourceType.WoodBasement));

            Game.Use(new BuidingItem { ResourceType = ResourceType.CampFire, Count = 1, MaxCount = 10 });
            ghost = constructor.currentBuild;
            // Building the CampFire places it, clears currentBuild and sets RespawnPoint 0.5 above
            // the player.
            Press(70);
            Assert.True(ghost.isPlaced);
            Assert.Null(constructor.currentBuild);
            Assert.Equal(Game.Player.transform.position + new Vector3(0, 0.5f, 0), Game.Control.RespawnPoint);
        }
    }

    [Fact]
    public void HungerAndEffectsHurtAndFadeFasterAtAFire()
    {
        using (new Game())
        {
            var survive = Game.Get<Survive>();
            Assert.True(survive.Hunger > 0.001f, "hunger grows in play");
            // Hunger held at 1 for 5.1 s costs one hit point (50 to 49).
            survive.Hunger = 1;
            Game.Run(5.1f);
            Assert.Equal(49, Game.Control.HitPoints);
            survive.Hunger = 0;

            var bleeding = survive.Effects[0];
            // Bleeding at 0.5 for 2.1 s takes hit points to 48.5 and the Amount to 0.499. The GUI
            // then draws a "97" label and 50 blood icons, and draws nothing while paused.
            bleeding.Amount = 0.5f;
            Game.Run(2.1f);
            Assert.Equal(48.5f, Game.Control.HitPoints, 3);
            Assert.Equal(0.499f, bleeding.Amount, 4);
            Assert.Contains(GUI.Drawn, d => d.content == "97");
            Assert.Equal(50, GUI.Drawn.Count(d => d.content == "Icon/Blood"));
            Game.Get<UIInterractor>().isPaused = true;
            Game.Run(0.02f);
            Assert.Empty(GUI.Drawn);
            Game.Get<UIInterractor>().isPaused = false;

            // Beside a lit fire, 2 s lowers bleeding from 0.499 to 0.4965. That is 0.0025, against
            // 0.001 over 2.1 s without a fire.
            var fire = Game.Placed("CampFire", 1f);
            Game.Get<Gather>().UseFactory();
            Game.Run(2f);
            Assert.Equal(0.4965f, bleeding.Amount, 4);

            // A second in the middle of the danger zone raises Effects[2] above 0.004.
            var danger = Game.World.Bioms.First(b => b.GetComponent<DangerZone>());
            float x = (danger.StartIndex + danger.Width / 2) * World.TileWidth;
            Game.Player.transform.position = new Vector3(x, danger.GetHeight(x) + 1.5f, 0);
            Game.Run(1f);
            Assert.True(survive.Effects[2].Amount > 0.004f);
        }
    }

    [Fact]
    public void DeathRespawnsInNormalModeAndIsFinalInHardcore()
    {
        using (new Game())
        {
            // In normal mode, zero hit points respawns the player at RespawnPoint with full hit
            // points. Hunger and effects are cleared, the bag and doll are emptied, and the helmet
            // lies in the world. In hard core, -1 stays and the bag keeps its items.
            Game.World.StartNormal();
            Game.Run(0.5f);
            Game.Use(Game.Bag.Items.First(i => i.ResourceType == ResourceType.PilotHelmet));
            var respawn = Game.Player.transform.position + new Vector3(2, 0, 0);
            Game.Control.RespawnPoint = respawn;
            Game.Get<Survive>().Hunger = 0.5f;
            Game.Get<Survive>().Effects[1].Amount = 0.3f;
            Game.Control.HitPoints = 0;
            Game.Run(0.02f);
            Assert.Equal(Game.Control.MaxHitPoints, Game.Control.HitPoints);
            Assert.Equal(respawn.x, Game.Player.transform.position.x, 1);
            Assert.Equal(0, Game.Get<Survive>().Hunger, 3);
            Assert.All(Game.Get<Survive>().Effects, e => Assert.Equal(0, e.Amount));
            Assert.Empty(Game.Bag.Items);
            Assert.All(Game.Get<PapperDoll>().ItemSlots.Values, Assert.Null);
            Assert.Contains(Game.World.GetComponentsInChildren<DropItem>(), d => d.Item.ResourceType == ResourceType.PilotHelmet);

            Game.World.StartHardCore();
            Game.Run(0.5f);
            Game.Control.HitPoints = -1;
            Game.Run(1f);
            Assert.Equal(-1, Game.Control.HitPoints);
            Assert.NotEmpty(Game.Bag.Items);
        }
    }

    [Fact]
    public void HelpersTurnTintFlickerSortAndSwitchStairs()
    {
        using (new Game())
        {
            var arm = Game.Player.GetComponentInChildren<MouseLook>().transform;
            var at = Camera.main.WorldToScreenPoint(arm.position);
            // A mouse point 100 right and 100 up from the arm on screen turns the arm to 45°.
            Input.mousePosition = at + new Vector3(100, 100, 0);
            Input.SetMouseButton(0, true);
            Game.Run(0.02f);
            Assert.Equal(45f, arm.rotation.eulerAngles.z, 1);

            // The placed WoodBox is tinted away from white, and the fire's second child particle
            // system sorts at order 1.
            Assert.NotEqual(Color.white, Game.Placed("WoodBox", -2f).GetComponent<SpriteRenderer>().color);
            var fire = Game.Placed("CampFire", 2f);
            Assert.Equal(1, fire.transform.GetChild(1).GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder);

            // The torch's light moves within 0.1 s. The placed stairs have their edge collider off
            // and the box collider on their second child.
            Game.Use(Game.Item(ResourceType.HandFire, PapperDollSlotType.Light, 100));
            var flame = Game.Player.GetComponentInChildren<TorchLamp>().GetComponentInChildren<Light>().transform;
            var before = flame.localPosition;
            Game.Run(0.1f);
            Assert.NotEqual(before, flame.localPosition);

            var stairs = Game.Placed("WoodStairs", 0);
            Assert.False(stairs.GetComponent<EdgeCollider2D>().enabled);
            Assert.True(stairs.transform.GetChild(1).GetComponent<BoxCollider2D>().enabled);
        }
    }
}
