/*
 * Checks the hex board model: which tiles count as neighbours, how non-free tiles add to the fill
 * percentage and shrink the free list, and how path search goes around filled tiles or returns
 * null when no route exists. Each test builds its own Game.
 */
using System;
using System.Linq;
using Model;
using Xunit;

// The hex model and path search as BoardBehaviour.GetPath uses them: step cost 1, straight-line estimate.
public class ModelTests
{
    /// <summary>
    /// Each step costs 1, and the estimate is the straight-line X/Y distance to the destination.
    /// For example, from (0,0) to (4,0) the first estimate is 4.
    /// </summary>
    static PathFind.Path FindPath(Game game, Tile start, Tile destination)
    {
        Func<Tile, Tile, double> movementCost = (a, b) => 1;
        Func<Tile, double> estimate = t => Math.Sqrt(Math.Pow(t.X - destination.X, 2) + Math.Pow(t.Y - destination.Y, 2));
        return PathFind.PathFind.FindPath(start, destination, movementCost, estimate);
    }

    [Fact]
    public void NeighboursFollowColumnParityAndStopAtTheEdge()
    {
        Game game = new Game(5, 5);
        // A corner of a 5x5 board has only two neighbours, listed in this order.
        Assert.Equal(new[] { "[0, 1]", "[1, 0]" }, game.GetTileFrom(0, 0).AllNeighbours.Select(t => t.ToString()));
        Assert.Equal(6, game.GetTileFrom(2, 2).AllNeighbours.Count());
        // Column 1 is odd, so its neighbours in column 2 are rows 1 and 2, not row 0.
        Assert.Contains(game.GetTileFrom(2, 1), game.GetTileFrom(1, 1).AllNeighbours);
        Assert.Contains(game.GetTileFrom(2, 2), game.GetTileFrom(1, 1).AllNeighbours);
        Assert.DoesNotContain(game.GetTileFrom(2, 0), game.GetTileFrom(1, 1).AllNeighbours);
    }

    [Fact]
    public void FilledTilesCountTowardsFillPercentage()
    {
        Game game = new Game(5, 6);
        foreach (Tile t in game.AllTiles.Take(7))
        {
            t.Status = TileStatus.Filled;
        }
        game.GetTileFrom(4, 5).Status = TileStatus.User2nd;
        // Any non-free status counts: 7 filled plus one User2nd gives 8. 8 of 30 tiles is 26.67%,
        // reported as 26, and 30 − 8 leaves 22 available.
        Assert.Equal(8, game.FilledCount);
        Assert.Equal(26, game.FillPer);
        Assert.Equal(22, game.AvailableTiles.Count());
    }

    [Fact]
    public void PathGoesAroundAnObstacle()
    {
        Game game = new Game(5, 5);
        // Filling rows 0 to 3 of column 2 leaves (2,4) as the only way across.
        foreach (int y in new[] { 0, 1, 2, 3 })
        {
            game.GetTileFrom(2, y).Status = TileStatus.Filled;
        }
        PathFind.Path path = FindPath(game, game.GetTileFrom(0, 0), game.GetTileFrom(4, 0));
        // The path is enumerated from the destination back to the start, so it is reversed to read
        // start-first.
        Tile[] steps = path.Cast<Tile>().Reverse().ToArray();
        Assert.Equal(game.GetTileFrom(0, 0), steps.First());
        Assert.Equal(game.GetTileFrom(4, 0), steps.Last());
        Assert.Contains(game.GetTileFrom(2, 4), steps);
        Assert.All(steps.Skip(1), t => Assert.Equal(TileStatus.Free, t.Status));
        // With every step costing 1, the total cost equals the number of moves.
        Assert.Equal(steps.Length - 1, path.TotalCost);
    }

    [Fact]
    public void NoPathWhenTheTargetIsWalledIn()
    {
        Game game = new Game(5, 5);
        Tile target = game.GetTileFrom(2, 2);
        foreach (Tile t in target.AllNeighbours)
        {
            t.Status = TileStatus.Filled;
        }
        // All six neighbours of (2,2) are filled, so the search finds no route and returns null.
        Assert.Null(FindPath(game, game.GetTileFrom(0, 0), target));
    }
}
