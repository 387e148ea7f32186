/*
 * Maps a progress value t, expected in 0..1, onto quadratic or cubic curves. Ease picks the curve
 * from an EasingType value, and the snapping scroll view uses EaseInOut to time its glide.
 */
using System;

public static class Easing
{
    public static float EaseIn( float t )
    {
        return t*t;
    }

    public static float EaseOut( float t )
    {
        return -t*(t - 2);
    }

    public static float EaseInOut( float t )
    {
        // Doubling t lets the first half run an ease-in squeezed into 0..0.5 and the second half
        // an ease-out shifted into 0.5..1. For example, t 0.75 becomes 1.5, then 0.5, then 0.75,
        // and returns 0.875.
        t *= 2;

        if ( t < 1 )
            return t*t/2;

        t--;
        t = -t*(t - 2);
        return (t + 1)/2;
    }

    public static float EaseInCubic( float t )
    {
        return t*t*t;
    }

    public static float EaseOutCubic( float t )
    {
        t--;
        return t*t*t + 1;
    }

    public static float EaseInOutCubic( float t )
    {
        t *= 2;

        if ( t < 1 )
            return t*t*t/2;

        t -= 2;
        t = t*t*t + 1;
        return (t + 1)/2;
    }

    public static float Ease( float t, EasingType type )
    {
        switch ( type )
        {
        case EasingType.Constant:
            // This is a step: 0 for every t in [0,1) and 1 only at t 1.
            return UnityEngine.Mathf.Floor( t );
        case EasingType.Linear:
            return t;
        case EasingType.EaseIn:
            return EaseIn( t );
        case EasingType.EaseOut:
            return EaseOut( t );
        case EasingType.EaseInOut:
            return EaseInOut( t );
        case EasingType.EaseInCubic:
            return EaseInCubic( t );
        case EasingType.EaseOutCubic:
            return EaseOutCubic( t );
        case EasingType.EaseInOutCubic:
            return EaseInOutCubic( t );
        }

        // Reached only for an EasingType value that none of the cases above handles.
        throw new ArgumentException( "Easing.Ease - unknown easing type.", "type" );
    }
}
