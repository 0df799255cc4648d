/*
 * Defines a source-layer component whose one element, when chosen, launches the connection guide
 * app rather than switching an input. The constructor sets that element as current and turns
 * SourceChangeFirstMode off. WantToMaintainLastFocus reads the caller app ID and app-control data
 * from the Vdb singleton, and keeps focus only when the guide app itself was the caller and sent
 * no data.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// CompSourceConnectionGuide inherit CompSourceBase.
    /// </summary>
    public class CompSourceConnectionGuide : CompSourceBase
    {
        /// <summary>
        /// Identifier passed to the base constructor as this component's class ID.
        /// </summary>
        public static readonly string CLASS_ID = "s/source.layer.connectionguide";
        public static readonly string CONNECTION_GUIDE = "CONNECTION_GUIDE";

        /// <summary>
        /// Initializes a new instance of the <see cref="CompSourceConnectionGuide" /> class.
        /// </summary>
        /// <param name="parent">The parent component.</param>
        /// <param name="instanceId">The specific instance ID of the component.</param>
        public CompSourceConnectionGuide(Component parent, string instanceId)
           : base(parent, CLASS_ID, instanceId)
        {
            // The element list must be filled before CurrentElement reads index 0; with an empty
            // array that read would throw.
            Elements = new Element[] { new CompSourceConnectionGuideElement(this) };
            CurrentElement = Elements[0];
            SourceChangeFirstMode = false;
        }

        /// <summary>
        /// Creates a new CompSourceConnectionGuide.
        /// </summary>
        /// <param name="parent">The parent component.</param>
        /// <param name="instanceId">The specific instance ID of the component.</param>
        /// <returns>
        /// A new CompSourceConnectionGuide instance.
        /// </returns>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSourceConnectionGuide(parent, instanceId);
        }

        public override bool WantToMaintainLastFocus()
        {
            FSLogger.Info("WantToMaintainLastFocus: " + Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId));
            // Any other caller ID, including null or empty, gives false straight away.
            if (Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId) != "org.tizen.connection-guide-app")
            {
                return false;
            }
            else
            {
                string appControlData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppControlData);
                FSLogger.Info("AppControlData: " + appControlData);
                // Null, "" and the empty JSON object "{}" all count as no data, so focus is kept;
                // any other value, for example {"a":"b"}, falls through to false.
                if (string.IsNullOrEmpty(appControlData) || appControlData == "{}")
                {
                    return true;
                }
            }

            return false;
        }

        public override string AcceleratorType()
        {
            return "function";
        }

        public override void DoSourceChange()
        {
            FSLogger.Info("launch Connection Guide !!!");
            Dictionary<string, string> appControlData = new Dictionary<string, string>();
            appControlData.Add("launchedby", DB.PACKAGE_NAME);
            appControlData.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
            // Opens the guide app through the shared CompSourceCommon helper.
            CompSourceCommon.LaunchApp("org.tizen.connection-guide-app", null, false);
        }
    }
}
