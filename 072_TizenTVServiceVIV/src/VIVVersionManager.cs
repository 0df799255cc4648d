using System;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;

/**
 * @brief Define the function that return the ui component associated with the element
 */


namespace Tizen.TV.Service.VIV
{
    /// <summary>
    /// Allocator for one component class; receives the parent plugin (null at the root) and the
    /// instance ID from the layout.
    /// </summary>
    public delegate ViewPlugin DelegateFork(ViewPlugin parent, string instanceId);

    /// <summary>
    /// To construct VIV class, VIV dlls should call IVIVFactory.GetVIV(ref VIVVersionManager).
    /// All VIVs must extend ViewPlugin, that have create, destroy. show, hide, update.
    /// </summary>
    public interface IVIVFactory
    {
        /// <summary>
        /// To construct VIV class.
        /// </summary>
        /// <param name="vvm"> The key of VIVVersionManager hashs is string, and is made followed like classe name conventions ("ClassName.Version"). Version is an integer variable.</param>
        /// <returns> If true, GetVIV is completed successfully </returns>
        bool GetVIV(ref VIVVersionManager vvm);
    }

    public class VIVAgent
    {
        internal string packageId;
        public DelegateFork function;
        public int version;

        public VIVAgent(DelegateFork function, int version)
        {
            this.function = function;
            this.version = version;
        }
    }

    public class VIVVersionManager
    {
        internal Dictionary<string, VIVAgent> hashs = new Dictionary<string, VIVAgent>();

        /// <summary>
        /// Keeps only the highest version of each class ID; an equal or lower version is refused
        /// and returns false, so the first registration wins a tie.
        /// </summary>
        public bool Add(string classId, VIVAgent agent)
        {
            if (hashs.ContainsKey(classId))
            {
                VIVAgent firstAgent = hashs[classId];
                if (firstAgent.version < agent.version)
                {
                    hashs.Remove(classId);
                }
                else
                {
                    FSLogger.Debug(classId + " was not added because the version of this component is low");
                    return false;
                }
            }
            hashs.Add(classId, agent);
            return true;
        }

        public void Remove(string classId)
        {
            if (hashs.ContainsKey(classId))
            {
                hashs.Remove(classId);
            }
        }
        public DelegateFork Data(string classId)
        {
            if (hashs.ContainsKey(classId))
            {
                return hashs[classId].function;
            }
            return null;
        }

        public void Clear()
        {
            hashs.Clear();
        }
    }
}
