using System;

namespace Tizen.Tv.App.FirstScreen.Common.Util
{
    /*
     * Using Singleton
     * class A : Singleton<A> 
     * { 
     *     private A() {}
     * }
     * Using A a = A.GetInstance()
     */
    public abstract class Singleton<T> where T : class
    {
        /// <summary>
        /// Lazy with isThreadSafe true builds the instance once, even when the first calls race.
        /// </summary>
        private static readonly Lazy<T> instance = new Lazy<T>(() => CreateInstanceOfT(), true);

        // no arguments and not public constructor
        static T CreateInstanceOfT() => Activator.CreateInstance(typeof(T), true) as T;

        /// <summary>
        /// T needs a parameterless constructor, which may be non-public; otherwise the Activator
        /// call throws on first access.
        /// </summary>
        public static T GetInstance()
        {
            return Singleton<T>.instance.Value;
        }
    }
}
