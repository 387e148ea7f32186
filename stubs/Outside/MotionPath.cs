// Stand-in for the outside MotionPath component, written from its caller here (FollowMotionPath): a path
// through controlPoints (world positions, set by the host as a scene would), walked by arc length.
using UnityEngine;

public class MotionPath : MonoBehaviour
{
    public Vector3[] controlPoints = new Vector3[0];

    public float length
    {
        get
        {
            float l = 0f;
            for (int i = 1; i < controlPoints.Length; i++) l += Vector3.Distance(controlPoints[i - 1], controlPoints[i]);
            return l;
        }
    }

    /// <summary>The point at fraction t (0..1) of the path's length.</summary>
    public Vector3 PointOnNormalizedPath(float t)
    {
        if (controlPoints.Length < 2) return controlPoints.Length == 1 ? controlPoints[0] : transform.position;
        int seg = Locate(t, out float f);
        return Vector3.LerpUnclamped(controlPoints[seg], controlPoints[seg + 1], f);
    }

    /// <summary>The direction of travel at fraction t.</summary>
    public Vector3 NormalOnNormalizedPath(float t)
    {
        if (controlPoints.Length < 2) return transform.forward;
        int seg = Locate(t, out float f);
        return (controlPoints[seg + 1] - controlPoints[seg]).normalized;
    }

    private int Locate(float t, out float fraction)
    {
        float d = Mathf.Clamp01(t) * length;
        int last = controlPoints.Length - 2;
        for (int i = 0; i <= last; i++)
        {
            float l = Vector3.Distance(controlPoints[i], controlPoints[i + 1]);
            if (l > 0f && (d <= l || i == last)) { fraction = d / l; return i; }
            d -= l;
        }
        fraction = 1f;
        return last;
    }
}
