/*
 * Tells which way the turn from one 2D vector to another goes, from the sign of their cross
 * product.
 */
using UnityEngine;

namespace EvnoVia
{
    public static class AlgebraUtils
    {
        public enum rot_dir_type { ROT_DIR_CW, ROT_DIR_CCW, ROT_DIR_NONE }
        public static rot_dir_type FindRotDir(Vector2 fromVec, Vector2 toVec)
        {
            rot_dir_type rotDir = rot_dir_type.ROT_DIR_NONE;

            //using cross product
            float cross_z_dir = -fromVec.x * toVec.y + fromVec.y * toVec.x;
            // This is the negated cross product, so from (1,0) to (0,1) gives -1, which is
            // counter-clockwise with y up; parallel or zero vectors give 0 and no direction.
            if (cross_z_dir < 0.0f)
                rotDir = rot_dir_type.ROT_DIR_CCW;
            else if (cross_z_dir > 0.0f)
                rotDir = rot_dir_type.ROT_DIR_CW;

            return rotDir;
        }
    }
}   // namespace EvnoVia
