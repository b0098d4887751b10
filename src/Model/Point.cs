/*
 * A mutable integer coordinate pair, copied by value, used both as a position and as a neighbour
 * offset.
 */
namespace Model
{
    public struct Point
    {
        public int X;
        public int Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public override string ToString()
        {
            return string.Format("X: {0}, Y: {1}", X, Y);
        }
    }
}
