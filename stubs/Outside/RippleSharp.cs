// Stand-in for the outside water-ripple effect RippleSharp, written from its caller here (Pool.Game):
// a splash at a screen point; nothing is drawn here.
using UnityEngine;

public class RippleSharp : MonoBehaviour
{
    public void SplashAtScreenPoint(Vector3 screenPoint) { }
}
