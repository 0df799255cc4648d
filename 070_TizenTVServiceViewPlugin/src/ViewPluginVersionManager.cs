/*
 * Keeps a registry from class id to the agent holding a plugin's creation delegate and version,
 * with at most one agent per id. Add admits a new id or replaces an older version, Data looks up
 * the delegate for creating instances, and Remove and Clear drop entries.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
namespace Tizen.TV.Service.ViewPlugin
{
    public class ViewPluginAgent
    {
        internal string packageId;
        public DelegateFork function;
        public int version;
        public ViewPluginAgent(DelegateFork function, int version)
        {
            this.function = function;
            this.version = version;
        }
    }

    public class ViewPluginVersionManager
    {
        internal Dictionary<string, ViewPluginAgent> hashs = new Dictionary<string, ViewPluginAgent>();

        /// <summary>
        /// Replacement needs a strictly higher version: with version 2 stored, adding version 2
        /// returns false and keeps the old agent, while adding 3 removes it and stores the new one.
        /// The doxygen text only affects logging.
        /// </summary>
        public bool Add(string classId, ViewPluginAgent agent, string doxygen = null)
        {
            if (hashs.ContainsKey(classId))
            {
                ViewPluginAgent target = hashs[classId];
                if (target.version < agent.version)
                {
                    hashs.Remove(classId); // remove old process
                }
                else
                {
                    FSLogger.Debug(classId + " was not added because the version of this component is low");
                    return false;
                }
            }

            if (doxygen != null)
            {
                FSLogger.Debug($">{classId} (Ver{agent.version}) is added.\n@{doxygen}");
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
        /// <summary>
        /// Returns null for an unknown id, so callers must check before invoking the delegate.
        /// </summary>
        public DelegateFork Data(string classId)
        {
            if (hashs.ContainsKey(classId))
            {
                return hashs[classId].function;
            }
            else
                return null;
        }
        public void Clear()
        {
            hashs.Clear();
        }


    }
}
