// Stand-in for Tiled2Unity's TiledMap component: map size fields and anchor points (maps grow right and down from their position).
using UnityEngine;

namespace Tiled2Unity
{
    public class TiledMap : MonoBehaviour
    {
        public enum Anchor_TiledMap
        {
            MiddleLeft,
            MiddleRight
        }

        public int NumTilesWide;
        public int NumTilesHigh;
        public int TileWidth;
        public int TileHeight;
        public float ExportScale = 1f;

        public float GetMapWidth()
        {
            return NumTilesWide * TileWidth * ExportScale;
        }

        public float GetMapHeight()
        {
            return NumTilesHigh * TileHeight * ExportScale;
        }

        public Vector2 GetAnchorTiledMap(Anchor_TiledMap anchor)
        {
            Vector3 p = transform.position;
            float y = p.y - GetMapHeight() / 2f;
            return anchor == Anchor_TiledMap.MiddleLeft ? new Vector2(p.x, y) : new Vector2(p.x + GetMapWidth(), y);
        }
    }
}
