/*
 * Provides the TV source tile, which can stand for RF broadcast TV, the TVPlus virtual-service
 * source, or both combined, as set by TV type flags read when the component is built. The
 * component works out visibility, focus, duplicate checks and add-to-home choices from that type,
 * the RF channel count and the virtual-service count. It hands UI JSON building to a single
 * CompSourceTVElement. The constructor registers the config and TV key listeners and Run registers
 * the service-list listener; OnExit removes each one under the same condition that added it.
 * Config changes are passed through FSEventManager.Send to OnVirtualServiceEvent, which refreshes
 * the element and the item.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public class CompSourceTV : CompSourceBase, IConfigIntListener, ITVKeyStatusListener, IServiceListChangedListener
    {
        public static readonly string CLASS_ID = "s/source.layer.tv";
        /// <summary>
        /// Stays false unless this is the original component and the parent's features include
        /// TVPlus support; it gates the service-list listener and the RF or virtual-service based
        /// visibility in Run.
        /// </summary>
        private Boolean IsSupportTVPlus { get; set; } = false;
        /// <summary>
        /// Defaults to both flags combined, meaning one tile covers TV and TVPlus; only the
        /// original component replaces it with the type read from its own component data.
        /// </summary>
        private Globals.TVType GetTVType { get; set; } = Globals.TVType.TV | Globals.TVType.TVPlus;

        public CompSourceTV(Component parent, String instanceId, SourceInfo sourceInfo) : base(parent, CLASS_ID, instanceId, sourceInfo) // Original Constructor
        {
            // Non-original instances keep the defaults (combined type, no TVPlus support), so
            // later branches treat them as the combined tile.
            if (IsOriginalComponent())
            {
                GetTVType = CompSourceCommon.GetTVTypeFromComponent(this);
                IsSupportTVPlus = CompSourceCommon.HasSupportFeature(Parent.InstanceID, Globals.SUPPORT_FEATURE_TVPLUS);
            }

            // The element reads its own tvType from this parent, so it must be built after the
            // base constructor has set up the component.
            Elements = new[] { new CompSourceTVElement(this) };
            CurrentElement = Elements[0];

            // The virtual-service count listener is added only when the type includes TVPlus and
            // either TVPlus is supported or the device is not limited to virtual services; OnExit
            // repeats this exact test to remove it, so the two conditions must stay in step.
            if (GetTVType.HasFlag(Globals.TVType.TVPlus))
            {
                if (IsSupportTVPlus || !CompSourceCommon.IsOnlySupportVirtualService())
                {
                    FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.VC_NUM_OF_VIRTUAL_SERVICE, this);
                }
            }
            TVKeyManager.GetInstance().RegisterEventHandler(this);
        }

        ~CompSourceTV()
        {
        }

        public override void OnExit()
        {
            base.OnExit();
            FSLogger.Info("");

            // Unregister OnServiceListChangedEventHandler
            if (IsSupportTVPlus)
            {
                TVServiceManager.GetInstance().UnregisterServiceListChangedHandler(this);
            }

            TVKeyManager.GetInstance().UnregisterEventHandler(this);
            if (GetTVType.HasFlag(Globals.TVType.TVPlus))
            {
                if (IsSupportTVPlus || !CompSourceCommon.IsOnlySupportVirtualService())
                {
                    FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.VC_NUM_OF_VIRTUAL_SERVICE, this);
                }
            }
        }

        public static Component Alloc(Component parent, String instanceId) // Dynamic Allocator
        {
            // Instances made by the dynamic allocator always describe a connected TV-type source.
            SourceInfo sourceInfo = new SourceInfo
            {
                SourceType = SourceType.TV,
                ConnectionState = true
            };

            return new CompSourceTV(parent, instanceId, sourceInfo);
        }

        /// <summary>
        /// Sets visibility from live counts before base.Run. A TVPlus-only tile shows when the
        /// virtual-service count is non-zero, and a TV-only tile shows when there is at least one
        /// RF channel. The combined tile keeps its current Visible value because Equals needs an
        /// exact flag match.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            if (IsSupportTVPlus)
            {
                if (GetTVType.Equals(Globals.TVType.TVPlus))
                {
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.VC_NUM_OF_VIRTUAL_SERVICE, out int numOfVirtualService);
                    Visible = numOfVirtualService != 0;
                }
                if (GetTVType.Equals(Globals.TVType.TV))
                {
                    int numOfRFChannel = TVServiceManager.GetInstance().GetRFChannelCount();
                    Visible = numOfRFChannel > 0;
                }
                TVServiceManager.GetInstance().RegisterServiceListChangedHandler(this);
            }
            base.Run(syncCount);
        }

        /// <summary>
        /// The combined tile defers to the base rule. A split tile asks for focus with priority 10
        /// only if it matches the current source: status Selected_TVPlus picks the TVPlus tile, and
        /// any other status picks the TV tile. For example, with Selected_TVPlus a TV-only tile
        /// returns false.
        /// </summary>
        public override bool WantToFocus(ref Int32 priority)
        {
            if (GetTVType.Equals(Globals.TVType.TV | Globals.TVType.TVPlus))
            {
                return base.WantToFocus(ref priority);
            }

            priority = 10;

            String outAppId;
            CurrentSourceInfo.Status outVisualStatus;
            CurrentSourceInfo.GetCurrentSource(out outAppId, out outVisualStatus);

            return outVisualStatus == CurrentSourceInfo.Status.Selected_TVPlus ? GetTVType.Equals(Globals.TVType.TVPlus) : GetTVType.Equals(Globals.TVType.TV);
        }

        public override String ContentInfo() // item heading
        {
            // The original component is headed "SOURCE"; copies placed elsewhere are headed "TV".
            return IsOriginalComponent() ? "SOURCE" : "TV";
        }

        public override String AcceleratorInfo()
        {
            return "TV";
        }

        public override String VoiceName()
        {
            CompSourceTVElement element = CurrentElement as CompSourceTVElement;
            // Falls back to "TV" when the current element is not a CompSourceTVElement.
            return element != null ? element.rawTitle : "TV";
        }

        public override void DoSourceChange()
        {
            if (!IsOriginalComponent())
            {
                return;
            }

            CompSourceTVElement element = CurrentElement as CompSourceTVElement;
            // sourceType is filled by the element's UpdateSourceType during Update; until then the
            // real TV type name is used for the resource lookup.
            String sourceType = element?.sourceType ?? Type().ToString();

            Tuple<String, String, String, String, String> resourceInfo;
            ResourceSource.GetResourceInfoWithFullPath(ResourceSource.ComponentType.SourcePreview, sourceType, out resourceInfo);

            // A single-type tile launches the TV viewer through the local ChangeSource, which
            // picks the RF or TVPlus service id. The combined tile goes through the shared change
            // path instead.
            if (GetTVType == Globals.TVType.TV || GetTVType == Globals.TVType.TVPlus)
            {
                ChangeSource(new Tuple<String, String>(resourceInfo.Item1, resourceInfo.Item2));
            }
            else
            {
                CompSourceCommon.ChangeSource(InstanceID, new Tuple<String, String>(resourceInfo.Item1, resourceInfo.Item2), IsSupportMSLayer);
            }
        }

        /// <summary>
        /// Non-original components always count as duplicated. For the original, the result depends
        /// on the real type. TV checks for the TV child. TVPlus checks for the TVPlus child, or for
        /// both children when RF channels exist on a non-TVPlus-only tile. None counts as
        /// duplicated only on virtual-service-only devices where standalone mode is 0.
        /// </summary>
        public override bool IsDuplicated()
        {
            if (IsOriginalComponent())
            {
                switch (Type())
                {
                    case Globals.TVType.TV:
                        return IsDuplicatedChild(Globals.LIVETV_TV_ID);
                    case Globals.TVType.TVPlus:
                        if (GetTVType.Equals(Globals.TVType.TVPlus))
                        {
                            return IsDuplicatedChild(Globals.LIVETV_TVPLUS_ID);
                        }
                        else
                        {
                            // Example: with 5 RF channels and only the TV child present, the AND
                            // fails and the result is false; with 0 RF channels only the TVPlus
                            // child matters.
                            return TVServiceManager.GetInstance().GetRFChannelCount() == 0 ? IsDuplicatedChild(Globals.LIVETV_TVPLUS_ID) : IsDuplicatedChild(Globals.LIVETV_TV_ID) && IsDuplicatedChild(Globals.LIVETV_TVPLUS_ID);
                        }
                    case Globals.TVType.None:
                        if (CompSourceCommon.IsOnlySupportVirtualService())
                        {
                            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SYS_STANDALONE_MODE, out int standAlone);
                            return standAlone == 0;
                        }
                        return false;
                    default:
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Setup is offered only for tiles that are not TVPlus-only, when a provider setting
        /// exists, the service provider is on, and the provider's source type is anything other
        /// than TV.
        /// </summary>
        public override bool IsSetUpTVAvailable()
        {
            if (GetTVType.Equals(Globals.TVType.TVPlus))
            {
                return false;
            }
            if (!SourceManager.GetInstance().HasProviderSetting())
            {
                return false;
            }
            if (!SourceData.GetInstance().IsServiceProviderOn)
            {
                return false;
            }

            SourceManager.GetInstance().GetProviderSourceType(out SourceType sourceType);
            FSLogger.Info("SourceType : " + sourceType.ToString());
            switch (sourceType)
            {
                case SourceType.TV:
                    return false;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Adds the missing live TV child for the real type. For TVPlus with RF channels and no
        /// TVPlus support, the TV child is added first and the TVPlus child only once TV is
        /// present. Otherwise only the TVPlus child is added if absent.
        /// </summary>
        public override void DelegateAddToHome()
        {
            FSLogger.Info("DelegateAddToHome() called!!!");
            if (!IsOriginalComponent())
            {
                return;
            }

            switch (Type())
            {
                case Globals.TVType.TV:
                    if (!IsDuplicatedChild(Globals.LIVETV_TV_ID))
                    {
                        AddToHome(Globals.LIVETV_TV_ID);
                    }
                    break;
                case Globals.TVType.TVPlus:
                    Boolean hasTVPlus = IsDuplicatedChild(Globals.LIVETV_TVPLUS_ID);
                    Boolean hasTV = IsDuplicatedChild(Globals.LIVETV_TV_ID);

                    if (TVServiceManager.GetInstance().GetRFChannelCount() > 0 && !IsSupportTVPlus)
                    {
                        // Both halves reduce to "TV child missing"; for example, with the TVPlus
                        // child present and the TV child absent, the TV child is added.
                        if (!hasTVPlus && !hasTV || (hasTVPlus && !hasTV))
                        {
                            AddToHome(Globals.LIVETV_TV_ID);
                        }
                        else if (!hasTVPlus & hasTV)
                        {
                            AddToHome(Globals.LIVETV_TVPLUS_ID);
                        }
                    }
                    else
                    {
                        if (!hasTVPlus)
                        {
                            AddToHome(Globals.LIVETV_TVPLUS_ID);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Records TV as the current DTV capability and publishes the first non-null of the first
        /// two brand names before returning a payload whose only entry is the PROVIDER_SETUP type.
        /// </summary>
        public override void DelegateGetPayloadForSetUpTVMenu(out Dictionary<String, String> payload)
        {
            FSConfigAdapter.GetInstance().SetConfigInt(
                FSConfigAdapter.IntKey.SYS_CURRENT_DTV_CAPABILITY, Convert.ToInt32(SourceType.TV));

            List<String> brandName;
            SourceManager.GetInstance().GetBrandNameForSTB(SourceType.TV, out brandName);

            if (brandName?[0] != null)
            {
                FSConfigAdapter.GetInstance().SetConfigStr(
                    FSConfigAdapter.StrKey.SYS_VISIBLE_CUSTOMIZED_BRANDNAME_FOR_TV_SLASH_STB, brandName[0]);
            }
            else if (brandName?[1] != null)
            {
                FSConfigAdapter.GetInstance().SetConfigStr(
                    FSConfigAdapter.StrKey.SYS_VISIBLE_CUSTOMIZED_BRANDNAME_FOR_TV_SLASH_STB, brandName[1]);
            }

            payload = new Dictionary<String, String>
            {
                { "type", "PROVIDER_SETUP" }
            };
        }

        /// <summary>
        /// Only logs when this instance appears in the modified list; no state changes here.
        /// </summary>
        public override void HandleSourceListChangedEvent(Object sender, SourceListChangedEventArgs e)
        {
            if (e.modifiedList.Contains(InstanceID))
            {
                FSLogger.Info("Modified Source : " + InstanceID);
            }
        }

        /// <summary>
        /// Only the virtual-service count key is acted on. The new value is boxed into an object
        /// array, and OnVirtualServiceEvent reads it back from index 0.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Info("DelegateChangeConfigIntHandler : " + key);
            switch (key)
            {
                case FSConfigAdapter.IntKey.VC_NUM_OF_VIRTUAL_SERVICE:
                    {
                        FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(OnVirtualServiceEvent),
                            new FSEventManager.Object(this, new object[] { changedValue }));
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Maps the stored flags through RealTVType; switches in this class use this mapped value,
        /// while Equals checks use the raw GetTVType flags.
        /// </summary>
        private Globals.TVType Type()
        {
            return CompSourceCommon.RealTVType(GetTVType);
        }

        /// <summary>
        /// Visibility changes only for the TVPlus-only tile, here with a count above zero. The
        /// element and item are refreshed for every type whenever the current element is a
        /// CompSourceTVElement.
        /// </summary>
        private void OnVirtualServiceEvent(FSEventManager.Object context)
        {
            int numOfVirtualService = (int)((object[])context.param)[0];
            FSLogger.Info(string.Format("OnVirtualServiceEvent for MAIN Thread [NumOfVirtualService:{0}]", numOfVirtualService));

            CompSourceTVElement element = CurrentElement as CompSourceTVElement;
            if (element != null)
            {
                if (GetTVType.Equals(Globals.TVType.TVPlus))
                {
                    Visible = numOfVirtualService > 0;
                }
                element.Update();
                UpdateItem();
            }
        }

        /// <summary>
        /// The TV key info is re-read before Update, so the title and icon overrides in Update
        /// reflect the new state.
        /// </summary>
        public void OnTVKeyStatusChanged(Boolean isEnabled)
        {
            FSLogger.Info(string.Format("OnTVKeyStatusChanged {0}", isEnabled));

            CompSourceTVElement element = CurrentElement as CompSourceTVElement;
            if (element != null)
            {
                element.UpdateTVKeyStatus();
                element.Update();
                UpdateItem();
            }
        }

        /// <summary>
        /// Builds launch parameters for org.tizen.tv-viewer. mbrIndex is formatted with the
        /// invariant culture so the number does not depend on locale. The service id is added only
        /// when one is returned, and the viewer is placed below this package.
        /// </summary>
        private void ChangeSource(Tuple<String, String> resourceInfo)
        {
            Dictionary<String, String> launchParams = new Dictionary<String, String>();

            launchParams.Add("change_source", "0");
            launchParams.Add("sourceName", resourceInfo.Item1);
            launchParams.Add("sourceIcon", resourceInfo.Item2);
            launchParams.Add("mbrIndex", Convert.ToInt32(SourceMbrActivityIndex.Dvb_0).ToString(CultureInfo.InvariantCulture));

            // Any type other than exactly TV requests the TVPlus service id; DoSourceChange calls
            // this only for TV-only or TVPlus-only tiles.
            TVSourceType tvSourceType =
                GetTVType.Equals(Globals.TVType.TV) ? TVSourceType.RF : TVSourceType.TVPlus;

            String tvServiceID;
            TVServiceManager.GetInstance().GetTVServiceIDForSourceChange(tvSourceType, out tvServiceID);
            if (!String.IsNullOrEmpty(tvServiceID))
            {
                launchParams.Add("change_source_with_svcid", tvServiceID);
            }
            launchParams.Add("__K_RELOCATE_BELOW",
                DB.PACKAGE_NAME);

            CompSourceCommon.LaunchApp("org.tizen.tv-viewer", launchParams, IsSupportMSLayer);
        }

        /// <summary>
        /// Only a TV-only tile reacts, and it refreshes only when RF availability actually flips
        /// its visibility.
        /// </summary>
        public void OnServiceListChanged(ServiceListChangedEventArgs args)
        {
            if (IsSupportTVPlus)
            {
                int numOfRFChannel = TVServiceManager.GetInstance().GetRFChannelCount();
                FSLogger.Info(string.Format("OnServiceListChanged - [RF:{0}]", numOfRFChannel));

                CompSourceTVElement element = CurrentElement as CompSourceTVElement;
                if (element != null)
                {
                    Boolean isAvailableService = numOfRFChannel > 0;
                    if (GetTVType.Equals(Globals.TVType.TV))
                    {
                        if (Visible != isAvailableService)
                        {
                            Visible = isAvailableService;
                            element.Update();
                            UpdateItem();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the UI JSON, raw title and current-source state for the TV tile, and holds the TV key
    /// operator details used to override the title and icon.
    /// </summary>
    class CompSourceTVElement : CompSourceElementBase
    {
        /// <summary>
        /// These three fields are filled by UpdateTVKeyStatus; the name and icon are reset to null
        /// whenever the TV key is disabled.
        /// </summary>
        public Boolean tvKeyEnabled = false;
        public String tvKeyOperatorName = null;
        public String tvKeyIconPath = null;

        /// <summary>
        /// Read from the parent component in the constructor; keeps the combined default until
        /// then.
        /// </summary>
        private Globals.TVType tvType = Globals.TVType.TV | Globals.TVType.TVPlus;
        private Boolean isSupportTVPlus = false;

        /// <summary>
        /// Null until Update runs its original-or-movable branch; the parent's DoSourceChange reads
        /// it.
        /// </summary>
        public String sourceType = null;

        public CompSourceTVElement(Entity entity) : base(entity)
        {
            tvType = CompSourceCommon.GetTVTypeFromComponent(parent);
            isSupportTVPlus = CompSourceCommon.HasSupportFeature(parent.Parent.InstanceID, Globals.SUPPORT_FEATURE_TVPLUS);
            // TV key status is loaded before the current-source monitor is created, so the first
            // Update already sees it.
            UpdateTVKeyStatus();
            CreateCurrentSourceMonitor(null);
        }

        /// <summary>
        /// Original or movable tiles get full source data: source type, current-source flag, and
        /// icon downscaling while the TV key is enabled. These use the movable layout or the
        /// preview layout. Other copies get a launcher entry keyed by the real type name. rawTitle
        /// is rebuilt from the same source data in both branches.
        /// </summary>
        public override bool Update(CurrentSourceState currentSourceState)
        {
            bool isMovableState = CompSourceCommon.IsMovableState(parent.IsOriginalComponent(), parent);
            ResourceSource.SourceCommonData tvSourceData = new ResourceSource.SourceCommonData();

            if (parent.IsOriginalComponent() || isMovableState)
            {
                UpdateSourceType();

                tvSourceData.source = sourceType;
                tvSourceData.current_source = IsCurrentSource(currentSourceState);
                tvSourceData.icon_downscale = tvKeyEnabled;

                UIJson = isMovableState
                    ? ResourceSource.SourceLauncherMovable(tvSourceData)
                    : ResourceSource.SourcePreview(tvSourceData);

                // With the TV key enabled, the title and focused icon in the JSON are replaced by
                // the operator's. If parsing fails, the error is logged and the unmodified JSON is
                // kept.
                if (tvKeyEnabled)
                {
                    try
                    {
                        var jsonObj = Newtonsoft.Json.Linq.JObject.Parse(UIJson);
                        jsonObj["title"] = tvKeyOperatorName;
                        jsonObj["focused_icon"] = tvKeyIconPath;
                        UIJson = jsonObj.ToString();
                    }
                    catch (Exception ex)
                    {
                        FSLogger.Error("parse error - " + ex.Message);
                    }
                }
            }
            else
            {
                tvSourceData.source = CompSourceCommon.RealTVType(tvType).ToString(); ;
                UIJson = ResourceSource.SourceLauncher(tvSourceData, ResourceSource.ComponentType.SourcePreview);
            }

            UpdateMSLayer();

            FSLogger.Info(UIJson);
            rawTitle = ResourceSource.SourceRawTitle(tvSourceData, ResourceSource.ComponentType.SourcePreview);
            FSLogger.Info("ID: [" + parent.ID + "]   rawTitle: [" + rawTitle + "]");

            return true;
        }

        /// <summary>
        /// Tiles on the MS layer never report being current. A combined tile uses the base rule,
        /// and a split tile matches the Selected_TVPlus status the same way the parent's
        /// WantToFocus does.
        /// </summary>
        public override bool IsCurrentSource(CurrentSourceState currentSourceState)
        {
            if (IsSupportMSLayer)
            {
                FSLogger.Error("[MVP] DO NOT support CurrentSource");
                return false;
            }
            if (tvType.Equals(Globals.TVType.TV | Globals.TVType.TVPlus))
            {
                return base.IsCurrentSource(currentSourceState);
            }
            else
            {
                string outAppId;
                CurrentSourceInfo.Status outVisualStatus;
                CurrentSourceInfo.GetCurrentSource(out outAppId, out outVisualStatus);

                return outVisualStatus == CurrentSourceInfo.Status.Selected_TVPlus ? tvType.Equals(Globals.TVType.TVPlus) : tvType.Equals(Globals.TVType.TV);
            }
        }

        public void UpdateTVKeyStatus()
        {
            // Types without the TV flag return early and keep their earlier values, which are
            // disabled and null unless set before.
            if (!(tvType.HasFlag(Globals.TVType.TV)))
            {
                FSLogger.Info("Only TV type supports TVKey");
                return;
            }

            //TVKey is supported In TV only
            string outEnabledOperatorName, outEnabledIconPath, outAllIconPath;

            tvKeyEnabled = TVKeyManager.GetInstance().GetTVKeyOperatorInfo( out outEnabledOperatorName, out outEnabledIconPath, out outAllIconPath);
            if (tvKeyEnabled)
            {
                tvKeyOperatorName = outEnabledOperatorName;
                // The all-icon path, not the enabled-icon path, is stored and later written as
                // focused_icon.
                tvKeyIconPath = outAllIconPath;
            }
            else
            {
                tvKeyOperatorName = null;
                tvKeyIconPath = null;
            }

            FSLogger.Info(string.Format("OnTVKeyStatusChanged - Enable[{0}] Operator:[{1}] Logo:[{2}]",
                tvKeyEnabled, tvKeyOperatorName, tvKeyIconPath));
        }

        private void UpdateSourceType()
        {
            // A TVPlus-only tile uses the "TVPlusOnly" key; every other type uses its real type
            // name.
            sourceType = tvType.Equals(Globals.TVType.TVPlus) ? "TVPlusOnly" : CompSourceCommon.RealTVType(tvType).ToString();
        }

        /// <summary>
        /// Returns a new list of the viewer, EPG and schedule manager app IDs on each call.
        /// </summary>
        public override List<String> GetInterestAPPIDs()
        {
            List<String> appIDs = new List<String>
            {
                "org.tizen.tv-viewer",
                "org.tizen.epg",
                "org.tizen.schedule-manager"
            };

            return appIDs;
        }
    }
}
