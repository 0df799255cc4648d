/*
 * Presents a System tile list and an Apps tile list as one two-group launcher list. Each list is
 * fed by its own bridge. Group index 0 maps to System and any other group index to Apps. Calls are
 * forwarded with inner group 0, and Apps positions are reported back as group 1. Create must run
 * before nearly every other member, because they index the two dictionaries it fills, and Dispose
 * empties them again. Beyond forwarding data, the class keeps focus flags, fades items by their
 * distance from focus, sizes the System list to its tiles, and runs a staggered vertical slide
 * kept in a static field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Common;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class FluxLauncherList
    {
        /// <summary>
        /// Data side of each list, keyed by type. Item counts and tile data are read from here,
        /// while views are read from launcherList. Create puts a FluxLauncherSystemBridge under
        /// System and a FluxLauncherAppsBridge under Apps.
        /// </summary>
        private Dictionary<LauncherView.Type, FluxTileViewBridge> launcherBridge
            = new Dictionary<LauncherView.Type, FluxTileViewBridge>();

        /// <summary>
        /// View side of each list. Both dictionaries must hold the System and Apps keys, or the
        /// indexers throw KeyNotFoundException.
        /// </summary>
        private Dictionary<LauncherView.Type, ListH> launcherList
            = new Dictionary<LauncherView.Type, ListH>();

        /// <summary>
        /// Forwards to the System bridge only. If that bridge is not a FluxLauncherSystemBridge,
        /// the getter returns false and the setter does nothing.
        /// </summary>
        internal bool FirstFocus
        {
            get
            {
                FluxLauncherSystemBridge bridge = launcherBridge[LauncherView.Type.System] as FluxLauncherSystemBridge;
                if (bridge != null)
                {
                    return bridge.FirstFocus;
                }
                return false;
            }
            set
            {
                FluxLauncherSystemBridge bridge = launcherBridge[LauncherView.Type.System] as FluxLauncherSystemBridge;
                if (bridge != null)
                {
                    bridge.FirstFocus = value;
                }
            }
        }
        /// <summary>
        /// Reading is true when either list has state-select on. Writing changes only the list that
        /// holds focus, as found by GetFocusedItemIndex. With no focus the group is -1, which
        /// CheckType maps to Apps, so the Apps list receives the value.
        /// </summary>
        internal bool StateSelectEnable
        {
            get
            {
                return launcherList[LauncherView.Type.System].StateSelectEnabled
                    || launcherList[LauncherView.Type.Apps].StateSelectEnabled;
            }

            set
            {
                GetFocusedItemIndex(out int group, out int item);
                LauncherView.Type type = CheckType(group);
                launcherList[type].StateSelectEnabled = value;
            }
        }
        /// <summary>
        /// Edit mode exists only on the Apps list; the System list is never switched into it here.
        /// </summary>
        internal bool EditModeEnabled
        {
            get
            {
                return launcherList[LauncherView.Type.Apps].EditModeEnabled;
            }
            set
            {
                launcherList[LauncherView.Type.Apps].EditModeEnabled = value;
            }
        }

        /// <summary>
        /// These flags are written only by SetState and read only by IsState; they are not read
        /// back from the lists themselves.
        /// </summary>
        private bool systemListFocused = false;
        private bool appsListFocused = false;

        /// <summary>
        /// Splits a fixed vertical padding of 6 between top (gap) and bottom (6 - gap), so gap 2
        /// gives top 2 and bottom 4. Outside 0..6 the ushort casts wrap, for example gap 7 gives a
        /// bottom of 65535. A relayout follows so the new padding takes effect.
        /// </summary>
        internal void ChangeGap(int gap)
        {
            launcherList[LauncherView.Type.System].Padding = new Extents(0, 0, (ushort)gap, (ushort)(6 - gap));
            launcherList[LauncherView.Type.Apps].Padding = new Extents(0, 0, (ushort)gap, (ushort)(6 - gap));
            UpdateLayout();
        }

        /// <summary>
        /// Builds both lists from the same template, attaches a bridge to each and registers both
        /// under their type. Data list 0 feeds System and data list 1 feeds Apps, matching Reset. A
        /// second call throws ArgumentException, because Dictionary.Add rejects the existing keys.
        /// </summary>
        internal void Create(LauncherView view, LauncherViewModel vm)
        {
            ListH systemList = new ListH("P_ListH_01")
            {
                Name = "LauncherSystem",
                UnitSizeWidth = 30,
                Padding = new Extents(0, 0, 3, 3),
                BounceBackEnabled = false,
                PushedBackEnabled = false,
                ClippingEnabled = false,
            };
            // System width starts at 30 units and is later recalculated by UpdateSystemWidth from
            // its loaded tiles. Apps instead uses a Fixed width policy.
            systemList.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Empty;
            systemList.UnitSizeHeight = GUIDef.LAUNCHER_HEIGHT_FOCUSED;
            (systemList.GetElement("ScrollBar") as View)?.Hide();

            // The bridge is stored first and then looked up again for SetBridge, so the dictionary
            // and the list share the same bridge instance.
            launcherBridge.Add(LauncherView.Type.System, new FluxLauncherSystemBridge(view, vm.GetDataList(0)));
            systemList.SetBridge(launcherBridge[LauncherView.Type.System]);
            launcherList.Add(LauncherView.Type.System, systemList);

            // Unlike System, Apps keeps clipping and push-back on, with a 1.46 push-back scale and
            // a 24-unit clipping offset at top and bottom.
            ListH appsList = new ListH("P_ListH_01")
            {
                Name = "LauncherApps",
                Padding = new Extents(0, 0, 3, 3),
                BounceBackEnabled = false,
                ClippingOffset = new Extents(0, 0, 24, 24),
                PushBackScaleFactor = 1.46f,
            };
            appsList.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            appsList.UnitSizeHeight = GUIDef.LAUNCHER_HEIGHT_FOCUSED;
            (appsList.GetElement("ScrollBar") as View)?.Hide();

            launcherBridge.Add(LauncherView.Type.Apps, new FluxLauncherAppsBridge(view, vm.GetDataList(1)));
            appsList.SetBridge(launcherBridge[LauncherView.Type.Apps]);
            launcherList.Add(LauncherView.Type.Apps, appsList);
        }

        /// <summary>
        /// Disposes both views and then clears both dictionaries. After this, any member that
        /// indexes them throws until Create runs again.
        /// </summary>
        internal void Dispose()
        {
            launcherList[LauncherView.Type.System].Dispose();
            launcherList[LauncherView.Type.Apps].Dispose();
            launcherList.Clear();
            launcherBridge.Clear();
        }

        internal void UpdateLayout()
        {
            FSLogger.Debug(nameof(UpdateLayout));
            launcherList[LauncherView.Type.System].UpdateLayout();
            launcherList[LauncherView.Type.Apps].UpdateLayout();
        }

        internal FluxTileViewBridge GetBridge(LauncherView.Type type)
        {
            return launcherBridge[type];
        }

        internal ListH GetList(LauncherView.Type type)
        {
            return launcherList[type];
        }

        /// <summary>
        /// Focused is answered from the flags set by SetState, while Selected is asked of the lists
        /// directly. Any other state returns false.
        /// </summary>
        internal bool IsState(LauncherView.State state)
        {
            switch (state)
            {
                case LauncherView.State.Focused:
                    if (systemListFocused || appsListFocused)
                    {
                        return true;
                    }
                    break;
                case LauncherView.State.Selected:
                    if (launcherList[LauncherView.Type.System].Selected ||
                        launcherList[LauncherView.Type.Apps].Selected)
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Only Focused is stored. A type that is neither System nor Apps, such as All, changes
        /// nothing. Selected is not stored, because IsState reads selection from the lists.
        /// </summary>
        internal void SetState(LauncherView.State state, LauncherView.Type type, bool value)
        {
            switch (state)
            {
                case LauncherView.State.Focused:
                    if (type == LauncherView.Type.System)
                    {
                        systemListFocused = value;
                    }
                    else if (type == LauncherView.Type.Apps)
                    {
                        appsListFocused = value;
                    }

                    break;
                case LauncherView.State.Selected:
                    break;
            }
        }

        /// <summary>
        /// Asks System first and returns its indices unshifted. Only if System reports no focus
        /// does it ask Apps, adding 1 to the group, so Apps (0, 3) becomes (1, 3). Both results
        /// stay -1 when neither list reports a full index.
        /// </summary>
        internal void GetFocusedItemIndex(out int groupIndex, out int itemIndex)
        {
            groupIndex = itemIndex = -1;

            launcherList[LauncherView.Type.System].GetFocusedItemIndex(out int systemGroup, out int systemItem);
            FSLogger.Debug($"system focused({systemGroup}, {systemItem})");
            if (systemGroup != -1 && systemItem != -1)
            {
                groupIndex = systemGroup;
                itemIndex = systemItem;
            }
            else
            {
                launcherList[LauncherView.Type.Apps].GetFocusedItemIndex(out int appsGroup, out int appsItem);
                FSLogger.Debug($"apps focused({appsGroup}, {appsItem})");
                if (appsGroup != -1 && appsItem != -1)
                {
                    groupIndex = appsGroup + 1;
                    itemIndex = appsItem;
                }
            }
        }

        /// <summary>
        /// A -1 index returns null before any lookup. Otherwise the outer group only chooses the
        /// list, and the view is always taken from inner group 0.
        /// </summary>
        internal Component GetLoadedItemView(int groupIndex, int itemIndex)
        {
            if (groupIndex == -1 || itemIndex == -1)
            {
                FSLogger.Info($"Index error : group={groupIndex}, item={itemIndex}");
                return null;
            }

            LauncherView.Type type = CheckType(groupIndex);
            return launcherList[type].GetLoadedItemView(0, itemIndex);
        }

        /// <summary>
        /// Uses the same System-first order and Apps group + 1 shift as GetFocusedItemIndex, so its
        /// results feed straight into the other group-indexed members.
        /// </summary>
        internal void GetChildIndex(Component component, out int groupIndex, out int itemIndex)
        {
            groupIndex = itemIndex = -1;

            launcherList[LauncherView.Type.System].GetChildIndex(component, out int systemGroup, out int systemItem);
            if (systemGroup != -1 && systemItem != -1)
            {
                groupIndex = systemGroup;
                itemIndex = systemItem;
            }
            else
            {
                launcherList[LauncherView.Type.Apps].GetChildIndex(component, out int appsGroup, out int appsItem);
                if (appsGroup != -1 && appsItem != -1)
                {
                    groupIndex = appsGroup + 1;
                    itemIndex = appsItem;
                }
            }
        }

        internal void MoveFocus(string direction)
        {
        }

        /// <summary>
        /// Uses the same data list indices as Create: 0 for System and 1 for Apps.
        /// </summary>
        internal void Reset(LauncherViewModel vm)
        {
            IReadOnlyList<IReadOnlyList<TileViewModel>> dataList = vm.GetDataList(0);
            FSLogger.Debug($"Resetting System with {TileUtils.Describe(dataList)}");
            launcherBridge[LauncherView.Type.System].Reset(dataList);

            dataList = vm.GetDataList(1);
            FSLogger.Debug($"Resetting Apps with {TileUtils.Describe(dataList)}");
            launcherBridge[LauncherView.Type.Apps].Reset(dataList);
        }

        /// <summary>
        /// One group per list. DimListOnMove walks groups 0 and 1 through this count.
        /// </summary>
        internal int GetGroupCount()
        {
            return 2;
        }

        /// <summary>
        /// Any group other than 0, including -1, counts Apps items.
        /// </summary>
        internal int GetItemCount(int groupIndex)
        {
            LauncherView.Type type = CheckType(groupIndex);
            return launcherBridge[type].GetItemCount();
        }

        internal TileViewModel GetDataItem(int groupIndex, int itemIndex)
        {
            LauncherView.Type type = CheckType(groupIndex);
            return launcherBridge[type].GetDataItem(0, itemIndex);
        }

        internal void InsertGroup(int groupIndex, TileViewModel tile)
        {
        }

        internal void RemoveGroup(int groupIndex)
        {
        }

        /// <summary>
        /// tile.Type is logged before anything else, so a null tile throws NullReferenceException
        /// before the bridge is reached. Every outer group is sent to the bridge as group 0.
        /// </summary>
        internal void UpdateGroup(int groupIndex, TileViewModel tile)
        {
            FSLogger.Debug($"{groupIndex}, {tile.Type}");
            LauncherView.Type type = CheckType(groupIndex);
            launcherBridge[type].UpdateGroup(0, tile);
        }

        internal void InsertItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.Debug($"{groupIndex}, {itemIndex}, {tile.Type}");
            LauncherView.Type type = CheckType(groupIndex);
            launcherBridge[type].InsertItem(0, itemIndex, tile);
        }

        internal void Update(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.Debug($"{groupIndex}, {itemIndex}, {tile.Type}");
            LauncherView.Type type = CheckType(groupIndex);
            launcherBridge[type].Update(0, itemIndex, tile);
        }

        /// <summary>
        /// notify is passed unchanged to the bridge, which decides what a silent removal means.
        /// </summary>
        internal void Remove(int groupIndex, int itemIndex, bool notify = true)
        {
            FSLogger.Debug($"{groupIndex}, {itemIndex}");
            LauncherView.Type type = CheckType(groupIndex);
            launcherBridge[type].Remove(0, itemIndex, notify);
        }

        /// <summary>
        /// If a bridge returns null, ?. yields null, which concatenation treats as empty, giving
        /// for example " - X".
        /// </summary>
        internal string GetDescribe()
        {
            return launcherBridge[LauncherView.Type.System].GetObjects()?.ToString() +
                " - " + launcherBridge[LauncherView.Type.Apps].GetObjects()?.ToString();
        }

        /// <summary>
        /// Sets every loaded item in both lists to 0.4 when dimming and 1.0 otherwise. Unlike the
        /// other members, it walks each bridge's real group count and passes the actual group j
        /// instead of 0. Views that are not loaded are skipped.
        /// </summary>
        internal void SetDimState(bool dim)
        {
            float opacity = dim ? 0.4f : 1.0f;

            for (int j = 0; j < launcherBridge[LauncherView.Type.System].GetGroupCount(); j++)
            {
                for (int i = 0; i < launcherBridge[LauncherView.Type.System].GetItemCount(j); i++)
                {
                    Component itemView = launcherList[LauncherView.Type.System].GetLoadedItemView(j, i);
                    if (itemView != null)
                    {
                        itemView.Opacity = opacity;
                    }
                }
            }

            for (int k = 0; k < launcherBridge[LauncherView.Type.Apps].GetGroupCount(); k++)
            {
                for (int m = 0; m < launcherBridge[LauncherView.Type.Apps].GetItemCount(k); m++)
                {
                    Component itemView = launcherList[LauncherView.Type.Apps].GetLoadedItemView(k, m);
                    if (itemView != null)
                    {
                        itemView.Opacity = opacity;
                    }
                }
            }
        }

        /// <summary>
        /// Only item 0 of System counts as first. Apps item 0 is not first, because the System
        /// items come before it. A -1 index throws ArgumentOutOfRangeException.
        /// </summary>
        internal bool IsFirstItem(int groupIndex, int itemIndex)
        {
            if (groupIndex == -1 || itemIndex == -1)
            {
                throw new ArgumentOutOfRangeException($"Item index (group={groupIndex}, item={itemIndex})");
            }

            LauncherView.Type type = CheckType(groupIndex);
            if (type == LauncherView.Type.System && itemIndex == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the last Apps item counts as last: with 8 apps, item 7 is true. The last System
        /// item is not, because Apps follows it. A -1 index throws ArgumentOutOfRangeException.
        /// </summary>
        internal bool IsLastItem(int groupIndex, int itemIndex)
        {
            if (groupIndex == -1 || itemIndex == -1)
            {
                throw new ArgumentOutOfRangeException($"Item index (group={groupIndex}, item={itemIndex})");
            }

            LauncherView.Type type = CheckType(groupIndex);
            if (type == LauncherView.Type.Apps && (itemIndex + 1) == launcherBridge[LauncherView.Type.Apps].GetItemCount())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// In the focused group, items on both sides fade by their distance from focus, and the
        /// focused item itself is left alone. With focus at 3, item 2 gets 0.8, item 0 gets 0.4 and
        /// item 5 gets 0.6. Every loaded item in the other group gets 0.1. If focusGroupIndex
        /// matches neither group, both lists get 0.1.
        /// </summary>
        public void DimListOnMove(int focusGroupIndex, int focusItemIndex)
        {
            for (int i = 0; i < GetGroupCount(); ++i)
            {
                if (i == focusGroupIndex)
                {
                    for (int j = 0; j < focusItemIndex; ++j)
                    {
                        Component itemView = launcherList[CheckType(i)].GetLoadedItemView(0, j);
                        if (itemView != null)
                        {
                            DimItemByDistance(itemView, (focusItemIndex - j));
                        }
                    }

                    for (int j = focusItemIndex + 1; j < launcherBridge[CheckType(i)].GetItemCount(0); ++j)
                    {
                        Component itemView = launcherList[CheckType(i)].GetLoadedItemView(0, j);
                        if (itemView != null)
                        {
                            DimItemByDistance(itemView, (j - focusItemIndex));
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < launcherBridge[CheckType(i)].GetItemCount(0); ++j)
                    {
                        Component itemView = launcherList[CheckType(i)].GetLoadedItemView(0, j);
                        if (itemView != null)
                        {
                            itemView.Opacity = 0.1f;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fades at most five neighbours on each side of toItemIndex, and leaves items farther away
        /// and the target itself unchanged. With toItemIndex 2, items 1 and 0 get 0.8 and 0.6, and
        /// items 3 to 7 get 0.8 down to 0.1. System tiles are refused with an error log.
        /// </summary>
        public void UpdateItemOpacityOnMove(int groupIndex, int fromItemIndex, int toItemIndex)
        {
            LauncherView.Type type = CheckType(groupIndex);
            if (type == LauncherView.Type.System)
            {
                FSLogger.Error("Can't move system launcher tiles!");
            }
            else
            {
                Component itemView;
                for (int i = 1; i <= 5; i++)
                {
                    if ((toItemIndex - i) >= 0)
                    {
                        itemView = launcherList[type].GetLoadedItemView(0, toItemIndex - i);
                        if (itemView != null)
                        {
                            DimItemByDistance(itemView, i);
                        }
                    }

                    // The upper bound comes from the Apps bridge's total item count, matching the
                    // group-0 lookups.
                    if ((toItemIndex + i) < launcherBridge[type].GetItemCount())
                    {
                        itemView = launcherList[type].GetLoadedItemView(0, toItemIndex + i);
                        if (itemView != null)
                        {
                            DimItemByDistance(itemView, i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Group 0 maps to System. Every other value, including -1 and 2, maps to Apps, which is
        /// why callers check for -1 before calling this.
        /// </summary>
        private LauncherView.Type CheckType(int groupIndex)
        {
            return groupIndex == 0 ? LauncherView.Type.System : LauncherView.Type.Apps;
        }

        /// <summary>
        /// Opacity drops by 0.2 per step, from 1.0 at distance 0 to 0.2 at distance 4. Distance 5,
        /// any larger value and any negative value all give 0.1.
        /// </summary>
        private static void DimItemByDistance(Component itemView, int distance)
        {
            switch (distance)
            {
                case 0:
                    itemView.Opacity = 1.0f;
                    break;
                case 1:
                    itemView.Opacity = 0.8f;
                    break;
                case 2:
                    itemView.Opacity = 0.6f;
                    break;
                case 3:
                    itemView.Opacity = 0.4f;
                    break;
                case 4:
                    itemView.Opacity = 0.2f;
                    break;
                case 5:
                    itemView.Opacity = 0.1f;
                    break;
                default:
                    itemView.Opacity = 0.1f;
                    break;
            }
        }

        /// <summary>
        /// With valid indices, focus goes through SetFocusTo with (-1, -1, -1) as the previous
        /// position. After that the sub-item is set if the loaded view is a FluxCompositeView; the
        /// default -1 is passed through as well. With any negative index, the System list focuses
        /// itself instead.
        /// </summary>
        internal void FocusToSelf(int groupIndex, int itemIndex, int subIndex = -1)
        {
            FSLogger.Debug($"group={groupIndex}, item={itemIndex}");

            if (groupIndex >= 0 && itemIndex >= 0)
            {
                SetFocusTo(groupIndex, itemIndex, (-1, -1, -1));
                if (launcherList[CheckType(groupIndex)].GetLoadedItemView(0, itemIndex) is FluxCompositeView control)
                {
                    control.FocusedSubItem = subIndex;
                }
            }
            else
            {
                launcherList[LauncherView.Type.System].FocusToSelf();
            }
        }

        /// <summary>
        /// Returns true when a focus request was issued. A view that is not loaded can still be
        /// focused while Apps edit mode is on.
        /// </summary>
        internal bool SetFocusTo(int groupIndex, int itemIndex, (int major, int minor, int inner) lastFocus)
        {
            FSLogger.Debug($"group={groupIndex}, item={itemIndex}");

            // sometimes incorrect focus is left, so reset it
            if ((groupIndex != lastFocus.major || itemIndex != lastFocus.minor) &&
                launcherList[CheckType(lastFocus.major)]
                .GetLoadedItemView(0, lastFocus.minor) is TileView tileView)
            {
                FSLogger.Debug(tileView.Name);
                tileView.ResetView();
            }

            // The target view is looked up only to decide whether focusing is allowed; the focus
            // call itself works by index.
            var focusView = launcherList[CheckType(groupIndex)].GetLoadedItemView(0, itemIndex);
            FSLogger.Debug($"{focusView?.Name}, editMode = {launcherList[LauncherView.Type.Apps].EditModeEnabled}");
            if (focusView != null || launcherList[LauncherView.Type.Apps].EditModeEnabled)
            {
                launcherList[CheckType(groupIndex)]
                    .SetFocusTo(0, itemIndex);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Does the same as the EditModeEnabled setter, acting on the Apps list only.
        /// </summary>
        internal void SetMoveMode(bool moveMode)
        {
            launcherList[LauncherView.Type.Apps].EditModeEnabled = moveMode;
        }

        /// <summary>
        /// Layout is updated before each Show. Showing All also scrolls Apps back to (0, 0), so it
        /// reopens at its start. Showing Apps alone keeps its current scroll.
        /// </summary>
        internal void Show(LauncherView.Type type = LauncherView.Type.All)
        {
            if (LauncherView.Type.All == type)
            {
                launcherList[LauncherView.Type.System].UpdateLayout();
                launcherList[LauncherView.Type.System].Show();
                launcherList[LauncherView.Type.Apps].ScrollTo(0, 0);
                launcherList[LauncherView.Type.Apps].UpdateLayout();
                launcherList[LauncherView.Type.Apps].Show();
            }
            else
            {
                launcherList[type].UpdateLayout();
                launcherList[type].Show();
            }
        }

        internal void Hide(LauncherView.Type type = LauncherView.Type.All)
        {
            if (LauncherView.Type.All == type)
            {
                launcherList[LauncherView.Type.System].Hide();
                launcherList[LauncherView.Type.Apps].Hide();
            }
            else
            {
                launcherList[type].Hide();
            }
        }

        /// <summary>
        /// The appear motion runs only when GUIDef.WINDOW_CONTROL_ENABLE is set, but StopAppearAni
        /// stops it unconditionally.
        /// </summary>
        internal void PlayAppearAni()
        {
            if (GUIDef.WINDOW_CONTROL_ENABLE)
            {
                launcherList[LauncherView.Type.System].PlayMotion("Appear_A");
                launcherList[LauncherView.Type.Apps].PlayMotion("Appear_A");
            }
        }

        internal void StopAppearAni()
        {
            launcherList[LauncherView.Type.System].StopMotion("Appear_A");
            launcherList[LauncherView.Type.Apps].StopMotion("Appear_A");
        }

        internal void PlayDisappearAni()
        {
            launcherList[LauncherView.Type.System].PlayMotion("Disappear");
            launcherList[LauncherView.Type.Apps].PlayMotion("Disappear");
        }

        /// <summary>
        /// Adds up the UnitSizeWidth of the loaded System TileViews, then adds the item count plus
        /// 1. Three tiles of widths 10, 10 and 12 give 32 + 3 + 1 = 36. An unloaded or non-TileView
        /// item adds no width but still counts in the item-count term. Returns the width just
        /// stored.
        /// </summary>
        internal int UpdateSystemWidth()
        {
            LauncherView.Type systemType = LauncherView.Type.System;
            int sizeWidth = 0;
            for (int i = 0; i < launcherBridge[systemType].GetItemCount(); i++)
            {
                if (launcherList[systemType].GetLoadedItemView(0, i) is TileView tileView)
                {
                    FSLogger.Debug($"tile={tileView.TileType}, width={tileView.UnitSizeWidth}");
                    sizeWidth += tileView.UnitSizeWidth;
                }
            }

            launcherList[systemType].UnitSizeWidth = sizeWidth + launcherBridge[systemType].GetItemCount() + 1;
            FSLogger.Debug($"{launcherList[systemType].UnitSizeWidth}");

            return launcherList[systemType].UnitSizeWidth;
        }

        /// <summary>
        /// Static, so a single running slide is shared by every instance. Only StopAllAnimation and
        /// PositionYAnimation replace or clear it.
        /// </summary>
        private static AnimationExtension positionAni = null;

        /// <summary>
        /// A playing animation is stopped with StopFinal so views settle at their end values before
        /// it is disposed. The appear motion is stopped afterwards.
        /// </summary>
        internal void StopAllAnimation()
        {
            if (positionAni != null)
            {
                if (positionAni.State == Animation.States.Playing)
                {
                    positionAni.Stop(Animation.EndActions.StopFinal);
                }
                positionAni.Dispose();
                positionAni = null;
            }

            StopAppearAni();
        }

        /// <summary>
        /// Pushes each view down by 175 and animates it back to where it was. Start times are
        /// staggered by 33 per step of distance, and the whole animation lasts 1500. Order: the
        /// focused item at distance 0, then items to its left moving outward, then System items
        /// from last to first, which continue the same count. Items to the right restart at
        /// distance 1. Each run stops at the first item that is not loaded.
        /// </summary>
        internal void PositionYAnimation(int focusGroupIndex, int focusItemIndex, Component groupDivider)
        {
            FSLogger.Debug();

            StopAllAnimation();

            var aniParams = new AnimationParam
            {
                PositionY = -175,
                StartTime = 250,
                EndTime = 750,
                Interval = 33,
            };

            positionAni = new AnimationExtension(1500)
            {
                EndAction = Animation.EndActions.StopFinal,
                DefaultAlphaFunction = GUIDef.ALPHAFUNCTION_BASIC,
            };

            // One counter is shared by reference across the runs, so System items keep counting
            // from where the left-hand Apps items stopped.
            int distance = 0;
            // If the focused view is not loaded, nothing is animated and the new animation is
            // discarded at once.
            if (!SetItemAnimation(focusGroupIndex, focusItemIndex, ref distance, aniParams))
            {
                FSLogger.Error("there's no focused item view");
                positionAni.Dispose();
                positionAni = null;
            }
            else
            {
                for (int i = focusItemIndex - 1; i >= 0; i--)
                {
                    if (!SetItemAnimation(focusGroupIndex, i, ref distance, aniParams))
                    {
                        break;
                    }
                }

                // The divider is not staggered. It is set to 175 and animated to 0, so unlike the
                // items it always ends at 0, whatever position it started from.
                if (groupDivider != null)
                {
                    groupDivider.PositionY = -aniParams.PositionY;
                    positionAni.AnimationToExtension(groupDivider, "PositionY",
                        groupDivider.PositionY + aniParams.PositionY, aniParams.StartTime, aniParams.EndTime);
                }

                for (int i = launcherBridge[LauncherView.Type.System].GetItemCount() - 1; i >= 0; i--)
                {
                    // focusGroupIndex - 1 is the System group when focus is in Apps (group 1).
                    if (!SetItemAnimation(focusGroupIndex - 1, i, ref distance, aniParams))
                    {
                        break;
                    }
                }

                // Restarting at 1 makes right-hand neighbours mirror the left ones, so the items
                // on either side of focus share the same timing.
                distance = 1;
                for (int i = focusItemIndex + 1; i < launcherBridge[LauncherView.Type.Apps].GetItemCount(); i++)
                {
                    if (!SetItemAnimation(focusGroupIndex, i, ref distance, aniParams))
                    {
                        break;
                    }
                }

                positionAni.Play();
            }
        }

        /// <summary>
        /// Example: a view at Y 40 with distance 2 moves to 215 at once, then animates back to 40
        /// from 316 to 816. The distance is increased only when a view was found, and false tells
        /// the caller to stop its run.
        /// </summary>
        private bool SetItemAnimation(int groupIndex, int itemIndex, ref int distance, AnimationParam aniParams)
        {
            var itemView = launcherList[CheckType(groupIndex)].GetLoadedItemView(0, itemIndex);
            if (itemView != null)
            {
                itemView.PositionY = itemView.PositionY - aniParams.PositionY;
                positionAni.AnimationToExtension(itemView, "PositionY", itemView.PositionY + aniParams.PositionY,
                    aniParams.StartTime + (aniParams.Interval * distance),
                    aniParams.EndTime + (aniParams.Interval * distance));

                distance++;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Holds the slide settings: the signed Y offset the views return across, and the start,
        /// end and step times, in the same units as the 1500 duration.
        /// </summary>
        private class AnimationParam
        {
            internal float PositionY { get; set; }
            internal int StartTime { get; set; }
            internal int EndTime { get; set; }
            internal int Interval { get; set; }
        }

        /// <summary>
        /// Marks the editable part of Apps as the span between the leading and trailing runs of
        /// fixed-position items. With 6 items fixed at 0, 1 and 5, the range is 2..4. If every item
        /// is fixed, start becomes the count and end becomes -1. An empty list gives start 0 and
        /// end -1.
        /// </summary>
        internal void SetEditableRange()
        {
            int itemCount = launcherBridge[LauncherView.Type.Apps].GetItemCount();
            int start = 0;
            int end = itemCount - 1;
            int index = 0;

            // set range from left side
            while (index < itemCount)
            {
                // Despite its name, itemView holds the tile's data item, and its CurrentElement
                // decides whether the item is fixed.
                var itemView = launcherBridge[LauncherView.Type.Apps].GetDataItem(0, index);
                if (itemView.CurrentElement.FixedPosition)
                {
                    start = index + 1;
                }
                else
                {
                    break;
                }

                index++;
            }

            // set range from right side
            index = itemCount - 1;
            while (index >= 0)
            {
                var itemView = launcherBridge[LauncherView.Type.Apps].GetDataItem(0, index);
                if (itemView.CurrentElement.FixedPosition)
                {
                    end = index - 1;
                }
                else
                {
                    break;
                }

                index--;
            }

            FSLogger.Debug($"count={itemCount} -> start={start}, end={end}");
            launcherList[LauncherView.Type.Apps].SetEditableRange(0, start, end);
        }

    }
}
