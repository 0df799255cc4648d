using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.Service.CoBA.BPI.Extension;

namespace Tizen.TV.Service.CoBA.Core.Extension
{
    /// <summary>
    /// Class for individual extension
    /// </summary>
    public class ExtensionAgent
    {
        /// <summary>
        /// Set by the loader after GetExtensions returns, not by the extension itself.
        /// </summary>
        internal string packageId;

        /// <summary>
        /// function pointer
        /// </summary>
        public DelegateFork function;

        /// <summary>
        /// version number
        /// </summary>
        public int version = 0;

        /// <summary>
        /// construct
        /// </summary>
        /// <returns>None</returns>
        public ExtensionAgent(DelegateFork function, int version)
        {
            this.function = function;
            this.version = version;
        }
    }

    /// <summary>
    /// Version management class for all extensions
    /// </summary>
    public class ExtensionVersionManager
    {
        /// <summary>
        /// This is the ID of the extension and the service class.<BR/>
        /// If the same class instance is registered, the class with a higher version is registered. If the addition fails,
        /// FALSE is returned.
        /// </summary>
        /// <param name="instanceId">Instance of class</param>
        /// <param name="agent">Extenstion agent</param>
        /// <returns>Sucess - true</returns>
        public bool Add(string instanceId, ExtensionAgent agent)
        {
            // Only a strictly higher version replaces an entry; an equal version keeps the first
            // one registered, so load order decides ties.
            if (hashs.ContainsKey(instanceId))
            {
                ExtensionAgent ea = (ExtensionAgent)hashs[instanceId];
                if (ea.version < agent.version)
                {
                    hashs.Remove(instanceId);
                }
                else
                {
                    FSLogger.Debug(instanceId + " was not added because the version of this component is low");
                    return false;
                }
            }

            hashs.Add(instanceId, agent);
            return true;
        }

        /// <summary>
        /// Deletes an extended class instance.
        /// </summary>
        /// <param name="instanceId">Instance of class</param>
        public void Remove(string instanceId)
        {
            if (hashs.ContainsKey(instanceId))
            {
                hashs.Remove(instanceId);
            }
        }

        /// <summary>
        /// Function pointer returns corresponding to the extension instance name.
        /// </summary>
        /// <param name="instanceId">Instance of class</param>
        /// <returns>Function</returns>
        public DelegateFork Data(string instanceId)
        {
            // Returns null for an unknown id.
            return hashs.ContainsKey(instanceId) ? ((ExtensionAgent)hashs[instanceId]).function : null;
        }

        /// <summary>
        /// Deletes all registered class instances.
        /// </summary>
        public void Clear()
        {
            hashs.Clear();
        }

        // Registered extension agents keyed by instance name
        internal Dictionary<string, ExtensionAgent> hashs = new Dictionary<string, ExtensionAgent>();
    }
}
