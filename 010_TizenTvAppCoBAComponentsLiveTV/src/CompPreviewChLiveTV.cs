/*
 * Live TV preview-channel tile. When its ID is set, it fetches the tile's JSON from PreviewManager
 * by TileID, passes that JSON to an ImageManager and deserializes it into UIDataPreviewCh. The
 * result gives the action type and action data, the titles and the progress window. TuneChannel
 * later dispatches on that action type to a LaunchHelper call. The progress flag and display
 * bounds drive HasProgressBar and IsProgressBarTimeOut. UpdateProgressBar re-renders the single
 * PreviewChElement, which holds the same deserialized data object.
 */
using System;
using System.Diagnostics;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using BPI = Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CompPreviewChLiveTV : CompChBase
    {
        /// <summary>
        /// Hides the base CLASS_ID with new and is passed to the base constructor as this tile's
        /// class identifier.
        /// </summary>
        public new const string CLASS_ID = "s/livetv.preview_ch.livetv";

        private UIDataPreviewCh PreviewChData = null;
        /// <summary>
        /// Stays Unknown when action_type matches none of the four strings and no extra action type
        /// is set; TuneChannel then tries the EPG route first.
        /// </summary>
        private ActionType ActionType = ActionType.Unknown;
        private string ActionData = null;

        private ImageManager cim = null;

        private string Title = null;
        private string SubTitle = null;
        private bool IsProgress = false;
        private bool IsPlayable = false;
        /// <summary>
        /// DisplayFrom and DisplayUntil are compared directly with LiveTVUtil.GetCurrentTimeStamp;
        /// both stay 0 when the JSON has no extension.
        /// </summary>
        private int DisplayFrom = 0;
        private int DisplayUntil = 0;

        public CompPreviewChLiveTV(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
        }

        ~CompPreviewChLiveTV()
        {
            FSLogger.Debug("CompPreviewChLiveTV Destructor " + ID);
        }

        public override void SetID(string instanceID)
        {
            base.SetID(instanceID);

            var pm = new PreviewManager();
            string jsonData = pm.Data(Param.TileID);
            FSLogger.Info(Param.TileID + " - " + jsonData);

            var ext_dir = "";
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CONFIG_KEY_EXT011_EXTERNALDIR, out ext_dir);
            cim = new ImageManager(ext_dir, Param.TileID);
            cim.SetJson(jsonData);

            // A null result skips all field extraction, leaving an Unknown action, null titles and
            // no progress, but an element is still created below with that null data.
            PreviewChData = LiveTVUtil.DeserializeJson<UIDataPreviewCh>(jsonData);
            if (PreviewChData != null)
            {
                switch (PreviewChData.action_type)
                {
                    // For tuner requests, ActionData is only the "serviceId" value that
                    // LiveTVUtil.GetJsonValue takes from action_play_url, while the other three
                    // types keep action_play_url unchanged.
                    case "TUNER_REQUEST":
                        ActionType = ActionType.TunnerRequest;
                        ActionData = LiveTVUtil.GetJsonValue(PreviewChData.action_play_url, "serviceId");
                        break;

                    case "MBR_REQUEST":
                        ActionType = ActionType.MbrRequest;
                        ActionData = PreviewChData.action_play_url;
                        break;

                    case "HTTP_REQUEST":
                        ActionType = ActionType.HttpRequest;
                        ActionData = PreviewChData.action_play_url;
                        break;

                    case "RVU_REQUEST":
                        ActionType = ActionType.RvuRequest;
                        ActionData = PreviewChData.action_play_url;
                        break;

                    default:
                        break;
                }

                // An extra action type from the parameters overrides the one from the JSON; this
                // is the only way MultiviewRequest is set here.
                var extraActionType = Param.GetExtraActionType();
                if (extraActionType != ActionType.Unknown)
                {
                    ActionType = extraActionType;
                }

                Title = PreviewChData.title;
                SubTitle = PreviewChData.subtitle;

                if (PreviewChData.extension != null)
                {
                    // Only the exact string "1" counts as true, so "true", "01" or null all give
                    // false.
                    IsProgress = (PreviewChData.extension.is_progress == "1" ? true : false);
                    IsPlayable = (PreviewChData.extension.is_playable == "1" ? true : false);
                    // A missing, empty or non-numeric bound becomes 0.
                    int.TryParse(PreviewChData.extension.display_from ?? "0", out DisplayFrom);
                    int.TryParse(PreviewChData.extension.display_until ?? "0", out DisplayUntil);
                }

                FSLogger.Debug("[LiveTV] Preview Channel " + ID);
                FSLogger.Debug("    - title:        " + PreviewChData.title);
                FSLogger.Debug("    - subtitle:     " + PreviewChData.subtitle);
                FSLogger.Debug("    - focused_icon: " + PreviewChData.focused_icon);
                FSLogger.Debug("    - ActionType:   " + string.Format("{0}/{1}", ActionType, PreviewChData.action_type));
                FSLogger.Debug("    - ActionData:   " + ActionData);
                FSLogger.Debug("    - IsPlayable:   " + string.Format("{0}", IsPlayable));
                FSLogger.Debug("    - IsProgress:   " + string.Format("{0}", IsProgress));
                FSLogger.Debug("    - DisplayFrom:  " + string.Format("{0}", DisplayFrom));
                FSLogger.Debug("    - DisPlayUntil: " + string.Format("{0}", DisplayUntil));
            }

            Elements = new BPI.Element[] { new PreviewChElement(this, PreviewChData), };
            CurrentElement = Elements[0];
        }

        protected override void TuneChannel()
        {
            // The EPG route is tried only when no action type is known. If LaunchViaEPG returns
            // true, nothing else runs; otherwise the switch reaches its default and logs the
            // failure.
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
                    LaunchHelper.ChangeSourceAndServiceID(Param.Source, Param.HdmiPort, Param.MbrIndex, ActionData);
                    break;

                case ActionType.MbrRequest:
                    LaunchHelper.LaunchMbrRequest(Param.Source, Param.HdmiPort, Param.MbrIndex, true, ActionData);
                    break;

                case ActionType.HttpRequest:
                    LaunchHelper.LaunchHttpRequest(Param.HdmiPort, Param.MbrIndex, ActionData);
                    break;

                case ActionType.RvuRequest:
                    // RVU launches pass only the action data with a "tune" command, without the
                    // source, port or MBR index.
                    LaunchHelper.LaunchRvu("tune", ActionData);
                    break;

                case ActionType.MultiviewRequest:
                    LaunchHelper.LaunchMultiviewRequest(Param.Source, Param.HdmiPort, Param.MbrIndex, ActionData);
                    break;

                default:
                    FSLogger.Debug("FAILED to launch Preview Channel (Unknown Action Type).");
                    break;
            }
        }

        public bool HasProgressBar()
        {
            return IsProgress;
        }

        /// <summary>
        /// The result is true only when the progress bar is enabled and the current timestamp lies
        /// outside the inclusive range DisplayFrom..DisplayUntil. For example, with bounds 100 and
        /// 200, a time of 200 is not timed out but 201 is. If both bounds defaulted to 0, any
        /// positive time counts as timed out.
        /// </summary>
        public bool IsProgressBarTimeOut()
        {
            if (IsProgress)
            {
                var curTimeStamp = LiveTVUtil.GetCurrentTimeStamp();
                if (curTimeStamp < DisplayFrom
                    || curTimeStamp > DisplayUntil)
                {
                    return true;
                }
            }
            return false;
        }

        public void UpdateProgressBar()
        {
            // Update regenerates the element's UIJson from the shared preview data before
            // UpdateItem is called.
            CurrentElement.Update();
            UpdateItem();
        }

        public override string AcceleratorInfo()
        {
            // Joins the tile ID, title and subtitle with commas; a null title or subtitle becomes
            // empty text, so a tile with no subtitle gives something like "t1,News,".
            return Param.TileID + "," + Title + "," + SubTitle;
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompPreviewChLiveTV(parent, instanceId);
        }
    } // class CompPreviewChLiveTV
}
