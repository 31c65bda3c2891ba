namespace com.cyvonex.Shared.Utilities
{
    /// <summary>
    /// Engine independent vector used for positions and rotations by the server and the DTOs
    /// </summary>
    public struct Vector3
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// The vector (0,0,0)
        /// </summary>
        public static Vector3 Zero { get { return new Vector3(0, 0, 0); } }
    }
}
