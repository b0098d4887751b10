/*
 * Base for anything with a board position. It stores one Point and exposes read-only X and Y, and
 * the integer constructor builds the Point and forwards to the other constructor.
 */
namespace Model
{
    public abstract class SpacialObject
    {
        public Point Location;

        public SpacialObject(int x, int y) : this(new Point(x, y))
        {
        }

        public SpacialObject(Point location)
        {
            Location = location;
        }

        public int X
        {
            get { return Location.X; }
        }

        public int Y
        {
            get { return Location.Y; }
        }

        public override string ToString()
        {
            return string.Format("[{0}, {1}]", X, Y);
        }
    }
}
