/*
 * A positioned board object with no behaviour beyond its location.
 */
namespace Model
{
    public class GamePiece : SpacialObject
    {
        public GamePiece(Point location) : base(location)
        {
        }
    }
}
