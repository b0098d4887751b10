/*
 * An immutable path stored as a linked list from the newest step back to the start, with a running
 * cost. AddStep builds on the existing chain instead of copying it.
 */
using System.Collections;

namespace PathFind
{
    public class Path : IEnumerable
    {
        private Path(Model.Tile lastStep, Path previousSteps, double totalCost)
        {
            LastStep = lastStep;
            PreviousSteps = previousSteps;
            TotalCost = totalCost;
        }

        public Path(Model.Tile start) : this(start, null, 0d)
        {
        }

        public Model.Tile LastStep { get; private set; }

        public Path PreviousSteps { get; private set; }

        public double TotalCost { get; private set; }

        public Path AddStep(Model.Tile step, double stepCost)
        {
            return new Path(step, this, TotalCost + stepCost);
        }

        public IEnumerator GetEnumerator()
        {
            // Yields the newest step first. For example, start, then AddStep(a, 1), then
            // AddStep(b, 2) enumerates b, a, start with TotalCost 3.
            for (Path p = this; p != null; p = p.PreviousSteps)
            {
                yield return p.LastStep;
            }
        }
    }
}
