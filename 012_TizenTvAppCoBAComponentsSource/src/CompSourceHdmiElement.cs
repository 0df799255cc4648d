/*
 * Builds the UI JSON and titles for one HDMI source. Update uses a preview layout for the original
 * component or a movable state and a launcher layout otherwise, then derives rawTitle and title.
 * On HDMI3 and HDMI4, with 4-HDMI multiview support, it subscribes to Show and Hide events and
 * mirrors the MLED multiview component's visibility into a bottom badge flag. Each change re-runs
 * Update and the parent's UpdateItem. The listener is registered in the constructor and removed in
 * OnExit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    internal class CompSourceHdmiElement : CompSourceElementBase, IComponentListener
    {
        /// <summary>
        /// Event kinds for both subscribing and unsubscribing; they must match so the unsubscribe
        /// removes the same registration.
        /// </summary>
        private readonly uint mask = Mask.EventType.Show | Mask.EventType.Hide;

        /// <summary>
        /// Last known visibility of the MLED multiview component. It is seeded in the
        /// IsSupportBottomBadgeIcon getter and changed in OnCompPreCondition.
        /// </summary>
        private bool previousBottomBadgeIcon = false;
        /// <summary>
        /// Null until IsSupportBottomBadgeIcon is first read; after that it is fixed for this
        /// element's lifetime.
        /// </summary>
        private bool? isSupportBottomBadgeIcon = null;

        public CompSourceHdmiElement(Tizen.TV.Service.CoBA.BPI.Entity entity) : base(entity, true)
        {
            CreateCurrentSourceMonitor(null);
            // Reads IsSupportBottomBadgeIcon for the first time, so the support decision and the
            // initial badge state are fixed at construction.
            RegisterComponentListener();
        }

        public override void OnExit()
        {
            base.OnExit();
            // Uses the cached support flag, so it unsubscribes only when the constructor
            // subscribed.
            UnregisterComponentListener();
        }

        public override bool Update(CurrentSourceState currentSourceState)
        {
            SourceInfo info = parent.SourceInfo;

            UpdateIconPath();
            string flag = SourceManager.GetInstance().IsMbrSupported() ? "" : ResourceSource.NON_MBR_FLAG;
            bool isMovable = CompSourceCommon.IsMovableState(parent.IsOriginalComponent(), parent);

            ResourceSource.SourceCommonData previewData = new ResourceSource.SourceCommonData();
            previewData.current_source = IsCurrentSource(currentSourceState);
            previewData.source = info.SourceType.ToString() + flag;
            // The "external device with" title needs all of these: original, not movable, not
            // Edited, receiver title on, and a detected name. Otherwise the title is EditName,
            // then DetectedName, and may end up null.
            if (parent.IsOriginalComponent() && isMovable == false && !info.Conditions.HasFlag(SourceCondition.Edited)
                && (parent as CompSourceHdmi)?.IsShowReceiverTitle == true && info.DetectedName != null)
            {
                previewData.title = string.Format(ResourceSource.ResourceHelper.Text(ResourceSource.KeyMap.TV_SID_SOURCE_MIX_CASEP_EXTERNAL_DEVICE_WITH), info.DetectedName);
            }
            else
            {
                previewData.title = info.EditName ?? info.DetectedName ?? null;
            }
            // HDBT replaces the whole source key, so the NON_MBR suffix is dropped too.
            if (info.Conditions.HasFlag(SourceCondition.HDBT))
            {
                previewData.source = SourceCondition.HDBT.ToString();
            }

            // Must run before UIJson is built, since the badge flag is part of previewData.
            UpdateBottomBadgeIcon(ref previewData);

            if (parent.IsOriginalComponent() || isMovable)
            {
                bool isGameBar = SourceManager.GetInstance().SourceCategory(info) == SourceCategory.GameBar;
                var fromHotplug = (parent as CompSourceHdmi)?.FromHotplug == true;

                previewData.focused_icon = sourceIconPath;
                previewData.unfocused_icon = GetPrincipleDeviceIcon(previewData.focused_icon);
                // GameBar sources always report Off, whatever the actual power state.
                previewData.power_state = isGameBar ? Convert.ToInt32(SourcePowerState.Off) : Convert.ToInt32(info.PowerState);
                // Hotplug marking shows only in the movable layout.
                previewData.from_hotplug = isMovable && fromHotplug;
                FSLogger.Error($"  isMovable:{isMovable}   FromHotplug:{fromHotplug}   result:{previewData.from_hotplug}");

                previewData.icon_fit = NeedToFit(previewData.focused_icon);
                UIJson = isMovable ? ResourceSource.SourceLauncherMovable(previewData) : ResourceSource.SourcePreview(previewData);
            }
            else
            {
                // True asks for the icon-only launcher type instead of the launcher with a title.
                bool isNoTitle = CheckNoTitle(); // Not in source menu window
                previewData.focused_icon = launcherFocusedIconPath;
                previewData.unfocused_icon = launcherUnfocusedIconPath;
                UIJson = ResourceSource.SourceLauncher(previewData, isNoTitle ? ResourceSource.ComponentType.SourceLauncherIcon : ResourceSource.ComponentType.SourceLauncher);
            }

            UpdateMSLayer();

            FSLogger.Info(UIJson);
            // rawTitle always uses the SourceLauncher type, whichever layout was chosen, while
            // title is extracted from the JSON just built.
            rawTitle = ResourceSource.SourceRawTitle(previewData, ResourceSource.ComponentType.SourceLauncher);
            FSLogger.Info("ID: [" + parent.ID + "]   rawTitle: [" + rawTitle + "]");
            title = CompSourceCommon.ExtractTitle(parent.ID, UIJson, parent.SourceInfo.SourceType.ToString());

            return true;
        }

        /// <summary>
        /// An Edited source shows its title when it has an edited device type, or when it has
        /// neither a user-edited resource nor launcher icons. Otherwise the title is hidden while
        /// MBR is changing or brand launcher icons exist. Example: BrandLogo with both icon paths,
        /// not Edited, gives true.
        /// </summary>
        private bool CheckNoTitle()
        {
            bool isChanging = parent.SourceInfo.Conditions.HasFlag(SourceCondition.MbrChanged);
            bool hasLauncherIcons = parent.SourceInfo.Conditions.HasFlag(SourceCondition.BrandLogo) &&
                                    string.IsNullOrEmpty(parent.SourceInfo.LauncherFocusedIconPath) == false &&
                                    string.IsNullOrEmpty(parent.SourceInfo.LauncherUnfocusedIconPath) == false;
            bool hasEditDeviceType = parent.SourceInfo.Conditions.HasFlag(SourceCondition.Edited);
            var resultEditMenuItem = CompSourceCommon.ConvertSourceDeviceTypeToMenuItem(parent.SourceInfo.SourceCategory.ToString());
            bool hasEditResource = CompSourceCommon.IsUserEditedSource(parent.SourceInfo, resultEditMenuItem);

            if (hasEditDeviceType &&
                (string.IsNullOrEmpty(parent.SourceInfo.EditDeviceType) == false || (hasEditResource == false && hasLauncherIcons == false)))
            {
                return false;
            }
            return isChanging || hasLauncherIcons;
        }

        public override List<string> GetInterestAPPIDs()
        {
            return new List<string>
            {
                "org.tizen.tv-viewer",
                "org.tizen.epg",
                "org.tizen.schedule-manager"
            };
        }

        /// <summary>
        /// Only HDMI3 and HDMI4 with 4-HDMI multiview support qualify. The first read also seeds
        /// previousBottomBadgeIcon.
        /// </summary>
        private bool IsSupportBottomBadgeIcon
        {
            get
            {
                if (isSupportBottomBadgeIcon == null)
                {
                    if (CompSourceCommon.IsSupport4HdmiMultiView)
                    {
                        switch (parent.SourceInfo.SourceType)
                        {
                            case SourceType.HDMI3:
                            case SourceType.HDMI4:
                                isSupportBottomBadgeIcon = true;
                                // Looks among the siblings for the multiview component by ID; a
                                // missing component counts as not visible.
                                previousBottomBadgeIcon = parent.Parent.ChildAll()
                                        .Where(comp => comp.ID == Globals.CLASS_ID_EXTERNAL_MLED_MULTIVIEW)
                                        .FirstOrDefault()?.Visible == true;
                                break;
                            default:
                                isSupportBottomBadgeIcon = false;
                                break;
                        }
                    }
                    else
                    {
                        isSupportBottomBadgeIcon = false;
                    }
                }

                return (bool)isSupportBottomBadgeIcon;
            }
        }

        private void RegisterComponentListener()
        {
            if (IsSupportBottomBadgeIcon)
            {
                Singleton<ComponentObserver>.GetInstance().SubscribeListener(this, mask);
            }
        }

        private void UnregisterComponentListener()
        {
            if (IsSupportBottomBadgeIcon)
            {
                Singleton<ComponentObserver>.GetInstance().UnsubscribeListener(this, mask);
            }
        }

        private void UpdateBottomBadgeIcon(ref ResourceSource.SourceCommonData previewData)
        {
            if (IsSupportBottomBadgeIcon)
            {
                FSLogger.Debug($"MledMultiview: {previousBottomBadgeIcon}");
                previewData.bottom_badge_icon = previousBottomBadgeIcon;
            }
        }

        /// <summary>
        /// Reacts only to Show or Hide on an element whose parent is the MLED multiview component.
        /// A value equal to the current one is ignored, so Update runs only on an actual change. It
        /// always returns false.
        /// </summary>
        public bool OnCompPreCondition(CompEventType eventType, object obj)
        {
            bool? value = null;

            Element element = obj as Element;
            Component comp = element?.Parent as Component;

            if (comp != null && comp.ID == Globals.CLASS_ID_EXTERNAL_MLED_MULTIVIEW)
            {
                FSLogger.Debug($"{eventType}|{comp.ID}");
                switch (eventType)
                {
                    case CompEventType.Show:
                        value = true;
                        break;
                    case CompEventType.Hide:
                        value = false;
                        break;
                }
            }

            if (value != null && value != previousBottomBadgeIcon)
            {
                FSLogger.Debug($"Update MledMultiview: {value}");
                previousBottomBadgeIcon = (bool)value;
                // Rebuilds the JSON with the new badge state, then has the parent component
                // refresh its item.
                Update();
                parent.UpdateItem();
            }

            return false;
        }

        public void OnCompPostCondition(CompEventType eventType, object obj)
        {
        }

        public void OnCompNotify(CompNotifyType notifyType, object obj)
        {
        }
    }
}
