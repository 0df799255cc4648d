/*
 * Adds a Get extension for WeakReference<T> that returns the target, or null once the target has
 * been collected.
 */
using System;

namespace Tizen.TV.Service.CoBA.Core
{
    internal static class Ext
    {
        public static T Get<T>(this WeakReference<T> reference) where T : class
        {
            T target = default(T);

            if (reference.TryGetTarget(out target)) {
                return target;
            }

            return default(T);
        }
    }
}
