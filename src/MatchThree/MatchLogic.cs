using System.Collections.Generic;
using System.Linq;

namespace MatchThree
{
    /// <summary>
    /// One match: Destroy hits the starter and the members; ChangeOnlyStarter turns the starter
    /// into changeMain and hits only the members.
    /// </summary>
    public class MatchResult
    {
        public enum EActionType { Destroy, ChangeOnlyStarter }

        public Tile starter;
        public List<Tile> members = new List<Tile>();
        public EActionType actionType;
        public PlayObject.PlayObjectType changeMain;
    }

    /// <summary>
    /// Finds three or more in a line of one colour. Pieces and specials match by colour; anything
    /// else, and an empty tile or a hole, ends a line.
    /// </summary>
    public static class MatchLogic
    {
        /// <summary>
        /// The first match that takes in one of the starters, or null.
        /// </summary>
        public static MatchResult GetMatchThree(List<Tile> starters, List<Tile> tiles)
        {
            foreach (MatchResult result in GetShapesMatchResults(starters, tiles))
            {
                if (starters.Contains(result.starter))
                    return result;
            }
            return null;
        }

        /// <summary>
        /// The matches through the starters and the given tiles, a tile in one match at most. The
        /// row and the column through a tile make one shape: four in a line make a rocket along it, five or a row and
        /// a column together make a Bomb, on a starter's tile when the shape holds one.
        /// </summary>
        public static List<MatchResult> GetShapesMatchResults(List<Tile> starters, List<Tile> tiles)
        {
            List<MatchResult> results = new List<MatchResult>();
            List<Tile> used = new List<Tile>();
            foreach (Tile tile in starters.Concat(tiles))
            {
                if (used.Contains(tile))
                    continue;
                List<Tile> row = Line(tile, 1, 0);
                List<Tile> column = Line(tile, 0, 1);
                List<Tile> shape = new List<Tile>();
                if (row.Count >= 3)
                    shape.AddRange(row);
                if (column.Count >= 3)
                    shape.AddRange(column.Where(t => !shape.Contains(t)));
                shape.RemoveAll(used.Contains);
                if (shape.Count < 3)
                    continue;

                MatchResult result = new MatchResult();
                result.starter = shape.FirstOrDefault(starters.Contains) ?? tile;
                result.members = shape.Where(t => t != result.starter).ToList();
                result.actionType = shape.Count > 3 ? MatchResult.EActionType.ChangeOnlyStarter : MatchResult.EActionType.Destroy;
                if (row.Count >= 5 || column.Count >= 5 || (row.Count >= 3 && column.Count >= 3))
                    result.changeMain = PlayObject.PlayObjectType.Bomb;
                else
                    result.changeMain = row.Count >= 4 ? PlayObject.PlayObjectType.Horizontal : PlayObject.PlayObjectType.Vertical;
                used.AddRange(shape);
                results.Add(result);
            }
            return results;
        }

        /// <summary>
        /// The tile and the tiles of its colour next to it both ways along (dx, dy).
        /// </summary>
        static List<Tile> Line(Tile tile, int dx, int dy)
        {
            List<Tile> line = new List<Tile> { tile };
            PlayObject.PlayObjectColor color = MatchColor(tile);
            if (color == PlayObject.PlayObjectColor.None)
                return line;
            for (int side = -1; side <= 1; side += 2)
            {
                for (Tile t = Board.GetTile(tile.GetX() + dx * side, tile.GetY() + dy * side); t != null && MatchColor(t) == color; t = Board.GetTile(t.GetX() + dx * side, t.GetY() + dy * side))
                    line.Add(t);
            }
            return line;
        }

        static PlayObject.PlayObjectColor MatchColor(Tile tile)
        {
            PlayObject main = tile.GetMainObject();
            if (main == null || (main.MainType != PlayObject.PlayObjectType.Normal && !main.IsBoost()))
                return PlayObject.PlayObjectColor.None;
            return main.SubType;
        }
    }
}
