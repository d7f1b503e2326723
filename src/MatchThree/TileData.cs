/*
 * Plain record of one cell: its grid coordinates, whether it exists, and the play object types for
 * its back, main and front layers.
 */
using UnityEngine;

namespace MatchThree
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
