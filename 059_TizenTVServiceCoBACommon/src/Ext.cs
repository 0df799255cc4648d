using System;

namespace Tizen.TV.Service.CoBA.Common
{
    internal static class Ext
    {
        /// <summary>
        /// Returns null once the target has been collected.
        /// </summary>
        public static T Get<T>(this WeakReference<T> reference)
            where T : class
        {
            reference.TryGetTarget(out T target);
            return target;
        }
    }
}
