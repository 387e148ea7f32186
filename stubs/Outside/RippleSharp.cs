// Stand-in for the outside water-ripple effect RippleSharp, written from its caller here (Pool.Game):
// a splash at a screen point starts a ripple there (in viewport coordinates) that spreads and dies out.
using System;
using System.Collections.Generic;
using UnityEngine;

public class RippleSharp : MonoBehaviour
{
    public float rippleLifetime = 2f;
    [NonSerialized] private List<Vector3> m_Ripples; // x, y: viewport point; z: age in seconds

    public IList<Vector3> ripples => m_Ripples ?? (m_Ripples = new List<Vector3>());

    public void SplashAtScreenPoint(Vector3 screenPoint)
    {
        ripples.Add(new Vector3(screenPoint.x / Screen.width, screenPoint.y / Screen.height, 0f));
    }

    private void Update()
    {
        for (int i = ripples.Count - 1; i >= 0; i--)
        {
            var r = ripples[i];
            r.z += Time.deltaTime;
            if (r.z >= rippleLifetime) ripples.RemoveAt(i); else ripples[i] = r;
        }
    }
}
