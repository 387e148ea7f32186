/*
 * Yields each handler in an event delegate whose target is a Unity object that has been destroyed.
 * The check uses Unity's bool conversion, which is false for a destroyed object even though the C#
 * reference is still non-null. Handlers with no target, or with a non-Unity target, are skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EventUtils
{
    public static class Extensions
    {
        public static IEnumerable<Action> GetNullTargets(
            this Action action )
        {
            if ( action != null )
            {
                foreach ( var d in action.GetInvocationList() )
                {
                    if ( d.Target is UnityEngine.Object &&
                        !(UnityEngine.Object) d.Target )
                    {
                        yield return (Action) d;
                    }
                }
            }
        }

        public static IEnumerable<Action<T>> GetNullTargets<T>(
            this Action<T> action )
        {
            if ( action != null )
            {
                foreach ( var d in action.GetInvocationList() )
                {
                    if ( d.Target is UnityEngine.Object &&
                        !(UnityEngine.Object) d.Target )
                    {
                        yield return (Action<T>) d;
                    }
                }
            }
        }
    }
}
