/*
 * Mutable pair of integer coordinates; zero builds a new (0, 0) on each access, and ToString
 * prints "(x, y)".
 */
namespace Evrivik.Core.Types
{
    public struct Point
    {
        public int x;
        public int y;

        public Point(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static Point zero => new Point(0, 0);

        public override string ToString()
        {
            return $"({x}, {y})";
        }
    }
}
