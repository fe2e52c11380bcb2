/*
 * Adds a Euclidean distance extension on Vector3: the square root of the summed squared
 * differences of the components.
 */
using GTA.Math;

namespace ValvoDor.Extensions
{
    public static class MathExtensions
    {
        public static float Distance(this Vector3 a, Vector3 b)
        {
            Vector3 diff = new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
            return (float)System.Math.Sqrt((diff.X * diff.X) + (diff.Y * diff.Y) + (diff.Z * diff.Z));
        }

    }
}
