/*
 * Shows an entity's title as one line of white text over the base image view, placed 98 units from
 * the left edge and centred vertically. Create styles and adds the text box after base.Create,
 * then UpdateView copies the JSON title into it; Destroy disposes the text box before calling
 * base.Destroy.
 */
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPImageTitlePreviewView : VPAcceleratorImageView
    {
        public static readonly string CLASS_ID = "ImageTitlePreview";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display Image and Title.\n" +
                                      "@Required Item : focused_icon, Unfosuced_icon, title\n" +
                                      "@Extension : isLock, dim";

        private Tizen.TV.FLUX.Component.TextBox imageTextBox;

        /// <summary>
        /// TitleX is the text's left offset and RightPaddingX its gap from the right edge; together
        /// they take 108 off the parent's width.
        /// </summary>
        static readonly int TitleX = 98;
        static readonly int RightPaddingX = 10;

        public VPImageTitlePreviewView(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            FSLogger.Debug();
        }

        public new static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPImageTitlePreviewView(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Debug("Create: " + ClassID + " - " + InstanceID);
            base.Create(myView, entity);

            // With SizeFixedOffsetFromParent the width is the parent's width plus the x of
            // SizeModeFactor, e.g. 600 - 98 - 10 = 492, so the box ends 10 short of the right
            // edge.
            imageTextBox =  new Tizen.TV.FLUX.Component.TextBox("C_TextBoxSingleLine_01")
            {
                PositionX = TitleX,
                PositionY = 0,
                ParentOrigin = Tizen.NUI.Position.ParentOriginCenterLeft,
                PivotPoint = Tizen.NUI.Position.PivotPointCenterLeft,
                PositionUsesPivotPoint = true,
                WidthResizePolicy = ResizePolicyType.SizeFixedOffsetFromParent,
                SizeModeFactor = new Vector3(-TitleX - RightPaddingX, 0, 0),
            };
            imageTextBox.TextColor = Color.White;
            imageTextBox.TextWeight = "QuavilorOneUI_600";
            imageTextBox.PointSize = Tizen.TV.FLUX.Component.Constant.T36;
            myView.Add(imageTextBox);

            UpdateView(entity);
        }

        public override void Destroy()
        {
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);
            VPTileView.DisposeAndErase<Tizen.TV.FLUX.Component.TextBox>(ref imageTextBox);

            base.Destroy();
        }


        /// <summary>
        /// Only Create calls this within the class, so the title is set once per creation; a
        /// missing title leaves Text null.
        /// </summary>
        private void UpdateView(Entity entity)
        {
            var entityJSON = JObject.Parse(entity?.CurrentElement?.UIJson);
            imageTextBox.Text = entityJSON["title"]?.ToString();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
