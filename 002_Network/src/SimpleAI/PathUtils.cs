using UnityEngine;

namespace SimpleAI
{
    public static class PathUtils
    {
        public static bool AreVertsTheSame(Vector3 v1, Vector3 v2) {
            // Compares squared distance, so points closer than 0.001 units count as equal.
            return (v1 - v2).sqrMagnitude < 0.000001f;
        }

        /// <summary>
        /// Returns the turn from dir1 to dir2 in radians, from 0 to 2π, on the XZ plane. Example:
        /// dir1 (0,0,1) with dir2 (1,0,0) gives π/2, and with dir2 (-1,0,0) gives 3π/2.
        /// </summary>
        public static float CalcClockwiseAngle(Vector3 dir1, Vector3 dir2) {
            dir1.y = 0;
            dir2.y = 0;
            dir1.Normalize();
            dir2.Normalize();

            //Create a vector pointing to the right of the first
            Vector3 rightVector = Vector3.Cross(dir1, Vector3.up);
            rightVector.Normalize();

            //Dot product between right vector and desired vector gives direction
            float direction = Vector3.Dot(dir2, rightVector);

            //Angle starts 0 and we add angle depending on where the desired direction is
            float angle = 0;

            //Dot product between 2 vectors gives the cosine of the angle between them
            float radiansToDesired = Vector3.Dot(dir1, dir2);

            if (direction > 0) //Desired direction pointing to the right
            {
                // Acos only covers 0 to π, so turns toward this side are mirrored into the π to 2π
                // range.
                angle = 2 * Mathf.PI - Mathf.Acos(radiansToDesired);
            }
            else {
                angle = Mathf.Acos(radiansToDesired);
            }

            return angle;
        }
    }
}
