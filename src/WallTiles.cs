/*
 * A Tilemap tile that holds serialized wall sprites and a preview sprite, and leaves refreshing
 * entirely to Tile.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class WallTiles : Tile
{
    [SerializeField] private Sprite[] wallTiles;

    [SerializeField] private Sprite preview;


    public override void RefreshTile(Vector3Int position, ITilemap tilemap)
    {
        base.RefreshTile(position, tilemap);
    }
}
