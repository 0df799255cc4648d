/*
 * HDMI source component. It makes sure one CompSourceHdmiElement exists, both at construction and
 * on each Run. Run records whether the user data marks a hotplug launch. Receiver title and menu
 * flags are refreshed from the receiver connection state each time source info is updated. On a
 * source change it runs Mbr.Powersync under a 5000 ms limit, then asks CompSourceCommon to switch
 * source. It also answers capability checks for MBR ability, Set Up TV and receiver menus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System.Mbr;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public partial class CompSourceHdmi : CompSourceBase
    {
        /// <summary>
        /// Class ID passed to the base constructor; it identifies this component type.
        /// </summary>
        public static readonly string CLASS_ID = "s/source.layer.hdmi";
        public bool FromHotplug => fromHotplug;
        /// <summary>
        /// Set only in Run, and only when the user data is a string. Otherwise it keeps its last
        /// value.
        /// </summary>
        bool fromHotplug = false;
        /// <summary>
        /// Returned by IsReceiver; set by UpdateReceiverFlags.
        /// </summary>
        bool isShowReceiverMenu = false; // Showing receiver menu if possible
        internal bool IsShowReceiverTitle { get; set; } = false; // Showing receiver sub-title if possible

        /// <summary>
        /// Prefix of the class part of the game-console extra-section ID built in
        /// CompSourceHdmiList.
        /// </summary>
        private static readonly string PREFIX_ADDITIONAL_SECTION = "extrasection&";
        private static readonly List<string> GameConsoleSourceList = new List<string>
        {
            "XBOX",
            "XBOX One",
            "XBOX 360",
            "PlayStation",
            "PlayStation 4",
            "PlayStation 3",
            "NintendoSwitch",
            "Nintendo Switch"
        };

        /********************* Constructor *********************/
        public CompSourceHdmi(Component parent, string instanceId, SourceInfo sourceInfo)
            : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            CreateNewElement();
            // Only copies, meaning duplicated and not the original, get a list control; the
            // original keeps whatever control the base sets up.
            if (IsDuplicated() && ! IsOriginalComponent())
            {
                m_control = new ComponentControl(this, new CompSourceHdmiList(this));
            }
        }
        public static Component Alloc(Component parent, string instanceId)
        {
            return CreateSourceInstance(typeof(CompSourceHdmi), parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            FSLogger.Info("Run:[" + ID + "]");
            // Recreated here in case Elements or CurrentElement were cleared after construction.
            CreateNewElement();

            string userData = UserData() as string;
            if (userData != null)
            {
                FSLogger.Info("  my user data : [" + userData + "]");
                // Any string user data resets the flag, so a later non-hotplug value clears an
                // earlier true.
                fromHotplug = userData == Tizen.TV.Service.CoBA.Core.Manager.Globals.HOTPLUG_POSTFIX;

                if (fromHotplug == true)
                {
                    FSLogger.Error($"  AddToHome from Hotplug : [{ID}]   fromHotplug:[{fromHotplug} | {FromHotplug}]");
                }
            }

            base.Run(syncCount);
        }

        private void CreateNewElement()
        {
            // Replaces the element set only when one of the two is missing; an existing element is
            // kept.
            if (Elements == null || CurrentElement == null)
            {
                FSLogger.Error("No Elements:[" + ID + "] => Create New Element");
                Elements = new Element[] { new CompSourceHdmiElement(this) };
                CurrentElement = Elements[0];
            }
        }

        public override void UpdateSourceInfo(SourceInfo sourceInfo, bool updateElement = false)
        {
            // The flags are set before the base update runs, so they already hold the new state
            // during it.
            UpdateReceiverFlags(sourceInfo);

            base.UpdateSourceInfo(sourceInfo, updateElement);
        }

        private void UpdateReceiverFlags(SourceInfo sourceInfo)
        {
            // If the state query fails, both flags keep their previous values.
            if (SourceManager.GetInstance().GetReceiverConnectionState(sourceInfo.SourceType, out ReceiverConnectionState state))
            {
                switch (state)
                {
                    // HTS1st turns the title on but leaves the menu flag as it was.
                    case ReceiverConnectionState.HTS1st:
                        IsShowReceiverTitle = true;
                        break;
                    case ReceiverConnectionState.HTS2nd:
                    case ReceiverConnectionState.Receiver:
                        IsShowReceiverTitle = true;
                        isShowReceiverMenu = true;
                        break;
                    default:
                        IsShowReceiverTitle = false;
                        isShowReceiverMenu = false;
                        break;
                }
            }
        }

        public override void DoSourceChange()
        {
            if (SourceInfo == null)
            {
                throw new Exception("Invalid Source Info : [" + ID + "]");
            }

            // Power sync is attempted only for a non-negative MBR activity index.
            if (SourceInfo.MbrActivityIndex >= 0)
            {
                // Powersync gets the numeric value of the source type. A false result means the
                // 5000 ms limit passed; this is only logged, and the source change still goes
                // ahead.
                var timeout = FSTimeoutCall.Run<object>((o) =>
                {
                    Mbr.Powersync(Convert.ToInt32(SourceInfo.SourceType));
                }, null, 5000);
                if (!timeout)
                {
                    FSLogger.Error("Timeout - Mbr.Powersync");
                }
            }

            var element = CurrentElement as CompSourceHdmiElement;
            // Without MBR support, the resource key gets the NON_MBR flag suffix, e.g. "HDMI1"
            // plus that flag.
            string flag = SourceManager.GetInstance().IsMbrSupported() ? "" : ResourceSource.NON_MBR_FLAG;
            ResourceSource.GetResourceInfoWithFullPath(ResourceSource.ComponentType.SourcePreview,
                SourceInfo.SourceType.ToString() + flag, out var resourceInfo);
            // The name is the resource name when no device was detected, otherwise the source type
            // string. The icon falls back to the resource path when the element or its icon path
            // is null.
            CompSourceCommon.ChangeSource(InstanceID,
                new Tuple<string, string>(SourceInfo.DetectedName == null ? resourceInfo.Item1 : SourceInfo.SourceType.ToString(), element?.sourceIconPath ?? resourceInfo.Item2),
                IsSupportMSLayer);
        }

        public override bool HasMbrAbility()
        {
            if (SourceManager.GetInstance().IsMbrSupported() == false)
            {
                return false;
            }
            else
            {
                try
                {
                    if (SourceManager.GetInstance().GetHdmiDetectionState(SourceInfo.SourceType, out string detectionState) == false)
                    {
                        return false;
                    }
                    FSLogger.Info("HDMI Detection State : " + detectionState);
                    // True only for the states "unknown" and "no_need"; a failed query or an
                    // exception gives false.
                    return detectionState == "unknown" || detectionState == "no_need";
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                    return false;
                }
            }
        }

        public override bool IsEditable()
        {
            return true;
        }

        public override bool IsReceiver()
        {
            return isShowReceiverMenu;
        }

        /// <summary>
        /// Requires MBR support, a cable box with provider settings, and the service provider
        /// switched on. Only HDMI1 to HDMI4 can qualify, and only when that port is not the
        /// provider's port. Example: provider on HDMI2 and current HDMI1 gives true; current HDMI2
        /// gives false.
        /// </summary>
        public override bool IsSetUpTVAvailable()
        {
            if (SourceManager.GetInstance().IsMbrSupported() == false)
            {
                return false;
            }

            if (SourceManager.GetInstance().IsCableBox(SourceInfo) == false
                || SourceManager.GetInstance().HasProviderSetting() == false)
            {
                return false;
            }

            if (SourceData.GetInstance().IsServiceProviderOn == false)
            {
                return false;
            }

            // The return value is ignored; only the out value is compared below.
            SourceManager.GetInstance().GetProviderSourceType(out var providerSourceType);

            FSLogger.Info($"Provider SourceType : {providerSourceType}");
            FSLogger.Info($"Current SourceType : {SourceInfo.SourceType}");

            switch (SourceInfo.SourceType)
            {
                case SourceType.HDMI1:
                case SourceType.HDMI2:
                case SourceType.HDMI3:
                case SourceType.HDMI4:
                    return providerSourceType != SourceInfo.SourceType;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Returns null when the current element is not a CompSourceHdmiElement or has no title
        /// yet.
        /// </summary>
        public string Title()
        {
            var e = CurrentElement as CompSourceHdmiElement;
            return e?.title;
        }
    }
}
