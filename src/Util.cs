using Microsoft.Xna.Framework;

namespace Kraken
{
    class Util
    {
        /// <summary>
        /// Returns the position relative to another point
        /// </summary>
        /// <param name="joint"></param>
        /// <param name="angle"></param>
        /// <param name="up"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static Vector3 Relative(Joint joint, float angle, float up, float right){
            // The joint's own angle is ignored in favour of the one passed in.
            return Relative(joint.getPosition(), angle, up, right);
        }

        /// <summary>
        /// Returns the position relative to a joint
        /// </summary>
        /// <param name="joint"></param>
        /// <param name="up"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static Vector3 Relative(Joint joint, float up, float right) { 
            return Relative(joint.getPosition(), joint.getAngle(), up, right);
        }

        /// <summary>
        /// Returns the position relative to another point
        /// </summary>
        /// <param name="point"></param>
        /// <param name="angle"></param>
        /// <param name="up"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static Vector3 Relative(Vector3 point, float angle, float up, float right) { 
            // (up, right) becomes the local (x, y). It is rotated about Z, then offset by point.
            // Example: point (10, 0, 0), angle PI/2, up 5, right 0 gives (10, 5, 0).
            Matrix r = Matrix.CreateRotationZ(angle);
            Matrix t = Matrix.CreateTranslation(point);
            return Vector3.Transform(new Vector3(up, right, 0), r * t);
        }


        /// <summary>
        /// Detects if any part of a line intersects a sphere
        /// </summary>
        /// <param name="before"></param>
        /// <param name="after"></param>
        /// <param name="sphere"></param>
        /// <returns></returns>
        public static bool lineSphereIntersection(Vector3 before, Vector3 after, BoundingSphere sphere)
        {
            // The ray takes the unit direction, so its hit distance and dir.Length() are both
            // measured in world units.
            Vector3 dir = after - before;
            Ray ray = new Ray(before, Vector3.Normalize(dir));
            float? collide = ray.Intersects(sphere);
            // The hit must lie within the segment length. A sphere beyond the end point is not a
            // hit, even if the infinite ray would reach it; nor is a miss or the undefined (NaN)
            // distance of a segment of zero length that starts outside the sphere.
            if (!(collide <= dir.Length()))
            {
                return false;
            }
            return true;
        }
    }
}
