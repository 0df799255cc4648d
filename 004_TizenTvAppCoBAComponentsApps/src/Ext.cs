/*
 * Adds Get to WeakReference, returning the target while it is alive and null once it has been
 * collected.
 */
using System;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    internal static class Ext
    {
        public static T Get<T>(this WeakReference<T> reference) where T : class
        {
            if (reference.TryGetTarget(out T target))
            {
                return target;
            }

            return null;
        }
    }
}
