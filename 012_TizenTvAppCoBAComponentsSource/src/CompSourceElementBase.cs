/*
 * Builds the display state of one source tile: its menu, its icon paths, its title and the UI JSON
 * handed to the framework. The constructor binds the element to a CompSourceBase parent, decides
 * whether a menu is allowed and fills it. Update then builds either a preview tile (for original
 * or movable components) or a launcher tile, adds multi-screen layer extensions to the JSON, and
 * derives rawTitle and title from the result. The tile builders read the icon paths that
 * UpdateIconPath stores, so those paths are null until it has run. The current-source state lives
 * in currentSourceState and is fed either by explicit Update calls or by a CurrentSourceMonitor,
 * which calls OnCurrentSourceChanged to re-run Update and refresh the parent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using static Tizen.Tv.App.CoBA.Components.Source.ResourceSource;
using Newtonsoft.Json.Linq;
using MenuItem = Tizen.TV.Service.CoBA.BPI.MenuItem;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /**
     * @brief   Source element class
     */
    public class CompSourceElementBase : Element, ICurrentSource
    {
        /// <summary>
        /// Set once in the constructor, which throws if the entity is not a CompSourceBase. That is
        /// why the rest of the class dereferences it without null checks.
        /// </summary>
        public CompSourceBase parent = null;                        //!< pointer to parent

        public string title = null;                                 //!< display name
        public string rawTitle = null;                              //!< title in layout
        public string sourceIconPath = null;                        //!< source icon
        public string launcherFocusedIconPath = null;               //!< source launcher focused icon
        public string launcherUnfocusedIconPath = null;             //!< source launcher unfocused icon
        /// <summary>
        /// Starts as Unknown. Unknown makes IsCurrentSource ask the monitor, and it makes
        /// OnCurrentSourceChanged always run an update.
        /// </summary>
        public CurrentSourceState currentSourceState = CurrentSourceState.Unknown;    //!< source state

        /// <summary>
        /// Forced to false whenever the multi-screen layer feature is supported, whatever the
        /// constructor argument says.
        /// </summary>
        public bool HasMenu { get; private set; } = true;                  //!< has menu
        /// <summary>
        /// Created only by CreateCurrentSourceMonitor and released in OnExit.
        /// </summary>
        private CurrentSourceMonitor currentSourceMonitor = null;           //!< current source monitor
        protected bool IsSupportMSLayer { get; set; } = false;              //!< multi screen layer support

        // --------------------------------------------------
        // CONSTRUCTOR / DESTRUCTOR
        // --------------------------------------------------
        //! @cond [for Doxygen issue]

        /**
         * @brief       CompSourceElementBase Constructor
         */
        public CompSourceElementBase(Entity entity, bool hasMenu = true)
            : base(entity, null)
        {
            this.parent = entity as CompSourceBase;
            if (this.parent == null)
            {
                // Rejects any entity that is not a CompSourceBase, before any feature check or
                // menu work touches parent.
                throw new ArgumentException("Invalid Entity : " + entity.ID);
            }

            /* v3.2 Source multi screen is not support menu */
            IsSupportMSLayer = CompSourceCommon.HasSupportFeature(this.parent.Parent.InstanceID, Globals.SUPPORT_FEATURE_MULTISCREEN_LAYER);
            // With the multi-screen layer, hasMenu is ignored, so UpdateMenu will never build a
            // menu for this element.
            this.HasMenu = IsSupportMSLayer ? false : hasMenu;

            /* Initialize menu contents */
            this.UpdateMenu();
        }

        /**
         * @brief       CompSourceElementBase Destructor
         */
        ~CompSourceElementBase()
        {
            // The finalizer only logs; the monitor is released only through OnExit.
            FSLogger.Debug("~CompSourceElementBase", "Finalize");
        }
        //! @endcond

        // --------------------------------------------------
        // FUNCTIONS
        // --------------------------------------------------
        //! @cond [for Doxygen issue]

        /**
         * @brief       call this when exit CoBA
         */
        public virtual void OnExit()
        {
            FSLogger.Info($"[{this.parent.ID}]", "OnExit");

            // Nulling the field lets a later CreateCurrentSourceMonitor call build a fresh
            // monitor, because it only creates one when the field is null.
            currentSourceMonitor?.Dispose();
            currentSourceMonitor = null;
        }

        /**
         * @brief       this will called when framework enable the component
         */
        public override void Update()
        {
            // Passing Unknown makes IsCurrentSource read the state from the monitor instead of
            // taking a caller-supplied state.
            Update(CurrentSourceState.Unknown);
        }

        /**
         * @brief       this will update component menu
         */
        public bool UpdateMenu()
        {
            var updated = false;

            // Menus are built only for original components that are allowed a menu; in every other
            // case the method returns false and Menu stays as it is.
            if (HasMenu && parent.IsOriginalComponent())
            {
                List<MenuItem> subMenu;
                // When IsNoHdmiIdent is set and the source is powered off, the menu is emptied
                // instead of rebuilt.
                if (CompSourceCommon.IsNoHdmiIdent && parent.SourceInfo.PowerState == SourcePowerState.Off)
                {
                    FSLogger.Debug($"[{this.parent.ID}] No Menu!!!", "UpdateMenu");
                    subMenu = null;
                }
                else
                {
                    // The current Menu is passed in so the creator can build on it.
                    subMenu = SourceMenuCreator.CreateSubMenuList(parent, this.Menu);
                }

                // Null and an empty list count the same, so going from an empty list to null is
                // not treated as a change.
                bool originalNull = (this.Menu == null || this.Menu.Count == 0);
                bool newNull = (subMenu == null || subMenu.Count == 0);

                // Both menus are empty, so nothing is replaced.
                if (originalNull && newNull)
                {
                    updated = false;
                }
                else if (originalNull != newNull)
                {
                    // One side is empty and the other is not, so the new list replaces the old
                    // one.
                    updated = true;
                }
                else
                {
                    //compare menu
                    if (!subMenu.Equals(this.Menu))
                    {
                        // List<T>.Equals is reference equality, so this branch is taken unless
                        // CreateSubMenuList returned the very list it was given.
                        updated = true;
                    }
                }

                if (updated)
                {
                    FSLogger.Info("Menu Changed:" + parent.ID, "UpdateMenu");
                    this.Menu = subMenu;
                }
            }

            // True only when Menu was replaced.
            return updated;
        }

        /**
         * @brief       this API will update component settings
         */
        public virtual bool Update(CurrentSourceState currentSourceState)
        {
            // Public callers always get full-size icons; only subclasses can request downscaling
            // through the protected overload.
            return Update(currentSourceState, false);
        }

        protected bool Update(CurrentSourceState currentSourceState, bool downscale)
        {
            SourceInfo sourceInfo = parent.SourceInfo;
            // A movable component gets the preview-style tile even when it is not the original
            // component.
            bool movable = CompSourceCommon.IsMovableState(parent.IsOriginalComponent(), parent);

            SourceCommonData previewData = new SourceCommonData();

            // Original or movable components get the preview tile; every other component gets the
            // launcher tile.
            if (parent.IsOriginalComponent() || movable)
            {
                previewData.icon_downscale = downscale;
                BuildSourcePreviewTile(currentSourceState, ref previewData, movable);
            }
            else
            {
                BuildSourceLauncherTile(ref previewData);
            }

            // Runs after UIJson is built, because it edits the JSON that the tile builder
            // produced.
            this.UpdateMSLayer();

            FSLogger.Debug(UIJson);
            // rawTitle is taken from the tile data, while title is extracted from the final UIJson
            // on the next step.
            this.rawTitle = SourceRawTitle(previewData, ComponentType.SourceLauncher);
            FSLogger.Info($"ID: [{this.parent.ID}]   rawTitle: [{this.rawTitle}]");

            title = CompSourceCommon.ExtractTitle(this.parent.ID, UIJson, parent.SourceInfo.SourceType.ToString());
            // Always true here, so OnCurrentSourceChanged refreshes the parent whenever it decides
            // an update is needed.
            return true;
        }

        /**
         * @brief           Get Source icon path
         */
        public virtual void UpdateIconPath()
        {
            SourceInfo sourceInfo = parent.SourceInfo;
            bool movable = CompSourceCommon.IsMovableState(parent.IsOriginalComponent(), parent);

            try
            {
                Tuple<string, string, string> IconPathSet;
                // The tuple carries the fallback source icon (Item1), the launcher focused icon
                // (Item2) and a candidate launcher unfocused icon (Item3).
                CompSourceCommon.CoordinateIconPath(sourceInfo, out IconPathSet);

                /* source icon path */
                this.sourceIconPath = sourceInfo.IconPath ?? IconPathSet?.Item1;

                launcherFocusedIconPath = IconPathSet?.Item2;
                /* launcher source icon path */
                if (parent.IsOriginalComponent() || movable)
                {
                    /* NOP - only launcher requires */
                }
                else
                {
                    // The candidate unfocused icon is kept only if GetPrincipleDeviceIcon accepts
                    // it; otherwise the field becomes null.
                    launcherUnfocusedIconPath = GetPrincipleDeviceIcon(IconPathSet?.Item3);
                }

                FSLogger.Info($"[{this.parent.ID}] {sourceIconPath} | {launcherFocusedIconPath} | {launcherUnfocusedIconPath}");
            }
            catch (Exception ex)
            {
                // Any failure clears all three paths, so the tiles are built without icons rather
                // than with a mix of old and new paths.
                FSLogger.Error($"[{this.parent.ID}] Exception: {ex}");
                sourceIconPath = null;
                launcherFocusedIconPath = null;
                launcherUnfocusedIconPath = null;
            }
        }

        /**
         * @brief           Check current source
         */
        public virtual bool IsCurrentSource(CurrentSourceState currentSourceState)
        {
            // Under the multi-screen layer a tile is never current, and the stored state is left
            // untouched.
            if (this.IsSupportMSLayer)
            {
                FSLogger.Error("[MVP] DO NOT support CurrentSource");
                return false;
            }

            bool isCurrentSource = false;

            //init
            if (currentSourceState == CurrentSourceState.Unknown)
            {
                // Without a monitor the result is false, so after this branch the stored state is
                // always either Selected or Unselected, never Unknown.
                isCurrentSource = currentSourceMonitor?.IsCurrent ?? false;
                this.currentSourceState = isCurrentSource ? CurrentSourceState.Selected : CurrentSourceState.Unselected;
                FSLogger.Info($"[{this.parent.ID}] currentSourceState : {this.currentSourceState}");
            }
            else
            {
                if (this.currentSourceState == currentSourceState)
                {
                    FSLogger.Info($"[{this.parent.ID}] No change on currentSourceState : {this.currentSourceState}");
                }
                else
                {
                    this.currentSourceState = currentSourceState;
                    FSLogger.Info($"[{this.parent.ID}] currentSourceState changed : {this.currentSourceState}");
                }
                // For example, if the caller passes Selected, the stored state becomes Selected
                // and the result is true.
                isCurrentSource = this.currentSourceState == CurrentSourceState.Selected;
            }

            return isCurrentSource;
        }

        protected virtual void BuildSourcePreviewTile(CurrentSourceState currentSourceState, ref SourceCommonData previewData, bool movable)
        {
            SourceInfo sourceInfo = this.parent.SourceInfo;
            previewData.source = sourceInfo.SourceType.ToString();
            // The USB device name wins over the edited name, and the edited name wins over the
            // detected name.
            previewData.title = sourceInfo.UsbDeviceName ?? sourceInfo.EditName ?? sourceInfo.DetectedName ?? null;
            previewData.focused_icon = sourceIconPath ?? sourceInfo.IconPath ?? null;
            // The unfocused icon reuses the focused path only for device-style icons; for any
            // other path it is null.
            previewData.unfocused_icon = GetPrincipleDeviceIcon(previewData.focused_icon);
            // Also updates currentSourceState as a side effect.
            previewData.current_source = this.IsCurrentSource(currentSourceState);
            previewData.power_state = Convert.ToInt32(sourceInfo.PowerState);
            previewData.icon_fit = NeedToFit(previewData.focused_icon);
            // Movable components get the movable launcher layout; all others get the preview
            // layout.
            UIJson = movable ? SourceLauncherMovable(previewData)
                : SourcePreview(previewData);
        }

        protected virtual void BuildSourceLauncherTile(ref SourceCommonData previewData)
        {
            SourceInfo sourceInfo = this.parent.SourceInfo;

            previewData.source = sourceInfo.SourceType.ToString();
            previewData.title = sourceInfo.UsbDeviceName ?? sourceInfo.EditName ?? sourceInfo.DetectedName ?? null;
            // Launcher tiles use the paths stored by UpdateIconPath and carry no current-source or
            // power state.
            previewData.focused_icon = this.launcherFocusedIconPath;
            previewData.unfocused_icon = this.launcherUnfocusedIconPath;
            UIJson = SourceLauncher(previewData, ComponentType.SourceLauncher);
        }

        protected string GetPrincipleDeviceIcon(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                var iconFilename = global::System.IO.Path.GetFileName(path);
                // E-Skin, IR, Webbrowser, Dlna
                if ((iconFilename.StartsWith("i_icon_device_") || iconFilename.StartsWith("r_icon_device_")
                    || path.Contains("/canalysis/") || path.Contains("/dlna/"))
                    // QF
                    || path.Contains("/EPMBRLogo/"))
                {
                    // For example, a file named i_icon_device_x.png, or any path containing
                    // /dlna/, is returned unchanged, while source_icon_pc.png in an unrelated
                    // folder gives null.
                    return path;
                }
            }
            return null;
        }

        protected bool NeedToFit(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                var canalysis = path.Contains("/canalysis/");
                var epmbrLogo = path.Contains("/EPMBRLogo/");
                // A path gets icon_fit only if it is under /canalysis/ or /EPMBRLogo/. A
                // /canalysis/ path ending in one of the listed filenames is excluded. For example,
                // .../canalysis/source_icon_pc.png gives false, .../canalysis/logo.png gives true,
                // and .../EPMBRLogo/a.png gives true.
                return !(canalysis && canalysisSourceOnlyIcons.Any(icon => path.EndsWith(icon)))
                    && (canalysis || epmbrLogo);
            }
            return false;
        }

        protected void CreateCurrentSourceMonitor(string sourceID = null)
        {
            if (this.IsSupportMSLayer)
            {
                FSLogger.Error("[MVP] DO NOT monitor CurrentSource");
                return;
            }
            // At most one monitor is created. It is only created when the parent's grandparent has
            // the source class ID or the element is an HDMI element, and its source ID defaults to
            // the parent's InstanceID.
            if (currentSourceMonitor == null && (parent.Parent.Parent.ID == Globals.CLASS_ID_SOURCE || this is CompSourceHdmiElement))
            {
                currentSourceMonitor = new CurrentSourceMonitor(sourceID ?? parent.InstanceID, GetInterestAPPIDs(), this);
                // Refresh is called straight away so the monitor starts from the current state.
                currentSourceMonitor.Refresh();
            }
        }

        public void UpdateCurrentSourceMonitorSourceID(string sourceID)
        {
            // Does nothing until a monitor exists, so CreateCurrentSourceMonitor must have run
            // first.
            if (currentSourceMonitor != null && (parent.Parent.Parent.ID == Globals.CLASS_ID_SOURCE || this is CompSourceHdmiElement))
            {
                currentSourceMonitor.UpdateInterestSourceID(sourceID);
                currentSourceMonitor.Refresh();
            }
        }

        /// <summary>
        /// The base class returns null; subclasses can override this to name the app IDs the
        /// monitor should watch.
        /// </summary>
        public virtual List<string> GetInterestAPPIDs()
        { return null; }

        public void OnCurrentSourceChanged(bool changed)
        {
            var state = this.currentSourceState == CurrentSourceState.Selected;
            // An Unknown state forces an update even when the reported value matches, so the first
            // notification always rebuilds the tile.
            var update = this.currentSourceState == CurrentSourceState.Unknown;
            if (state == changed)
            {
                FSLogger.Info($"[{this.parent.ID}] No Change: {changed}");
            }
            else
            {
                FSLogger.Info($"[{this.parent.ID}] Changed: {changed}");
                update = true;
            }

            // For example, if the stored state is Selected and changed is false,
            // Update(Unselected) rebuilds the JSON and the parent is asked to redraw.
            if (update && Update(changed ? CurrentSourceState.Selected : CurrentSourceState.Unselected))
            {
                FSLogger.Info($"[{this.parent.ID}] Update");
                parent.UpdateItem();
            }
        }

        protected void UpdateMSLayer()
        {
            // Without a parent, the JSON is left as the tile builder produced it.
            if (this.Parent == null)
            {
                return;
            }
            // Add width
            if (IsSupportMSLayer)
            {
                try
                {
                    // A missing or non-object "extension" entry throws inside this try block,
                    // which leaves UIJson unchanged.
                    JObject json = Newtonsoft.Json.Linq.JObject.Parse(UIJson);
                    JObject extension = (JObject)json["extension"];

                    //18 = 96 / 1920 * 360
                    if (!extension.TryGetValue("width", out _))
                    { extension.Add("width", 18); }

                    // Keys already present in the extension are kept; only missing ones get the
                    // defaults.
                    if (!extension.TryGetValue("masking", out _))
                    { extension.Add("masking", true); }

                    if (!extension.TryGetValue("icon_fit", out _))
                    { extension.Add("icon_fit", true); }

                    // The edited object is written back so that rawTitle and title are derived
                    // from the extended JSON.
                    UIJson = json.ToString();

                    FSLogger.Error("[MVP] [" + this.Parent.ID + "]:[" + UIJson + "]");
                }
                catch (Exception ex)
                {
                    FSLogger.Error("parse error - " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Filenames under /canalysis/ that NeedToFit excludes from icon fitting.
        /// </summary>
        static readonly List<string> canalysisSourceOnlyIcons = new List<string>
        { "source_icon_bd.png",       "source_icon_game.png",       "source_icon_hometheater.png",    "source_icon_pc.png",
        "source_icon_receiver.png",  "source_icon_soundbar.png",   "source_icon_stb.png",            "source_icon_streamingmediaplayer.png" };
        //! @endcond
    }
}
