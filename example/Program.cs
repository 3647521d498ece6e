// The start: what Unity does for this game. Builds the scene, runs the frames, prints the player's state.
// dotnet run --project example -- SECONDS [SEED]
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture) : 30;
        if (args.Length > 1)
            UnityEngine.Random.InitState(int.Parse(args[1]));
        Application.persistentDataPath = Path.Combine(AppContext.BaseDirectory, "save");
        Scene.RegisterPrefabs();
        Engine.SceneBuilder = Scene.Build;
        Scene.Build();
        Engine.Run(seconds);
        Console.Write(State());
        Scene.World.SaveAndExit();
        Console.WriteLine("saved to " + Application.persistentDataPath);
    }

    /// <summary>What a player sees of himself: position, health, hunger, bag, paper doll, recipes, HUD.</summary>
    public static string State()
    {
        var player = Scene.Player;
        var control = player.GetComponent<PlayerControl>();
        var survive = player.GetComponent<Survive>();
        var inventory = player.GetComponent<Inventory>();
        var worn = player.GetComponent<PapperDoll>().ItemSlots.Where(c => c.Value != null).Select(c => c.Key + ": " + c.Value.ResourceType);
        return "position " + player.transform.position + "\n"
            + "hit points " + control.HitPoints + " of " + control.MaxHitPoints + "\n"
            + "hunger " + survive.Hunger + "; effects " + string.Join(", ", survive.Effects.Select(e => e.Type + " " + e.Amount)) + "\n"
            + "inventory (" + inventory.Items.Count + " of " + inventory.Capacity + "): " + string.Join(", ", inventory.Items.Select(i => i.ResourceType + " x" + i.Count)) + "\n"
            + "wears: " + string.Join(", ", worn) + "\n"
            + "known recipes " + player.GetComponent<Crafting>().AwailbeRecepts.Count + "\n"
            + "HUD: " + string.Join(" ", GUI.Drawn.Select(d => d.kind + "[" + d.content + "]")) + "\n";
    }
}
