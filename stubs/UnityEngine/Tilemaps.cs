// Stand-in for the Unity engine: tilemaps. Setting a tile refreshes its cell through the tile's
// RefreshTile, as Unity does, and a refresh takes the sprite the tile gives for that cell.
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    public class TileBase : ScriptableObject
    {
        public virtual void RefreshTile(Vector3Int position, ITilemap tilemap) => tilemap.RefreshTile(position);
        public virtual Sprite GetSprite(Vector3Int position) => null;
    }

    public class Tile : TileBase
    {
        public Sprite sprite;
        public override Sprite GetSprite(Vector3Int position) => sprite;
    }

    /// <summary>The view of a tilemap handed to a tile.</summary>
    public class ITilemap
    {
        readonly Tilemap map;
        internal ITilemap(Tilemap map) { this.map = map; }
        public void RefreshTile(Vector3Int position) => map.RefreshTile(position);
    }

    public class Tilemap : Behaviour
    {
        public Vector3 cellSize = Vector3.one;
        readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();
        readonly Dictionary<Vector3Int, Sprite> sprites = new Dictionary<Vector3Int, Sprite>();

        public Vector3Int WorldToCell(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            return new Vector3Int((int)System.Math.Floor(local.x / cellSize.x), (int)System.Math.Floor(local.y / cellSize.y), 0);
        }

        public TileBase GetTile(Vector3Int position) => tiles.TryGetValue(position, out TileBase t) ? t : null;

        /// <summary>The sprite shown in the cell since its last refresh.</summary>
        public Sprite GetSprite(Vector3Int position) => sprites.TryGetValue(position, out Sprite s) ? s : null;

        public void SetTile(Vector3Int position, TileBase tile)
        {
            tiles[position] = tile;
            sprites.Remove(position);
            if (tile != null) tile.RefreshTile(position, new ITilemap(this));
        }

        public void RefreshTile(Vector3Int position)
        {
            TileBase tile = GetTile(position);
            sprites[position] = tile == null ? null : tile.GetSprite(position);
        }
    }
}
