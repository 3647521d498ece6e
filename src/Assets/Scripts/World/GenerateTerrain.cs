/*
 * Builds one biome's strip of the world. GenerateHeightMap fills this biome's slice of HeightMap
 * from StartIndex, starting at LastHeight and writing the final height back. GenerateTile turns
 * edge points into an EdgeCollider2D and a filled mesh, and Generate adds the resources, which
 * stand on the height map. GenerateLife places mobs on the collider line, so it needs GenerateTile
 * first. The Put methods rebuild saved builds, resources, drops, containers, transport and mobs as
 * children.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Один биом мира: высоты, земля, ресурсы и жизнь
/// </summary>
public class GenerateTerrain : MonoBehaviour
{
    public int Width = 40;
    public int Level;
    public int StartIndex;
    public int[] HeightMap;
    public int LastHeight;
    public GameObject Player;
    public Teleport Teleport;

    /// <summary>
    /// На сколько земля поднимается или опускается за тайл (0 - ровный город)
    /// </summary>
    public int MaxStep = 1;
    public int MinHeight = 2;
    public int MaxHeight = 20;

    public GameObject[] ResourcePrefabs = new GameObject[0];
    public int ResourceCount;
    public GameObject[] MobPrefabs = new GameObject[0];
    public int MobCount;

    public void GenerateHeightMap()
    {
        int height = LastHeight;
        // Stops at the array's end, so a slice reaching past HeightMap.Length is only partly
        // filled.
        for (int i = StartIndex; i < StartIndex + Width && i < HeightMap.Length; i++)
        {
            // The integer Random.Range excludes its upper bound, so the step lies in
            // -MaxStep..MaxStep. For example, 5 plus a step of +1 gives 6, clamped to 2..20; with
            // MaxStep 0 every step is 0.
            height = Mathf.Clamp(height + Random.Range(-MaxStep, MaxStep + 1), MinHeight, MaxHeight);
            HeightMap[i] = height;
        }
        LastHeight = height;
    }

    public float GetHeight(float x)
    {
        // Rounds x to the nearest tile index, clamps it into the array, and adds 1 to stand above
        // that tile's height.
        return HeightMap[Mathf.Clamp(Mathf.RoundToInt(x / World.TileWidth), 0, HeightMap.Length - 1)] + 1f;
    }

    public bool InBiom(float x)
    {
        // A half-open range: x at the biome's right edge belongs to the next biome.
        return StartIndex * World.TileWidth <= x && x < (StartIndex + Width) * World.TileWidth;
    }

    public void GenerateTile(List<Vector2> edges)
    {
        var edge = GetComponent<EdgeCollider2D>();
        if (!edge)
            edge = gameObject.AddComponent<EdgeCollider2D>();
        // Collider points are local, so the world-space edges are shifted by this object's
        // position.
        edge.points = edges.Select(c => c - (Vector2)transform.position).ToArray();

        // Closes the outline under the surface with two corners 2 units below its lowest point,
        // giving Triangulator one polygon.
        var bottom = edge.points.Min(c => c.y) - 2f;
        var outline = edge.points.Select(c => new Vector3(c.x, c.y, 0)).ToList();
        outline.Add(new Vector3(edge.points.Last().x, bottom, 0));
        outline.Add(new Vector3(edge.points.First().x, bottom, 0));
        var filter = GetComponent<MeshFilter>();
        if (!filter)
            filter = gameObject.AddComponent<MeshFilter>();
        filter.mesh.vertices = outline.ToArray();
        filter.mesh.triangles = new Triangulator(outline.ToArray()).Triangulate();
    }

    public void Generate(List<Vector2> edges)
    {
        GenerateTile(edges);
        Populate(ResourcePrefabs, ResourceCount, GetHeight);
    }

    public void GenerateLife()
    {
        Populate(MobPrefabs, MobCount, x => GetGroundLine(x) + 0.5f);
    }

    /// <summary>
    /// Самая высокая точка линии земли (EdgeCollider2D) в пределах тайла от x: по ней ходят тела
    /// </summary>
    private float GetGroundLine(float x)
    {
        // Uses collider points within one tile width of x, so GenerateTile must already have set
        // them.
        return GetComponent<EdgeCollider2D>().points.Where(c => Mathf.Abs(c.x + transform.position.x - x) < World.TileWidth).Max(c => c.y) + transform.position.y;
    }

    private void Populate(GameObject[] prefabs, int count, System.Func<float, float> height)
    {
        if (prefabs.Length < 1) return;
        for (int i = 0; i < count; i++)
        {
            // The integer range leaves out both edge tiles: with StartIndex 80 and Width 40,
            // indices run from 81 to 118.
            float x = Random.Range(StartIndex + 1, StartIndex + Width - 1) * World.TileWidth;
            Put(prefabs[Random.Range(0, prefabs.Length)], new Vector2(x, height(x)), 1);
        }
    }

    private GameObject Put(GameObject prefab, Vector2 position, float flip)
    {
        var instance = Instantiate(prefab);
        instance.name = prefab.name;
        instance.transform.parent = transform;
        instance.transform.position = position;
        // A flip of 0 keeps the prefab's own scale; any other value becomes the x scale, so a
        // saved flip of -1 mirrors the object.
        if (flip != 0)
            instance.transform.localScale = new Vector3(flip, instance.transform.localScale.y, instance.transform.localScale.z);
        return instance;
    }

    public GameObject PutBuild(BuildingSaveData data)
    {
        var instance = Put(Resources.Load<GameObject>(data.Prefab), data.Position, data.Flip);
        var builder = instance.GetComponent<Builder>();
        if (builder)
        {
            // Saved buildings skip the placement check, and this biome is recorded as their
            // Placer.
            builder.PlaceWithoutCheck();
            builder.Placer = gameObject;
        }
        return instance;
    }

    private static void RestoreCounts(IEnumerable<BaseResource> resources, List<StoreResourceSaveData> counts)
    {
        foreach (var resource in resources)
        {
            // Matches by ResourceType with the first saved entry winning; resources with no saved
            // entry keep their prefab count.
            var saved = counts.FirstOrDefault(c => c.ResourceType == resource.ResourceType);
            if (saved != null)
                resource._count = saved.ResourceCount;
        }
    }

    public void PutResource(ResourceSaveData data)
    {
        var instance = Put(Resources.Load<GameObject>(data.Prefab), data.Position, 1);
        RestoreCounts(instance.GetComponents<BaseResource>(), data.ResourceAmont);
    }

    public void PutDrop(Vector2 position, InvenotryItem item)
    {
        Put(Resources.Load<GameObject>("Drop"), position, 0).GetComponent<DropItem>().Item = item;
    }

    public void PutContainer(ContainerSaveData data)
    {
        PutBuild(data).GetComponent<Container>().Items = data.Items;
    }

    public void PutTransport(TransportSaveData data)
    {
        var instance = Put(Resources.Load<GameObject>(data.Prefab), data.Position, data.Flip);
        // The inactive search also finds a TransportVehicle on an inactive child.
        instance.GetComponentInChildren<TransportVehicle>(true).Items = data.Items;
    }

    public void PutMob(MobSaveData data)
    {
        var instance = Put(Resources.Load<GameObject>(data.Prefab), data.Position, 0);
        var dammage = instance.GetComponent<Dammage>();
        dammage.SummaryDammage = data.SummaryDammage;
        dammage.Armor = data.Armor;
        dammage.Bleeding = data.Bleeding;
        instance.GetComponent<BotControl>().HitPoints = data.Hp;
        // Searching inactive children as well reaches resources on child objects such as the
        // deer's "Body".
        RestoreCounts(instance.GetComponentsInChildren<BaseResource>(true), data.Resources);
    }
}
