/*
 * Reuses VPImageTileBottom06 as a function icon tile and changes only its unfocused size, to 21 by
 * 28 units. Create assigns that size before calling base.Create, so the value is in place when the
 * base class builds the view.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// This ViewPlugin is used to display Icon Preview in LiveTV.
    /// @Required Item : focused_icon, unfocused_icon
    /// @Optional Item : title, subtitle
    /// @Extension : width 
    /// </summary>
    internal class VPFunctionIconView : VPImageTileBottom06
    {
        public static readonly string CLASS_ID = "SourceLauncherPreview";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display Icon Preview in LiveTV.\n"
                                                + "@Required Item : focused_icon, unfocused_icon\n" + "@Optional Item : title, subtitle\n"
                                                + "@Extension : width ";
        /// <summary>
        /// The same UnitSize object is handed to unfocusedSize on each Create.
        /// </summary>
        UnitSize fountionIconSize = new UnitSize(21,28);
        
        public VPFunctionIconView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug("");
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPFunctionIconView(parent, CLASS_ID, instanceId);
        }

        public override void Create(Tizen.TV.FLUX.FluxView myView, Entity entity)
        {
            // This must come before base.Create, or the base class would build with its previous
            // unfocusedSize.
            unfocusedSize = fountionIconSize;
            base.Create(myView, entity);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

    }
}
