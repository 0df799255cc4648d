/*
 * Builds KPIData records for Home Menu user actions and passes each one to the shared KPILogger
 * singleton. Each sender fills a new KPIData, sets TcName and calls Send; many then send the same
 * object again under a VW_ name, changing only TcName, so both events carry identical fields.
 * AllocDefaultData collects the accelerator and content fields shared by several senders from a
 * component and its grandparent, and PositionIndex wraps Component.PositionIndex. Position indexes
 * are turned from zero-based into one-based before sending. Apart from SendSelect, each public or
 * internal sender catches any exception and logs it at debug level, so the event is dropped
 * instead of the exception propagating.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Provides functions to manage KPI information of Home Menu.
    /// </summary>
    /// <since_tizen> 5 </since_tizen>
    public sealed class KPIManager
    {
        #region KPI METHod

        /// <summary>
        /// Records the choice of a menu item on an accelerator: SelectedFn takes the accelerator
        /// info of the element's parent and SelectedQs takes the menu ID.
        /// </summary>
        public static void SendMenuSelect(MenuItem menu, Element element)
        {
            try
            {
                // A parent that is not a Component throws InvalidCastException here. A null
                // element or parent throws a NullReferenceException on this line or the next. Both
                // go to the catch block and no event is sent.
                Component parentComp = (Component)element.Parent;
                string initialAcceleratorInfo = parentComp.AcceleratorInfo();
                KPIData data = new KPIData();
                data.TcName = KPIData.TcNameType.SELECT_MORESETTING;
                data.SelectedFn = initialAcceleratorInfo;
                data.SelectedQs = menu.ID;
                Singleton<KPILogger>.GetInstance().Send(data);
            }
            catch (Exception e)
            {
                // The exception is swallowed after a debug log, so callers cannot tell whether the
                // event was sent.
                FSLogger.Debug("Exception:" + e.Message);
            }
        }

        /// <summary>
        /// Chooses the event from where comp sits in the tree. If its parent is an app or system
        /// layer base, it counts as a launcher tile. If its great-grandparent is one, it counts as
        /// an accelerator tile. Any other shape sends nothing.
        /// </summary>
        public static void SendSelect(Component comp)
        {
            // The using block disposes CheckTime on every exit, the early returns included. Unlike
            // the other senders there is no try/catch here, so exceptions from this code reach the
            // caller.
            using (CheckTime time = new CheckTime("SendSelect:" + comp.ID))
            {
                // Without this check, reading Parent.ClassID below would throw. This is the only
                // shape that is logged as an error.
                if (comp.Parent == null)
                {
                    FSLogger.Error("Parent == null");
                    return;
                }
                time.Check();
                if (comp.Parent.ClassID == ComponentAppLayerBase.CLASS_ID ||
                    comp.Parent.ClassID == ComponentSystemLayerBase.CLASS_ID)
                {
                    SendSelectLauncher(comp);
                    return;
                }
                else if (comp.Parent.Parent == null ||
                    comp.Parent.Parent.Parent == null)
                {
                    // With fewer than three ancestors, the accelerator test below would
                    // dereference null. Such a component is skipped with no log.
                    return;
                }
                time.Check();
                if (comp.Parent.Parent.Parent.ClassID == ComponentAppLayerBase.CLASS_ID ||
                    comp.Parent.Parent.Parent.ClassID == ComponentSystemLayerBase.CLASS_ID)
                {
                    SendSelectAccelerator(comp);
                }
            }
        }

        /// <summary>
        /// Gathers the fields shared by the select, add, edit, delete and move events. It needs
        /// comp.Parent.Parent to be non-null, or it throws. It has no catch of its own and relies
        /// on the caller's try block.
        /// </summary>
        private static KPIData AllocDefaultData(Component comp)
        {
            KPIData result = new KPIData();
            {
                // The total tile count comes from the shared AppListManager instance.
                result.TileCount = AppListManager.GetInstance().VisibleChildCount(AppListManager.Type.All);
                // The accelerator tile count is read from comp's grandparent, not from comp.
                // SendSelectLauncher and SendDeleteAccelerator overwrite this value afterwards.
                comp.Parent.Parent.AcceleratorTileCount(out result.AcceleratorTileCount);
                comp.GetAcceleratorTilePositionIndex(out result.AcceleratorPositionIndex);
                // For example, a tile at zero-based index 2 is logged as 3.
                result.AcceleratorPositionIndex++; // From 1 to Count.
                result.AcceleratorType = comp.AcceleratorType();
                result.AcceleratorInfo = comp.AcceleratorInfo();
                result.AcceleratorSectionInfo = comp.AcceleratorSectionInfo();
                result.ContentType = comp.ContentType();
                result.ContentInfo = comp.ContentInfo();
                result.CurrentRemoteType = BPIFactory.GetInstance().RemoteType();
            }
            return result;
        }

        /// <summary>
        /// indexOnLauncher is stored as given, without the +1 that the other senders apply, so the
        /// caller decides which base it uses. The VW_SELECT_ADDTOHOME event reuses the same
        /// PositionIndex.
        /// </summary>
        public static void SendAddToHome(Component comp, int indexOnLauncher)
        {
            try
            {
                KPIData data = AllocDefaultData(comp);
                {
                    data.TcName = KPIData.TcNameType.SELECT_ADDTOHOME;
                    data.PositionIndex = indexOnLauncher;
                    Singleton<KPILogger>.GetInstance().Send(data);
                }
                {
                    data.TcName = KPIData.TcNameType.VW_SELECT_ADDTOHOME;
                    Singleton<KPILogger>.GetInstance().Send(data);
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception:" + e.Message);
            }
        }

        /// <summary>
        /// Sends EDIT_ACCEL and then VW_EDIT_ACCEL, both built only from AllocDefaultData.
        /// </summary>
        public static void SendEditAccelerator(Component comp)
        {
            try
            {
                KPIData data = AllocDefaultData(comp);
                {
                    data.TcName = KPIData.TcNameType.EDIT_ACCEL;
                    Singleton<KPILogger>.GetInstance().Send(data);
                }
                {
                    data.TcName = KPIData.TcNameType.VW_EDIT_ACCEL;
                    Singleton<KPILogger>.GetInstance().Send(data);
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception:" + e.Message);
            }
        }

        public static void SendDeleteAccelerator(Component comp)
        {
            try
            {
                KPIData data = AllocDefaultData(comp);
                {
                    data.TcName = KPIData.TcNameType.DEL_ACCEL;
                    // Reads the grandparent's tile count again, replacing the value
                    // AllocDefaultData stored, and then subtracts one. A count of 5 is logged as
                    // 4. The VW_DEL_ACCEL event that follows reuses the decremented value.
                    comp.Parent.Parent.AcceleratorTileCount(out data.AcceleratorTileCount);
                    data.AcceleratorTileCount--;
                    Singleton<KPILogger>.GetInstance().Send(data);
                }
                {
                    data.TcName = KPIData.TcNameType.VW_DEL_ACCEL;
                    Singleton<KPILogger>.GetInstance().Send(data);
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception:" + e.Message);
            }
        }

        /// <summary>
        /// No particular accelerator is involved, so the accelerator fields are set to zero and the
        /// literal "n" here instead of going through AllocDefaultData. comp only supplies the
        /// content type and info.
        /// </summary>
        public static void SendClearAccelerator(Component comp)
        {
            try
            {
                KPIData data = new KPIData();
                {
                    data.TcName = KPIData.TcNameType.CLEARALL_ACCEL;
                    // This count comes from a newly constructed AppListManager, not from the
                    // shared instance that AllocDefaultData uses.
                    data.TileCount = new AppListManager(null).VisibleChildCount(AppListManager.Type.All);
                    data.AcceleratorTileCount = 0;
                    data.AcceleratorPositionIndex = 0;
                    data.AcceleratorType = "n";
                    data.AcceleratorInfo = "n";
                    data.AcceleratorSectionInfo = "n";
                    data.ContentType = comp.ContentType();
                    data.ContentInfo = comp.ContentInfo();
                    data.CurrentRemoteType = BPIFactory.GetInstance().RemoteType();
                    Singleton<KPILogger>.GetInstance().Send(data);
                }
                {
                    data.TcName = KPIData.TcNameType.VW_CLEARALL_ACCEL;
                    Singleton<KPILogger>.GetInstance().Send(data);
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception:" + e.Message);
            }
        }

        public static void SendSelectViewInfo()
        {
            try
            {
                KPIData data = new KPIData();
                data.TcName = KPIData.TcNameType.SELECT_VIEWINFO;
                // Pre-increment, so the first call sends 1 and the second sends 2. The counter has
                // already advanced when Send throws.
                data.Count = ++viewInfoCount;
                Singleton<KPILogger>.GetInstance().Send(data);
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception:" + e.Message);
            }
        }

        /// <summary>
        /// Counts SendSelectViewInfo calls. It starts at 0 and nothing in this class resets it.
        /// </summary>
        private static int viewInfoCount = 0;

        internal static void SendMaxPopup()
        {
            try
            {
                KPIData data = new KPIData();

                data.TcName = KPIData.TcNameType.SELECT_MAXPOP;
                // Same pattern as viewInfoCount: the first popup is logged with PopupCount 1.
                data.PopupCount = ++kpiPopupCount;
                data.CurrentRemoteType = BPIFactory.GetInstance().RemoteType();
                Singleton<KPILogger>.GetInstance().Send(data);
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception:" + e.Message);
            }
        }

        /// <summary>
        /// Counts SendMaxPopup calls. It starts at 0 and nothing in this class resets it.
        /// </summary>
        private static int kpiPopupCount = 0;

        /// <summary>
        /// Component.PositionIndex takes ref parameters, which must be assigned before the call, so
        /// they start at 0, "" and 0. These defaults come back if the call leaves them unchanged.
        /// Every caller in this class uses only positionIndex.
        /// </summary>
        private static void PositionIndex(Component comp, out int positionIndex, out string positionId, out int count)
        {
            positionIndex = 0;
            positionId = "";
            count = 0;
            comp.PositionIndex(ref positionIndex, ref positionId, ref count);
        }

        /// <summary>
        /// Reached from SendSelect when comp's parent is a layer base. It replaces the
        /// grandparent-based accelerator tile count with comp's own count. It logs comp's one-based
        /// position and sends a single event with no VW_ copy.
        /// </summary>
        private static void SendSelectLauncher(Component comp)
        {
            try
            {
                KPIData data = AllocDefaultData(comp);
                {
                    data.TcName = KPIData.TcNameType.SELECT_LAUNCHER;
                    comp.AcceleratorTileCount(out data.AcceleratorTileCount);
                    int positionIndex; string positionId; int count;
                    PositionIndex(comp, out positionIndex, out positionId, out count);
                    data.PositionIndex = positionIndex + 1;
                    Singleton<KPILogger>.GetInstance().Send(data);
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception:" + e.Message);
            }
        }

        /// <summary>
        /// Reached from SendSelect for tiles three levels below a layer base. PositionIndex is
        /// measured on comp's grandparent, while AcceleratorPositionIndex from AllocDefaultData
        /// gives the tile's own index.
        /// </summary>
        private static void SendSelectAccelerator(Component comp)
        {
            try
            {
                KPIData data = AllocDefaultData(comp);
                {
                    data.TcName = KPIData.TcNameType.SELECT_ACCEL;
                    int positionIndex; string positionId; int count;
                    PositionIndex(comp.Parent.Parent, out positionIndex, out positionId, out count);
                    data.PositionIndex = positionIndex + 1;
                    Singleton<KPILogger>.GetInstance().Send(data);
                }
                {
                    data.TcName = KPIData.TcNameType.VW_SELECT_ACCEL;
                    Singleton<KPILogger>.GetInstance().Send(data);
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception:" + e.Message);
            }
        }

        /// <summary>
        /// Logs comp's one-based position at the time of the call, as a single DEL_LAUNCHER event.
        /// </summary>
        internal static void SendDeleteLauncher(Component comp)
        {
            try
            {
                KPIData data = AllocDefaultData(comp);
                {
                    data.TcName = KPIData.TcNameType.DEL_LAUNCHER;
                    {
                        int positionIndex; string positionId; int count;
                        PositionIndex(comp, out positionIndex, out positionId, out count);
                        data.PositionIndex = positionIndex + 1;
                    }
                    Singleton<KPILogger>.GetInstance().Send(data);
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception:" + e.Message);
            }
        }

        /// <summary>
        /// Both indexes are made one-based. With fromPositionIndex 1 and a current index of 3, the
        /// event holds OrigianlPositionIndex 2 and PositionIndex 4. The current index is read from
        /// comp when the call runs.
        /// </summary>
        internal static void SendMoveLauncher(Component comp, int fromPositionIndex)
        {
            try
            {
                KPIData data = AllocDefaultData(comp);
                {
                    data.TcName = KPIData.TcNameType.SELECT_MOVE;
                    data.OrigianlPositionIndex = fromPositionIndex + 1;
                    {
                        int positionIndex; string positionId; int count;
                        PositionIndex(comp, out positionIndex, out positionId, out count);
                        data.PositionIndex = positionIndex + 1;
                    }
                    Singleton<KPILogger>.GetInstance().Send(data);
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception:" + e.Message);
            }
        }

        /// <summary>
        /// focusedLauncherComp may be null. ContentType and ContentInfo are then sent as null, and
        /// the event is still logged.
        /// </summary>
        internal static void SendSmartHubLauncher(
            int duration,
            string hideReason,
            Component focusedLauncherComp,
            string cTypeList,
            string cInfoList
            )
        {
            try
            {
                KPIData data = new KPIData();
                AppListManager appListManager = new AppListManager(null);
                {
                    data.TcName = KPIData.TcNameType.SMARTHUB_LAUNCHER;
                    data.Duration = duration;
                    data.TileCount = appListManager.VisibleChildCount(AppListManager.Type.All);

                    // The auto-start and fast app booting settings are written straight into the
                    // KPIData fields through out parameters.
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.USER_AUTOSTART_APP, out data.AutoStart);
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FAST_APP_BOOTING, out data.AppBooting);

                    data.HideReason = hideReason;
                    data.ContentTypeList = cTypeList;
                    data.ContentInfoList = cInfoList;
                    data.ContentType = focusedLauncherComp != null ? focusedLauncherComp.ContentType() : null;
                    data.ContentInfo = focusedLauncherComp != null ? focusedLauncherComp.ContentInfo() : null;

                    Singleton<KPILogger>.GetInstance().Send(data);
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception:" + e.Message);
            }
        }

        /// <summary>
        /// focusedLauncherComp is dereferenced without a null check. A null value throws, and the
        /// catch drops the event. Section and tile counts come from that component.
        /// </summary>
        internal static void SendHubAccelerator(
            int duration,
            string hideReason,
            Component focusedLauncherComp,
            string aTypeList,
            string aInfoList,
            string settingsBefore,
            string settingsAfter
            )
        {
            try
            {
                KPIData data = new KPIData();
                AppListManager appListManager = new AppListManager(null);
                {
                    data.TcName = KPIData.TcNameType.SMARTHUB_ACCEL;
                    data.Duration = duration;
                    focusedLauncherComp.AcceleratorTileCount(out data.AcceleratorTileCount);
                    data.SectionCount = focusedLauncherComp.VisibleChildCount();

                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.USER_AUTOSTART_APP, out data.AutoStart);
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FAST_APP_BOOTING, out data.AppBooting);

                    data.ContentType = focusedLauncherComp.ContentType();
                    data.ContentInfo = focusedLauncherComp.ContentInfo();
                    {
                        data.PreviewTypeList = aTypeList;
                        data.PreviewInfoList = aInfoList;
                        data.QuickSettingBefore = settingsBefore;
                        data.QuickSettingAfter = settingsAfter;
                    }
                    data.HideReason = hideReason;
                    if ((data.SectionCount == 0) ||
                        (data.AcceleratorTileCount == 0))
                    {
                        // 데이터 정상 보장 불가능하므로 로그 폐기.
                    }
                    else
                    {
                        // Reached only when both counts are non-zero. Both events then carry the
                        // same fields, the quick-setting before and after strings included.
                        Singleton<KPILogger>.GetInstance().Send(data);
                        // New added KPI event.
                        data.TcName = KPIData.TcNameType.VW_SMARTHUB_ACCEL;
                        Singleton<KPILogger>.GetInstance().Send(data);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception:" + e.Message);
            }
        }

        /// <summary>
        /// Besides the fields SendHubAccelerator fills, it counts visible tiles that are on screen
        /// and lists the accelerator info of visible tiles in every section except the first. The
        /// event is sent without the zero-count check that SendHubAccelerator applies.
        /// </summary>
        internal static void SendHubLiveTvAccelerator(
            int duration,
            string hideReason,
            Component focusedLauncherComp,
            string aTypeList,
            string aInfoList,
            Component selectedComp
            )
        {
            try
            {
                KPIData data = new KPIData();
                AppListManager appListManager = new AppListManager(null);
                {
                    data.TcName = KPIData.TcNameType.LIVETV_ACCEL;
                    data.Duration = duration;
                    focusedLauncherComp.AcceleratorTileCount(out data.AcceleratorTileCount);
                    data.SectionCount = focusedLauncherComp.VisibleChildCount();

                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.USER_AUTOSTART_APP, out data.AutoStart);
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FAST_APP_BOOTING, out data.AppBooting);

                    data.ContentType = focusedLauncherComp.ContentType();
                    data.ContentInfo = focusedLauncherComp.ContentInfo();
                    {
                        data.PreviewTypeList = aTypeList;
                        data.PreviewInfoList = aInfoList;
                    }
                    data.HideReason = hideReason;
                    {
                        // The counters start from zero because the walk below only increments and
                        // appends.
                        data.AccelOnScreen = 0;
                        data.RecommendCount = 0;
                        data.RecommendList = "";
                        {
                            // Two-level walk over the children of focusedLauncherComp, then over
                            // each child's children. Tiles that are not visible are ignored at
                            // every step.
                            List<Component> childAllBySection = focusedLauncherComp.ChildAll();
                            for (int i = 0; i < childAllBySection.Count; i++)
                            {
                                List<Component> childAllByTile = childAllBySection[i].ChildAll();
                                foreach (Component tileComp in childAllByTile)
                                {
                                    if (tileComp.Visible)
                                    {
                                        // Each visible tile in any section, the first one
                                        // included, adds one when the BPI layer reports its node
                                        // on screen.
                                        if (BPIFactory.GetInstance().IsOnScreen(tileComp.Node))
                                        {
                                            ++data.AccelOnScreen;
                                        }
                                        // Only sections after index 0 add to the recommendation
                                        // data. For example, visible tiles with info "a" and "b"
                                        // in section 1 and "c" in section 2 give RecommendCount 3
                                        // and RecommendList "a|b|c".
                                        if (i > 0)
                                        {
                                            ++data.RecommendCount;
                                            // A separator goes in only when the list already has
                                            // text. An empty info string as the first entry
                                            // therefore leaves the list empty, and the next entry
                                            // gets no leading "|".
                                            if (data.RecommendList.Length > 0)
                                            {
                                                data.RecommendList = data.RecommendList + "|";
                                            }
                                            data.RecommendList = data.RecommendList + tileComp.AcceleratorInfo();
                                        }
                                    }
                                }
                            }
                        }
                        // With no selected component, RecommendSelected keeps the value KPIData
                        // starts with.
                        if (selectedComp != null)
                        {
                            data.RecommendSelected = selectedComp.AcceleratorInfo();
                        }
                    }
                    Singleton<KPILogger>.GetInstance().Send(data);
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception:" + e.Message);
            }
        }
        #endregion KPI METHod

        #region Content Browser

        /// <summary>
        /// Maps the show reason to ShowCBReason. A null or empty reason gives "app" when no
        /// component is focused, or "downkey" plus the component's content info when one is.
        /// "click" gives "homeselect". Any other reason leaves ShowCBReason unset, and the event is
        /// still sent.
        /// </summary>
        internal static void SendShowContentBrowser(Component focusedLauncherComp, string showReason)
        {
            try
            {
                KPIData data = new KPIData();
                {
                    data.TcName = KPIData.TcNameType.SHOW_CONTENT_BROWSER;
                    if (string.IsNullOrEmpty(showReason))
                    {
                        if (focusedLauncherComp == null)
                        {
                            // This means that app GUI goes foreground.
                            data.ShowCBReason = "app";
                        }
                        else
                        {
                            data.ShowCBReason = "downkey";
                            data.ContentInfo = focusedLauncherComp != null ? focusedLauncherComp.ContentInfo() : null;
                        }
                    }
                    else if (showReason == "click")
                    {
                        data.ShowCBReason = "homeselect";
                    }
                    // else ignore now.
                }
                Singleton<KPILogger>.GetInstance().Send(data);
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception:" + e.Message);
            }
        }

        /// <summary>
        /// Maps hideReason to HideCBReason: "return" to "returnkey", "smarthub" to "homekey",
        /// "click" to "app". A null or unrecognised reason falls to "upkey".
        /// </summary>
        internal static void SendHideContentBrowser(Component focusedLauncherComp, string hideReason, int duration)
        {
            try
            {
                KPIData data = new KPIData();
                {
                    data.TcName = KPIData.TcNameType.HIDE_CONTENT_BROWSER;
                    data.Duration = duration;
                    switch (hideReason)
                    {
                        case "return":
                            data.HideCBReason = "returnkey";
                            break;
                        case "smarthub":
                            data.HideCBReason = "homekey";
                            break;
                        case "click":
                            data.HideCBReason = "app";
                            break;
                        default:
                            data.HideCBReason = "upkey";
                            break;
                    }
                }
                Singleton<KPILogger>.GetInstance().Send(data);
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception:" + e.Message);
            }
        }

        /// <summary>
        /// Sends the single duration event for entering the content browser.
        /// </summary>
        internal static void SendFirstEnterContentBrowser(int duration)
        {
            try
            {
                KPIData data = new KPIData();
                {
                    data.TcName = KPIData.TcNameType.FIRST_ENTER_CONTENT_BROWSER;
                    data.Duration = duration;
                }
                Singleton<KPILogger>.GetInstance().Send(data);
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception:" + e.Message);
            }
        }

        /// <summary>
        /// Sends CONTENT_BROWSER_LANDING, then VW_CONTENT_BROWSER_LANDING with the same times,
        /// duration and Vdb values.
        /// </summary>
        internal static void SendContentBrowserLanding(string startTime, string endTime, int duration)
        {
            try
            {
                KPIData data = new KPIData();
                {
                    data.TcName = KPIData.TcNameType.CONTENT_BROWSER_LANDING;
                    data.StartTime = startTime;
                    data.EndTime = endTime;
                    data.Duration = duration;

                    object newTgValue = Singleton<Vdb>.GetInstance().DataCustomKey("target_group");
                    // A non-string value for this key throws InvalidCastException here, and
                    // neither event is sent. A null value casts to a null string.
                    data.TargetGroup = (string)newTgValue;

                    object appVersion = Singleton<Vdb>.GetInstance().DataCustomKey("ug_app_version");
                    data.UgAppVersion = (string)appVersion;
                }
                Singleton<KPILogger>.GetInstance().Send(data);
                {
                    data.TcName = KPIData.TcNameType.VW_CONTENT_BROWSER_LANDING;
                    Singleton<KPILogger>.GetInstance().Send(data);
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception:" + e.Message);
            }
        }

        #endregion Content Browser

        #region TVPlus
        /// <summary>
        /// Fills only TcName and comp's one-based position, leaving every other KPIData field at
        /// its initial value.
        /// </summary>
        internal static void SendDisableTVPlus(Component comp)
        {
            try
            {
                KPIData data = new KPIData();
                {
                    data.TcName = KPIData.TcNameType.DISABLE_TVPLUS;
                    {
                        int positionIndex; string positionId; int count;
                        PositionIndex(comp, out positionIndex, out positionId, out count);
                        data.PositionIndex = positionIndex + 1;
                    }
                    Singleton<KPILogger>.GetInstance().Send(data);
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception:" + e.Message);
            }
        }
        #endregion TVPlus
    }
}
