namespace Tizen.TV.Service.CoBA.Core
{
    using Common;

    using Tizen.TV.Service.CoBA.Core.Util;

    /// <summary>
    /// To display the Setup Entry Point Button on the Director screen.
    /// </summary>
    internal class CompSetupLayer : Tizen.TV.Service.CoBA.Core.Component
    {
        /// <summary>
        /// Element ID
        /// </summary>
        public const string CLASS_ID = "s/setup.layer";

        public CompSetupLayer(Tizen.TV.Service.CoBA.Core.Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            // The ID is set in the constructor so the element array and the control exist before
            // the component is first used.
            this.SetID(this.InstanceID);
        }

        public override void SetID(string instanceID)
        {
            base.SetID(instanceID);

            // Setup Layer has only 1 element.
            this.Elements = new Tizen.TV.Service.CoBA.BPI.Element[1];
            // The layer's single element is index 0, and CurrentElement relies on that slot being
            // filled.
            this.Elements[0] = new CompSetupLayerElement(this);

            // This element indicates this layer is selected, UI is focused here.
            this.CurrentElement = this.Elements[0];

            // Setup entry point.
            this.m_control = new ComponentControl(this, new CompCacheSetupLayer(this));
        }

        /// <summary>
        /// Factory that builds a setup layer for the given parent and instance.
        /// </summary>
        public static Tizen.TV.Service.CoBA.Core.Component Alloc(Tizen.TV.Service.CoBA.Core.Component parent, string instanceId)
        {
            return new CompSetupLayer(parent, instanceId);
        }
    }

    internal class CompCacheSetupLayer : ComponentCache
    {
        public CompCacheSetupLayer(Tizen.TV.Service.CoBA.Core.Component component)
            : base(component)
        {
        }

        /// <summary>
        /// Overriding method GetItem
        /// </summary>
        /// <param name="items">Array of string typed properties</param>
        /// <returns>status</returns>
        public override bool GetItems(out string[] items)
        {
            // The layer lists exactly one child, a preview component that shares this layer's
            // instance ID.
            items = new string[1];
            items[0] = Tizen.TV.Service.CoBA.Core.Component.ComponentID(CompSetupPreview.CLASS_ID, this.m_component.InstanceID);
            return true;
        }
    }

    internal class CompSetupLayerElement : Tizen.TV.Service.CoBA.BPI.Element
    {
        public CompSetupLayerElement(Tizen.TV.Service.CoBA.BPI.Entity parent)
            : base(parent, null)
        {
        }

        /// <summary>
        /// Overriding method Update
        /// </summary>
        public override void Update()
        {
            // To Generate UI
            this.UIJson = ResourceSetup.GenerateUIJsonLayer();
        }
    }
}
