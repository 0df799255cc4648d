using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    public partial class TextBox
    {
        /// <summary>The overflow options (OverflowOption) by the names the presets give them.</summary>
        public static class Overflow
        {
            /// <summary>The font shrinks so that the text keeps the box's height (OverFlowOption2).</summary>
            public const int AutoSize = OverFlowOption2;
            /// <summary>The text breaks into more lines and the box grows (OverFlowOption3).</summary>
            public const int LineBreak = OverFlowOption3;
        }

        public static class OverflowTypes
        {
            /// <summary>The label cuts the text off with an ellipsis (OverFlowOption1).</summary>
            public const int Clipping = OverFlowOption1;
        }

        public enum OverflowOptionTypes
        {
            /// <summary>The text breaks into more lines and the box grows downwards (OverFlowOption3).</summary>
            OverflowToBottom = OverFlowOption3,
        }

        public static class OverflowFunctionType
        {
            /// <summary>The text ends in an ellipsis (OverFlowOption1).</summary>
            public const int EllipsisCustom = OverFlowOption1;
        }

        public static class OverflowType
        {
            /// <summary>The text ends in an ellipsis (OverFlowOption1).</summary>
            public const int ELLIPSIS_END = OverFlowOption1;
        }

        /// <summary>Sets the text box's properties by their names (a list's group title: its text and looks).</summary>
        internal void SetProperty(Dictionary<string, object> properties)
        {
            if (properties == null)
            {
                return;
            }
            foreach (var property in properties)
            {
                StateMachine.SetValue(this, property.Key, property.Value);
            }
        }
    }
}
