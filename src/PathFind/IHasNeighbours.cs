using System.Collections.Generic;

namespace PathFind
{
    /// <summary>A node of the search graph: the nodes a path may step to from it.</summary>
    public interface IHasNeighbours<N>
    {
        IEnumerable<N> Neighbours { get; }
    }
}
