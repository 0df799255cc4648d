/*
 * Provides the Universal Remote Setup tile. Selecting it launches org.tizen.mbr-app with this
 * package as caller and relocated below it. When control comes back, focus stays on this tile only
 * if that app's reply asks to return to the first screen. Its element rebuilds preview JSON from
 * the fixed UNIVERSAL_REMOTE key and takes its title from that JSON, passing TITLE along.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public class CompSourceUniversalRemote : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.universalremote";
        public static readonly string UNIVERSAL_REMOTE = "UNIVERSAL_REMOTE";

        public CompSourceUniversalRemote(Component parent, String instanceId) : base(parent, CLASS_ID, instanceId) // Original Constructor
        {
            Elements = new[] { new CompSourceUniversalRemoteElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, String instanceId) // Dynamic Allocator
        {
            return new CompSourceUniversalRemote(parent, instanceId);
        }

        /// <summary>
        /// Keeps focus only when the caller is org.tizen.mbr-app and its non-empty reply JSON maps
        /// "return_point" to "manual_return_firstscreen". For example, a reply of
        /// {"return_point":"manual_return_firstscreen"} returns true. Any other caller, an empty
        /// reply or a different value returns false.
        /// </summary>
        public override Boolean WantToMaintainLastFocus()
        {
            String callerAppId = Vdb.GetInstance().Data(Vdb.StringKey.CallerAppId);
            FSLogger.Debug("CallerAppId: " + callerAppId);
            if (callerAppId != "org.tizen.mbr-app")
            {
                return false;
            }

            String appControlReplyData = Vdb.GetInstance().Data(Vdb.StringKey.AppControlReplyData);
            FSLogger.Debug("AppControlReplyData: " + appControlReplyData);
            if (appControlReplyData == null || appControlReplyData.Equals(""))
            {
                return false;
            }

            var dic = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<String, String>>(appControlReplyData);
            if (dic != null && dic.ContainsKey("return_point") && dic["return_point"] == "manual_return_firstscreen")
            {
                return true;
            }

            return false;
        }

        public override String AcceleratorType()
        {
            return "function";
        }

        public override void DoSourceChange()
        {
            FSLogger.Info("launch Universal Remote !!!");

            Dictionary<String, String> launchParams = new Dictionary<String, String>();
            launchParams.Add("called_app", DB.PACKAGE_NAME);
            launchParams.Add("__K_RELOCATE_BELOW",
                DB.PACKAGE_NAME);

            // The MS layer flag is passed as false here, unlike the TV tile, which passes
            // IsSupportMSLayer.
            CompSourceCommon.LaunchApp("org.tizen.mbr-app", launchParams, false);
        }
    }

    class CompSourceUniversalRemoteElement : CompSourceElementBase
    {
        public static readonly String TITLE = "Universal Remote Setup";

        public CompSourceUniversalRemoteElement(Entity parent) : base(parent, false)
        {
        }

        /// <summary>
        /// Rebuilds the JSON from the fixed key on every call without any current-source input,
        /// then sets the title from it.
        /// </summary>
        public override void Update()
        {
            UIJson = ResourceSource.SourcePreviewWithoutExtension(CompSourceUniversalRemote.UNIVERSAL_REMOTE);
            FSLogger.Debug(UIJson);
            title = CompSourceCommon.ExtractTitle(parent.ID, UIJson, TITLE);
        }
    }
}
