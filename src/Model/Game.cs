/*
 * Holds a Width by Height grid of tiles, all Free at first, and links each tile to its in-bounds
 * neighbours once the grid is full. Its properties filter the grid by status, pick random tiles
 * and give fill percentages. Each property enumerates the whole board again, so results reflect
 * the current tile statuses.
 */
using System.Collections.Generic;
using System.Linq;

namespace Model
{
    public class Game
    {
        public Tile[,] GameBoard;
        public int Width;
        public int Height;

        private Game()
        {
        }

        public Game(int width, int height)
        {
            Width = width;
            Height = height;
            InitialiseGameBoard();
        }

        private void InitialiseGameBoard()
        {
            // Neighbours are linked only after every tile exists. FindNeighbours reads other grid
            // cells and would find nulls partway through the fill.
            GameBoard = new Tile[Width, Height];
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    GameBoard[x, y] = new Tile(x, y);
                }
            }
            AllTiles.ToList().ForEach(o => o.FindNeighbours(GameBoard));
        }

        public IEnumerable<Tile> AllTiles
        {
            get
            {
                // Yields column by column, so a 2 by 2 board gives (0,0), (0,1), (1,0), (1,1).
                for (int x = 0; x < Width; x++)
                {
                    for (int y = 0; y < Height; y++)
                    {
                        yield return GameBoard[x, y];
                    }
                }
            }
        }

        public IEnumerable<Tile> AvailableTiles
        {
            get { return AllTiles.ToList().Where(ti => ti.Status == TileStatus.Free); }
        }

        public IEnumerable<Tile> BlockedTiles
        {
            get { return AllTiles.ToList().Where(ti => ti.Status == TileStatus.Blocked); }
        }

        public IEnumerable<Tile> FilledTiles
        {
            get
            {
                // Filled, User1st and User2nd all count as filled.
                return AllTiles.ToList().Where(ti => ti.Status == TileStatus.Filled || ti.Status == TileStatus.User1st || ti.Status == TileStatus.User2nd);
            }
        }

        public Tile GetRandOpenTile
        {
            get
            {
                List<Tile> tiles = AvailableTiles.ToList();
                // Returns null when no tile is Free. The int Range upper bound is exclusive, so
                // every index can be picked.
                return tiles.Count > 0 ? tiles[UnityEngine.Random.Range(0, tiles.Count)] : null;
            }
        }

        public Tile GetRandTile
        {
            get
            {
                List<Tile> tiles = AllTiles.ToList();
                return tiles.Count > 0 ? tiles[UnityEngine.Random.Range(0, tiles.Count)] : null;
            }
        }

        public int FilledCount
        {
            get { return FilledTiles.ToList().Count; }
        }

        public int TileCount
        {
            get { return AllTiles.ToList().Count; }
        }

        public int FillPer
        {
            // A truncated integer percent: 7 filled of 9 tiles gives 77, so EmptyPer is 23.
            get { return (int)((float)FilledCount / (float)TileCount * 100f); }
        }

        public int EmptyPer
        {
            get { return 100 - FillPer; }
        }

        public Tile GetTileFrom(int x, int y)
        {
            // Coordinates outside the board throw IndexOutOfRangeException.
            return GameBoard[x, y];
        }
    }
}
