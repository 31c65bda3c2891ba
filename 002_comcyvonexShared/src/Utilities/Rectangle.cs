namespace com.cyvonex.Shared.Utilities
{
    /// <summary>
    /// An area given by its top left corner (X,Y), its width W and its height H
    /// </summary>
    public class Rectangle
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float W { get; set; }
        public float H { get; set; }

        public Rectangle(float x, float y, float w, float h)
        {
            X = x;
            Y = y;
            W = w;
            H = h;
        }

        /// <summary>
        /// The middle point of the area
        /// </summary>
        public Vector3 Center { get { return new Vector3(X + W / 2f, Y + H / 2f, 0); } }

        /// <summary>
        /// True if the point lies inside the area or on its border
        /// </summary>
        public bool Contains(float x, float y)
        {
            return x >= X && x <= X + W && y >= Y && y <= Y + H;
        }
    }
}
