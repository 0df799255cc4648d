/*
 * Represents one default channel tile whose instance ID holds the source, default-channel type,
 * channel number and service ID as four dot-separated parts. SetID turns these into major/minor
 * numbers, a channel name, an antenna mode and a logo request, then builds a single
 * DefaultChElement and its context menu. The component listens to SLiveManager and
 * TVServiceManager from construction until OnExit. It refreshes the major/minor numbers when the
 * service list changes and the logo when a download it asked for completes. Selecting the tile
 * tunes by service ID for RF, or by an MBR request with the major number for HDMI.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    // (RF) ServiceID
    // (STB) Channel number

    public class CompDefaultCh : CompChBase, IServiceListChangedListener, ISLiveEventListener
    {
        public new const string CLASS_ID = "s/livetv.default_ch";

        public string ChannelName = null;
        public int ChMajor = 0;
        public int ChMinor = 0;
        public string AntennaMode = null;
        public bool isDigitalRFChannel = false;
        public string logoPath = null;
        public int logoDownloadID = -1;

        public CompDefaultCh(Component parent, string instanceId)
            : base(parent, CompDefaultCh.CLASS_ID, instanceId)
        {
            // Registered here and removed in OnExit; because the base constructor already called
            // SetID, the element and logo request exist before any event can be delivered to this
            // component.
            Singleton<SLiveManager>.GetInstance().RegisterEventHandler(this);
            Singleton<TVServiceManager>.GetInstance().RegisterServiceListChangedHandler(this);
        }

        ~CompDefaultCh()
        {
            FSLogger.Debug("CompDefaultCh Destructor " + ID);
        }

        public override void OnExit()
        {
            base.OnExit();

            Singleton<SLiveManager>.GetInstance().UnregisterEventHandler(this);
            Singleton<TVServiceManager>.GetInstance().UnregisterServiceListChangedHandler(this);
        }

        /// <summary>
        /// Runs from the base constructor, where C# has already applied this class's field
        /// initializers, so ChMajor, ChMinor and logoDownloadID start at 0, 0 and -1.
        /// </summary>
        public override void SetID(string instanceID)
        {
            base.SetID(instanceID);

            // Without a service ID the numbers come from ChannelNumber: "7-2" has '-' at index 1,
            // giving ChMajor 7 and ChMinor 2, while "12" has no '-' and gives ChMajor 12 with
            // ChMinor left as it was. int.Parse throws on text that is not an integer.
            if (string.IsNullOrEmpty(Param.ServiceID))
            {
                int i = Param.ChannelNumber.IndexOf('-');
                if (i > 0)
                {
                    ChMajor = int.Parse(Param.ChannelNumber.Substring(0, i));
                    ChMinor = int.Parse(Param.ChannelNumber.Substring(i + 1));
                }
                else
                {
                    ChMajor = int.Parse(Param.ChannelNumber);
                }
            }
            else
            {
                SetMajorMinorByServiceID(Param.ServiceID);
            }

            switch (Param.Source)
            {
                case ParamSource.RF:
                case ParamSource.TVPlus:
                    // RF and TVPlus look up the name by service ID. HDMI looks it up by source
                    // type and major/minor, and uses "HDMI" plus the port as the antenna mode.
                    // Other sources leave both fields unchanged.
                    ChannelName = LiveTVUtil.GetChannelNameByTVService(Param.ServiceID);
                        AntennaMode = Singleton<TVServiceManager>.GetInstance().GetAntennaMode().ToString();

                    break;

                case ParamSource.HDMI:
                    ChannelName = LiveTVUtil.GetChannelNameBySLive(Param.SourceType, ChMajor, ChMinor);
                    AntennaMode = "HDMI" + Param.HdmiPort;
                    break;

                default:
                    break;
            }

            TryToGetLogoPath();

            // Elements is replaced on every SetID with one fresh element, and SetupRemoveTileMenu
            // must come after this so that it configures that element.
            Elements = new Element[] { new DefaultChElement(this) };
            CurrentElement = Elements[0];

            SetupRemoveTileMenu();
        }

        protected override void ParseInstanceID()
        {
            Param = new LiveTVParameter();

            string[] arr = base.InstanceID.Split('.');
            // Fewer than four parts leaves Param at its defaults; parts after the fourth are
            // ignored.
            if (arr != null && arr.Length >= 4)
            {
                LiveTVParameter.ResolveSourceValue(arr[0], ref Param);
                Param.DefaultChType = LiveTVParameter.ResolveDefChTypeValue(arr[1]);

                Param.ChannelNumber = arr[2];
                Param.ServiceID = arr[3];
            }

            DumpLiveTVParameter();
        }

        protected override void DumpLiveTVParameter()
        {
            FSLogger.Debug("[LiveTV Parameter: " + ID + "]");
            FSLogger.Debug(string.Format("    - Source ({0}), HdmiPort ({1}/{2})", Param.Source, Param.HdmiPort, Param.MbrIndex));
            FSLogger.Debug(string.Format("    - DefaultChType ({0})", Param.DefaultChType));
            FSLogger.Debug("    - ChannelNumber (" + Param.ChannelNumber + ")");
            FSLogger.Debug("    - ServiceID     (" + Param.ServiceID + ")");
        }


        protected override void TuneChannel()
        {
            // When LaunchViaEPG returns true, tuning is handled there and nothing else is done.
            if (ExceptionCase.LaunchViaEPG(Param.Source, null, Param.ServiceID))
            {
                // implemented in EXCEPTION case
            }
            else
            {
                FSLogger.Debug(string.Format("Changing Channel >>>>> {0}.{1} -> ({2}-{3}, {4})",
                    Param.Source, Param.HdmiPort, ChMajor, ChMinor, Param.ServiceID));
                // Only RF and HDMI tune here; TVPlus and any other source only log an error.
                switch (Param.Source)
                {
                    case ParamSource.RF:
                        LaunchHelper.ChangeSourceAndServiceID(Param.Source, Param.HdmiPort, Param.MbrIndex, Param.ServiceID);
                        break;

                    case ParamSource.HDMI:
                        // The MBR request gets the major number as text, e.g. "7" for ChMajor 7;
                        // ChMinor is only logged.
                        LaunchHelper.LaunchMbrRequest(Param.Source, Param.HdmiPort, Param.MbrIndex, true, ChMajor.ToString());
                        break;
                    default:
                        FSLogger.Error("(Not implemented) changing source & channel.");
                        break;
                }
            }
        }

        private void SetMajorMinorByServiceID(string serviceID)
        {
            ServiceData serviceData = Singleton<TVServiceManager>.GetInstance().GetServiceData(serviceID);
            // An unknown service ID leaves ChMajor, ChMinor and isDigitalRFChannel unchanged.
            // isDigitalRFChannel is only ever set to true here, never back to false.
            if (serviceData != null)
            {
                ChMajor = serviceData.GetMajor();
                ChMinor = serviceData.GetMinor();

                switch (serviceData.GetChannelType())
                {
                    case ChannelType.ChannelTypeDigitalAir:
                    case ChannelType.ChannelTypeDigitalCable:
                    case ChannelType.ChannelTypeDigitalSatellite:
                        isDigitalRFChannel = true;
                        break;
                }
            }
        }

        public void TryToGetLogoPath()
        {
            SLiveManager sLiveManager = Singleton<SLiveManager>.GetInstance();
            // TV sources key the logo request by service ID and others by "major-minor", e.g.
            // "7-2". The returned download ID is what OnSLiveEvent matches later.
            if (Param.SourceType == SourceType.TV)
            {
                sLiveManager.RequestMsoChannelLogo(Param.SourceType, Param.ServiceID, out logoPath, out logoDownloadID);
                return;
            }

            sLiveManager.RequestMsoChannelLogo(Param.SourceType, string.Format("{0}-{1}", ChMajor, ChMinor), out logoPath, out logoDownloadID);
        }

        public void OnServiceListChanged(ServiceListChangedEventArgs eventArgs)
        {
            FSLogger.Debug(string.Format("[{0}] ServiceCount: {1}", InstanceID, eventArgs.TotalServiceData));

            // Channel Number Update
            FSLogger.Info("update channel number. " + ID);
            // Only the numbers are re-read from the service list; ChannelName and the logo are not
            // refreshed here.
            SetMajorMinorByServiceID(Param.ServiceID);

            if (CurrentElement != null)
                CurrentElement.Update();
            UpdateItem();
        }

        public void OnSLiveEvent(SLiveEventArgs eventArgs)
        {
            switch (eventArgs.EventName)
            {
                case HybridcastEvent.EVENT_DOWNLOAD_MSO_CHANNEL_LOGO:
                    // Download events carrying a different ID are ignored. A match fetches the
                    // path and redraws both the element and the item.
                    if (logoDownloadID == eventArgs.param1)
                    {
                        FSLogger.Info("update channel logo. " + ID);
                        Singleton<SLiveManager>.GetInstance().GetMsoChannelLogo(logoDownloadID, out logoPath);
                        if (CurrentElement != null)
                            CurrentElement.Update();
                        UpdateItem();
                    }
                    break;
                case HybridcastEvent.EVENT_PRESENT_MSO_DATA_UPDATED:
                    // Updated MSO data triggers a fresh request, which replaces logoPath and
                    // logoDownloadID through the out parameters.
                    TryToGetLogoPath();
                    break;

                default:
                    break;
            }
        }

        private void SetupRemoveTileMenu()
        {
            // Only MostWatched and Recent tiles get the remove-tile menu; when IsTheWall is set,
            // its items exist but are hidden. All other types end with Menu set to null.
            if (Param.DefaultChType == ParamDefChType.MostWatched || Param.DefaultChType == ParamDefChType.Recent)
            {
                CurrentElement.Menu = new List<MenuItem>();
                CurrentElement.Menu.Add(new MenuItemRemoveChannelTileMenu(this));

                if (FSSystemProperty.IsTheWall)
                {
                    foreach (MenuItem menuItem in CurrentElement.Menu)
                    { 
                        menuItem.Visible = false;
                    }
                }
            }
            else
            {
                if (CurrentElement.Menu != null)
                    CurrentElement.Menu.Clear();
                CurrentElement.Menu = null;
            }
        }


        public override string AcceleratorInfo()
        {
            // With ServiceID "x", name "News", ChMajor 7 and ChMinor 2, RF or TVPlus yields
            // "RF_<type>-x,News,7-2" and other sources yield "STB_<type>-,News,7-2", where <type>
            // is DefaultChType's string form.
            if (Param.Source == ParamSource.RF || Param.Source == ParamSource.TVPlus)
            {
                return string.Format("RF_{0}-{1},{2},{3}-{4}", Param.DefaultChType, Param.ServiceID, ChannelName, ChMajor, ChMinor);
            }
            else
            {
                return string.Format("STB_{0}-,{1},{2}-{3}", Param.DefaultChType, ChannelName, ChMajor, ChMinor);
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompDefaultCh(parent, instanceId);
        }
    }
}
