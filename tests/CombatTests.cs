/*
 * Combat tests that each run inside a fresh Game, whose Dispose resets the engine and fails the
 * test if the engine recorded any exception. Each test drives the player through PlayerControl,
 * Gather or Inventory calls and advances simulated time with Game.Run. It then reads the
 * components involved, such as Dammage, RangedWeapon, Gate, BotControl, BotDrop and
 * DriveController. Within a test the steps build on each other: one deer is shot by three weapons
 * in turn, and one door is opened, closed and broken.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
    /// <summary>
    /// Spawns the prefab dx to the player's right and 0.3 below his height, then runs half a second
    /// so its components have acted before the caller reads them.
    /// </summary>
    static GameObject Mob(string prefab, float dx)
    {
        var mob = Game.Spawn(prefab, dx, -0.3f);
        Game.Run(0.5f);
        return mob;
    }

    /// <summary>Holds the reload button for 0.6 s.</summary>
    static void Reload()
    {
        // DoReload is called before every 0.02 s step, so the button counts as pressed on each
        // frame of the hold (30 × 0.02 = 0.6 s).
        for (int i = 0; i < 30; i++)
        {
            Game.Control.DoReload();
            Game.Run(0.02f);
        }
    }

    /// <summary>
    /// Replaces the whole touch list with one new finger at the screen point of the given world
    /// position. The touch stays in place until a caller sets Input.touches to an empty array,
    /// which the tests do after each burst.
    /// </summary>
    static void Touch(Vector3 world)
    {
        Input.touches = new[] { new Touch { fingerId = 0, position = Camera.main.WorldToScreenPoint(world), phase = TouchPhase.Began } };
    }

    /// <summary>
    /// Sixty attack calls 0.02 s apart (1.2 s in all) hit a deer 0.6 to the right. A total of 4
    /// damage and 0.02 bleeding shows that strikes come at the hatchet's own rate, not once per
    /// call.
    /// </summary>
    [Fact]
    public void MeleeStrikesAtTheWeaponsFrequencyAndArmorDecidesWounds()
    {
        using (new Game())
        {
            Game.Use(Game.Item(ResourceType.StoneHatchet, PapperDollSlotType.Instrument));
            var deer = Mob("Deer", 0.6f).GetComponent<Dammage>();
            for (int i = 0; i < 60; i++)
            {
                Game.Control.MeleeAttack();
                Game.Run(0.02f);
            }
            Assert.Equal(4f, deer.SummaryDammage);
            Assert.Equal(0.02f, deer.Bleeding, 4);
            Assert.True(deer.GetComponent<BotControl>().HitPoints < 10);

            // Armor at durability 40 is worn, and then the player is hit directly twice with 2
            // damage each. With 0.5 as the third argument, HP goes 50 to 48, no bleeding starts
            // and durability drops 0.5. With 3, HP goes to 46, bleeding rises to 0.2 and
            // durability drops a further 1.
            Game.Use(Game.Item(ResourceType.LetherBodyArmor, PapperDollSlotType.Armor, 40));
            var player = Game.Get<PlayerDammage>();
            var bleeding = Game.Get<Survive>().Effects[0];
            var armor = Game.Player.GetComponentInChildren<Armor>();
            player.TakeDammage(2, 0.3f, 0.5f, Vector2.zero);
            Assert.Equal(48, Game.Control.HitPoints);
            Assert.Equal(0, bleeding.Amount);
            Assert.Equal(39.5f, armor.Durability);
            player.TakeDammage(2, 0.3f, 3, Vector2.zero);
            Assert.Equal(46, Game.Control.HitPoints);
            Assert.Equal(0.2f, bleeding.Amount, 4);
            Assert.Equal(38.5f, armor.Durability);
        }
    }

    /// <summary>
    /// One deer, 3 units to the left, is fired on by a one-charge gun, an auto rifle and a shotgun,
    /// with reloads in between. After each burst or reload the test checks the weapon's cartriges
    /// and the bag's ammunition.
    /// </summary>
    [Fact]
    public void RangedWeaponsFireTowardTheTouchAndReload()
    {
        using (new Game())
        {
            var gun = Game.Item(ResourceType.HandMadeGun, PapperDollSlotType.Weapon);
            // Chardges of 1 gives the gun a single round, which the first touch fires, leaving
            // cartriges at 0.
            gun.Chardges = 1;
            Game.Use(gun);
            var weapon = Game.Control.rangedWeapon;
            var deer = Mob("Deer", -3f).GetComponent<Dammage>();
            Touch(deer.transform.position);
            Game.Run(0.3f);
            // The deer is to the left, so aiming at it turns the player to face left (localScale.x
            // of -1).
            Assert.Equal(-1, Game.Player.transform.localScale.x);
            Assert.Equal(0, weapon.cartriges);
            Game.Run(0.5f);
            // speed² × mass × Dammage = 400 × 0.01 × 3, held between Dammage (3) and 1 + speed² × mass (5)
            Assert.Equal(5f, deer.SummaryDammage, 3);
            Game.Run(0.5f);
            // One more half second later, no Bullet object may remain in the scene.
            Assert.False(Object.FindObjectOfType<Bullet>());
            Input.touches = new Touch[0];

            // With 5 loose bullets, one reload loads one round: cartriges goes 0 to 1 and 4
            // bullets stay in the bag.
            Game.Bag.Add(new InvenotryItem { ResourceType = ResourceType.HandMadeBullet, Count = 5, MaxCount = 30 });
            Reload();
            Assert.Equal(1, weapon.cartriges);
            Assert.Equal(4, Game.Count(ResourceType.HandMadeBullet));

            var shots = new System.Collections.Generic.List<Rigidbody2D>();
            // Each HandMadeBullet made from now on is built by this factory, which records its
            // Rigidbody2D with gravity off. A shot's velocity then reflects only its firing
            // direction and the recoil.
            UnityEngine.Resources.Register("HandMadeBullet", () => { var shot = new GameObject("HandMadeBullet"); shots.Add(shot.AddComponent<Rigidbody2D>()); shots[shots.Count - 1].gravityScale = 0; return shot; });
            Game.Use(Game.Item(ResourceType.HandMadeAutoRifle, PapperDollSlotType.Weapon));
            // The rifle loads from a HandMadeMagazine: one magazine gives 10 cartriges and leaves
            // none in the bag.
            Game.Bag.Add(new InvenotryItem { ResourceType = ResourceType.HandMadeMagazine, Count = 1, MaxCount = 10 });
            Reload();
            Assert.Equal(10, Game.Control.rangedWeapon.cartriges);
            Assert.Equal(0, Game.Count(ResourceType.HandMadeMagazine));
            Touch(deer.transform.position);
            // A 0.45 s held touch fires two rounds (10 to 8), and each later shot must leave with
            // a higher vertical velocity than the one before.
            Game.Run(0.45f);
            Input.touches = new Touch[0];
            Assert.Equal(8, Game.Control.rangedWeapon.cartriges);
            Assert.True(shots[2].velocity.y > shots[1].velocity.y, "the recoil lifts the second shot");

            int shells = 0;
            // The factory counts every ShotGunShell made, and the single shotgun shot must create
            // 1 + 6 of them.
            UnityEngine.Resources.Register("ShotGunShell", () => { shells++; var shell = new GameObject("ShotGunShell"); shell.AddComponent<Rigidbody2D>(); return shell; });
            var shotGun = Game.Item(ResourceType.ShotGun, PapperDollSlotType.Weapon);
            shotGun.Chardges = 1;
            Game.Use(shotGun);
            Touch(deer.transform.position);
            Game.Run(0.22f);
            Input.touches = new Touch[0];
            Assert.Equal(0, Game.Control.rangedWeapon.cartriges);
            Assert.Equal(1 + 6, shells);

            // Starting from 1 cartrige with 3 shells in the bag, one reload adds a single shell:
            // cartriges goes 1 to 2 and the bag goes 3 to 2.
            Game.Control.rangedWeapon.cartriges = 1;
            Game.Bag.Add(new InvenotryItem { ResourceType = ResourceType.ShotGunShell, Count = 3, MaxCount = 30 });
            Reload();
            Assert.Equal(2, Game.Control.rangedWeapon.cartriges);
            Assert.Equal(2, Game.Count(ResourceType.ShotGunShell));
        }
    }

    /// <summary>
    /// OpenDoor toggles the door placed 1 to the right. When open, its collider is a trigger, so it
    /// no longer blocks bodies. The second call closes it, and 70 damage to its DammageGate leaves
    /// the gate open.
    /// </summary>
    [Fact]
    public void DoorsOpenAndCloseAndBreakOpen()
    {
        using (new Game())
        {
            var door = Game.Placed("WoodDoor", 1f);
            var gate = door.GetComponent<Gate>();
            Game.Get<Gather>().OpenDoor();
            Assert.True(gate.IsOpen);
            Assert.True(door.GetComponent<Collider2D>().isTrigger);
            Game.Get<Gather>().OpenDoor();
            Assert.False(gate.IsOpen);
            door.GetComponent<DammageGate>().TakeDammage(70, 0, 1, Vector2.zero);
            Assert.True(gate.IsOpen);
        }
    }

    /// <summary>
    /// A MoveForward(-1) walk runs for a while and stops on its own, ending between 0.9 and 1.6
    /// units left of the start. After MoveForward(1), the test expects localScale.x of -1.
    /// </summary>
    [Fact]
    public void AnimalsWalkBleedDieAndLeaveLootAndBody()
    {
        using (new Game())
        {
            var deer = Game.Spawn("Deer", 2f, -0.3f).GetComponent<BotControl>();
            // the world has no Apple item: the loot list goes on past it
            deer.GetComponent<BotDrop>().Loot = new[] { ResourceType.Apple, ResourceType.Meat };
            Game.Run(0.5f);
            float x = deer.transform.position.x;
            deer.MoveForward(-1);
            Game.Run(0.2f);
            Assert.True(deer.IsMove);
            Game.Run(1.5f);
            Assert.False(deer.IsMove);
            Assert.InRange(deer.transform.position.x, x - 1.6f, x - 0.9f);
            deer.MoveForward(1);
            Game.Run(0.2f);
            Assert.Equal(-1, deer.transform.localScale.x);

            Assert.Single(deer.GetComponent<BotDrop>().Items, i => i.ResourceType == ResourceType.Meat);
            // Bleeding of 1 brings hit points to zero within a second, and the BotDrop list is
            // emptied at death. Moving the body half a unit to the player's right lets Gather
            // report the dropped Meat as FoundetDropItem.
            deer.GetComponent<Dammage>().Bleeding = 1;
            Game.Run(1f);
            Assert.True(deer.HitPoints <= 0);
            Assert.Empty(deer.GetComponent<BotDrop>().Items);
            deer.transform.position = Game.Player.transform.position + new Vector3(0.5f, -0.3f, 0);
            Game.Run(0.5f);
            var gather = Game.Get<Gather>();
            Assert.Equal(ResourceType.Meat, gather.FoundetDropItem.Item.ResourceType);

            // Every other resource in the world is destroyed, so Gather's Resource list holds only
            // the body's resources, Meat then Lether.
            foreach (var other in Game.World.GetComponentsInChildren<BaseResource>().Where(r => r.GetComponentInParent<BotControl>() != deer))
                Object.Destroy(other.gameObject);
            Game.Use(Game.Item(ResourceType.StoneHatchet, PapperDollSlotType.Instrument));
            Assert.Equal(new[] { ResourceType.Meat, ResourceType.Lether }, gather.Resource.Select(r => r.ResourceType));
            // One gather with the hatchet leaves the body's Lether at _count 1. Both Meat and
            // Lether then exist as DropItem objects in the world.
            Game.Control.DoGather();
            Game.Run(0.5f);
            Assert.Equal(1, deer.GetComponentsInChildren<BaseResource>().Single(r => r.ResourceType == ResourceType.Lether)._count);
            var drops = Game.World.GetComponentsInChildren<DropItem>().Select(d => d.Item.ResourceType).ToList();
            Assert.Contains(ResourceType.Meat, drops);
            Assert.Contains(ResourceType.Lether, drops);
        }
    }

    [Fact]
    public void ZombeeSeesWalksAtAndStrikesThePlayerAndBreaksDoors()
    {
        using (new Game())
        {
            // A MeleeWeaponEnemy spawned 4 to the right has already found the player and has come
            // within 3.5 of him. Within 4 s it wounds him and shows its weapon sprite.
            var zombee = Mob("MeleeWeaponEnemy", 4f).GetComponent<MeleeWeaponEnemy>();
            Assert.True(zombee.playerIsFound);
            Assert.True(zombee.transform.position.x < Game.Player.transform.position.x + 3.5f);
            Game.Run(4f);
            Assert.True(Game.Control.HitPoints < 50);
            Assert.True(zombee.weapon.GetComponent<SpriteRenderer>().enabled);
            Assert.NotEmpty(zombee.GetComponent<BotDrop>().Items);

            // A Zombee 14 to the right starts without having found the player. The one-hit-point
            // door at 14.4 is open within 11 s.
            var far = Mob("Zombee", 14f).GetComponent<Zombee>();
            var door = Game.Placed("WoodDoor", 14.4f);
            door.GetComponent<DammageGate>().HitPoints = 1;
            Assert.False(far.playerIsFound);
            Game.Run(11f);
            Assert.True(door.GetComponent<Gate>().IsOpen);
            door.GetComponent<DammageGate>().HitPoints = 1;
            Game.Run(11f);
            Assert.True(door.GetComponent<Gate>().IsOpen, "a mob leaves an open door alone");
        }
    }

    [Fact]
    public void LeveledMonsterIsEquippedByItsBiomsLevelAndFires()
    {
        using (new Game())
        {
            // The player is moved to the middle of the first DangerZone biome, 1.5 above its
            // ground. The biome's own bots are then removed, so only the spawned monster acts
            // there.
            var danger = Game.World.Bioms.First(b => b.GetComponent<DangerZone>());
            float x = (danger.StartIndex + danger.Width / 2) * World.TileWidth;
            Game.Player.transform.position = new Vector3(x, danger.GetHeight(x) + 1.5f, 0);
            Game.Run(1f);
            foreach (var other in danger.GetComponentsInChildren<BotControl>())
                Object.Destroy(other.gameObject);
            var monster = Mob("LeveledMonster", 5f);
            // The expected Armor is 1 + (3 + 2) / 4, that is 2.25.
            Assert.Equal(1 + (3 + 2) / 4f, monster.GetComponent<Dammage>().Armor);
            Assert.NotNull(monster.GetComponentInChildren<Instrument>());
            var gun = monster.GetComponentInChildren<RangedWeapon>();
            Assert.Contains(monster.GetComponent<BotDrop>().Items, i => i.ResourceType == ResourceType.HandMadeBullet);
            Assert.True(monster.GetComponent<LeveledMonster>().playerIsFound);
            // The gun reads 0 cartriges here, yet within 0.5 s the player is hurt while the
            // monster's own SummaryDammage stays 0.
            Assert.Equal(0, gun.cartriges);
            Game.Run(0.5f);
            Assert.Equal(0, monster.GetComponent<Dammage>().SummaryDammage);
            Assert.True(Game.Control.HitPoints < 50, "its bullet hits the player");
        }
    }

    [Fact]
    public void VehiclesCarryStartDriveAndCrash()
    {
        using (new Game())
        {
            var car = Mob("Car", 1f).GetComponent<DriveController>();
            var trunk = car.GetComponentInChildren<TransportVehicle>();
            // Ride makes the player the car's Driver and ties him to it with a DistanceJoint2D.
            // UseFactory then starts the trunk's process, playing BackDrop and enabling Lights.
            Game.Control.Ride();
            Assert.Equal(Game.Control, car.Driver);
            Assert.NotNull(Game.Player.GetComponent<DistanceJoint2D>());
            Game.Get<Gather>().UseFactory();
            Assert.True(trunk.IsInProcess);
            Assert.True(trunk.BackDrop.isPlaying);
            Assert.True(trunk.Lights.enabled);

            // With horizontal input, every motor wheel turns at 300 in one direction or the other;
            // reversing the input flips the car to face left.
            Input.SetAxis("Horizontal", 1);
            Game.Run(0.2f);
            Assert.All(car.MotorWheels, w => Assert.Equal(300, System.Math.Abs(w.motor.motorSpeed)));
            Input.SetAxis("Horizontal", -1);
            Game.Run(0.1f);
            Assert.Equal(-1, car.transform.localScale.x);
            Game.Get<Gather>().OpenContainer();
            Assert.True(trunk.IsContainerOpen);
            // A second Ride gets out: Driver is null at once, the joint is gone after 0.2 s, and
            // the wheels slow below 100.
            Game.Control.Ride();
            Assert.Null(car.Driver);
            Game.Run(0.2f);
            Assert.Null(Game.Player.GetComponent<DistanceJoint2D>());
            Assert.All(car.MotorWheels, w => Assert.True(System.Math.Abs(w.motor.motorSpeed) < 100));

            // After riding again, a WoodWall placed 1.5 to the right stops the ride within 0.1 s.
            // Driver becomes null and TransportDammage reads 19.
            Game.Control.Ride();
            Game.Spawn("WoodWall", 1.5f, -0.3f).GetComponent<Builder>().PlaceWithoutCheck();
            Game.Run(0.1f);
            Assert.Null(car.Driver);
            Assert.Equal(19, car.GetComponent<TransportDammage>().HitPoints);
        }
    }

    [Fact]
    public void RangedWeaponContainerHoldsItsWeapon()
    {
        using (new Game())
        {
            // Activating the first BiomBuilder biome and running one step builds it. The container
            // is searched with inactive children included, and it must hold its own HandMadeGun
            // clone as a child, not the prefab from Resources.
            var town = Game.World.Bioms.First(b => b.GetComponent<BiomBuilder>());
            town.gameObject.SetActive(true);
            Game.Run(0.02f);
            var holder = town.GetComponentInChildren<RangedWeaponContainer>(true);
            Assert.Equal("HandMadeGun(Clone)", holder.Weapon.name);
            Assert.Same(holder.transform, holder.Weapon.transform.parent);
            Assert.NotSame(UnityEngine.Resources.Load<RangedWeapon>("HandMadeGun"), holder.Weapon);
        }
    }
}
