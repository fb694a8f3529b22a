/*
 * Static vector helpers for signed angles, rotations and picking the shorter of two vectors. Most
 * work in the XZ plane, measured about world up. The degree variants convert their input and call
 * the radian versions.
 */
using System;
using UnityEngine;

internal static class SHMath
{
    public static float SignedAngle(Vector3 va, Vector3 vb)
    {
        va.Normalize();
        vb.Normalize();

        // The clamp keeps rounding from pushing the dot product outside -1 to 1, where Acos would
        // return NaN.
        var angle = Mathf.Acos(Mathf.Clamp(Vector3.Dot(va, vb), -1f, 1f));

        var cross = Vector3.Cross(va, vb);
        // The sign follows the cross product against world up. For va = (1,0,0) and vb = (0,0,1),
        // the cross product is (0,-1,0), so the result is -pi/2.
        if (Vector3.Dot(Vector3.up, cross) < 0)
            angle = -angle;

        return angle;
    }

    public static float SignedAngleDeg(Vector3 va, Vector3 vb)
    {

        return SignedAngle(va, vb) * Mathf.Rad2Deg;
    }

    public static Vector2 RotateVector2(Vector2 v, float radians)
    {
        float
    ca = Mathf.Cos(radians),
    sa = Mathf.Sin(radians);

        // Counterclockwise rotation in the XY plane; the Vector3 result converts to the Vector2
        // return type.
        return new Vector3(ca * v.x - sa * v.y, sa * v.x + ca * v.y);
    }

    public static Vector2 RotateVector2Deg(Vector3 v, float degrees)
    {
        return RotateVector2(v, degrees * Mathf.Deg2Rad);
    }

    public static Vector3 RotateVector3(Vector3 v, float radians)
    {
        float
    ca = Mathf.Cos(radians),
    sa = Mathf.Sin(radians);

        // Rotates in the XZ plane and drops Y to 0. For example, (1,5,0) rotated by pi/2 gives
        // (0,0,1).
        return new Vector3(ca * v.x - sa * v.z, 0, sa * v.x + ca * v.z);
    }

    public static Vector3 RotateVector3Deg(Vector3 v, float degrees)
    {
        return RotateVector3(v, degrees * Mathf.Deg2Rad);
    }

    public static Vector3 Min(Vector3 va, Vector3 vb)
    {
        // On equal magnitudes, vb is returned.
        return va.magnitude < vb.magnitude ? va : vb;
    }
}
