/*
 * Reads a weak reference's target, giving null once the object has been collected.
 */
using System;

namespace Tizen.TV.Service.CoBA.Common
{
    public static class Ext
    {
        public static T Get<T>(this WeakReference<T> reference) where T : class
        {
            var target = default(T);
            
            return reference.TryGetTarget(out target) ? target : null;
        }
    }
}
