using UnityEngine;

/// <summary>
/// Easing curve choices, from Constant and Linear through quadratic-named and cubic variants.
/// </summary>
public enum EasingType
{
    Constant,
    Linear,
    EaseIn,
    EaseOut,
    EaseInOut,
    EaseInCubic,
    EaseOutCubic,
    EaseInOutCubic
}
