using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// A text item
    /// </summary>
    /// <since_tizen> 8 </since_tizen>
    public partial class TextItem : Control
    {
        /// <summary>
        /// Re-applies the layout of the parts that shift with the main icon, chosen per style type.
        /// A None style returns before anything is changed.
        /// </summary>
        private void UpdateComponentsByMainIconEnabled()
        {
            TextItem.TypeState typeState = StyleTypeState();
            TNLog.I("typeState = " + typeState.ToString());

            if (typeState == TextItem.TypeState.None)
            {
                return;
            }

            // Main text is re-laid for every style, and its scroll is refreshed only after its
            // size and position are set.
            this.ApplyMainTextSize();
            this.ApplyMainTextPosition();
            this.UpdateMainTextScroll();

            if (typeState == TextItem.TypeState.WhiteSingleline03
                || typeState == TextItem.TypeState.WhiteSingleline04
                || typeState == TextItem.TypeState.WhiteSingleline05
                || typeState == TextItem.TypeState.WhiteMultiline01
                || typeState == TextItem.TypeState.WhiteMultiline01_Expand
                || typeState == TextItem.TypeState.WhiteMultiline02 || 
                   typeState == TextItem.TypeState.WhiteMultiline03)
            {
                this.ApplySubText1Size();
                this.ApplySubText1Position();
                this.UpdateSubText1Scroll();
            }

            // Sub text 2 is laid out here only for Multiline02 and Multiline03.
            if (typeState == TextItem.TypeState.WhiteMultiline02 || typeState == TextItem.TypeState.WhiteMultiline03)
            {
                this.ApplySubText2Size();
                this.ApplySubText2Position();
                this.UpdateSubText2Scroll();
            }

            // In these styles the check icon's computed position depends on the main icon size, so
            // it has to be recomputed when the main icon changes.
            if (typeState == TextItem.TypeState.WhiteSingleline02
                || typeState == TextItem.TypeState.WhiteSingleline02_Expand
                || typeState == TextItem.TypeState.WhiteSingleline04
                || typeState == TextItem.TypeState.WhiteMultiline01
                || typeState == TextItem.TypeState.WhiteMultiline01_Expand
                || typeState == TextItem.TypeState.WhiteMultiline02 ||
                   typeState == TextItem.TypeState.WhiteMultiline03)
            {
                this.ApplyCheckIconPosition();
            }

            // Icon text is laid out only in Singleline04 and Multiline02.
            if (typeState == TextItem.TypeState.WhiteSingleline04 || typeState == TextItem.TypeState.WhiteMultiline02)
            {
                this.ApplyIconTextSize();
                this.ApplyIconTextPosition();
            }
        }

        /// <summary>
        /// Re-applies the parts whose size depends on the information icon, chosen per style type.
        /// A None style changes nothing.
        /// </summary>
        private void UpdateComponentsByInformationIconEnabled()
        {
            TextItem.TypeState typeState = StyleTypeState();

            if (typeState == TextItem.TypeState.None)
            {
                return;
            }
            // Main text size is refreshed for the single-line styles only, and the multiline
            // styles keep their main text size. Main text position is never re-applied in this
            // method, unlike in UpdateComponentsByMainIconEnabled.
            if (typeState != TextItem.TypeState.WhiteMultiline01
                && typeState != TextItem.TypeState.WhiteMultiline01_Expand
                && typeState != TextItem.TypeState.WhiteMultiline02 &&
                   typeState != TextItem.TypeState.WhiteMultiline03)
            {
                this.ApplyMainTextSize();
                this.UpdateMainTextScroll();
            }

            if (typeState == TextItem.TypeState.WhiteSingleline03
                || typeState == TextItem.TypeState.WhiteSingleline04
                || typeState == TextItem.TypeState.WhiteSingleline05
                || typeState == TextItem.TypeState.WhiteMultiline01
                || typeState == TextItem.TypeState.WhiteMultiline01_Expand)
            {
                this.ApplySubText1Size();
                this.ApplySubText1Position();
                this.UpdateSubText1Scroll();
            }

            // Multiline02 and Multiline03 are absent from the sub text 1 list above, so these
            // branches are their only sub text handling. Multiline02 resizes sub text 1 but
            // repositions only sub text 2. Multiline03 resizes sub text 1 and leaves its position
            // and sub text 2 as they are.
            if (typeState == TextItem.TypeState.WhiteMultiline02)
            {
                this.ApplySubText1Size();
                this.ApplySubText2Size();
                this.ApplySubText2Position();
                this.UpdateSubText1Scroll();
                this.UpdateSubText2Scroll();
            }
            else if (typeState == TextItem.TypeState.WhiteMultiline03)
            {
                this.ApplySubText1Size();
                this.UpdateSubText1Scroll();
            }
        }

        /// <summary>
        /// Places the check icon. Returns without change when the icon or its attributes are
        /// missing.
        /// </summary>
        private void ApplyCheckIconPosition()
        {
            if (checkIcon == null || textItemAttrs.CheckIconAttrs == null)
            {
                return;
            }

			TNLog.I("Apply CheckIcon Position");

            float x = 0.0f;
            float y = 0.0f;
            // An explicit Position from the attributes overrides the computed placement for every
            // style. It is still mirrored below for right-to-left.
            if (textItemAttrs.CheckIconAttrs.Position != null)
            {
                x = textItemAttrs.CheckIconAttrs.Position.X;
                y = textItemAttrs.CheckIconAttrs.Position.Y;
                TNLog.I("CheckIconAttrs.Position, x = " + x.ToString() + ", y = " + y.ToString());
            }
            else
            {
                TextItem.TypeState typeState = this.StyleTypeState();

                // Because && binds tighter than ||, Multiline01 and Multiline01_Expand take this
                // computed placement only with a Large main icon. Singleline02,
                // Singleline02_Expand, Singleline04, Multiline02 and Multiline03 take it whatever
                // the main icon type is. Regrouping the parentheses would change which styles
                // qualify.
                if (typeState == TextItem.TypeState.WhiteSingleline02
                    || typeState == TextItem.TypeState.WhiteSingleline02_Expand
                    || typeState == TextItem.TypeState.WhiteSingleline04
                    || (typeState == TextItem.TypeState.WhiteMultiline01
                        || typeState == TextItem.TypeState.WhiteMultiline01_Expand)
                    && this.mainIconType == TextItem.MainIconTypes.Large ||
                    typeState == TextItem.TypeState.WhiteMultiline02 || typeState == TextItem.TypeState.WhiteMultiline03)
                {
                    // Size2D holds integer sizes, so the row height enters the formula as a whole
                    // number.
                    float backgroundHeight = this.Size2D.Height;

                    // A gap left unset in the attributes counts as 0.
                    float parentGap = 0.0f;
                    if (textItemAttrs.parentGap.HasValue)
                    {
                        parentGap = (float)textItemAttrs.parentGap;
                    }

                    float checkIconGap = 0.0f;
                    if (textItemAttrs.checkIconGap.HasValue)
                    {
                        checkIconGap = (float)textItemAttrs.checkIconGap;
                    }

                    float checkIconWidth = 0.0f;
                    float checkIconHeight = 0.0f;
                    float mainIconWidth = 0.0f;
                    float mainIconHeight = 0.0f;

                    if (textItemAttrs.CheckIconAttrs.Size != null)
                    {
                        checkIconWidth = textItemAttrs.CheckIconAttrs.Size.Width;
                        checkIconHeight = textItemAttrs.CheckIconAttrs.Size.Height;
                    }

                    // The runtime mainIconSize takes precedence over MainIconAttrs.Size. With
                    // neither set, the main icon counts as 0 by 0, and x falls to parentGap -
                    // checkIconWidth - checkIconGap plus check box space.
                    if (this.mainIconSize != null)
                    {
                        mainIconWidth = this.mainIconSize.Width;
                        mainIconHeight = this.mainIconSize.Height;
                        TNLog.I("mainIconSize != null, mainIconWidth = " + mainIconWidth.ToString() + ", mainIconHeight = " + mainIconHeight.ToString());
                    }
                    else if (textItemAttrs.MainIconAttrs != null)
                    {
                        if (textItemAttrs.MainIconAttrs.Size != null)
                        {
                            mainIconWidth = textItemAttrs.MainIconAttrs.Size.Width;
                            mainIconHeight = textItemAttrs.MainIconAttrs.Size.Height;
                            TNLog.I("MainIconAttrs.Size != null, mainIconWidth = " + mainIconWidth.ToString() + ", mainIconHeight = " + mainIconHeight.ToString());
                        }
                    }

                    // The check icon's right edge lands checkIconGap to the left of parentGap +
                    // mainIconWidth, and the space the check box uses shifts it further. Example:
                    // parentGap 20, main icon 80 wide, check icon 30 wide, checkIconGap 4 and no
                    // check box space give x = 20 + 80 - 30 - 4 + 0 = 66.
                    x = parentGap + mainIconWidth - checkIconWidth - checkIconGap + this.UsedSpaceByCheckBox();
                    // The formula takes the top of a main icon centred in the row and puts the
                    // check icon checkIconGap below it. Example: row height 120, main icon 80 high
                    // and gap 4 give y = (120 - 80) / 2 + 4 = 24. A main icon taller than the row
                    // gives a y above the row's top.
                    y = (backgroundHeight - mainIconHeight) / 2.0f + checkIconGap;
                    TNLog.I("x = " + x.ToString() + ", y = " + y.ToString());
                }
                else if ((typeState == TextItem.TypeState.WhiteMultiline01 || typeState == TextItem.TypeState.WhiteMultiline01_Expand) && this.mainIconType == TextItem.MainIconTypes.Small)
                {
                    if (textItemAttrs.checkIconPosition != null)
                    {
                        x = textItemAttrs.checkIconPosition.X;
                        y = textItemAttrs.checkIconPosition.Y;
                    }
                }
            }

            // When no rule matches and no explicit Position is set, the check icon is placed at
            // (0, 0).
            checkIcon.Position = new Position(x, y);

		    // The relayout methods in this file negate PositionX rather than set it, so mirroring
		    // has to come after the assignment above. Because x is rebuilt from the attributes on
		    // every call, the negation starts from the unmirrored value.
		    if (this.uiDirection == UIDirection.Right)
            {
                this.RelayoutCheckIcon();
            }
        }

        /// <summary>
        /// Does nothing until the switch exists, then applies the stored switchState as On or Off.
        /// </summary>
        private void UpdateSwitchState()
        {
            if (this.switchObj == null)
            {
                return;
            }

            TNLog.I("Update Switch state = " + this.switchState.ToString());
            this.switchObj.CurrentState = this.switchState ? Switch.OnOffStates.On : Switch.OnOffStates.Off;
        }

        /// <summary>
        /// A missing slider or a null value leaves the slider unchanged. Min, max and current are
        /// set by separate calls, so the caller decides their order.
        /// </summary>
        private void UpdateSliderMinValue()
        {
            if (this.slider == null || this.sliderMinValue == null)
            {
                return;
            }

		    TNLog.I("Update Slider min value = " + this.sliderMinValue);
            this.slider.MinValue = this.sliderMinValue.Value;
        }

        private void UpdateSliderMaxValue()
        {
            if (this.slider == null || this.sliderMaxValue == null)
            {
                return;
            }

		    TNLog.I("Update Slider max value = " + this.sliderMaxValue);
            this.slider.MaxValue = this.sliderMaxValue.Value;
        }

        private void UpdateSliderCurrentValue()
        {
            if (this.slider == null || this.sliderCurrentValue == null)
            {
                return;
            }

		    TNLog.I("Update Slider current value = " + this.sliderCurrentValue);
            this.slider.CurrentValue = this.sliderCurrentValue.Value;
        }

        /// <summary>
        /// Same rule as for the slider: nothing changes until both the progress bar and the value
        /// exist.
        /// </summary>
        private void UpdateProgressBarMaxValue()
        {
            if (this.progressBarMaxValue == null || this.progressBar == null)
            {
                return;
            }

		    TNLog.I("Update ProgressBar max value = " + this.progressBarMaxValue.Value.ToString());
            this.progressBar.MaxValue = this.progressBarMaxValue.Value;
        }

        private void UpdateProgressBarMinValue()
        {
            if (this.progressBarMinValue == null || this.progressBar == null)
            {
                return;
            }

		    TNLog.I("Update ProgressBar min value = " + this.progressBarMinValue.Value.ToString());
            this.progressBar.MinValue = this.progressBarMinValue.Value;
        }

        private void UpdateProgressBarCurrentValue()
        {
            if (this.progressBarCurrentValue == null || this.progressBar == null)
            {
                return;
            }

		    TNLog.I("Update ProgressBar current value = " + this.progressBarCurrentValue.Value.ToString());
            this.progressBar.CurrentValue = this.progressBarCurrentValue.Value;
        }

        /// <summary>
        /// Only Multiline02 changes progress bar visibility. With the ProgressBar component, the
        /// bar follows focus. With no component, it is always hidden. Any other component type
        /// leaves visibility as it was.
        /// </summary>
        private void UpdateProgressBarByState()
        {
            TextItem.TypeState typeState = this.StyleTypeState();
            if (typeState == TextItem.TypeState.WhiteMultiline02 && this.progressBar != null)
            {
                if (this.componentTypes == TextItem.ComponentTypes.ProgressBar)
                {
                    if (this.isFocused)
                    {
                        this.progressBar.Show();
                    }
                    else
                    {
                        this.progressBar.Hide();
                    }
                }
                else if (this.componentTypes == TextItem.ComponentTypes.None)
                {
                    this.progressBar.Hide();
                }
            }
        }

        /// <summary>
        /// Every call, in either direction, negates PositionX. It must therefore run exactly once
        /// per fresh position or direction change, because two calls in a row put the item back on
        /// its previous side. The Left branch expects PositionX to hold the mirrored value from an
        /// earlier Right call.
        /// </summary>
        private void RelayoutCheckBox()
        {
            if (this.checkBox == null)
            {
                return;
            }

            this.checkBox.PositionUsesPivotPoint = true;

            if (this.uiDirection == UIDirection.Right)
            {
                this.checkBox.ParentOrigin = ParentOrigin.TopRight;
                this.checkBox.PivotPoint = PivotPoint.TopRight;
                // With ParentOrigin and PivotPoint both at TopRight and PositionUsesPivotPoint on,
                // PositionX counts from the parent's right edge. Negating a left inset of 20 into
                // -20 puts the check box's right edge 20 inside the parent's right edge.
                this.checkBox.PositionX = -this.checkBox.PositionX;
            }
            else if (this.uiDirection == UIDirection.Left)
            {
                this.checkBox.ParentOrigin = ParentOrigin.TopLeft;
                this.checkBox.PivotPoint = PivotPoint.TopLeft;
                this.checkBox.PositionX = -this.checkBox.PositionX;
            }
        }

        /// <summary>
        /// Same mirroring as RelayoutCheckBox: each call negates PositionX, so it must run once per
        /// direction change.
        /// </summary>
        private void RelayoutMainIcon()
        {
            if (this.mainIcon == null)
            {
                return;
            }

            this.mainIcon.PositionUsesPivotPoint = true;

            if (this.uiDirection == UIDirection.Right)
            {
                this.mainIcon.ParentOrigin = ParentOrigin.TopRight;
                this.mainIcon.PivotPoint = PivotPoint.TopRight;
                this.mainIcon.PositionX = -this.mainIcon.PositionX;
            }
            else if (this.uiDirection == UIDirection.Left)
            {
                this.mainIcon.ParentOrigin = ParentOrigin.TopLeft;
                this.mainIcon.PivotPoint = PivotPoint.TopLeft;
                this.mainIcon.PositionX = -this.mainIcon.PositionX;
            }
        }

        /// <summary>
        /// Same mirroring as RelayoutCheckBox: each call negates PositionX, so it must run once per
        /// direction change.
        /// </summary>
        private void RelayoutMainText()
        {
            if (this.mainText == null)
            {
                return;
            }

            this.mainText.PositionUsesPivotPoint = true;

            if (this.uiDirection == UIDirection.Right)
            {
                this.mainText.ParentOrigin = ParentOrigin.TopRight;
                this.mainText.PivotPoint = PivotPoint.TopRight;
                this.mainText.PositionX = -this.mainText.PositionX;
            }
            else if (this.uiDirection == UIDirection.Left)
            {
                this.mainText.ParentOrigin = ParentOrigin.TopLeft;
                this.mainText.PivotPoint = PivotPoint.TopLeft;
                this.mainText.PositionX = -this.mainText.PositionX;
            }
        }

        /// <summary>
        /// Same mirroring as RelayoutCheckBox: each call negates PositionX, so it must run once per
        /// direction change.
        /// </summary>
        private void RelayoutSubText1()
        {
            if (this.subText1 == null)
            {
                return;
            }

            this.subText1.PositionUsesPivotPoint = true;

            if (this.uiDirection == UIDirection.Right)
            {
                this.subText1.ParentOrigin = ParentOrigin.TopRight;
                this.subText1.PivotPoint = PivotPoint.TopRight;
                this.subText1.PositionX = -this.subText1.PositionX;
            }
            else if (this.uiDirection == UIDirection.Left)
            {
                this.subText1.ParentOrigin = ParentOrigin.TopLeft;
                this.subText1.PivotPoint = PivotPoint.TopLeft;
                this.subText1.PositionX = -this.subText1.PositionX;
            }
        }

        /// <summary>
        /// To represent background image attributes
        /// </summary> 
        /// <since_tizen> 8 </since_tizen>
        public class BGImageAttributes : ViewAttributes
        {
            /// <summary>
            /// URL array of BG (in normal/selected/label state)
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public string[] URLArray = new string[3];

            /// <summary>
            /// Border array of BG image
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public Vector4[] Border = new Vector4[3];

            /// <summary>
            /// Border of 9-Patch array of BG image
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public Vector4[] BorderFor9Patch = new Vector4[3];

            /// <summary>
            /// Constructor
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public BGImageAttributes() : base()
            {
            }

            /// <summary>
            /// Copy constructor
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public BGImageAttributes(TextItem.BGImageAttributes attrs) : base(attrs)
            {
                // A null source leaves the three-slot arrays of nulls from the field initializers.
                if (attrs == null)
                {
                    return;
                }

                if (attrs.URLArray != null)
                {
                    // Slot references are copied into this object's own arrays, so putting a new
                    // value in a slot of the copy leaves the source's slot alone. Only indices 0
                    // to 2 are read, matching the three-slot arrays.
                    this.URLArray[0] = attrs.URLArray[0];
                    this.URLArray[1] = attrs.URLArray[1];
                    this.URLArray[2] = attrs.URLArray[2];
                }

                if (attrs.Border != null)
                {
                    this.Border[0] = attrs.Border[0];
                    this.Border[1] = attrs.Border[1];
                    this.Border[2] = attrs.Border[2];
                }

                if (attrs.BorderFor9Patch != null)
                {
                    this.BorderFor9Patch[0] = attrs.BorderFor9Patch[0];
                    this.BorderFor9Patch[1] = attrs.BorderFor9Patch[1];
                    this.BorderFor9Patch[2] = attrs.BorderFor9Patch[2];
                }
            }

            /// <summary>
            /// Clone method
            /// </summary>
            /// <returns>New TextItem.BGImageAttributes object with this object members' value</returns>
            /// <since_tizen> 8 </since_tizen>
            public override ViewAttributes Clone()
            {
                return new TextItem.BGImageAttributes(this);
            }
        }

        /// <summary>
        /// To represent information icon attributes
        /// </summary> 
        /// <since_tizen> 8 </since_tizen>
        public class InformationIconAttributes
        {
            /// <summary>
            /// Array of Image attributes array for Information Icon (in normal/focused/dim/selected state)
            /// </summary>
            /// <since_tizen> 8 </since_tizen>  
            public ImageAttributes[] IconAttributesArray = new ImageAttributes[4];

            /// <summary>
            /// Constructor
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public InformationIconAttributes()
            {
                // Each of the four states gets its own ImageAttributes, so no slot is null after
                // default construction.
                for (int i = 0; i < 4; i++)
                {
                    this.IconAttributesArray[i] = new ImageAttributes();
                }
            }

            /// <summary>
            /// Copy constructor
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public InformationIconAttributes(TextItem.InformationIconAttributes attrs)
            {
                // With a null source, the copy keeps four null slots, unlike the default
                // constructor, which fills every slot.
                if (attrs == null)
                {
                    return;
                }

                if (attrs.IconAttributesArray != null)
                {
                    int length = attrs.IconAttributesArray.Length;

                    // The destination has four slots (normal, focused, dim, selected), so a longer
                    // source array is cut to four. Slots beyond a shorter source stay null.
                    if (length > 4)
                    {
                        length = 4;
                    }

                    if (length > 0)
                    {
                        for (int i = 0; i < length; i++)
                        {
                            // In a freshly built copy every slot starts null, because this
                            // constructor does not chain to the default one that fills the array.
                            // A null source slot becomes a blank ImageAttributes, and a non-null
                            // one is replaced by its clone. If Clone returns something other than
                            // ImageAttributes, the cast leaves that slot null.
                            if (this.IconAttributesArray[i] == null)
                            {
                                this.IconAttributesArray[i] = new ImageAttributes();
                            }

                            if (attrs.IconAttributesArray[i] != null)
                            {
                                this.IconAttributesArray[i] = attrs.IconAttributesArray[i].Clone() as ImageAttributes;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Clone method
            /// </summary>
            /// <returns>New TextItem.InformationIconAttributes object with this object members' value</returns>
            /// <since_tizen> 8 </since_tizen>
            public virtual TextItem.InformationIconAttributes Clone()
            {
                return new TextItem.InformationIconAttributes(this);
            }
        }

        /// <summary>
        /// To represent progress bar attributes
        /// </summary> 
        /// <since_tizen> 8 </since_tizen>
        public class ProgressBarViewAttributes : ViewAttributes
        {
            /// <summary>
            /// Attributes of the ProgressBar
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public ProgressBar.Attributes ProgressBarAttrs = null;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public ProgressBarViewAttributes() : base()
            {
            }

            /// <summary>
            /// Copy constructor
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public ProgressBarViewAttributes(TextItem.ProgressBarViewAttributes attrs) : base(attrs)
            {
                if (attrs == null)
                {
                    return;
                }

                if (attrs.ProgressBarAttrs != null)
                {
                    this.ProgressBarAttrs = attrs.ProgressBarAttrs.Clone() as ProgressBar.Attributes;
                    if (this.ProgressBarAttrs == null)
                    {
                        this.ProgressBarAttrs = new ProgressBar.Attributes();
                    }
                }
            }

            /// <summary>
            /// Clone method
            /// </summary>
            /// <returns>New TextItem.ProgressBarViewAttributes object with this object members' value</returns>
            /// <since_tizen> 8 </since_tizen>
            public override ViewAttributes Clone()
            {
                return new TextItem.ProgressBarViewAttributes(this);
            }
        }

        /// <summary>
        /// To represent switch attributes
        /// </summary> 
        /// <since_tizen> 8 </since_tizen>
        public class SwitchViewAttributes : ViewAttributes
        {
            /// <summary>
            /// Attributes of the Switch
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public Switch.Attributes SwitchAttrs = null;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public SwitchViewAttributes() : base()
            {
            }

            /// <summary>
            /// Copy constructor
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public SwitchViewAttributes(TextItem.SwitchViewAttributes attrs) : base(attrs)
            {
                if (attrs == null)
                {
                    return;
                }

                if (attrs.SwitchAttrs != null)
                {
                    this.SwitchAttrs = attrs.SwitchAttrs.Clone() as Switch.Attributes;
                    if (this.SwitchAttrs == null)
                    {
                        this.SwitchAttrs = new Switch.Attributes();
                    }
                }
            }

            /// <summary>
            /// Clone method
            /// </summary>
            /// <returns>New TextItem.SwitchViewAttributes object with this object members' value</returns>
            /// <since_tizen> 8 </since_tizen>
            public override ViewAttributes Clone()
            {
                return new TextItem.SwitchViewAttributes(this);
            }
        }

        /// <summary>
        /// To represent slider attributes
        /// </summary> 
        /// <since_tizen> 8 </since_tizen>
        public class SliderViewAttributes : ViewAttributes
        {
            /// <summary>
            /// Attributes of the Slider
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public Slider.Attributes SliderAttrs = null;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public SliderViewAttributes() : base()
            {
            }

            /// <summary>
            /// Copy constructor
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public SliderViewAttributes(TextItem.SliderViewAttributes attrs) : base(attrs)
            {
                if (attrs == null)
                {
                    return;
                }

                if (attrs.SliderAttrs != null)
                {
                    this.SliderAttrs = attrs.SliderAttrs.Clone() as Slider.Attributes;
                    if (this.SliderAttrs == null)
                    {
                        this.SliderAttrs = new Slider.Attributes();
                    }
                }
            }

            /// <summary>
            /// Clone method
            /// </summary>
            /// <returns>New TextItem.SliderViewAttributes object with this object members' value</returns>
            /// <since_tizen> 8 </since_tizen>
            public override ViewAttributes Clone()
            {
                return new TextItem.SliderViewAttributes(this);
            }
        }

        /// <summary>
        /// To represent check box attributes
        /// </summary> 
        /// <since_tizen> 8 </since_tizen>
        public class CheckBoxViewAttributes : ViewAttributes
        {
            /// <summary>
            /// Attributes of the CheckBox
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public CheckBox.Attributes CheckBoxAttrs = null;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public CheckBoxViewAttributes() : base()
            {
            }

            /// <summary>
            /// Copy constructor
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public CheckBoxViewAttributes(TextItem.CheckBoxViewAttributes attrs) : base(attrs)
            {
                if (attrs == null)
                {
                    return;
                }

                if (attrs.CheckBoxAttrs != null)
                {
                    // A Clone result that is not CheckBox.Attributes becomes null through the cast
                    // and is replaced by blank attributes. A copy made from a source with check
                    // box attributes therefore always has some.
                    this.CheckBoxAttrs = attrs.CheckBoxAttrs.Clone() as CheckBox.Attributes;
                    if (this.CheckBoxAttrs == null)
                    {
                        this.CheckBoxAttrs = new CheckBox.Attributes();
                    }
                }
            }

            /// <summary>
            /// Clone method
            /// </summary>
            /// <returns>New TextItem.CheckBoxViewAttributes object with this object members' value</returns>
            /// <since_tizen> 8 </since_tizen>
            public override ViewAttributes Clone()
            {
                return new TextItem.CheckBoxViewAttributes(this);
            }
        }

        /// <summary>
        /// To represent animation attributes
        /// </summary> 
        /// <since_tizen> 8 </since_tizen>
        public class AnimationAttributes
        {
            /// <summary>
            /// Duration in which the focused perform scale property
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public uint? FocusedInScaleDuration = null;

            /// <summary>
            /// Duration in which the focused perform opacity property
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public uint? FocusedInOpacityDuration = null;

            /// <summary>
            /// Duration in which the un-focused perform scale property
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public uint? FocusedOutScaleDuration = null;

            /// <summary>
            /// Duration in which the un-focused perform opacity property
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public uint? FocusedOutOpacityDuration = null;

            /// <summary>
            /// Indicates to scale focused to defined value
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public float? FocusInScale = null;

            /// <summary>
            /// Indicates to scale outside to defined value
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public float? FocusOutScale = null;

            /// <summary>
            /// Indicates to control opacity inside to defined value
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public float? FocusInOpacity = null;

            /// <summary>
            /// Indicates to control opacity outside to defined value
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public float? FocusOutOpacity = null;

            /// <summary>
            /// Indicates time to apply dim opacity
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public uint? DimOpacityDuration = null;

            /// <summary>
            /// Indicates dim in opacity
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public float? DimInOpacity = null;

            /// <summary>
            /// Indicates dim opacity
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public float? DimOutOpacity = null;

            /// <summary>
            /// Indicates first application time of selected animation
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public uint? SelectedDurationFirst = null;

            /// <summary>
            /// Indicates second application time of the selected animation (Minus time of the selected out offset)
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public uint? SelectedDurationSecond = null;

            /// <summary>
            /// Indicates first scaling size of selected animation
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public float? SelectedScaleFirst = null;

            /// <summary>
            /// Indicates second scaling size of selected animation (Minus first scaling size)
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public float? SelectedScaleSecond = null;

            /// <summary>
            /// Indicates opacity of selected in animation
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public float? SelectedInOpacity = null;

            /// <summary>
            /// Indicates opacity of selected out animation
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public float? SelectedOutOpacity = null;

            /// <summary>
            /// Indicates X offset of selected animation
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public float? SelectedInOffsetX = null;

            /// <summary>
            /// Indicates X offset of the selected out animation (absolute value, signed value is not needed)
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public float? SelectedOutOffsetX = null;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public AnimationAttributes()
            {
            }

            /// <summary>
            /// Copy constructor
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public AnimationAttributes(TextItem.AnimationAttributes attrs)
            {
                if (attrs == null)
                {
                    return;
                }

                // All members are nullable value types, so the copy is independent of the source.
                // Null means the value is unset and stays null in the copy.
                this.FocusedInScaleDuration = attrs.FocusedInScaleDuration;
                this.FocusedInOpacityDuration = attrs.FocusedInOpacityDuration;
                this.FocusedOutScaleDuration = attrs.FocusedOutScaleDuration;
                this.FocusedOutOpacityDuration = attrs.FocusedOutOpacityDuration;
                this.FocusInScale = attrs.FocusInScale;
                this.FocusOutScale = attrs.FocusOutScale;
                this.FocusInOpacity = attrs.FocusInOpacity;
                this.FocusOutOpacity = attrs.FocusOutOpacity;
                this.DimOpacityDuration = attrs.DimOpacityDuration;
                this.DimInOpacity = attrs.DimInOpacity;
                this.DimOutOpacity = attrs.DimOutOpacity;
                this.SelectedDurationFirst = attrs.SelectedDurationFirst;
                this.SelectedDurationSecond = attrs.SelectedDurationSecond;
                this.SelectedScaleFirst = attrs.SelectedScaleFirst;
                this.SelectedScaleSecond = attrs.SelectedScaleSecond;
                this.SelectedInOpacity = attrs.SelectedInOpacity;
                this.SelectedOutOpacity = attrs.SelectedOutOpacity;
                this.SelectedInOffsetX = attrs.SelectedInOffsetX;
                this.SelectedOutOffsetX = attrs.SelectedOutOffsetX;
            }

            /// <summary>
            /// Clone method
            /// </summary>
            /// <returns>New TextItem.AnimationAttributes object with this object members' value</returns>
            /// <since_tizen> 8 </since_tizen>
            public virtual TextItem.AnimationAttributes Clone()
            {
                return new TextItem.AnimationAttributes(this);
            }
        }

        /// <summary>
        /// To represent attributes
        /// </summary> 
        /// <since_tizen> 8 </since_tizen>
        public partial class Attributes : Control.Attributes
        {
            /// <summary>
            /// Background image attributes array
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public TextItem.BGImageAttributes BGImageAttrs = null;

            /// <summary>
            /// List line image attributes array
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public ImageAttributes ListLineImageAttrs = null;

            /// <summary>
            /// Main icon image attributes array
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public ImageAttributes MainIconAttrs = null;

            /// <summary>
            /// Main text attributes array
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public TextAttributes MainTextAttrs = null;

            /// <summary>
            /// Sub text 1 attributes array
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public TextAttributes SubText1Attrs = null;

            /// <summary>
            /// Sub text 2 attributes array
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public TextAttributes SubText2Attrs = null;

            /// <summary>
            /// Icon text attributes array
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public TextAttributes IconTextAttrs = null;

            /// <summary>
            /// Check icon image attributes array
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public ImageAttributes CheckIconAttrs = null;

            /// <summary>
            /// Information icon attributes
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public TextItem.InformationIconAttributes InformationIconAttrs = null;

            /// <summary>
            /// Progress bar view attributes array
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public TextItem.ProgressBarViewAttributes ProgressBarViewAttrs = null;

            /// <summary>
            /// Switch view attributes array
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public TextItem.SwitchViewAttributes SwitchViewAttrs = null;

            /// <summary>
            /// Slider view attributes array
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public TextItem.SliderViewAttributes SliderViewAttrs = null;

            /// <summary>
            /// Check box view attributes array
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public TextItem.CheckBoxViewAttributes CheckBoxViewAttrs = null;

            /// <summary>
            /// Animation attributes
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public TextItem.AnimationAttributes AnimationAttrs = null;

            internal TextItem.TypeState? typeState = null;

            /// <summary>
            /// Where the check icon position is computed, a null gap counts as 0.
            /// </summary>
            internal float? parentGap = null;
            internal float? siblingGap = null;
            internal float? siblingGap2 = null;

            /// <summary>
            /// (Fixed) Gap between main area components and information icon
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            internal float? informationGap = null;

            /// <summary>
            /// Main text style. If this value is set, then main text attributes will follow the selected text style.
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            internal string mainTextStyle = null;

            /// <summary>
            /// Sub text1 style (For Idea-new). If this value is set, then sub text1 attributes will follow the selected text style.
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            internal string subText1Style = null;

            /// <summary>
            /// Sub text2 style. If this value is set, then sub text2 attributes will follow the selected text style.
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            internal string subText2Style = null;

            /// <summary>
            /// Icon text style. If this value is set, then icon text attributes will follow the selected text style.
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            internal string iconTextStyle = null;

            /// <summary>
            /// Text area ratio
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            internal float? textAreaRatio = null;

            /// <summary>
            /// Main-Sub text attributes gap
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            internal float? mainSubTextGap = null;

            /// <summary>
            /// Main and Icon text attributes gap
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            internal float? iconTextGap = null;

            /// <summary>
            /// Gap between main area components and check icon
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            internal float? checkIconGap = null;

            /// <summary>
            /// Enlarge state
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            internal bool? enlargeState = null;

            /// <summary>
            /// High contrast state
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            internal bool? highContrastState = null;

            /// <summary>
            /// Main text height
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            internal float? mainTextHeight = null;

            /// <summary>
            /// Sub text 1 height
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            internal float? subText1Height = null;

            /// <summary>
            /// Check Icon (button) width
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            internal float? checkIconWidth = null;

            /// <summary>
            /// Read only for Multiline01 styles with a Small main icon, where it replaces the
            /// computed check icon position.
            /// </summary>
            internal Position checkIconPosition = null;

            /// <summary>
            /// BG color in selected state (optional) (Precede when user wants to change by configuration of the view attributes)
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            internal Color bgColorForSelectedOptional = null;

            /// <summary>
            /// BG image URL in normal state (optional) (Precede when user wants to change by configuration of the view attributes)
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            internal string normalOptionalURL = null;

            /// <summary>
            /// Border of the normal optional BG image (Precede when user wants to change by configuration of the view attributes)
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            internal Vector4 normalOptionalBorder = null;

            /// <summary>
            /// Border of 9-patch of the normal optional BG image (Precede when user wants to change by configuration of the view attributes)
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            internal Vector4 normalOptionalBorderFor9Patch = null;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public Attributes()
            {
            }
        }
    }
}
