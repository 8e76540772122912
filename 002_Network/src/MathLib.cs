/*
 * Static math helpers built on UnityEngine types: float tricks that reinterpret a float's bits as
 * an int through unsafe pointers or an overlapping struct, integer bit tricks, angle and direction
 * helpers on the XZ plane, distances in exact and approximate forms, quaternion-to-matrix
 * conversion, matrix products and camera frustum plane extraction. The Fast variants go through
 * InvSqrt or FastSqrt1 and trade accuracy for speed, while the plain ones use Mathf.Sqrt. Mul and
 * TransformCoord write results through ref parameters while still reading their inputs, so the
 * output must be a different variable from the inputs. The only shared state is read-only
 * constants.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public static class MathLib
{
    public const float PI2 = 6.2831855f;
    public const float PI_Div2 = 1.5707964f;
    public const float PI_Div4 = 0.7853982f;
    public const float PI_Div8 = 0.3926991f;
    public static readonly float Sqrt2 = Mathf.Sqrt(2f);
    public static readonly float Sqrt2Half = Mathf.Sqrt(2f) * 0.5f;

    public static unsafe float FastAbs(float fval)
    {
        // Clearing the sign bit gives the absolute value without a branch; -0 becomes +0 and a NaN
        // stays a NaN.
        int bits = *(int*)(&fval);
        bits &= int.MaxValue;
        return *(float*)(&bits);
    }

    public static unsafe float Negate(float fval)
    {
        uint bits = *(uint*)(&fval);
        // XOR on the sign bit flips the sign of any value, including zero, so 0 becomes -0.
        bits ^= 0x80000000u;
        return *(float*)(&bits);
    }

    public static unsafe int F2I(float fval)
    {
        // Returns the raw IEEE 754 bit pattern, not the numeric value; FloatToInt is the one that
        // rounds to a number.
        return *(int*)(&fval);
    }

    public static unsafe float I2F(int ival)
    {
        // Reinterprets the bits back, so I2F(F2I(x)) returns x unchanged.
        return *(float*)(&ival);
    }

    public static unsafe float FastSqrt1(float fval)
    {
        int bits = *(int*)(&fval);
        // An exponent field of zero covers +0, -0 and subnormals, and all of them return exactly
        // 0.
        if (((bits >> 23) & 0xFF) == 0) //zero exponent
        {
            return 0f;
        }
        // sqrt(x) = x * (1/sqrt(x)), so accuracy is that of InvSqrt's single refinement step.
        return fval * InvSqrt(fval);
    }

    public static unsafe float FastSqrt2(float fval)
    {
        int bits = *(int*)(&fval);
        // The sign bit is cleared first, so a negative input behaves like its absolute value.
        bits &= int.MaxValue;
        // Reading the bit pattern as a rough scaled logarithm: removing a fixed offset, halving
        // with a shift and adding the offset back roughly halves the exponent. That is a square
        // root with no refinement step, coarser than FastSqrt1.
        bits -= 0x3F800000;
        bits >>= 1;
        bits += 0x3F800000;
        return *(float*)(&bits);
    }

    public static unsafe float InvSqrt(float x)
    {
        float half = 0.5f * x;
        int bits = *(int*)(&x);
        // Halving the bit pattern and subtracting it from a fixed constant gives a first estimate
        // of 1/sqrt(x) directly from the exponent and mantissa bits.
        bits = 0x5F375A86 - (bits >> 1);
        float guess = *(float*)(&bits);
        // One Newton-Raphson step, guess * (1.5 - 0.5x * guess²), refines the estimate. The result
        // stays approximate, so vectors scaled by it are only close to unit length.
        return guess * (1.5f - half * guess * guess);
    }

    public static unsafe float Clamp01(float fval)
    {
        int bits = *(int*)(&fval);
        // The arithmetic shift makes sign -1 (all ones) for negative inputs and 0 otherwise, so
        // the mask turns any negative value into +0.
        int sign = bits >> 31;
        bits &= ~sign; //drop negatives
        float result = *(float*)(&bits);
        // Mirroring about 1 turns values above 1 into negatives, so the same mask can clamp them.
        // 1.7 becomes -0.7, then 0, then 1 after the second mirror; 0.3 comes through as 0.3, and
        // -0.5 ends as 0.
        result = 1f - result;
        bits = *(int*)(&result);
        sign = bits >> 31;
        bits &= ~sign; //drop values above one
        result = *(float*)(&bits);
        result = 1f - result;
        return result;
    }

    public static float ClampAB(float fval, float A, float B)
    {
        // Maps fval to the 0..1 range of A..B, clamps it there and maps it back. With A=2, B=6 and
        // fval=9, (9-2)/4 = 1.75 clamps to 1 and the method returns 6. A must differ from B,
        // because B - A is a divisor.
        fval -= A;
        fval /= B - A;
        fval = Clamp01(fval);
        fval *= B - A;
        fval += A;
        return fval;
    }

    public static unsafe float ClampNonnegative(float fval)
    {
        int bits = *(int*)(&fval);
        // Uses the same sign-mask trick as the first half of Clamp01: negative values, -0
        // included, become +0 and all others pass unchanged.
        int sign = bits >> 31;
        bits &= ~sign;
        return *(float*)(&bits);
    }

    public static unsafe int FloatToInt(float fval)
    {
        // Adding a large constant makes float rounding leave a whole number in the low mantissa
        // bits. Masking the mantissa and removing the constant's own mantissa part then leaves the
        // signed integer. 2.6 gives 3 and -2.6 gives -3, so the result is rounded, not truncated.
        fval += 12582912f;
        int bits = *(int*)(&fval);
        bits &= 0x7FFFFF;
        bits -= 0x400000;
        return bits;
    }

    public static float IntToFloat(int ival)
    {
        // IntOrFloat overlays an int and a float on the same four bytes, so writing .i and reading
        // .f reinterprets bits without unsafe code.
        IntOrFloat value = new IntOrFloat(0);
        IntOrFloat magic = new IntOrFloat(0);
        value.i = ival;
        // This reverses FloatToInt: adding the integer to the constant's bit pattern puts it in
        // the low mantissa bits, and subtracting the constant as a float leaves the integer's
        // value, so 5 gives 5f.
        magic.i = 0x4B400000;
        value.i = value.i + magic.i;
        value.f = value.f - magic.f;
        return value.f;
    }

    public static unsafe int IntLog2(float fval)
    {
        int bits = *(int*)(&fval);
        // Shifting out the mantissa and subtracting the exponent bias gives floor(log2) for
        // positive normal floats: 8f and 10f both give 3, and 0.5f gives -1.
        return (bits >> 23) - 127;
    }

    public static int FloorPowerOfTwo(int x)
    {
        // The ceiling of x + 1 is above x, so half of it is at most x. Example: 8 gives 8, 9 gives 8.
        return CeilPowerOfTwo(x + 1) >> 1;
    }

    public static int CeilPowerOfTwo(int x)
    {
        // Decrementing first keeps exact powers unchanged: 8 becomes 7 (0111), the shifts copy the
        // top set bit into every lower bit, and adding 1 gives 8 again. 5 becomes 4 (0100), fills
        // to 0111 and yields 8. An input of 0 wraps to -1, fills to all ones and returns 0, and
        // any input above 2^30 ends at int.MinValue.
        x--;
        x |= x >> 1;
        x |= x >> 2;
        x |= x >> 4;
        x |= x >> 8;
        x |= x >> 16;
        x++;
        return x;
    }

    public static bool IsPowerOfTwo(int x)
    {
        // x & (x - 1) clears the lowest set bit and leaves 0 only when a single bit was set. The x
        // > 0 test rejects 0 and int.MinValue, whose one bit is the sign.
        return (x & (x - 1)) == 0 && x > 0;
    }

    public static int BitCount(int x)
    {
        // Counts set bits in parallel: each step adds neighbouring counts of 1, 2 and 4 bits, then
        // 8 and 16, in place. 0b1011 gives 3 and -1 gives 32.
        x -= (x >> 1) & 0x55555555;
        x = ((x >> 2) & 0x33333333) + (x & 0x33333333);
        x = ((x >> 4) + x) & 0x0F0F0F0F;
        x += x >> 8;
        // The total, at most 32, sits in the low six bits; the mask drops leftover partial sums in
        // the higher bytes.
        return (x + (x >> 16)) & 63;
    }

    public static int BitReverse(int x)
    {
        x = ((x >> 1) & 0x55555555) | ((x & 0x55555555) << 1);
        x = ((x >> 2) & 0x33333333) | ((x & 0x33333333) << 2);
        x = ((x >> 4) & 0x0F0F0F0F) | ((x & 0x0F0F0F0F) << 4);
        x = ((x >> 8) & 0x00FF00FF) | ((x & 0x00FF00FF) << 8);
        // Each line swaps neighboring groups of 1, 2, 4, 8 and 16 bits. The last shift is done on
        // uint so a set top bit does not spread copies of the sign into the result.
        return (int)((uint)x >> 16) | (x << 16);
    }

    public static int Abs(int x)
    {
        // sign is -1 for negatives and 0 otherwise, and (x ^ -1) + 1 is two's-complement negation,
        // so -5 gives 5. int.MinValue has no positive counterpart and comes back unchanged.
        int sign = x >> 31;
        return (x ^ sign) - sign;
    }

    public static unsafe float Abs(float f)
    {
        int bits = *(int*)(&f);
        bits &= int.MaxValue;
        return *(float*)(&bits);
    }

    public static float CalculatePitch(Vector3 dir)
    {
        Vector3 flat = dir;
        flat.y = 0f;
        flat.Normalize();
        dir.Normalize();
        // Pitch is the angle between dir and its horizontal projection. The clamps keep Acos away
        // from dot products that rounding pushes just past ±1, which would give NaN.
        float angle = Vector3.Dot(flat, dir);
        if (angle > 1f)
        {
            angle = 1f;
        }
        if (angle < -1f)
        {
            angle = -1f;
        }
        angle = Mathf.Acos(angle);
        // Upward directions are mirrored to 2π minus the angle, so (1,1,0) gives 7π/4 while
        // (1,-1,0) gives π/4 and level directions give 0.
        if (dir.y > 0f)
        {
            angle = PI2 - angle;
        }
        return angle;
    }

    public static float CalculateYaw(Vector3 dir)
    {
        // Yaw is measured on the XZ plane from +Z. The dot product alone only covers 0..π, so
        // directions with negative x are mirrored: (1,0,0) gives π/2 and (-1,0,0) gives 3π/2.
        dir.y = 0f;
        dir = Vector3.Normalize(dir);
        Vector3 forward = new Vector3(0f, 0f, 1f);
        float angle = Vector3.Dot(forward, dir);
        if (angle > 1f)
        {
            angle = 1f;
        }
        if (angle < -1f)
        {
            angle = -1f;
        }
        angle = Mathf.Acos(angle);
        if (dir.x < 0f)
        {
            angle = PI2 - angle;
        }
        return angle;
    }

    public static float NormalizeAngle(float degree)
    {
        // C#'s % keeps the sign of the dividend, so -30 stays -30 and needs 360 added to become
        // 330, while 720 becomes 0.
        degree %= 360f;
        if (degree < 0f)
        {
            degree += 360f;
        }
        return degree;
    }

    public static float NormalizeRadian(float radian)
    {
        // Follows NormalizeAngle with a period of 2π instead of 360, adding 2π to negative
        // remainders.
        radian %= PI2;
        if (radian < 0f)
        {
            radian += PI2;
        }
        return radian;
    }

    public static Vector3 ToVector3_XOZ(ref Vector2 point)
    {
        // The 2D y component becomes the 3D z axis at height 0; ToVector2_XOZ drops y the same way
        // in reverse.
        return new Vector3(point.x, 0f, point.y);
    }

    public static Vector2 ToVector2_XOZ(Vector3 point)
    {
        return new Vector2(point.x, point.z);
    }

    public static Vector2 ToVector2_XOZ(ref Vector3 point)
    {
        return new Vector2(point.x, point.z);
    }

    public static Vector3 GetDirection_XOZ_Fast(ref Vector3 start, ref Vector3 end)
    {
        float dx = end.x - start.x;
        float dz = end.z - start.z;
        float lengthSq = dx * dx + dz * dz;
        // Points that coincide on the XZ plane (height is ignored) get Vector3.left as a fixed
        // unit fallback instead of a division by zero.
        if (lengthSq <= float.Epsilon)
        {
            return Vector3.left;
        }
        // InvSqrt makes the result only approximately unit length; GetDirection_XOZ uses
        // Mathf.Sqrt for an exact normalisation.
        float inv = InvSqrt(lengthSq);
        return new Vector3(dx * inv, 0f, dz * inv);
    }

    public static Vector3 GetDirection_XOZ(ref Vector3 start, ref Vector3 end)
    {
        float dx = end.x - start.x;
        float dz = end.z - start.z;
        float lengthSq = dx * dx + dz * dz;
        if (lengthSq <= float.Epsilon)
        {
            return Vector3.left;
        }
        float inv = 1f / Mathf.Sqrt(lengthSq);
        return new Vector3(dx * inv, 0f, dz * inv);
    }

    public static Vector3 GetDirection_XOZ(Vector3 start, Vector3 end)
    {
        return GetDirection_XOZ(ref start, ref end);
    }

    public static Vector2 GetDirectionFast(ref Vector2 start, ref Vector2 end)
    {
        float dx = end.x - start.x;
        float dy = end.y - start.y;
        float lengthSq = dx * dx + dy * dy;
        if (lengthSq <= float.Epsilon)
        {
            // The 2D fallback for coincident points is Vector2.one, not a unit vector as in the
            // XOZ versions, so callers cannot assume length 1 here; GetDirection returns the same
            // fallback.
            return Vector2.one;
        }
        float inv = InvSqrt(lengthSq);
        return new Vector2(dx * inv, dy * inv);
    }

    public static Vector2 GetDirection(ref Vector2 start, ref Vector2 end)
    {
        float dx = end.x - start.x;
        float dy = end.y - start.y;
        float lengthSq = dx * dx + dy * dy;
        if (lengthSq <= float.Epsilon)
        {
            return Vector2.one;
        }
        float inv = 1f / Mathf.Sqrt(lengthSq);
        return new Vector2(dx * inv, dy * inv);
    }

    public static Vector2 GetDirection(Vector2 start, Vector2 end)
    {
        return GetDirection(ref start, ref end);
    }

    public static float GetDistance_XOZ(Vector3 start, Vector3 end)
    {
        return GetDistance_XOZ(ref start, ref end);
    }

    public static float GetDistance_XOZ(ref Vector3 start, ref Vector3 end)
    {
        float dx = end.x - start.x;
        float dz = end.z - start.z;
        return Mathf.Sqrt(dx * dx + dz * dz);
    }

    public static float GetDistance_XOZ_Fast(Vector3 start, Vector3 end)
    {
        return GetDistance_XOZ_Fast(ref start, ref end);
    }

    public static float GetDistance_XOZ_Fast(ref Vector3 start, ref Vector3 end)
    {
        float dx = end.x - start.x;
        float dz = end.z - start.z;
        // FastSqrt1 returns 0 when the squared distance is 0 or subnormal, and an InvSqrt-based
        // approximation otherwise.
        return FastSqrt1(dx * dx + dz * dz);
    }

    public static float GetDistanceSq_XOZ(Vector3 start, Vector3 end)
    {
        return GetDistanceSq_XOZ(ref start, ref end);
    }

    public static float GetDistanceSq_XOZ(ref Vector3 start, ref Vector3 end)
    {
        float dx = end.x - start.x;
        float dz = end.z - start.z;
        // Skips the root, which suits comparisons against a squared radius.
        return dx * dx + dz * dz;
    }

    public static float GetDistance(Vector2 start, Vector2 end)
    {
        return GetDistance(ref start, ref end);
    }

    public static float GetDistance(ref Vector2 start, ref Vector2 end)
    {
        float dx = end.x - start.x;
        float dy = end.y - start.y;
        return Mathf.Sqrt(dx * dx + dy * dy);
    }

    public static float GetDistance(Vector3 start, Vector3 end)
    {
        return GetDistance(ref start, ref end);
    }

    public static float GetDistance(ref Vector3 start, ref Vector3 end)
    {
        float dx = end.x - start.x;
        float dy = end.y - start.y;
        float dz = end.z - start.z;
        return Mathf.Sqrt(dx * dx + dy * dy + dz * dz);
    }

    public static float GetDistanceFast(Vector2 start, Vector2 end)
    {
        float dx = end.x - start.x;
        float dy = end.y - start.y;
        return FastSqrt1(dx * dx + dy * dy);
    }

    public static float GetDistanceSq(ref Vector2 start, ref Vector2 end)
    {
        float dx = end.x - start.x;
        float dy = end.y - start.y;
        return dx * dx + dy * dy;
    }

    public static float GetDistanceSq(Vector2 start, Vector2 end)
    {
        return GetDistanceSq(ref start, ref end);
    }

    public static uint Right_PowerOf2(uint v)
    {
        uint result = 1u;
        // Doubles from 1 until it reaches v, so 0 and 1 give 1, 5 gives 8 and 8 gives 8; unlike
        // CeilPowerOfTwo, 0 does not map to 0.
        while (result < v)
        {
            result <<= 1;
        }
        return result;
    }

    public static float VectorDot(ref Vector2 a, ref Vector2 b)
    {
        return a.x * b.x + a.y * b.y;
    }

    public static float VectorDot(ref Vector3 a, ref Vector3 b)
    {
        return a.x * b.x + a.y * b.y + a.z * b.z;
    }

    public static float VectorDot(ref Vector4 a, ref Vector4 b)
    {
        return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
    }

    public static Vector3 RandomVector3()
    {
        Vector3 result = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
        result.Normalize();
        return result;
    }

    public static Vector2 RandomVector2()
    {
        Vector2 result = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
        result.Normalize();
        return result;
    }

    public static float CalculateRatio(int currentNum, int fullNum)
    {
        // A zero total returns 0 instead of dividing. Otherwise the ratio is clamped, so 3 of 4
        // gives 0.75, 5 of 4 gives 1 and -1 of 4 gives 0.
        if (fullNum == 0)
        {
            return 0f;
        }
        float ratio = (float)currentNum / (float)fullNum;
        return Mathf.Clamp(ratio, 0f, 1f);
    }

    public static void ToMatrix3(ref Matrix3x3 o, ref Quaternion q)
    {
        // Uses the unit-quaternion-to-rotation formula; doubling the components folds the factor 2
        // into each product. Fields are named mRowColumn, so the identity quaternion (0,0,0,1)
        // yields the identity matrix. q is expected to be unit length.
        float x2 = q.x + q.x;
        float y2 = q.y + q.y;
        float z2 = q.z + q.z;
        float xx = q.x * x2;
        float xy = q.x * y2;
        float xz = q.x * z2;
        float yy = q.y * y2;
        float yz = q.y * z2;
        float zz = q.z * z2;
        float wx = q.w * x2;
        float wy = q.w * y2;
        float wz = q.w * z2;
        o.m00 = 1f - (yy + zz);
        o.m10 = xy + wz;
        o.m20 = xz - wy;
        o.m01 = xy - wz;
        o.m11 = 1f - (xx + zz);
        o.m21 = yz + wx;
        o.m02 = xz + wy;
        o.m12 = yz - wx;
        o.m22 = 1f - (xx + yy);
    }

    public static void ToMatrix4(ref Matrix4x4 o, ref Quaternion q)
    {
        float x2 = q.x + q.x;
        float y2 = q.y + q.y;
        float z2 = q.z + q.z;
        float xx = q.x * x2;
        float xy = q.x * y2;
        float xz = q.x * z2;
        float yy = q.y * y2;
        float yz = q.y * z2;
        float zz = q.z * z2;
        float wx = q.w * x2;
        float wy = q.w * y2;
        float wz = q.w * z2;
        o.m00 = 1f - (yy + zz);
        o.m10 = xy + wz;
        o.m20 = xz - wy;
        // The fourth row and column are set to the identity's, giving a pure rotation with no
        // translation; CreateFromSRT adds any translation afterwards.
        o.m30 = 0f;
        o.m01 = xy - wz;
        o.m11 = 1f - (xx + zz);
        o.m21 = yz + wx;
        o.m31 = 0f;
        o.m02 = xz + wy;
        o.m12 = yz - wx;
        o.m22 = 1f - (xx + yy);
        o.m32 = 0f;
        o.m03 = 0f;
        o.m13 = 0f;
        o.m23 = 0f;
        o.m33 = 1f;
    }

    public static void Mul(ref Matrix3x3 o, ref Matrix3x3 m1, ref Matrix3x3 m2)
    {
        // Computes o = m1 * m2 as row-by-column sums. o must be a different variable from m1 and
        // m2, because entries are written while later ones still read the inputs.
        o.m00 = m1.m00 * m2.m00 + m1.m01 * m2.m10 + m1.m02 * m2.m20;
        o.m01 = m1.m00 * m2.m01 + m1.m01 * m2.m11 + m1.m02 * m2.m21;
        o.m02 = m1.m00 * m2.m02 + m1.m01 * m2.m12 + m1.m02 * m2.m22;
        o.m10 = m1.m10 * m2.m00 + m1.m11 * m2.m10 + m1.m12 * m2.m20;
        o.m11 = m1.m10 * m2.m01 + m1.m11 * m2.m11 + m1.m12 * m2.m21;
        o.m12 = m1.m10 * m2.m02 + m1.m11 * m2.m12 + m1.m12 * m2.m22;
        o.m20 = m1.m20 * m2.m00 + m1.m21 * m2.m10 + m1.m22 * m2.m20;
        o.m21 = m1.m20 * m2.m01 + m1.m21 * m2.m11 + m1.m22 * m2.m21;
        o.m22 = m1.m20 * m2.m02 + m1.m21 * m2.m12 + m1.m22 * m2.m22;
    }

    public static void Mul(ref Matrix4x4 o, ref Matrix4x4 m1, ref Matrix4x4 m2)
    {
        // Computes the same product for 4x4 matrices under the same no-aliasing rule, which is why
        // GetCameraFustrumPlanes multiplies into a separate matrix.
        o.m00 = m1.m00 * m2.m00 + m1.m01 * m2.m10 + m1.m02 * m2.m20 + m1.m03 * m2.m30;
        o.m01 = m1.m00 * m2.m01 + m1.m01 * m2.m11 + m1.m02 * m2.m21 + m1.m03 * m2.m31;
        o.m02 = m1.m00 * m2.m02 + m1.m01 * m2.m12 + m1.m02 * m2.m22 + m1.m03 * m2.m32;
        o.m03 = m1.m00 * m2.m03 + m1.m01 * m2.m13 + m1.m02 * m2.m23 + m1.m03 * m2.m33;
        o.m10 = m1.m10 * m2.m00 + m1.m11 * m2.m10 + m1.m12 * m2.m20 + m1.m13 * m2.m30;
        o.m11 = m1.m10 * m2.m01 + m1.m11 * m2.m11 + m1.m12 * m2.m21 + m1.m13 * m2.m31;
        o.m12 = m1.m10 * m2.m02 + m1.m11 * m2.m12 + m1.m12 * m2.m22 + m1.m13 * m2.m32;
        o.m13 = m1.m10 * m2.m03 + m1.m11 * m2.m13 + m1.m12 * m2.m23 + m1.m13 * m2.m33;
        o.m20 = m1.m20 * m2.m00 + m1.m21 * m2.m10 + m1.m22 * m2.m20 + m1.m23 * m2.m30;
        o.m21 = m1.m20 * m2.m01 + m1.m21 * m2.m11 + m1.m22 * m2.m21 + m1.m23 * m2.m31;
        o.m22 = m1.m20 * m2.m02 + m1.m21 * m2.m12 + m1.m22 * m2.m22 + m1.m23 * m2.m32;
        o.m23 = m1.m20 * m2.m03 + m1.m21 * m2.m13 + m1.m22 * m2.m23 + m1.m23 * m2.m33;
        o.m30 = m1.m30 * m2.m00 + m1.m31 * m2.m10 + m1.m32 * m2.m20 + m1.m33 * m2.m30;
        o.m31 = m1.m30 * m2.m01 + m1.m31 * m2.m11 + m1.m32 * m2.m21 + m1.m33 * m2.m31;
        o.m32 = m1.m30 * m2.m02 + m1.m31 * m2.m12 + m1.m32 * m2.m22 + m1.m33 * m2.m32;
        o.m33 = m1.m30 * m2.m03 + m1.m31 * m2.m13 + m1.m32 * m2.m23 + m1.m33 * m2.m33;
    }

    public static void CreateFromSRT(ref Matrix4x4 rotM, ref Vector3 scale, ref Quaternion rot, ref Vector3 trans)
    {
        // Builds scale, then rotation, then translation: the scale overload yields R*S, and the
        // translation is added to the last column, which ToMatrix4 left at zero, giving T*R*S.
        CreateFromSRT(ref rotM, ref scale, ref rot);
        rotM.m03 += trans.x;
        rotM.m13 += trans.y;
        rotM.m23 += trans.z;
    }

    public static void CreateFromSRT(ref Matrix4x4 rotM, ref Quaternion rot, ref Vector3 trans)
    {
        // Translation goes into the column ToMatrix4 zeroed, giving T*R with no scale.
        ToMatrix4(ref rotM, ref rot);
        rotM.m03 += trans.x;
        rotM.m13 += trans.y;
        rotM.m23 += trans.z;
    }

    public static void CreateFromSRT(ref Matrix4x4 rotM, ref Vector3 scale, ref Quaternion rot)
    {
        ToMatrix4(ref rotM, ref rot);
        // Scaling column j by scale component j equals R times a diagonal scale matrix on the
        // right, so scale acts in local space before rotation.
        rotM.m00 *= scale.x;
        rotM.m10 *= scale.x;
        rotM.m20 *= scale.x;
        rotM.m01 *= scale.y;
        rotM.m11 *= scale.y;
        rotM.m21 *= scale.y;
        rotM.m02 *= scale.z;
        rotM.m12 *= scale.z;
        rotM.m22 *= scale.z;
    }

    public static void TransformCoord(ref Vector3 o, ref Matrix4x4 mat, ref Vector3 p)
    {
        // Applies the top three rows as an affine transform and ignores the bottom row, so there
        // is no perspective divide. o must differ from p, because o.x is written before p.x is
        // read again for o.y.
        o.x = p.x * mat.m00 + p.y * mat.m01 + p.z * mat.m02 + mat.m03;
        o.y = p.x * mat.m10 + p.y * mat.m11 + p.z * mat.m12 + mat.m13;
        o.z = p.x * mat.m20 + p.y * mat.m21 + p.z * mat.m22 + mat.m23;
    }

    public static Vector3 TransformCoord(ref Matrix4x4 mat, ref Vector3 p)
    {
        Vector3 result = new Vector3();
        TransformCoord(ref result, ref mat, ref p);
        return result;
    }

    public static Vector3 MultiplyPoint(ref Matrix4x4 mat, ref Vector3 v)
    {
        Vector3 result;
        result.x = mat.m00 * v.x + mat.m01 * v.y + mat.m02 * v.z + mat.m03;
        result.y = mat.m10 * v.x + mat.m11 * v.y + mat.m12 * v.z + mat.m13;
        result.z = mat.m20 * v.x + mat.m21 * v.y + mat.m22 * v.z + mat.m23;
        // Unlike TransformCoord, the bottom row yields w and the result is divided by it, as
        // projection matrices need; a w of 0 gives infinities.
        float w = mat.m30 * v.x + mat.m31 * v.y + mat.m32 * v.z + mat.m33;
        w = 1f / w;
        result.x *= w;
        result.y *= w;
        result.z *= w;
        return result;
    }

    public static Vector3 MultiplyVector(ref Matrix4x4 mat, ref Vector3 v)
    {
        Vector3 result;
        // Leaves out the translation column, so directions are rotated and scaled but not moved.
        result.x = mat.m00 * v.x + mat.m01 * v.y + mat.m02 * v.z;
        result.y = mat.m10 * v.x + mat.m11 * v.y + mat.m12 * v.z;
        result.z = mat.m20 * v.x + mat.m21 * v.y + mat.m22 * v.z;
        return result;
    }

    public static Vector3 TransformCoordXY(ref Matrix4x4 mat, ref Vector3 p)
    {
        // Treats p.z as 0: the third matrix column is skipped and p.z is never read.
        return new Vector3(
            p.x * mat.m00 + p.y * mat.m01 + mat.m03,
            p.x * mat.m10 + p.y * mat.m11 + mat.m13,
            p.x * mat.m20 + p.y * mat.m21 + mat.m23);
    }

    public static bool GetCameraFustrumPlanes(GPlane[] planes, Camera camera, FustrumPlaneMask fustrumPlaneMask = FustrumPlaneMask.All)
    {
        // A null camera returns false before any plane is written.
        if (camera == null)
        {
            return false;
        }
        Matrix4x4 view = camera.worldToCameraMatrix;
        Matrix4x4 projection = camera.projectionMatrix;
        Matrix4x4 m = Matrix4x4.identity;
        // The clip matrix is projection * view; the order matters because Mul is not commutative,
        // and m is kept separate from both inputs.
        Mul(ref m, ref projection, ref view);

        // Each plane is the clip matrix's fourth row plus or minus one other row, so its normal
        // points into the frustum: Left is row 3 + row 0, Right is row 3 - row 0, and so on. A
        // plane whose mask bit is clear keeps its earlier value, and indices 0 to 5 are fixed, so
        // planes needs at least six entries.
        if ((fustrumPlaneMask & FustrumPlaneMask.Left) != 0)
        {
            SetPlane(ref planes[0], m.m30 + m.m00, m.m31 + m.m01, m.m32 + m.m02, m.m33 + m.m03);
        }
        if ((fustrumPlaneMask & FustrumPlaneMask.Right) != 0)
        {
            SetPlane(ref planes[1], m.m30 - m.m00, m.m31 - m.m01, m.m32 - m.m02, m.m33 - m.m03);
        }
        if ((fustrumPlaneMask & FustrumPlaneMask.Top) != 0)
        {
            SetPlane(ref planes[2], m.m30 - m.m10, m.m31 - m.m11, m.m32 - m.m12, m.m33 - m.m13);
        }
        if ((fustrumPlaneMask & FustrumPlaneMask.Bottom) != 0)
        {
            SetPlane(ref planes[3], m.m30 + m.m10, m.m31 + m.m11, m.m32 + m.m12, m.m33 + m.m13);
        }
        if ((fustrumPlaneMask & FustrumPlaneMask.Near) != 0)
        {
            SetPlane(ref planes[4], m.m30 + m.m20, m.m31 + m.m21, m.m32 + m.m22, m.m33 + m.m23);
        }
        if ((fustrumPlaneMask & FustrumPlaneMask.Far) != 0)
        {
            SetPlane(ref planes[5], m.m30 - m.m20, m.m31 - m.m21, m.m32 - m.m22, m.m33 - m.m23);
        }
        return true;
    }

    private static void SetPlane(ref GPlane plane, float a, float b, float c, float d)
    {
        // Dividing all four coefficients by the normal's length lets a*x + b*y + c*z + d be read
        // as a signed distance; InvSqrt makes that length only approximately 1.
        float inv = InvSqrt(a * a + b * b + c * c);
        plane.a = a * inv;
        plane.b = b * inv;
        plane.c = c * inv;
        plane.d = d * inv;
    }

    /// <summary>
    /// Explicit layout puts i, u and f on the same four bytes, so writing one field and reading
    /// another reinterprets the bits.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    private struct IntOrFloat
    {
        [FieldOffset(0)]
        public int i;
        [FieldOffset(0)]
        public uint u;
        [FieldOffset(0)]
        public float f;

        public IntOrFloat(int _i)
        {
            // C# struct constructors must assign every field. The overlapping stores all hit the
            // same bytes, and the last one, the parameter, wins.
            f = 0f;
            u = 0u;
            i = _i;
        }

        public IntOrFloat(float _f)
        {
            i = 0;
            u = 0u;
            f = _f;
        }
    }

    /// <summary>
    /// Bit flags tested with &amp;; All sets every bit below the sign, so each plane test passes.
    /// </summary>
    public enum FustrumPlaneMask
    {
        Left = 1,
        Right = 2,
        Top = 4,
        Bottom = 8,
        Near = 16,
        Far = 32,
        All = int.MaxValue,
    }

    /// <summary>
    /// The plane a*x + b*y + c*z + d = 0, which SetPlane writes with (a, b, c) normalised.
    /// </summary>
    public struct GPlane
    {
        public float a;
        public float b;
        public float c;
        public float d;
    }

    /// <summary>
    /// Fields are named mRowColumn, matching the Matrix4x4 naming used by Mul and ToMatrix3.
    /// </summary>
    public struct Matrix3x3
    {
        public float m00;
        public float m01;
        public float m02;
        public float m10;
        public float m11;
        public float m12;
        public float m20;
        public float m21;
        public float m22;
    }
}
