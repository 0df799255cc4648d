using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Defines the agent of each component
    /// </summary>
    public class ComponentAgent
    {
        /// <summary>
        /// id is set by ComponentVersionManager.Add and holds the key under which the agent is
        /// stored.
        /// </summary>
        internal string id;                    // The ComponentID
        internal string packageId;             // The appId of component package
        internal string path;                  // The tpk path of component package
        public DelegateFork function;      // The function to be called
        public int version;                    // The verision of function

        public ComponentAgent(DelegateFork function, int version = 0)
        {
            this.function = function;
            this.version = version;
        }
    }

    /// <summary>
    /// Management class of Component Agent to make components be dynamically added in the runtime
    /// </summary>
    public class ComponentVersionManager
    {
        /// <summary>
        /// Maps a component id to its agent. Every access is guarded by a lock on this dictionary.
        /// </summary>
        internal Dictionary<string, ComponentAgent> hashs = new Dictionary<string, ComponentAgent>();

        /// <summary>
        /// Add the ComponentAgent to manage using id
        /// </summary>
        public bool Add(string id, ComponentAgent agent)
        {
            lock (hashs)
            {
                if (hashs.ContainsKey(id))
                {
                    ComponentAgent existed = hashs[id];
                    // A newer version replaces the stored agent. An equal or lower version is
                    // rejected. For example, with version 2 stored, version 3 replaces it, while a
                    // second version 2 returns false.
                    if (existed.version < agent.version)
                    {//overwrite
                        hashs.Remove(id);
                    }
                    else
                    {
                        FSLogger.Debug(id + " was not added because the version of this component is low");
                        return false;
                    }
                }

                // The id is written into the agent only once the agent is accepted. A rejected
                // agent keeps whatever id it had.
                agent.id = id;
                hashs.Add(id, agent);
            }

            return true;
        }

        /// <summary>
        /// Add the ComponentAgent to manage using classId and componentId
        /// </summary>
        public bool Add(string classId, string instanceId, ComponentAgent agent)
        {
            var id = Component.ComponentID(classId, instanceId);
            return Add(id, agent);
        }

        /// <summary>
        /// Remove the ComponentAgent by using id.
        /// </summary>
        public void Remove(string id)
        {
            lock (hashs)
            {
                if (hashs.ContainsKey(id))
                {
                    hashs.Remove(id);
                }
            }
        }

        /// <summary>
        /// Remove the ComponentAgent by using classId and instanceId.
        /// </summary>
        public void Remove(string classId, string instanceId)
        {
            var id = Component.ComponentID(classId, instanceId);
            Remove(id);
        }

        /// <summary>
        /// Gets the function of the agent with classId and instanceId
        /// </summary>
        /// <param name="classId"></param>
        /// <param name="instanceId"></param>
        /// <returns>Returns the function of the agent</returns>
        public DelegateFork Data(string classId, string instanceId = null)
        {
            lock (hashs)
            {
                // Returns null when no agent is stored under the id. The lock is re-entered inside
                // DataComponentAgent, which is allowed because Monitor locks are reentrant.
                return DataComponentAgent(classId, instanceId)?.function;
            }
        }

        internal ComponentAgent DataComponentAgent(string classId, string instanceId = null)
        {
            // With a null or empty instanceId, classId alone is used as the key. This matches
            // agents added through Add(id, agent) with a plain class id.
            var id = string.IsNullOrEmpty(instanceId) ? classId :
                Component.ComponentID(classId, instanceId);

            lock (hashs)
            {
                if (hashs.ContainsKey(id))
                    return hashs[id];
                else
                    return null;
            }
        }

        /// <summary>
        /// Clear all item of hashs
        /// </summary>
        public void Clear()
        {
            lock (hashs)
            {
                hashs.Clear();
            }
        }
    }
}
