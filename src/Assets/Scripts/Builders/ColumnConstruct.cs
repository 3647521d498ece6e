/*
 * Positions a column preview on tile-centred x positions at terrain height plus 0.19. It is marked
 * buildable only when a WoodBasement code sits in the shared ConstructMatrix near its cell.
 */
using UnityEngine;

public class ColumnConstruct : HouseConstruct
{
    // Use this for initialization
    protected override void Start() 
    {
        base.Start();
    }

    protected override void FixedUpdate()
    {
        if (!isPlaced)
        {
            if (CheckBaseMent())
            {
                SetCanBuild();
            }
            else
            {
                SetCantBuild();
            }

            // Truncates to a tile index, then adds half a tile plus 0.01: with TileWidth 1 and the
            // placer at 3.7, x becomes 3.51.
            transform.position = new Vector2((int)(Placer.transform.position.x / World.TileWidth) * World.TileWidth + World.TileWidth / 2F + 0.01F, 0);

            transform.position = new Vector2(transform.position.x, GetHeight());
        }
    }

    public override int GetY()
    {
        // One row above the plain ceiling used by HouseConstruct, matching the row WallConstruct
        // uses.
        return Mathf.CeilToInt(transform.position.y / World.TileHeight) + 1;
    }


    bool CheckBaseMent()
    {
        // Scans a 4 by 4 window of cells, offsets -2 to 1 on both axes, around (GetX, GetY); any
        // single basement cell is enough.
        for (int i = -2; i < 2; i++)
        {
            for (int j = -2; j < 2; j++)
            {
                if (ConstructMatrix[GetX() + i, GetY() + j] == (int)ResourceType.WoodBasement)
                {
                    return true;
                }
            }
        }
        return false;
    }

    protected override float GetHeight()
    {
        return base.GetHeight() + 0.19f;
    }
}
