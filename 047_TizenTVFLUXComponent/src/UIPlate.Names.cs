/*
 * Constant names for the plate's state properties, each string spelled exactly like its constant.
 */
namespace Tizen.TV.FLUX.Component
{
    public partial class UIPlate
    {
        /// <summary>The names of the plate's state properties.</summary>
        public static class Property
        {
            public const string Shadow1Visible = "Shadow1Visible";
            public const string Shadow2Visible = "Shadow2Visible";
            public const string InnerShadowVisible = "InnerShadowVisible";
            public const string HighContrastStrokeVisible = "HighContrastStrokeVisible";
        }
    }
}
