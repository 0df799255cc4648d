/*
 * Lays out the child views of a TextItem and keeps them in sync, using the parsed attribute object
 * textItemAttrs and the item's state fields. The child views are the check icon, the information
 * icons, one progress bar, switch or slider chosen by componentTypes, the check box and the
 * animations. Each Apply method reads optional sizes, positions and resource URLs from
 * textItemAttrs, skips any part that is null, and writes the result into the matching child view.
 * When uiDirection is RTL, it calls the matching Relayout method last, after those values are
 * written. Showing or hiding the check box then triggers a repositioning of the main icon, texts
 * and check icon, because their x offsets include the space the check box uses.
 */
using System.Linq;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Accessibility;


namespace Tizen.TV.NUI
{
    public partial class TextItem : Control
    {
        //////////  Private  //////////

        /// <summary>
        /// Update CheckIcon opacity depended on TypeState and selected state
        /// </summary>
        private void UpdateCheckIconOpacity()
        {
            // With no check icon there is nothing to update, so the method returns before reading
            // the style or the selection state.
            if (this.checkIcon == null)
            {
                return;
            }

            TypeState styleTypeState = StyleTypeState();
            // Optional selection in any of the three expand styles forces the icon invisible,
            // whatever isSelected says; for example, Optional with WhiteSingleline02_Expand and a
            // selected item still gives opacity 0. In every other combination the opacity mirrors
            // isSelected.
            if (this.selectedType == SelectedTypes.Optional &&
                (styleTypeState == TypeState.WhiteSingleline01_Expand
                || styleTypeState == TypeState.WhiteSingleline02_Expand
                || styleTypeState == TypeState.WhiteMultiline01_Expand))
            {
                this.checkIcon.Opacity = 0.0f;
            }
            else
            {
                TNLog.I("isSelected = " + this.isSelected, "UpdateCheckIconOpacity");

                // The icon is only made transparent, never removed, so a later call can bring it
                // back by setting the opacity to 1.
                if (this.isSelected == true)
                {
                    this.checkIcon.Opacity = 1.0f;
                }
                else
                {
                    this.checkIcon.Opacity = 0.0f;
                }
            }

        }

        /// <summary>
        /// Apply informationIcon
        /// </summary>
        private void ApplyInformationIcon()
        {
            // If the icon attribute object or the default URL array is null, or either of the null
            // checks below fails, nothing is applied, and the RTL relayout at the end is skipped
            // too.
            if (this.textItemAttrs.InformationIconAttrs == null
                || this.informationIconURLArray == null)
            {
                return;
            }

            if (this.informationIconArray == null)
            {
                return;
            }

            if (this.textItemAttrs.InformationIconAttrs.IconAttributesArray == null)
            {
                return;
            }

            // The loop bound comes from the icon view array, and index i reads IconAttributesArray
            // and informationIconURLArray at the same position, so the three arrays are paired by
            // index.
            int iconArrayLength = this.informationIconArray.Length;
            TNLog.I("Apply InformationIcon, iconArrayLength = " + iconArrayLength, "ApplyInformationIcon");

            for (int i = 0; i < iconArrayLength; i++)
            {
                // A null icon view or a null attribute entry skips only that index; the remaining
                // icons are still processed.
                if (this.informationIconArray[i] != null)
                {
                    if (this.textItemAttrs.InformationIconAttrs.IconAttributesArray[i] != null)
                    {
                        if (this.textItemAttrs.InformationIconAttrs.IconAttributesArray[i].Size != null)
                        {
                            float width = this.textItemAttrs.InformationIconAttrs.IconAttributesArray[i].Size.Width;
                            float height = this.textItemAttrs.InformationIconAttrs.IconAttributesArray[i].Size.Height;
                            TNLog.I("width = " + width + ", height = " + height, "ApplyInformationIcon");

                            // Size and position are each optional per icon, and an icon with no
                            // value keeps the one it already had. The cast truncates the float, so
                            // a width of 32.9 becomes 32.
                            this.informationIconArray[i].Size2D = new Size2D((int)width, (int)height);
                        }

                        // update position
                        if (this.textItemAttrs.InformationIconAttrs.IconAttributesArray[i].Position != null)
                        {
                            float x = this.textItemAttrs.InformationIconAttrs.IconAttributesArray[i].Position.X;
                            float y = this.textItemAttrs.InformationIconAttrs.IconAttributesArray[i].Position.Y;
                            TNLog.I("x = " + x + ", y = " + y, "ApplyInformationIcon");

                            this.informationIconArray[i].Position = new Position(x, y);
                        }

                        // update resource
                        if (this.textItemAttrs.InformationIconAttrs.IconAttributesArray[i].ResourceURL == null)
                        {
                            // for default
                            string resourceURLForDefault = this.informationIconURLArray[i];
                            TNLog.I("informationIconURLArray, i = " + i + ", url = " + resourceURLForDefault, "ApplyInformationIcon");
                            if (resourceURLForDefault != null)
                            {
                                this.informationIconArray[i].SetImage(resourceURLForDefault);
                            }
                        }
                        else
                        {
                            // update tuning resource
                            string tuningResourceURL = this.textItemAttrs.InformationIconAttrs.IconAttributesArray[i].ResourceURL;
                            TNLog.I("IconAttributesArray, i = " + i + ", ResourceURL = " + tuningResourceURL, "ApplyInformationIcon");
                            this.informationIconArray[i].SetImage(tuningResourceURL);
                        }
                    }
                }
            }

            // If direction is set as RTL ,relayout InformationIcon
            if (this.uiDirection == UIDirection.RTL)
            {
                // Runs once, after every icon has been sized and positioned. If it ran earlier,
                // the Position assignments in the loop would overwrite what it changed.
                RelayoutInformationIcon();
            }
        }

        /// <summary>
        /// Apply components:ProgressBar, Slider, Switch
        /// 1.Create component
        /// 2.Apply Attributes of component for parsed attributes
        /// 3.Apply size, position of component
        /// </summary>
        private void ApplyComponents()
        {
            // Order matters here. ApplyComponentCommonAttrs calls the Initialize methods and sets
            // the geometry, while ApplyComponentsSelfAttrs only writes values into components that
            // are already non-null.
            TNLog.I("Apply Components", "ApplyComponents");

            // update common attrs
            ApplyComponentCommonAttrs();

            // update self attrs
            ApplyComponentsSelfAttrs();

            // update for WhiteSingleline06
            TypeState typeState = StyleTypeState();
            // In the WhiteSingleline06 style the main text size and its scrolling are recomputed
            // after the component geometry has been set.
            if (typeState == TypeState.WhiteSingleline06)
            {
                ApplyMainTextSize();
                UpdateMainTextScroll();
            }

            // Called last, so the progress bar update sees the attributes and values just applied.
            UpdateProgressBarByState();
        }

        /// <summary>
        /// Apply Common attributes, called by ApplyComponents
        /// 1.Apply size, position of component
        /// </summary>
        private void ApplyComponentCommonAttrs()
        {
            TNLog.I("Apply Components size & position, componentTypes = " + componentTypes, "ApplyComponentCommonAttrs");

            // The geometry starts at zero. The branch for the current componentTypes fills width,
            // height, x and y from that component's view attributes, and the shared block near the
            // end writes them into the component.
            float width = 0.0f;
            float height = 0.0f;
            float x = 0.0f;
            float y = 0.0f;

            // update position of ProgressBar
            TypeState typeState = StyleTypeState();
            // WhiteMultiline02 with a progress bar takes its own path. Size and position are
            // applied straight away and only when present, componentWidth is ignored, and the
            // method returns before the shared code.
            if (typeState == TypeState.WhiteMultiline02 &&
                componentTypes == ComponentTypes.ProgressBar)
            {
                // for WhiteMultiline02(with ProgressBar)
                if (this.textItemAttrs.ProgressBarViewAttrs != null)
                {
                    // Initialization runs first, and progressBar is then checked for null again
                    // before each of the three steps.
                    InitializeProgressBar();
                    if (this.progressBar != null)
                    {
                        if (this.textItemAttrs.ProgressBarViewAttrs.ProgressBarAttrs != null)
                        {
                            TNLog.I("ProgressBar, Update(Attributes)", "ApplyComponentCommonAttrs");
                            // The custom progress bar attributes are applied before the explicit
                            // Size2D and Position below, so those two assignments come afterwards.
                            this.progressBar.Update(this.textItemAttrs.ProgressBarViewAttrs.ProgressBarAttrs);
                        }
                    }

                    if (this.progressBar != null)
                    {
                        if (this.textItemAttrs.ProgressBarViewAttrs.Size != null)
                        {
                            width = this.textItemAttrs.ProgressBarViewAttrs.Size.Width;
                            height = this.textItemAttrs.ProgressBarViewAttrs.Size.Height;
                            TNLog.I("ProgressBar for WhiteMultiline02, width = " + width + ", height = " + height, "ApplyComponentCommonAttrs");
                            this.progressBar.Size2D = new Size2D((int)width, (int)height);
                        }
                    }

                    if (this.progressBar != null)
                    {
                        if (this.textItemAttrs.ProgressBarViewAttrs.Position != null)
                        {
                            x = this.textItemAttrs.ProgressBarViewAttrs.Position.X;
                            y = this.textItemAttrs.ProgressBarViewAttrs.Position.Y;
                            TNLog.I("ProgressBar for WhiteMultiline02, x = " + x + ", y = " + y, "ApplyComponentCommonAttrs");
                            this.progressBar.Position = new Position(x, y);
                        }
                    }

                    // If direction is set as RTL ,relayout ProgressBar
                    if (this.uiDirection == UIDirection.RTL)
                    {
                        RelayoutProgressBar();
                    }
                }

                // Returning here skips the componentWidth override and the shared apply block for
                // this style.
                return;
            }

            // For others
            if (componentTypes == ComponentTypes.ProgressBar)
            {
                // In this path the values are only collected into locals. A missing Size or
                // Position leaves those locals at 0, so the component is later sized or placed at
                // 0 unless componentWidth overrides them.
                if (this.textItemAttrs.ProgressBarViewAttrs != null)
                {
                    // for attributes of ProgressBar for tuning
                    InitializeProgressBar();
                    if (this.progressBar != null)
                    {
                        if (this.textItemAttrs.ProgressBarViewAttrs.ProgressBarAttrs != null)
                        {
                            TNLog.I("ProgressBar, Update(Attributes)", "ApplyComponentCommonAttrs");
                            this.progressBar.Update(this.textItemAttrs.ProgressBarViewAttrs.ProgressBarAttrs);
                        }
                    }

                    if (this.textItemAttrs.ProgressBarViewAttrs.Size != null)
                    {
                        width = this.textItemAttrs.ProgressBarViewAttrs.Size.Width;
                        height = this.textItemAttrs.ProgressBarViewAttrs.Size.Height;
                        TNLog.I("ProgressBar, width = " + width + ", height = " + height, "ApplyComponentCommonAttrs");
                    }

                    if (this.textItemAttrs.ProgressBarViewAttrs.Position != null)
                    {
                        x = this.textItemAttrs.ProgressBarViewAttrs.Position.X;
                        y = this.textItemAttrs.ProgressBarViewAttrs.Position.Y;
                        TNLog.I("ProgressBar, x = " + x + ", y = " + y, "ApplyComponentCommonAttrs");
                    }
                }
            }
            else if (componentTypes == ComponentTypes.Switch)
            {
                // The switch follows the same pattern as the progress bar: initialize, apply any
                // custom attributes, then collect size and position.
                if (this.textItemAttrs.SwitchViewAttrs != null)
                {
                    // for attributes of Switch for tuning
                    InitializeSwitch();
                    if (this.switchObj != null)
                    {
                        if (this.textItemAttrs.SwitchViewAttrs.SwitchAttrs != null)
                        {
                            TNLog.I("Switch, Update(Attributes)", "ApplyComponentCommonAttrs");
                            this.switchObj.Update(this.textItemAttrs.SwitchViewAttrs.SwitchAttrs);
                        }
                    }

                    if (this.textItemAttrs.SwitchViewAttrs.Size != null)
                    {
                        width = this.textItemAttrs.SwitchViewAttrs.Size.Width;
                        height = this.textItemAttrs.SwitchViewAttrs.Size.Height;
                        TNLog.I("Switch, width = " + width + ", height = " + height, "ApplyComponentCommonAttrs");
                    }

                    if (this.textItemAttrs.SwitchViewAttrs.Position != null)
                    {
                        x = this.textItemAttrs.SwitchViewAttrs.Position.X;
                        y = this.textItemAttrs.SwitchViewAttrs.Position.Y;
                        TNLog.I("Switch, x = " + x + ", y = " + y, "ApplyComponentCommonAttrs");
                    }
                }
            }
            else if (componentTypes == ComponentTypes.Slider)
            {
                if (this.textItemAttrs.SliderViewAttrs != null)
                {
                    // The slider's custom attributes are not applied here. Unlike the progress bar
                    // and switch, they are applied after its size and position in the shared block
                    // below.
                    InitializeSlider();

                    if (this.textItemAttrs.SliderViewAttrs.Size != null)
                    {
                        width = this.textItemAttrs.SliderViewAttrs.Size.Width;
                        height = this.textItemAttrs.SliderViewAttrs.Size.Height;
                        TNLog.I("Slider, width = " + width + ", height = " + height, "ApplyComponentCommonAttrs");
                    }

                    if (this.textItemAttrs.SliderViewAttrs.Position != null)
                    {
                        x = this.textItemAttrs.SliderViewAttrs.Position.X;
                        y = this.textItemAttrs.SliderViewAttrs.Position.Y;
                        TNLog.I("Slider, x = " + x + ", y = " + y, "ApplyComponentCommonAttrs");
                    }
                }
            }

            // setup width, position for common
            if (componentWidth.HasValue)
            {
                // componentWidth replaces only the width. The height still comes from the view
                // attributes, or stays 0 if they had no Size.
                width = componentWidth.Value;
                TNLog.I("componentWidth = " + width, "ApplyComponentCommonAttrs");

                // override position from style
                TypeState type = StyleTypeState();
                // When the style type state is not the enum default, the attribute position is
                // replaced so the component sits at the item's right edge and is centred
                // vertically. For example, an item of 1000x100 with parentGap 40, componentWidth
                // 200 and height 60 gives x = 1000 - 40 - 200 = 760 and y = (100 - 60) / 2 = 20.
                if (type != default(TypeState))
                {
                    float itemWidth = Size2D.Width;
                    float itemHeight = Size2D.Height;

                    float marginRight = 0.0f;
                    // Without parentGap the right margin is 0, so the component's right edge lines
                    // up with the item's right edge.
                    if (this.textItemAttrs.parentGap != null)
                    {
                        marginRight = this.textItemAttrs.parentGap.Value;
                        TNLog.I("parentGap = " + marginRight, "ApplyComponentCommonAttrs");
                    }

                    x = itemWidth - marginRight - width;
                    y = (itemHeight - height) / 2;
                    TNLog.I("update Position for style, x = " + x + ", y = " + y + ", componentTypes = " + componentTypes, "ApplyComponentCommonAttrs");
                }
            }

            // Shared apply step for the component that was collected. The size is cast to int,
            // which truncates, while the position keeps its float values.
            if (componentTypes == ComponentTypes.ProgressBar)
            {
                if (this.progressBar != null)
                {
                    TNLog.I("Apply ProgressBar", "ApplyComponentCommonAttrs");
                    this.progressBar.Size2D = new Size2D((int)width, (int)height);
                    this.progressBar.Position = new Position(x, y);

                    // If direction is set as RTL ,relayout ProgressBar
                    if (this.uiDirection == UIDirection.RTL)
                    {
                        // The relayout runs after Size2D and Position are written; the other way
                        // round, those assignments would overwrite its result.
                        RelayoutProgressBar();
                    }
                }
            }
            else if (componentTypes == ComponentTypes.Switch)
            {
                if (this.switchObj != null)
                {
                    TNLog.I("Apply Switch", "ApplyComponentCommonAttrs");
                    this.switchObj.Size2D = new Size2D((int)width, (int)height);
                    this.switchObj.Position = new Position(x, y);

                    // If direction is set as RTL ,relayout Switch
                    if (this.uiDirection == UIDirection.RTL)
                    {
                        // Same rule as for the progress bar: mirror the switch only after its
                        // final size and position are set.
                        RelayoutSwitch();
                    }
                }
            }
            else if (componentTypes == ComponentTypes.Slider)
            {
                if (this.slider != null)
                {
                    TNLog.I("Apply Slider", "ApplyComponentCommonAttrs");
                    this.slider.Size2D = new Size2D((int)width, (int)height);
                    this.slider.Position = new Position(x, y);

                    // If direction is set as RTL ,relayout Slider
                    if (this.uiDirection == UIDirection.RTL)
                    {
                        // Same rule for the slider, which is mirrored before its custom attributes
                        // are applied.
                        RelayoutSlider();
                    }

                    // The slider's custom attributes come after its size, position and RTL
                    // relayout; this is the reverse of the progress bar and switch, whose
                    // attributes are applied first.
                    if (this.textItemAttrs.SliderViewAttrs != null)
                    {
                        // if slider custom attrs exist, modify some
                        if (this.textItemAttrs.SliderViewAttrs.SliderAttrs != null)
                        {
                            TNLog.I("Slider, Update(Attributes)", "ApplyComponentCommonAttrs");
                            this.slider.Update(this.textItemAttrs.SliderViewAttrs.SliderAttrs);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Apply components' self-attributes, called by ApplyComponents
        /// 1.Apply component's self-attributes, ex)ProgressBar, Slider, Switch
        /// </summary>
        private void ApplyComponentsSelfAttrs()
        {
            TNLog.I("componentTypes = " + componentTypes, "ApplyComponentsSelfAttrs");

            // for Properties of ProgressBar
            TypeState typeState = StyleTypeState();
            // WhiteMultiline02 with a progress bar writes the same max, min and current values as
            // the general progress bar branch, then returns.
            if (typeState == TypeState.WhiteMultiline02 &&
                componentTypes == ComponentTypes.ProgressBar)
            {
                if (this.progressBar != null && this.textItemAttrs.ProgressBarViewAttrs != null)
                {
                    TNLog.I("Apply ProgressBar attributes for WhiteMultiline02", "ApplyComponentsSelfAttrs");
                    if (this.progressBarMaxValue != null)
                    {
                        TNLog.I("progressBarMaxValue = " + this.progressBarMaxValue, "ApplyComponentsSelfAttrs");
                        // The values are written in the order max, min, current, so the current
                        // value is set after the range.
                        this.progressBar.MaxValue = this.progressBarMaxValue.Value;
                    }

                    if (this.progressBarMinValue != null)
                    {
                        TNLog.I("progressBarMinValue = " + this.progressBarMinValue, "ApplyComponentsSelfAttrs");
                        this.progressBar.MinValue = this.progressBarMinValue.Value;
                    }

                    if (this.progressBarCurrentValue != null)
                    {
                        TNLog.I("progressBarCurrentValue = " + this.progressBarCurrentValue, "ApplyComponentsSelfAttrs");
                        this.progressBar.CurrentValue = this.progressBarCurrentValue.Value;
                    }
                }

                return;
            }

            if (componentTypes == ComponentTypes.ProgressBar)
            {
                // Both the component and its view attributes must exist; without view attributes
                // no stored values are pushed.
                if (this.progressBar != null && this.textItemAttrs.ProgressBarViewAttrs != null)
                {
                    TNLog.I("Apply ProgressBar attributes", "ApplyComponentsSelfAttrs");
                    if (this.progressBarMaxValue != null)
                    {
                        TNLog.I("progressBarMaxValue = " + this.progressBarMaxValue, "ApplyComponentsSelfAttrs");
                        this.progressBar.MaxValue = this.progressBarMaxValue.Value;
                    }

                    if (this.progressBarMinValue != null)
                    {
                        TNLog.I("progressBarMinValue = " + this.progressBarMinValue, "ApplyComponentsSelfAttrs");
                        this.progressBar.MinValue = this.progressBarMinValue.Value;
                    }

                    if (this.progressBarCurrentValue != null)
                    {
                        TNLog.I("progressBarCurrentValue = " + this.progressBarCurrentValue, "ApplyComponentsSelfAttrs");
                        this.progressBar.CurrentValue = this.progressBarCurrentValue.Value;
                    }
                }
            }
            else if (componentTypes == ComponentTypes.Switch)
            {
                if (this.switchObj != null && this.textItemAttrs.SwitchViewAttrs != null)
                {
                    TNLog.I("Apply Switch attributes, switchState = " + this.switchState, "ApplyComponentsSelfAttrs");
                    // Only a switchState of exactly true gives On; any other value gives Off.
                    this.switchObj.CurrentState = (this.switchState == true) ? Switch.OnOffStates.On : Switch.OnOffStates.Off;
                }
            }
            else if (componentTypes == ComponentTypes.Slider)
            {
                if (this.slider != null && this.textItemAttrs.SliderViewAttrs != null)
                {
                    TNLog.I("Apply Slider attributes", "ApplyComponentsSelfAttrs");

                    // The slider writes min, then max, then current, so here too the current value
                    // is set after the range.
                    if (this.sliderMinValue != null)
                    {
                        TNLog.I("sliderMinValue = " + this.sliderMinValue, "ApplyComponentsSelfAttrs");
                        this.slider.MinValue = this.sliderMinValue.Value;
                    }

                    if (this.sliderMaxValue != null)
                    {
                        TNLog.I("sliderMaxValue = " + this.sliderMaxValue, "ApplyComponentsSelfAttrs");
                        this.slider.MaxValue = this.sliderMaxValue.Value;
                    }

                    if (this.sliderCurrentValue != null)
                    {
                        TNLog.I("sliderCurrentValue = " + this.sliderCurrentValue, "ApplyComponentsSelfAttrs");
                        this.slider.CurrentValue = this.sliderCurrentValue.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Apply CheckBox
        /// </summary>
        private void ApplyCheckBox()
        {
            // Initialization runs before textItemAttrs is checked for null.
            InitializeCheckBox();

            // A missing check box or missing attributes ends the method, so the state, visibility
            // and RTL steps are skipped as well.
            if (this.checkBox == null || this.textItemAttrs == null)
            {
                return;
            }

            if (this.textItemAttrs.CheckBoxViewAttrs == null)
            {
                return;
            }

            TNLog.I("Apply CheckBox", "ApplyCheckBox");

            // update Size
            if (this.textItemAttrs.CheckBoxViewAttrs.Size != null)
            {
                float width = this.textItemAttrs.CheckBoxViewAttrs.Size.Width;
                float height = this.textItemAttrs.CheckBoxViewAttrs.Size.Height;
                TNLog.I("width = " + width + ", height = " + height, "ApplyCheckBox");
                // The cast truncates the width and height; for example, 44.6 becomes 44.
                this.checkBox.Size2D = new Size2D((int)width, (int)height);
            }

            // update Position
            if (this.textItemAttrs.CheckBoxViewAttrs.Position != null)
            {
                float x = this.textItemAttrs.CheckBoxViewAttrs.Position.X;
                float y = this.textItemAttrs.CheckBoxViewAttrs.Position.Y;
                TNLog.I("x = " + x + ", y = " + y, "ApplyCheckBox");
                this.checkBox.Position = new Position(x, y);
            }

            if (this.textItemAttrs.CheckBoxViewAttrs.CheckBoxAttrs != null)
            {
                // update CheckBox(custom) attributes
                TNLog.I("CheckBoxAttrs != null, update CheckBox Attributes", "ApplyCheckBox");
                // The custom attributes are applied after the explicit size and position. After
                // that the checked state and the visibility are synced from selectedState and
                // isEditabled, and those calls also reposition the dependent views.
                this.checkBox.Update(this.textItemAttrs.CheckBoxViewAttrs.CheckBoxAttrs);
            }

            // update CheckBox Checked state
            UpdateCheckBoxState();

            // update CheckBox show/hide
            UpdateCheckBoxShowEnabled();

            // If direction is set as RTL ,relayout CheckBox
            if (this.uiDirection == UIDirection.RTL)
            {
                // The relayout runs after the show/hide step and the repositioning it triggers.
                RelayoutCheckBox();
            }
        }

        /// <summary>
        /// Update CheckBox Checked state by selectedState
        /// </summary>
        private void UpdateCheckBoxState()
        {
            if (this.checkBox == null)
            {
                return;
            }

            TNLog.I("update CheckBox state, selectedState = " + this.selectedState, "UpdateCheckBoxState");
            // Every selectedState other than UnSelected counts as checked, including any partial
            // or other state values.
            if (this.selectedState == SelectedStates.UnSelected)
            {
                this.checkBox.CheckState = false;
            }
            else
            {
                this.checkBox.CheckState = true;
            }
        }

        /// <summary>
        /// Update CheckBox show/hide by isEditabled
        /// </summary>
        private void UpdateCheckBoxShowEnabled()
        {
            if (this.checkBox == null)
            {
                return;
            }

            TNLog.I("update CheckBox show or not, isEditabled = " + this.isEditabled, "UpdateCheckBoxShowEnabled");
            // The check box is shown only when isEditabled is true. In both cases the dependent
            // views are repositioned afterwards, because their offsets depend on the check box.
            if (this.isEditabled == true)
            {
                this.checkBox.Show();
            }
            else
            {
                this.checkBox.Hide();
            }

            // update depended components's size and position
            UpdateComponentsSizeAndPositionByCheckBoxEnabled();
        }

        /// <summary>
        /// Update components's size and position for CheckBox Show or Hide 
        /// </summary>
        private void UpdateComponentsSizeAndPositionByCheckBoxEnabled()
        {
            // Without attributes there are no base positions to start from, so nothing is moved.
            if (this.textItemAttrs == null)
            {
                return;
            }

            // mainIcon
            if (this.mainIcon != null)
            {
                // The x position is rebuilt from the attribute X (0 if absent) plus
                // UsedSpaceByCheckBox(), not added to the current PositionX. Repeated show/hide
                // calls therefore do not pile up offsets; for example, an attribute X of 24 and
                // check box space of 60 give 84.
                float x = 0.0f;
                if (this.textItemAttrs.MainIconAttrs != null)
                {
                    if (this.textItemAttrs.MainIconAttrs.Position != null)
                    {
                        x = this.textItemAttrs.MainIconAttrs.Position.X;
                    }
                }
                this.mainIcon.PositionX = x + UsedSpaceByCheckBox();

                // If direction is set as RTL ,relayout MainIcon
                if (this.uiDirection == UIDirection.RTL)
                {
                    // The RTL relayout runs after PositionX has been written, so the assignment
                    // above does not overwrite its result.
                    RelayoutMainIcon();
                }
            }

            // MainText
            ApplyMainTextSize();
            // For each text the size is applied first, then the position, then the scroll update,
            // so scrolling is evaluated against the new size.
            ApplyMainTextPosition();
            UpdateMainTextScroll();

            // SubText1
            ApplySubText1Size();
            // Same size, position and scroll sequence for the first subtext.
            ApplySubText1Position();
            UpdateSubText1Scroll();

            // SubText2
            ApplySubText2Size();
            // Same sequence for the second subtext. After that the icon text and check icon get
            // only their position.
            ApplySubText2Position();
            UpdateSubText2Scroll();

            // IconText
            ApplyIconTextPosition();

            // CheckIcon
            ApplyCheckIconPosition();
        }

        /// <summary>
        /// Apply Animation
        /// </summary>
        private void ApplyAnimation()
        {
            // Without animation attributes, nothing is initialized and no animation is applied.
            if (this.textItemAttrs.AnimationAttrs == null)
            {
                return;
            }

            TNLog.I("Apply Animation", "ApplyAnimation");

            // The animations are initialized before the focus, dim and select animations are
            // applied, and the RTL relayout comes last.
            InitializeAnimation();
            ApplyFocusAnimation();
            ApplyDimAnimation();
            ApplySelectAnimation();

            // If direction is set as RTL ,relayout AnimationItem
            if (this.uiDirection == UIDirection.RTL)
            {
                RelayoutAnimation();
            }
        }

    } // end class TextItem
} // end namespace Tizen.TV.NUI
