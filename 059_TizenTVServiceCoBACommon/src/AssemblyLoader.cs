/*
 * Creates objects from assemblies chosen at run time, either by file path and class name or by
 * assembly name and a target type.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Tizen.TV.Service.CoBA.Common
{
    public class AssemblyLoader
    {
        public static object CreateByName(string dllName, string className)
        {
            // LoadFile needs an absolute path. Only the simple type name is compared, and the
            // first public match wins. With no match, candidateType is null, so CreateInstance
            // throws before the exception below is reached. The type needs a public parameterless
            // constructor.
            var targetDLL = Assembly.LoadFile(dllName);
            if (targetDLL != null)
            {
                var candidateType = targetDLL.ExportedTypes.FirstOrDefault((type => type.Name == className));
                var instance = Activator.CreateInstance(candidateType);
                if (instance != null)
                    return instance;
            }
            throw new Exception($"Could not load type {className} from assembly {dllName}");
        }

        public static T CreateByIface<T>(string dllName) where T : class
        {
            var loginfo = typeof(T).GetTypeInfo();
            var assemblyName = new AssemblyName(dllName);
            // Loaded by assembly name, not path. Each defined type assignable to T is tried in
            // turn. The first one with a public method named Alloc has it invoked with no target
            // and no arguments, so Alloc must be static and parameterless.
            var loader = Assembly.Load(assemblyName);
            if (loader != null)
            {
                foreach (var typeInfo in loader.DefinedTypes)
                {
                    if (loginfo.IsAssignableFrom(typeInfo))
                    {
                        var callinfo = typeInfo.GetMethod("Alloc");
                        if (callinfo != null)
                            return (T)callinfo.Invoke(null, null);
                    }
                }
            }
            throw new Exception($"Could not load type {typeof(T).FullName} from assembly {dllName}");
        }
    }
}
