// Stand-in for the game engine's tilemap module (UnityEngine.Tilemaps): cells holding tile assets, and the
// bounds that CompressBounds shrinks to the cells in use.
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    public class TileBase : ScriptableObject { }

    public class Tile : TileBase
    {
        public Sprite sprite;
    }

    public class Tilemap : Behaviour
    {
        [SerializeField] private List<Vector3Int> cells = new List<Vector3Int>();
        [SerializeField] private List<TileBase> tiles = new List<TileBase>();
        [SerializeField] private Vector3Int boundsMin;
        [SerializeField] private Vector3Int boundsSize;

        public Vector3Int size { get { return boundsSize; } }
        public Vector3Int origin { get { return boundsMin; } }

        public void SetTile(Vector3Int position, TileBase tile)
        {
            int i = IndexOf(position);
            if (i >= 0)
            {
                cells.RemoveAt(i);
                tiles.RemoveAt(i);
            }
            if (tile != null)
            {
                cells.Add(position);
                tiles.Add(tile);
            }
            Grow(position);
        }

        public TileBase GetTile(Vector3Int position)
        {
            int i = IndexOf(position);
            return i >= 0 ? tiles[i] : null;
        }

        public void CompressBounds()
        {
            if (cells.Count == 0)
            {
                boundsMin = new Vector3Int(0, 0, 0);
                boundsSize = new Vector3Int(0, 0, 1);
                return;
            }
            boundsMin = cells[0];
            boundsSize = new Vector3Int(1, 1, 1);
            foreach (var c in cells) Grow(c);
        }

        int IndexOf(Vector3Int p) { return cells.FindIndex(c => c.x == p.x && c.y == p.y && c.z == p.z); }

        /// <summary>
        /// In this stub any cell flattens the bounds, setting origin z to 0 and size z to 1,
        /// whereas Unity's tilemap bounds also take in the z of the cells that are set.
        /// </summary>
        void Grow(Vector3Int p)
        {
            if (boundsSize.x == 0)
            {
                boundsMin = p;
                boundsSize = new Vector3Int(1, 1, 1);
                return;
            }
            int minX = System.Math.Min(boundsMin.x, p.x), minY = System.Math.Min(boundsMin.y, p.y);
            int maxX = System.Math.Max(boundsMin.x + boundsSize.x - 1, p.x), maxY = System.Math.Max(boundsMin.y + boundsSize.y - 1, p.y);
            boundsMin = new Vector3Int(minX, minY, 0);
            boundsSize = new Vector3Int(maxX - minX + 1, maxY - minY + 1, 1);
        }
    }
}
