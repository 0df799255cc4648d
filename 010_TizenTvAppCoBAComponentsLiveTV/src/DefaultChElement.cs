/*
 * Renders the default-channel tile. Update reads the channel numbers, source, service ID and logo
 * path from the parent CompDefaultCh and turns them into UI JSON through ResourceDefaultCh. For RF
 * and TV Plus sources, the channel name and service mode come from the TV service; for HDMI, the
 * name comes from SLive, and other sources get no name.
 */
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    class DefaultChElement : Element
    {
        public DefaultChElement(CompDefaultCh parent) : base(parent)
        {
        }

        public override void Update()
        {
            CompDefaultCh comp = Parent as CompDefaultCh;

            // Without a CompDefaultCh parent, the element keeps whatever UIJson it already had.
            if (comp == null)
            {
                return;
            }

            UIDataDefaultCh rsc = new UIDataDefaultCh();
            rsc.ChMajor = comp.ChMajor;
            rsc.ChMinor = comp.ChMinor;
            switch (comp.Param.Source)
            {
                case ParamSource.RF:
                case ParamSource.TVPlus:
                    rsc.ChName = LiveTVUtil.GetChannelNameByTVService(comp.Param.ServiceID);
                    rsc.ServiceMode = Singleton<TVServiceManager>.GetInstance().GetServiceMode();
                    // RF takes its channel type from the service data and leaves it unset when the
                    // lookup fails; TV Plus always uses the fixed TV Plus type.
                    if (comp.Param.Source == ParamSource.RF)
                    {
                        var serviceData = Singleton<TVServiceManager>.GetInstance().GetServiceData(comp.Param.ServiceID);
                        if (serviceData != null)
                        {
                            rsc.ChannelType = serviceData.GetChannelType();
                        }
                        else
                        {
                            FSLogger.Error("GetServiceData result is null");
                        }
                    }
                    else if (comp.Param.Source == ParamSource.TVPlus)
                    {
                        rsc.ChannelType = ChannelType.CHANNEL_TYPE_TVPLUS;
                    }
                    break;
                case ParamSource.HDMI:
                    rsc.ChName = LiveTVUtil.GetChannelNameBySLive(
                        comp.Param.SourceType,
                        rsc.ChMajor,
                        rsc.ChMinor);
                    break;
            }
            // Non-digital-RF channels, and any minor of 65535, are shown as one-part numbers, so
            // 7-65535 becomes major 7 with ONE_PART_CHANNEL_MINOR. This runs after the HDMI name
            // lookup, which still saw the original minor.
            if (comp.isDigitalRFChannel == false
                || rsc.ChMinor == 65535)
            {
                rsc.ChMinor = Property.ONE_PART_CHANNEL_MINOR;
            }

            rsc.ChLogoPath = comp.logoPath;
            this.UIJson = ResourceDefaultCh.GenerateDefaultCh(rsc);
        }
    }
}
