/*
 * Group holding subgroups that outside code sees only as a read-only view. Entries are added
 * through AddSubgroup, which first drops any entry whose Id matches the given groupId.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Quavilor.Tizen.SmartThings.Client
{
    public class Group : CommonGroup
    {
        private List<Subgroup> _Subgroups;

        internal Group()
        {
            global::Tizen.Log.Debug("SC_CSAPI", "Group Constructor ");
            _Subgroups = new List<Subgroup>();
        }

        ~Group()
        {
            _Subgroups = null;
        }

        public ReadOnlyCollection<Subgroup> Subgroups
        {
            get { return _Subgroups.AsReadOnly(); }
        }

        /// <summary>
        /// Matching uses the groupId argument, not subgroup.Id. With one entry of Id "x",
        /// AddSubgroup(s, "x") leaves a single entry, s, now at the end.
        /// </summary>
        internal void AddSubgroup(Subgroup subgroup, string groupId)
        {
            // Remove any subgroup with the same Id
            _Subgroups.RemoveAll(x => x.Id == groupId);

            // Add to the list
            _Subgroups.Add(subgroup);
        }
    }
}
