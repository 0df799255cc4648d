using System;
using System.Linq;
using System.Reflection;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Creates a plug-in object from a DLL that a package ships (widgets, service plug-ins, external views,
    /// components, setup previews).
    /// </summary>
    public class AssemblyLoader
    {
        /// <summary>
        /// dllName goes to Assembly.LoadFile, which takes an absolute path. Picks the first exported type
        /// whose simple name matches and creates it with its parameterless constructor
        /// (no match: CreateInstance throws on the null type).
        /// </summary>
        public static object CreateByName(string dllName, string className)
        {
            var targetDLL = Assembly.LoadFile(dllName);
            if (targetDLL != null)
            {
                var candidateType = targetDLL.ExportedTypes.FirstOrDefault(type => type.Name == className);
                var instance = Activator.CreateInstance(candidateType);
                if (instance != null)
                    return instance;
            }
            throw new Exception($"Could not load type {className} from assembly {dllName}");
        }
    }
}
