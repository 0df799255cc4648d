using System;
using System.Collections.Generic;
namespace Tizen.TV.Service.CoBA.Core
{

    using Common;

    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Core.Util;

    /// <summary>
    /// To launch Setup page.
    /// </summary>
    internal class CompSetupPreview : Component
    {
        /// <summary>
        /// Element ID
        /// </summary>
        public const string CLASS_ID = "s/setup.layer.preview";

        private Tizen.TV.Service.CoBA.Core.Util.Disclaimer.LaunchType launchType;
        private Dictionary<string, string> uiData = null;
        private string actionType = "";
        private string application = null;
        private Dictionary<string, string> payload = null;

        public CompSetupPreview(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            this.SetID(this.InstanceID);
        }

        /// <summary>
        /// Works out launchType from the instance ID. Any ID other than SETUPTV or TNCAGREE,
        /// compared without regard to case, is a web-app setup, and its preview and action data are
        /// fetched again on every call.
        /// </summary>
        private void CheckLauncherType()
        {
            // For SETUPTV and TNCAGREE, actionType keeps its previous value, "" on first use, so
            // the checks below never see null from this path.
            if (!this.InstanceID.ToUpperInvariant().Equals("SETUPTV") && !this.InstanceID.ToUpperInvariant().Equals("TNCAGREE"))
            {
                FSLogger.Debug("==========> Other Setup");
                this.launchType = Tizen.TV.Service.CoBA.Core.Util.Disclaimer.LaunchType.OtherSetup;
                this.uiData = Singleton<WebAppSetup>.GetInstance().WebAppSetupPreviewData(this.InstanceID);
                // The action data can leave actionType null, so the checks below compare it with the
                // static string.Equals.
                Singleton<WebAppSetup>.GetInstance().WebAppSetupActionData(this.InstanceID, out this.actionType, out this.application, out this.payload);
            }

            // An app whose action type is "TV" or "SMARTHUB" is sent to the built-in TV or Smart
            // Hub setup rather than being launched as an app.
            if (this.InstanceID.ToUpperInvariant().Equals("SETUPTV") || string.Equals(this.actionType, "TV"))
            {
                this.launchType = Tizen.TV.Service.CoBA.Core.Util.Disclaimer.LaunchType.TvSetup;
            }
            else if (this.InstanceID.ToUpperInvariant().Equals("TNCAGREE") || string.Equals(this.actionType, "SMARTHUB"))
            {
                this.launchType = Tizen.TV.Service.CoBA.Core.Util.Disclaimer.LaunchType.SmartHubSetup;
            }
        }

        /// <summary>
        /// Overriding method SetID
        /// </summary>
        /// <param name="instanceID">instanceID</param>
        public override void SetID(string instanceID)
        {
            base.SetID(instanceID);

            // Check if SetupTV or Setup web app
            FSLogger.Debug("instanceID:" + instanceID);
            // This must run before the element is built, since the element takes the uiData
            // fetched here.
            this.CheckLauncherType();

            // Setup preview also has only 1 element.
            this.Elements = new Tizen.TV.Service.CoBA.BPI.Element[1];
            this.Elements[0] = new CompSetupPreviewElement(this, this.uiData);

            // The element indicate to is selected, UI is focused in preview here.
            this.CurrentElement = this.Elements[0];
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            // While Valsalin.ShowPopup returns true, the launch is skipped.
            if (Valsalin.ShowPopup()) return;

            // The launch target is worked out again on selection, so the launch uses the app's
            // current action data rather than what was cached at SetID.
            this.CheckLauncherType();

            // To Run TV Setup page or Setup Web app
            Singleton<Tizen.TV.Service.CoBA.Core.Util.Disclaimer>.GetInstance().Launch(this.launchType, this.actionType, this.application, this.payload);
        }

        public static Tizen.TV.Service.CoBA.Core.Component Alloc(Tizen.TV.Service.CoBA.Core.Component parent, string instanceId)
        {
            return new CompSetupPreview(parent, instanceId);
        }
    }

    internal class CompSetupPreviewElement : Element
    {
        private CompSetupPreview parent;

        /// <summary>
        /// SetupType
        /// </summary>
        private ResourceSetup.SetupType SetupType;
        private string instanceId;
        private Dictionary<string, string> uiData = null;

        /// <summary>
        /// Constructor CompSetupPreviewElement
        /// </summary>
        /// <param name="entity">entity</param>
        public CompSetupPreviewElement(Entity entity, Dictionary<string, string> uiData = null)
            : base(entity, null)
        {
            this.uiData = uiData;
            this.instanceId = entity.InstanceID;
            // parent is null when the entity is not a CompSetupPreview.
            this.parent = entity as CompSetupPreview;
            FSLogger.Debug("instanceId(" + this.instanceId + ") parent.InstanceID.ToUpperInvariant():" + entity.InstanceID.ToUpperInvariant());
            switch (entity.InstanceID.ToUpperInvariant())
            {
                case "SETUPTV":
                    this.SetupType = ResourceSetup.SetupType.SetupTV;
                    break;
                case "TNCAGREE":
                    this.SetupType = ResourceSetup.SetupType.TnCAgree;
                    break;
                default:
                    this.SetupType = ResourceSetup.SetupType.OtherSetup;
                    break;
            }
        }

        /// <summary>
        /// Destructor CompSetupPreviewElement
        /// </summary>
        ~CompSetupPreviewElement()
        {
        }

        /// <summary>
        /// Overriding method Update
        /// </summary>
        public override void Update()
        {
            FSLogger.Debug(string.Format("SetupType:{0}", this.SetupType));
            if (this.SetupType.Equals(ResourceSetup.SetupType.OtherSetup))
            {
                // Web-app previews refetch their UI data on every update. When it comes back null,
                // UIJson is left as it was.
                this.uiData = Singleton<WebAppSetup>.GetInstance().WebAppSetupPreviewData(this.instanceId);
                if (this.uiData != null)
                {
                    // This log line reads the "title" key only when it is present.
                    FSLogger.Debug("uiData:" + (this.uiData.ContainsKey("title") ? this.uiData["title"] : null));

                    // Preview UI data according to above Strings
                    this.UIJson = ResourceSetup.GenerateUIJsonPreview(this.SetupType, this.uiData);
                }
            }
            else
            {
                // Preview UI data according to above Strings
                this.UIJson = ResourceSetup.GenerateUIJsonPreview(this.SetupType, null);
            }
        }
    }
}
