/*
 * Player tests for movement, gathering and the inventory, each in a fresh Game whose Dispose fails
 * the test if the engine logged an exception. Input is faked with Input.SetAxis and with calls on
 * PlayerControl and Inventory, and time advances in Game.Run steps. Each check then reads the
 * player's transform or Rigidbody2D, which biomes are active, or counts in the bag and in the
 * world's DropItem objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void MoveWalksJumpsCrouchesAndSwitchesTheBioms()
    {
        using (new Game())
        {
            var player = Game.Player.transform;
            var body = Game.Get<Rigidbody2D>();
            var bioms = Game.World.Bioms;
            // At start, only the middle biome and its two neighbours are active.
            int middle = bioms.Length / 2;
            Assert.Equal(new[] { middle - 1, middle, middle + 1 }, Enumerable.Range(0, bioms.Length).Where(i => bioms[i].gameObject.activeSelf));

            // The player is placed 0.16 lower than 0.8 above point 10 of the ground edge (0.8 -
            // 0.64), so he cuts into the ground. After 0.5 s he must stand above line.y + 0.7.
            var line = bioms[middle].GetComponent<EdgeCollider2D>().points[10];
            player.position = new Vector3(line.x, line.y + 0.8f - 0.64f, 0);
            Game.Run(0.5f);
            Assert.True(player.position.y > line.y + 0.7f, "ground that cuts him pushes him up");

            float x = player.position.x;
            Input.SetAxis("Horizontal", -1);
            Game.Run(0.5f);
            Assert.True(player.position.x < x - 3);
            Assert.Equal(-1, player.localScale.x);
            Input.SetAxis("Horizontal", 1);
            var next = bioms[middle + 1];
            // Walking right repeats 0.5 s steps until he is one unit into the next biome. By then
            // the biome two ahead is active and the one left of the middle is not.
            while (player.position.x < next.StartIndex * World.TileWidth + 1)
                Game.Run(0.5f);
            Assert.Equal(1, player.localScale.x);
            Assert.True(player.position.y > next.GetHeight(player.position.x) - 0.1f, "he walks on the ground");
            Assert.True(bioms[middle + 2].gameObject.activeSelf);
            Assert.False(bioms[middle - 1].gameObject.activeSelf);

            // Once input is released and 0.1 s has passed, x holds to one decimal over 0.5 s. A
            // 0.04 s upward press lifts him, and after a second his vertical velocity is back to
            // zero.
            Input.SetAxis("Horizontal", 0);
            Game.Run(0.1f);
            x = player.position.x;
            Game.Run(0.5f);
            Assert.Equal(x, player.position.x, 1);
            Input.SetAxis("Vertical", 1);
            Game.Run(0.04f);
            Assert.True(body.velocity.y > 0);
            Input.SetAxis("Vertical", 0);
            Game.Run(1f);
            Assert.Equal(0f, body.velocity.y);
            // Holding down sets Stealth without sinking him. His feet, 0.8 below his position,
            // must lie between the lowest and highest ground points within 0.64 on either side.
            Input.SetAxis("Vertical", -1);
            Game.Run(1f);
            Assert.True(Game.Control.Stealth);
            Assert.Equal(0f, body.velocity.y);
            var ground = Game.World.GetBiom(player.position.x).GetComponent<EdgeCollider2D>().points.Where(p => System.Math.Abs(p.x - player.position.x) < 0.64f).ToArray();
            Assert.InRange(player.position.y - 0.8f, ground.Min(p => p.y), ground.Max(p => p.y));
            Input.SetAxis("Vertical", 0);
            Game.Run(1f);
            Assert.False(Game.Control.Stealth);
            // Precision 0 compares the camera's x with the player's x to whole units.
            Assert.Equal(player.position.x, Camera.main.transform.position.x, 0);
        }
    }

    [Fact]
    public void GatherExtractsWithAnInstrumentAndTheResourceRegrows()
    {
        using (new Game())
        {
            // With all world resources destroyed, the spawned Tree is the only one Gather can
            // reach. A bare-handed gather leaves its _count at 5.
            foreach (var other in Game.World.GetComponentsInChildren<BaseResource>())
                Object.Destroy(other.gameObject);
            var tree = Game.Spawn("Tree", 0.5f, -0.8f).GetComponent<BaseResource>();
            Game.Run(1.5f);
            Game.Control.DoGather();
            Assert.Equal(5, tree._count);

            // With the hatchet, ten gather calls over 0.2 s take only one unit (5 to 4). After 1 s
            // a Wood drop of 2 lies at the player's x, and DoPickUp moves it into the bag. After 5
            // s more the tree is back to 5.
            Game.Use(Game.Item(ResourceType.StoneHatchet, PapperDollSlotType.Instrument));
            for (int i = 0; i < 10; i++)
            {
                Game.Control.DoGather();
                Game.Run(0.02f);
            }
            Assert.Equal(4, tree._count);
            Game.Run(1f);
            var drop = Game.World.GetComponentsInChildren<DropItem>().First(d => d.Item.ResourceType == ResourceType.Wood);
            Assert.Equal(2, drop.Item.Count);
            Assert.Equal(Game.Player.transform.position.x, drop.transform.position.x, 0);
            Game.Control.DoPickUp();
            Game.Run(0.1f);
            Assert.Equal(2, Game.Count(ResourceType.Wood));
            Assert.False(drop);
            Game.Run(5f);
            Assert.Equal(5, tree._count);
        }
    }

    [Fact]
    public void InventoryStacksOverflowsAndUsesItsItems()
    {
        using (new Game())
        {
            var bag = Game.Bag;
            // Two stacks of 20 Wood with MaxCount 30 merge into 30 and 10.
            bag.Add(Game.Stack(ResourceType.Wood, 20));
            bag.Add(Game.Stack(ResourceType.Wood, 20));
            Assert.Equal(new[] { 30, 10 }, bag.Items.Where(i => i.ResourceType == ResourceType.Wood).Select(i => i.Count));
            // Stone fills every free slot, so the Apple added next finds no room and ends up as a
            // DropItem in the world.
            while (bag.Items.Count < bag.Capacity)
                bag.Add(Game.Stack(ResourceType.Stone, 30));
            bag.Add(Game.Stack(ResourceType.Apple, 1));
            Game.Run(0.1f);
            Assert.Equal(0, Game.Count(ResourceType.Apple));
            Assert.Contains(Game.World.GetComponentsInChildren<DropItem>(), d => d.Item.ResourceType == ResourceType.Apple);

            // Dropping the last item frees a slot, so SplitClick turns the 30 stack into 15 and
            // 15, with the new half after the 10. Spending 20 of the 40 then leaves stacks of 5
            // and 15.
            bag.SelectedItem = bag.Items.Last();
            bag.DropClick();
            bag.SelectedItem = bag.Items.First(i => i.ResourceType == ResourceType.Wood);
            bag.SplitClick();
            Assert.Equal(new[] { 15, 10, 15 }, bag.Items.Where(i => i.ResourceType == ResourceType.Wood).Select(i => i.Count));
            bag.Spent(ResourceType.Wood, 20);
            Assert.Equal(new[] { 5, 15 }, bag.Items.Where(i => i.ResourceType == ResourceType.Wood).Select(i => i.Count));

            Game.Get<Survive>().Hunger = 0.5f;
            Game.Control.HitPoints = 20;
            // Using one of the two apples lowers Hunger 0.5 - 0.2 = 0.3, raises hit points 20 + 3
            // = 23 and leaves 1 apple.
            Game.Use(new FoodItem { ResourceType = ResourceType.Apple, Count = 2, MaxCount = 30, HungerRestore = 0.2f, HpRestore = 3 });
            Assert.Equal(0.3f, Game.Get<Survive>().Hunger, 2);
            Assert.Equal(23, Game.Control.HitPoints);
            Assert.Equal(1, Game.Count(ResourceType.Apple));

            // A MedicKit lowers Effects[0] from 0.5 to 0.4 and raises hit points 23 to 33, and 2
            // kits remain.
            Game.Get<Survive>().Effects[0].Amount = 0.5f;
            Game.Use(bag.Items.First(i => i.ResourceType == ResourceType.MedicKit));
            Assert.Equal(0.4f, Game.Get<Survive>().Effects[0].Amount, 2);
            Assert.Equal(33, Game.Control.HitPoints);
            Assert.Equal(2, Game.Count(ResourceType.MedicKit));

            Game.Use(bag.Items.First(i => i.ResourceType == ResourceType.PilotHelmet));
            Assert.Equal(ResourceType.PilotHelmet, Game.Get<PapperDoll>().ItemSlots[PapperDollSlotType.Helmet].ResourceType);
            Assert.Equal(0, Game.Count(ResourceType.PilotHelmet));

            Game.World.StartNormal();
            Game.Run(0.1f);
            Game.Use(new ReceptItem(Game.Recipe(ResourceType.StoneHatchet)));
            Assert.Contains(Game.Get<Crafting>().AwailbeRecepts, r => r.Result.ResourceType == ResourceType.StoneHatchet);
            Assert.Equal(0, Game.Count(ResourceType.Recept));

            Game.Use(new BuidingItem { ResourceType = ResourceType.WoodBox, Count = 1, MaxCount = 10 });
            Assert.Equal(ResourceType.WoodBox, Game.Get<Constructor>().currentBuild.ResourceType);

            // Breaking the LetherBodyArmor removes it from the bag and gives 2 Lether.
            Game.Bag.Items.Add(Game.Item(ResourceType.LetherBodyArmor, PapperDollSlotType.Armor));
            Game.Bag.SelectedItem = Game.Bag.Items.Last();
            Game.Bag.BreakClick();
            Assert.Equal(0, Game.Count(ResourceType.LetherBodyArmor));
            Assert.Equal(2, Game.Count(ResourceType.Lether));
        }
    }
}
