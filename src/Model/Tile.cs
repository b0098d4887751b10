/*
 * A board cell with a status and a list of adjacent cells filled in by FindNeighbours. Column
 * parity picks between two sets of six offsets, as in a hex grid laid out in offset columns.
 * Pathfinding reads Neighbours, so only Free tiles can be stepped onto.
 */
using System.Collections.Generic;
using System.Linq;

namespace Model
{
    public class Tile : SpacialObject, PathFind.IHasNeighbours<Tile>
    {
        public Tile(int x, int y) : base(x, y)
        {
            Status = TileStatus.Free;
        }

        public TileStatus Status { get; set; }

        /// <summary>
        /// Null until FindNeighbours runs, so the filters below need it to be called first.
        /// </summary>
        public IEnumerable<Tile> AllNeighbours { get; set; }

        public IEnumerable<Tile> EmptyNeighbours
        {
            get { return AllNeighbours.Where(o => o.Status == TileStatus.Free); }
        }

        public IEnumerable<Tile> FilledNeighbours
        {
            // Returns the neighbours that share this tile's own status, whatever that status is.
            get { return AllNeighbours.Where(o => o.Status == Status); }
        }

        public IEnumerable<Tile> Neighbours
        {
            get { return AllNeighbours.Where(o => o.Status == TileStatus.Free); }
        }

        public IEnumerable<Tile> FilledAnyNeighbours
        {
            get
            {
                return AllNeighbours.Where(o => o.Status == TileStatus.Filled || o.Status == TileStatus.User1st || o.Status == TileStatus.User2nd);
            }
        }

        public void FindNeighbours(Tile[,] gameBoard)
        {
            List<Tile> neighbours = new List<Tile>();
            // Example: even tile (2,3) links (2,4), (3,3), (3,2), (2,2), (1,2) and (1,3). Odd tile
            // (3,3) links (3,4), (4,4), (4,3), (3,2), (2,3) and (2,4).
            List<Point> offsets = X % 2 == 0 ? EvenNeighbours : OddNeighbours;
            foreach (Point offset in offsets)
            {
                int nx = X + offset.X;
                int ny = Y + offset.Y;
                // Off-board offsets are dropped, so corner (0,0) keeps only (0,1) and (1,0).
                if (nx >= 0 && nx < gameBoard.GetLength(0) && ny >= 0 && ny < gameBoard.GetLength(1))
                {
                    neighbours.Add(gameBoard[nx, ny]);
                }
            }
            AllNeighbours = neighbours;
        }

        public List<Point> EvenNeighbours
        {
            get
            {
                return new List<Point>
                {
                    new Point(0, 1), new Point(1, 0), new Point(1, -1),
                    new Point(0, -1), new Point(-1, -1), new Point(-1, 0)
                };
            }
        }

        public List<Point> OddNeighbours
        {
            get
            {
                return new List<Point>
                {
                    new Point(0, 1), new Point(1, 1), new Point(1, 0),
                    new Point(0, -1), new Point(-1, 0), new Point(-1, 1)
                };
            }
        }
    }
}
