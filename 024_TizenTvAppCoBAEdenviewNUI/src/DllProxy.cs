/*
 * Wraps any non-null object and calls its public methods by name through reflection, so subclasses
 * can offer typed calls on an object whose type is only known at run time. The constructor indexes
 * the methods once by name, and AssertMethodExists and Call then look names up in that index.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Tizen.TV.Service.CoBA.BPI.Library;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    class DllProxy
    {
        private object wrappedObject;
        private Dictionary<string, MethodInfo> methods= new Dictionary<string, MethodInfo>();

        public DllProxy(object wrappedObject)
        {
            if(wrappedObject == null) {
                throw new Exception("Can't make proxy to null object");
            }

            this.wrappedObject = wrappedObject;
            foreach(MethodInfo info in wrappedObject.GetType().GetMethods()) {
                // Only the first method with a given name is kept; later ones with the same
                // name, such as overloads, are skipped.
                if(!methods.ContainsKey(info.Name)) {
                    methods.Add(info.Name, info);
                }
            }
        }

        protected void AssertMethodExists(string name)
        {
            if(!methods.ContainsKey(name)) {
                throw new Exception($"Method {name} does not exist in object of type {wrappedObject.GetType().FullName}");
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for a name that is not indexed, so check it first with
        /// AssertMethodExists; args must fit the one indexed overload for that name.
        /// </summary>
        protected object Call(string name, params object[] args)
        {
            return methods[name].Invoke(wrappedObject, args);
        }
    }
}
