using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The example's scene on a fresh engine, in a folder of its own.</summary>
public sealed class Game : IDisposable
{
    /// <summary>
    /// A fresh folder per game keeps one test's save file from being loaded by another.
    /// </summary>
    readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    readonly System.Collections.Generic.List<Exception> errors = new System.Collections.Generic.List<Exception>();

    public Game(int seed = 3)
    {
        // A fixed seed makes the generated world repeat, so positions and counts the tests assert
        // stay the same.
        UnityEngine.Random.InitState(seed);
        Restart();
    }

    /// <summary>Starts the program anew on the same folder: a new game, or the saved one.</summary>
    public void Restart()
    {
        // Exceptions from the run being replaced are kept before Engine.Reset, so a failure before
        // a restart still fails the test in Dispose.
        errors.AddRange(Engine.Exceptions);
        Engine.Reset();
        // Saves go to this game's folder, so Restart on the same object loads what SaveAndExit
        // wrote.
        Application.persistentDataPath = folder;
        Scene.RegisterPrefabs();
        Engine.SceneBuilder = Scene.Build;
        Scene.Build();
        // One second lets the player fall onto the ground before a test starts.
        Run(1f);
    }

    public static World World { get { return Scene.World; } }
    public static GameObject Player { get { return Scene.Player; } }
    public static T Get<T>() { return Player.GetComponent<T>(); }
    public static Inventory Bag { get { return Get<Inventory>(); } }
    public static PlayerControl Control { get { return Get<PlayerControl>(); } }

    public static void Run(float seconds) { Engine.Run(seconds); }

    public static int Count(ResourceType type) { return Bag.Count(type); }

    /// <summary>Uses an item the way the inventory's Use button does.</summary>
    public static void Use(InvenotryItem item)
    {
        // Items made by the tests are added first; the check keeps an item already in the bag from
        // being listed twice.
        if (!Bag.Items.Contains(item))
            Bag.Items.Add(item);
        Bag.SelectedItem = item;
        Bag.UseClick();
        Run(0.1f);
    }

    public static PapperDollItem Item(ResourceType type, PapperDollSlotType slot, float durability = 50)
    {
        return new PapperDollItem { ResourceType = type, Count = 1, MaxCount = 1, SlotType = slot, Durability = durability };
    }

    /// <summary>A copy of a prefab in the player's biome, dx to his right, at his height.</summary>
    public static GameObject Spawn(string prefab, float dx, float dy = 0)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<GameObject>(prefab));
        go.name = prefab;
        go.transform.parent = World.GetBiom(Player.transform.position.x).transform;
        go.transform.position = Player.transform.position + new Vector3(dx, dy, 0);
        return go;
    }

    /// <summary>A building part placed dx to the player's right, on the ground.</summary>
    public static GameObject Placed(string prefab, float dx)
    {
        // The ground line lies 0.8 below the player's pivot, the same gap the movement test uses.
        var go = Spawn(prefab, dx, -0.8f);
        go.GetComponent<Builder>().PlaceWithoutCheck();
        Run(0.1f);
        return go;
    }

    public static Recept Recipe(ResourceType result)
    {
        // First throws if no loot recipe makes this result.
        return BiomBuilder.ReceptLoot.First(r => r.Recept.Result.ResourceType == result).Recept;
    }

    public static InvenotryItem Stack(ResourceType type, int count)
    {
        // With MaxCount 30, two stacks of 20 merge into 30 and 10.
        return new InvenotryItem { ResourceType = type, Count = count, MaxCount = 30 };
    }

    public void Dispose()
    {
        errors.AddRange(Engine.Exceptions);
        Engine.Reset();
        Directory.Delete(folder, true);
        File.Delete(folder + "\\save.xml");
        // Any engine exception, from the first run or a restarted one, fails the test here.
        Assert.Empty(errors);
    }
}
