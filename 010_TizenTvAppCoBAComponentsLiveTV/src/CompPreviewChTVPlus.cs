/*
 * TV Plus preview-channel tile. SetID loads the tile's JSON by TileID, feeds it to an ImageManager
 * under "tvplus" and deserializes it into UIDataPreviewCh. The data is then normalised for
 * display: the extension is forced to non-playable with no progress, the titles are trimmed, the
 * tile is marked as TV Plus and the channel number is filled in from the service data. TuneChannel
 * writes a launch-path config value and prefers the deeplink from extra_data, falling back to
 * tuning with the action URL. The single PreviewChElement holds this same data object, so these
 * edits are what it renders.
 */
using System;
using System.Diagnostics;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using BPI = Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CompPreviewChTVPlus : CompChBase
    {
        public new const string CLASS_ID = "s/livetv.preview_ch.tvplus";
        private string Title = null;

        private ImageManager cim = null;

        private UIDataPreviewCh PreviewChData = null;
        private ActionType ActionType = ActionType.Unknown;
        private string ActionData = null;
        private string TvPlusDeeplink = null;

        public CompPreviewChTVPlus(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
        }

        ~CompPreviewChTVPlus()
        {
            FSLogger.Debug("CompPreviewChTVPlus Destructor " + ID);
        }

        public override void SetID(string instanceID)
        {
            base.SetID(instanceID);

            var pm = new PreviewManager();
            string jsonData = pm.Data(Param.TileID);
            FSLogger.Info(Param.TileID + " - " + jsonData);

            cim = new ImageManager("tvplus", Param.TileID);
            cim.SetJson(jsonData);

            PreviewChData = LiveTVUtil.DeserializeJson<UIDataPreviewCh>(jsonData);
            // Unparsable data is replaced by an empty object, so the element below always receives
            // a non-null value; in that case ActionType stays Unknown and ActionData stays null.
            if (PreviewChData == null)
            {
                FSLogger.Error("Can't parse preview db tile data. set to empty object.");
                PreviewChData = new UIDataPreviewCh();
            }
            else
            {
                Title = PreviewChData.title;

                // Unlike the Live TV tile, the JSON's action_type is ignored: the extra action
                // type wins, otherwise tuning is assumed, so ActionType is never Unknown after a
                // successful parse.
                ActionType = Param.GetExtraActionType();
                if (ActionType == ActionType.Unknown)
                {
                    ActionType = ActionType.TunnerRequest;
                }
                ActionData = PreviewChData.action_play_url;
                TvPlusDeeplink = PreviewChData.extra_data;

                // Any extension from the JSON is discarded and replaced, so is_playable and
                // is_progress are always "0" here, whatever the JSON said.
                PreviewChData.extension = new UIDataPreviewCh.Extension();
                PreviewChData.extension.is_playable = "0";
                PreviewChData.extension.is_progress = "0";

                if (PreviewChData.title != null)
                {
                    PreviewChData.title = PreviewChData.title.Trim();
                }
                if (PreviewChData.subtitle != null)
                {
                    PreviewChData.subtitle = PreviewChData.subtitle.Trim();
                }

                PreviewChData.is_tvplus = true;

                // action_play_url is used as the service key. When the lookup returns data,
                // channel_number becomes its major number as text (major 12 gives "12"); otherwise
                // channel_number keeps the JSON value.
                if (ActionData != null)
                {
                    var serviceData = Singleton<TVServiceManager>.GetInstance().GetServiceData(ActionData);
                    if (serviceData != null)
                    {
                        PreviewChData.channel_number = "" + serviceData.GetMajor();
                    }
                }

                FSLogger.Info("[LiveTV] Preview Channel " + ID);
                FSLogger.Info("    - title:        " + PreviewChData.title);
                FSLogger.Info("    - focused_icon: " + PreviewChData.focused_icon);
                FSLogger.Info("    - is_playable:  " + PreviewChData.extension.is_playable);
                FSLogger.Info("    - is_progress:  " + PreviewChData.extension.is_progress);
                FSLogger.Info("    - ActionType:   " + string.Format("{0}/{1}", ActionType, PreviewChData.action_type));
                FSLogger.Info("    - ActionData:   " + ActionData);
                FSLogger.Info("    - is_tvplus:        " + PreviewChData.is_tvplus);
                FSLogger.Info("    - channel_number:   " + PreviewChData.channel_number);
                FSLogger.Info("    - TvPlusDeeplink:   " + TvPlusDeeplink);
            }

            Elements = new BPI.Element[] { new PreviewChElement(this, PreviewChData), };
            CurrentElement = Elements[0];
        }

        protected override void TuneChannel()
        {
            // The launch path is written on every call, before either launch route runs.
            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.CONFIG_KEY_TVPLUS_LAUNCH_PATH, "eden-preview");

            FSLogger.Error("TvPlusDeeplink '" + TvPlusDeeplink + "'");
            // A non-empty deeplink bypasses ActionType entirely. The Unknown branch, and so the
            // EPG route, can only be reached when the JSON failed to parse, in which case
            // ActionData is null.
            if (!string.IsNullOrEmpty(TvPlusDeeplink))
            {
                SLiveUtil.InvokeSetDeeplink(TvPlusDeeplink);
            }
            else
            {
                if (ActionType == ActionType.Unknown)
                {
                    if (ExceptionCase.LaunchViaEPG(Param.Source, null, ActionData))
                    {
                        return;
                    }
                }

                switch (ActionType)
                {
                    case ActionType.TunnerRequest:
                        {
                            LaunchHelper.ChangeSourceAndServiceID(Param.Source, Param.HdmiPort, Param.MbrIndex, ActionData);
                        }
                        break;

                    case ActionType.MultiviewRequest:
                        {
                            LaunchHelper.LaunchMultiviewRequest(Param.Source, Param.HdmiPort, Param.MbrIndex, ActionData);
                        }
                        break;

                    default:
                        FSLogger.Error("FAILED to launch Preview Channel (Unknown Action Type).");
                        break;
                }
            }
        }

        public override string AcceleratorInfo()
        {
            // Produces "TVPLUS-" plus the action data, then the title and an empty third field,
            // for example "TVPLUS-svc1,Movies,".
            return "TVPLUS-" + this.ActionData + "," + Title + ",";
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompPreviewChTVPlus(parent, instanceId);
        }
    }
}
