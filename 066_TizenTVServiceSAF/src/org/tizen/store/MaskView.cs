/*
 * A custom NUI view that draws one image visual, clipped by an alpha mask image, at a fixed
 * absolute size anchored to the left centre of the view. The constructor builds the ImageVisual
 * from the given ImageProperty and turns it into a registered, enabled visual. OnRelayout then
 * reapplies that visual's transform on each layout.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace org.tizen.store
{
	internal  class MaskView : CustomView
	{
		public ImageVisual Image
		{
			get
			{
				return imageVisual;
			}
		}

		private VisualBase imageVisualBase;
        private int imageVisualIndex;
		private ImageVisual imageVisual = new ImageVisual();
        private ImageProperty imageProperty;
		public MaskView(ImageProperty property) : base(typeof(MaskView).Name, CustomViewBehaviour.ViewBehaviourDisableClippingForce)
		{
            imageProperty = property;
            imageVisualIndex = RegisterProperty("StepLeftArrow", new PropertyValue("StepLeftArrow"), PropertyAccessMode.ReadWrite);
            imageVisual.URL = property.URL;
			imageVisual.AlphaMaskURL = property.AlphaMaskURL;
			imageVisual.SizePolicy = VisualTransformPolicyType.Absolute;
			imageVisual.Size = property.Size;
			imageVisual.AnchorPoint = Visual.AlignType.CenterBegin;
	        imageVisual.Origin = Visual.AlignType.CenterBegin;
            
            // The visual is created from the map as set above; OnRelayout later pushes only the
            // transform map.
            imageVisualBase = VisualFactory.Get().CreateVisual(imageVisual.OutputVisualMap);
            RegisterVisual(imageVisualIndex, imageVisualBase);
            EnableVisual(imageVisualIndex, true);
		}

        public override void OnRelayout(Tizen.NUI.Vector2 size,Tizen.NUI.RelayoutContainer container)
        {
            // The size argument is ignored; the visual keeps the fixed ImageProperty.Size.
            imageVisualBase.SetTransformAndSize(imageVisual.OutputTransformMap, imageProperty.Size);
        }

		public struct ImageProperty
        {
            public string URL;
            public string AlphaMaskURL;
            public Tizen.NUI.Size2D Size;
        }
	}
}
