using System;
using System.Reflection;
using Tizen.TV.Service.CoBA.Common;

using System.Runtime.CompilerServices;

namespace Tizen.Tv.App.FirstScreen.Common
{
    public class EventManager
    {
        public delegate void FunctionCallback<in T>(T obj);

        public enum Priority
        {
            High = 0,
            Low = 1,
        }

        /// <summary>
        /// Nests inside EventManager and hides System.Object by name here.
        /// </summary>
        public class Object
        {
            public object userdata;
            public object[] param;
            public Object(object ud, params object[] param)
            {
                userdata = ud;
                this.param = param;
            }

            ~Object()
            {
            }
        }


        public static void Initialize()
        {
            FSEventManager.Initialize();
        }

        /// <summary>
        /// [CONCERN] As C# function reflecting method is slow, use FunctionCallback as a function pointer
        /// The following statements are only useful when executing one time.
        /// The C# provide the function reflection to support it, but it wastes performance.
        /// So, you can replace with the below method.
        /// MethodInfo method;
        /// EventManager.Send<T>(this, (SenderFunction)this.GetType().GetMethod(method.Name).CreateDelegate(typeof(SenderFunction)), reference);
        /// </summary>
        public static void Send<T>(FunctionCallback<T> callback,
                                    T obj,
                                    Priority priority = Priority.Low,
                                    [CallerMemberName] string memberName = "",
                                    [CallerFilePath] string sourceFilePath = "",
                                    [CallerLineNumber] int sourceLineNumber = 0)
        {
            // The wrapper ignores its argument and calls callback with the captured obj, so the
            // same value reaches the callback.
            FSEventManager.Send<T>(o => { callback(obj); }, obj, (FSEventManager.Priority)priority, memberName, sourceFilePath, sourceLineNumber);
        }
    }
}
