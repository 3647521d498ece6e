/*
 * Keeps a static grid of placed building codes shared by every HouseConstruct subclass, and writes
 * the piece's ResourceType into its cell on placement. While unplaced, the preview snaps x to the
 * nearest tile multiple, and cells come from the ceiling of position over tile size.
 */
using UnityEngine;

public class HouseConstruct : Builder
{

    /// <summary>
    /// Indexed [x, y] in tile cells; not allocated here, so it must exist before any piece is
    /// checked or placed.
    /// </summary>
    public static int[,] ConstructMatrix;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    public override void PlaceWithoutCheck()
    {
        base.PlaceWithoutCheck();
        ConstructMatrix[GetX(), GetY()] = (int)ResourceType;
    }

    public override void Place()
    {
        if (canPlace)
        {
            // Place and PlaceWithoutCheck are both overridden, so every committed placement
            // records its code in the grid.
            PlaceWithoutCheck();
        }

    }

    protected override void FixedUpdate()
    {
        if (!isPlaced)
        {
            // With TileWidth 1 and the placer at 3.6, x becomes 4.001.
            transform.position = new Vector2(Mathf.RoundToInt(Placer.transform.position.x / World.TileWidth) * World.TileWidth + 0.001F, GetHeight());
        }
    }


    public int GetX()
    {
        // Because snapping adds 0.001, a snapped x of 4.001 with TileWidth 1 gives cell 5.
        return Mathf.CeilToInt(transform.position.x / World.TileWidth);
    }

    public virtual int GetY()
    {
        return Mathf.CeilToInt(transform.position.y / World.TileHeight);
    }
}
