/*
 * Gathers shared string constants, comparison helpers for pairs of SourceInfo, and the argument
 * types carried by source list and current source events.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public static class Globals
    {
        public static readonly string HOTPLUG_POSTFIX = "++hotplug";
        internal static readonly string ULTRA_HD_BD_WITH_FUNCTIONS = "Ultra HD Blu-ray";

        internal static readonly string EMPTY = "";

        /// <summary>
        /// True when both have the same SourceType and one of two cases holds. Either
        /// MbrActivityIndex differs while EditName and DetectedName both match or both differ, or
        /// the index is equal and not Invalid while both names differ. Example: same type and
        /// different indexes, with the same EditName but a different DetectedName, gives false.
        /// </summary>
        internal static bool IsMbrChanged(SourceInfo org, SourceInfo other)
        {
            return org.SourceType == other.SourceType && 
                (( org.MbrActivityIndex != other.MbrActivityIndex && 
                   ((org.EditName == other.EditName && org.DetectedName == other.DetectedName) || 
                    (org.EditName != other.EditName && org.DetectedName != other.DetectedName)) ) || 
                (org.MbrActivityIndex == other.MbrActivityIndex && 
                (org.MbrActivityIndex != SourceMbrActivityIndex.Invalid) && 
                (org.EditName != other.EditName && org.DetectedName != other.DetectedName)));
        }

        internal static bool IsSameMbr(SourceInfo org, SourceInfo other)
        {
            return org.SourceType == other.SourceType &&
                org.MbrActivityIndex == other.MbrActivityIndex &&
                org.DetectedName == other.DetectedName;
        }

        /// <summary>
        /// Extension that matches keys and values using the default comparer, which for SourceInfo
        /// uses its Equals. The count check lets a one-way scan of left suffice: {a:1} against
        /// {a:1, b:2} fails on count, and {a:1} against {b:1} fails on lookup.
        /// </summary>
        internal static bool DictionaryEquals<TKey, TValue>(this Dictionary<TKey, TValue> left, Dictionary<TKey, TValue> right)
        {
            if (ReferenceEquals(left, right))
                return true;

            if (left == null || right == null)
                return false;

            if (left.Count != right.Count)
                return false;

            var valueComparer = EqualityComparer<TValue>.Default;

            foreach (var kvp in left)
            {
                TValue value;
                if (!right.TryGetValue(kvp.Key, out value) || !valueComparer.Equals(kvp.Value, value))
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// SourceList Changed Event Argument.
    /// sourceInfoList, addedList, removedList can be null.
    /// </summary>
    public class SourceListChangedEventArgs
    {
        public Dictionary<string, SourceInfo> sourceInfoList;
        public List<string> addedList;
        public List<string> removedList;
        public List<string> modifiedList;
        public Dictionary<string, string> mbrChangedList;
    }

    public class CurrentSourceEventArgs
    {
        public string sourceID;
        public string sourceServiceType;
    }
}
