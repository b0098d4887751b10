/*
 * Best-first search over Tile.Neighbours, ordered by cost so far plus estimate. It returns the
 * first path whose last step is the destination, or null once the queue runs dry.
 */
using System;
using System.Collections.Generic;

namespace PathFind
{
    public static class PathFind
    {
        public static Path FindPath(Model.Tile start, Model.Tile destination, Func<Model.Tile, Model.Tile, double> distance, Func<Model.Tile, double> estimate)
        {
            HashSet<Model.Tile> closed = new HashSet<Model.Tile>();
            PriorityQueue queue = new PriorityQueue();
            queue.Enqueue(0d, new Path(start));
            while (!queue.IsEmpty)
            {
                Path path = queue.Dequeue();
                // A tile can be queued by several paths. Only its first, lowest-priority dequeue
                // is expanded.
                if (closed.Contains(path.LastStep))
                {
                    continue;
                }
                // Checked on dequeue, so the returned path is the lowest-priority queued path
                // ending at the destination.
                if (path.LastStep.Equals(destination))
                {
                    return path;
                }
                closed.Add(path.LastStep);
                // Only Free tiles are expanded, so a destination that isn't Free is reached only
                // when it is also the start.
                foreach (Model.Tile neighbour in path.LastStep.Neighbours)
                {
                    double stepCost = distance(path.LastStep, neighbour);
                    Path newPath = path.AddStep(neighbour, stepCost);
                    queue.Enqueue(newPath.TotalCost + estimate(neighbour), newPath);
                }
            }
            return null;
        }
    }
}
