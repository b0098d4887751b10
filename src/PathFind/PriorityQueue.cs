/*
 * A min-priority queue of paths. A sorted dictionary maps each priority to a list, so the smallest
 * key is served first and equal priorities come out in the order they were added.
 */
using System.Collections.Generic;
using System.Linq;

namespace PathFind
{
    internal class PriorityQueue
    {
        private SortedDictionary<double, List<Path>> buckets = new SortedDictionary<double, List<Path>>();

        public void Enqueue(double priority, Path value)
        {
            List<Path> bucket;
            if (!buckets.TryGetValue(priority, out bucket))
            {
                bucket = new List<Path>();
                buckets.Add(priority, bucket);
            }
            bucket.Add(value);
        }

        public Path Dequeue()
        {
            // Throws InvalidOperationException when the queue is empty, so callers check IsEmpty
            // first.
            KeyValuePair<double, List<Path>> first = buckets.First();
            Path value = first.Value[0];
            first.Value.RemoveAt(0);
            // Emptied buckets are removed so First always finds a path and IsEmpty stays accurate.
            if (first.Value.Count == 0)
            {
                buckets.Remove(first.Key);
            }
            return value;
        }

        public bool IsEmpty
        {
            get { return !buckets.Any(); }
        }
    }
}
