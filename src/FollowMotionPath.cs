/*
 * Moves the object along motionPath at speed world units per second, tracking progress as a
 * fraction uv from 0 to 1. It faces along the path normal, reversed when speed is negative.
 * Looping wraps uv; otherwise the component disables itself after passing either end.
 */
using UnityEngine;

public class FollowMotionPath : MonoBehaviour
{
    public MotionPath motionPath;
    public float startPosition;
    public float speed;
    public bool loop;
    private float uv;

    private void Start()
    {
        uv = startPosition;

        if (motionPath == null)
        {
            enabled = false;
        }
    }

    private void FixedUpdate()
    {
        // Dividing speed by path length turns it into a fraction per second: speed 2 on a 10-unit
        // path advances 0.2 per second.
        uv += speed / motionPath.length * Time.fixedDeltaTime;

        if (loop)
        {
            // Wraps in both directions: -0.1 becomes 0.9 and 1.05 becomes 0.05.
            uv = (uv < 0 ? 1 + uv : uv) % 1;
        }
        else
        {
            // The object is still placed once with uv slightly past an end before updates stop.
            if (uv > 1 || uv < 0)
            {
                enabled = false;
            }
        }

        Vector3 position = motionPath.PointOnNormalizedPath(uv);
        Vector3 normal = motionPath.NormalOnNormalizedPath(uv);

        transform.position = position;
        transform.forward = speed > 0 ? normal : -normal;
    }
}
