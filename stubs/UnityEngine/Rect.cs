// Stand-in for UnityEngine's Rect (Unity engine, not available here): a plain rectangle value
// (x, y, width, height) with the edges the game reads.
namespace UnityEngine
{
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Rect(Vector2 position, Vector2 size)
        {
            x = position.x;
            y = position.y;
            width = size.x;
            height = size.y;
        }

        // As Unity: the min edges are x and y, the max edges x + width and y + height.
        public float xMin { get { return x; } }
        public float xMax { get { return x + width; } }
        public float yMin { get { return y; } }
        public float yMax { get { return y + height; } }

        public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } }
    }
}
