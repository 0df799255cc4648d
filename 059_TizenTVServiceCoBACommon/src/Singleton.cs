/*
 * Creates one T per closed generic type on the first GetInstance call; Lazy with true makes that
 * creation thread-safe.
 */
using System;

namespace Tizen.TV.Service.CoBA.Common
{
    public abstract class Singleton<T> where T : class
    {
        private static readonly Lazy<T> instance = new Lazy<T>(() => CreateInstanceOfT(), true);

        public static T GetInstance()
        {
            return instance.Value;
        }

        private static T CreateInstanceOfT()
        {
            // Passing true allows a non-public parameterless constructor, such as OSUpgradeUtil's
            // private one.
            return Activator.CreateInstance(typeof(T), true) as T;
        }

        protected Singleton() { }
    }
}
