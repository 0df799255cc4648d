/*
 * Tracks the selection status of each known source ID in one static dictionary, shared by this
 * class and all its subclasses. Subclasses add a source as None, update its Status, and remove it.
 * GetCurrentSource reports the first entry whose status is a selected one. Every access takes a
 * lock on the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    class CurrentSourceInfo
    {
        /// <summary>
        /// The implicit values are None 0, Selected 1 and Selected_TVPlus 2. GetCurrentSource
        /// relies on both selected states being at least 1.
        /// </summary>
        public enum Status
        {
            None,
            Selected,
            Selected_TVPlus,
            // The names the source monitor uses: a current source, one shown through the VC
            // (TV Plus) service, and a source that is not current.
            CURRENT = Selected,
            VC = Selected_TVPlus,
            UNCURRENT = None,
        }
        static Dictionary<string, Status> currentSource = new Dictionary<string, Status>();

        /// <summary>
        /// A duplicate ID only logs an error; the existing status is kept.
        /// </summary>
        protected static void Add(string sourceID)
        {
            lock (currentSource)
            {
                if (currentSource.ContainsKey(sourceID) == false)
                {
                    currentSource.Add(sourceID, Status.None);
                }
                else
                {
                    FSLogger.Error("[" + sourceID + "] this cannot be happen!!!");
                }
            }
        }

        protected static void Remove(string sourceID)
        {
            lock (currentSource)
            {
                if (currentSource.ContainsKey(sourceID) == true)
                {
                    currentSource.Remove(sourceID);
                }
                else
                {
                    FSLogger.Error("[" + sourceID + "] this cannot be happen!!!");
                }
            }
        }

        /// <summary>
        /// An unknown ID only logs an error, because Update never adds entries.
        /// </summary>
        protected static void Update(string sourceID, Status status)
        {
            lock (currentSource)
            {
                if (currentSource.ContainsKey(sourceID))
                {
                    currentSource[sourceID] = status;
                }
                else
                {
                    FSLogger.Error("[" + sourceID + "] this cannot be happen!!!");
                }
            }
        }

        protected static int GetCount(SourceType sourceType)
        {
            int count = 0;
            lock (currentSource)
            {
                // Uses a prefix match on the enum member's name, so an ID counts when it begins
                // with that name. An empty dictionary gives 0.
                count = currentSource.Where(item => item.Key.StartsWith(sourceType.ToString())).Count();
            }

            return count;
        }

        public static void GetCurrentSource(out string sourceID, out Status status)
        {
            lock (currentSource)
            {
                // The >= test matches both Selected and Selected_TVPlus. With no match,
                // FirstOrDefault returns the default pair, so sourceID is null and status is None.
                // When several entries match, the first in enumeration order wins.
                var source = currentSource.Where(item => (int)item.Value >= (int)Status.Selected).FirstOrDefault();

                sourceID = source.Key;
                status = source.Value;

                FSLogger.Debug(string.Format("[{0}|{1}]", sourceID, status));
            }
        }
    }
}
