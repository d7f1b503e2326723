/*
 * Holds one cell's grid position, whether it exists, and its back, main and front object types.
 */
namespace BlockBlast
{
    public class TileData
    {
        public int X;
        public int Y;
        public bool Exist;
        public PlayObject.PlayObjectType BackPlayObject;
        public PlayObject.PlayObjectType MainPlayObject;
        public PlayObject.PlayObjectType FrontPlayObject;
    }
}
