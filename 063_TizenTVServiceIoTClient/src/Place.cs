/*
 * Models a place that owns collections of groups and modes and is refreshed from JSON and from
 * newer snapshots. BuildDetailInfo fills the scalar fields from a JSON object, adjusting Index
 * according to whether the place belongs to a given uid. AddGroup and AddMode insert entries at a
 * position found from their Index. ApplyChanges merges another Place with the same Id into this
 * one. The merge keeps existing Group and Mode instances whose ids match and updates them in
 * place, so references already handed out stay current while membership and order follow the
 * incoming snapshot.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.IoT.Client
{
    internal class Place : Base, IPlace, IBase
    {
        private ThreadSafeList<Group> _Groups;
        private ThreadSafeList<Mode> _Modes;

        /// <summary>
        /// The owner identifier, empty until set. BuildDetailInfo compares it against the uid it is
        /// given.
        /// </summary>
        public string Owner;

        internal Place()
        {
            _Groups = new ThreadSafeList<Group>();
            _Modes = new ThreadSafeList<Mode>();
            Owner = string.Empty;
        }

        /// <summary>
        /// The finalizer empties both lists before dropping them.
        /// </summary>
        ~Place()
        {
            Log.Debug(Constant.tag, "delete Place");
            RemoveAllGroups();
            _Groups = null;
            RemoveAllModes();
            _Modes = null;
        }

        public IEnumerable<IGroup> Groups
        {
            get
            {
                // Returns the live group list itself, not a copy.
                return _Groups;
            }
        }

        private void RemoveAllGroups()
        {
            _Groups.Clear();
        }

        private void RemoveAllModes()
        {
            _Modes.Clear();
        }

        public void ApplyChanges(Place other)
        {
            if (Id != other.Id)
            {
                Log.Error(Constant.tag, "different place:" + SecuredId + ", " + other.SecuredId);
                return;
            }

            // A Place with a different Id has already returned above, so the base fields, groups,
            // modes and Owner are all overwritten only for the same place.
            base.ApplyChanges(other);

            ApplyChanges(other._Groups);
            ApplyChanges(other._Modes);
            Owner = other.Owner;
        }

        private void ApplyChanges(ThreadSafeList<Group> other)
        {
            // An empty incoming list simply clears all groups.
            if (other.Count == 0)
            {
                _Groups.Clear();
                return;
            }

            // The result follows other's order and length. A current group with the same Id is
            // updated and reused; otherwise the incoming object is taken. Groups absent from other
            // are dropped. For example, current [A,B] and incoming [B',C] give [B updated from B',
            // C].
            Group[] groups = new Group[other.Count];

            int index = 0;
            foreach (Group group in other)
            {
                // FindGroup returns a fresh Group on a miss, so IsValidObject decides whether a
                // real match was found.
                Group found = FindGroup(group.Id);
                if (found.IsValidObject())
                {
                    found.ApplyChanges(group);
                    groups[index++] = found;
                }
                else
                {
                    groups[index++] = group;
                }
            }

            _Groups.Clear();
            _Groups.AddRange(groups);
        }

        private void ApplyChanges(ThreadSafeList<Mode> other)
        {
            if (other.Count == 0)
            {
                _Modes.Clear();
                return;
            }

            // Same merge as for groups: existing modes are reused and updated by Id, new ones are
            // taken as given, and the order follows other.
            Mode[] modes = new Mode[other.Count];

            int index = 0;
            foreach (Mode mode in other)
            {
                Mode found = FindMode(mode.Id);
                if (found.IsValidObject())
                {
                    found.ApplyChanges(mode);
                    modes[index++] = found;
                }
                else
                {
                    modes[index++] = mode;
                }
            }

            _Modes.Clear();
            _Modes.AddRange(modes);
        }

        public IEnumerable<IMode> Modes(OrderingOption option)
        {
            // With no modes, the live list is returned. Otherwise the caller gets a copy, sorted
            // by Mode's default comparison only for AsFrequentlyUsed, so changes to the result do
            // not touch _Modes.
            if (_Modes.Count == 0)
            {
                return _Modes;
            }

            List<Mode> modes = new List<Mode>(_Modes);
            if (option == OrderingOption.AsFrequentlyUsed)
            {
                modes.Sort();
            }

            return modes;
        }

        public void AddGroup(Group group)
        {
            // A group already found by Contains is skipped. Otherwise it is inserted at the
            // position that the BaseSearch predicate finds for the group's Index.
            if (_Groups.Contains(group) == false)
            {
                BaseSearch search = new BaseSearch((int)group.Index);
                int index = _Groups.FindIndex(search.Find);
                _Groups.Insert(index, group);
            }
        }

        public void AddMode(Mode mode)
        {
            if (_Modes.Contains(mode) == false)
            {
                BaseSearch search = new BaseSearch((int)mode.Index);
                int index = _Modes.FindIndex(search.Find);
                _Modes.Insert(index, mode);
            }
        }

        public Group FindGroup(string groupId)
        {
            Group group = null;

            group = _Groups.Find(x => x.Id == groupId);
            // A miss yields a new default Group rather than null. FindMode below follows the same
            // rule with a new Mode.
            return group == null ? new Group() : group;
        }

        public Mode FindMode(string modeId)
        {
            Mode mode = null;

            mode = _Modes.Find(x => x.Id == modeId);
            return mode == null ? new Mode() : mode;
        }

        public void BuildDetailInfo(JObject jsonObject, string uid)
        {
            try
            {
                if (jsonObject["Name"] != null)
                {
                    Name = jsonObject["Name"].ToString();
                }

                if (jsonObject["Nickname"] != null)
                {
                    Nickname = jsonObject["Nickname"].ToString();
                }

                if (jsonObject["Id"] != null)
                {
                    Id = jsonObject["Id"].ToString();
                }

                if (jsonObject["Icon"] != null)
                {
                    Icon = jsonObject["Icon"].ToString();
                }

                if (jsonObject["Owner"] != null)
                {
                    Owner = jsonObject["Owner"].ToString();
                }

                if (jsonObject["Index"] != null)
                {
                    Index = uint.Parse(jsonObject["Index"].ToString());

                    // Places owned by someone other than uid get 1000 added to their Index. For
                    // example, Index 3 for another owner becomes 1003, while the uid's own place
                    // keeps 3.
                    if (Owner != uid)
                    {
                        Index += 1000;
                    }

                    Log.Debug(Constant.tag, "Place [" + Name + "/" + Owner + "/" + Index + "]");
                }
            }
            catch (JsonException E)
            {
                // Only JsonException is caught here; a FormatException or OverflowException from
                // uint.Parse reaches the caller.
                Log.Info(Constant.tag, E.StackTrace);
            }
        }
    }
}
