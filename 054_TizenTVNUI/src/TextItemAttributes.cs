/*
 * Defines the TextItem attribute set, its copy constructor and Clone, and the enums that describe
 * an item's variants. The copy constructor first lets the base Control.Attributes copy its own
 * part. It then takes a Clone of each nested attribute object (background, line, icons, texts and
 * the embedded progress bar, switch, slider and check box views) that the source has. Last, it
 * assigns every plain field (gaps, styles, sizes, states, optional border and URL) straight from
 * the source. Clone runs that constructor on the current instance, so one copy path serves both.
 */
using System.Diagnostics;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;


namespace Tizen.TV.NUI
{
    // TextItem
    /// <include file="../namespaces.xml" path="namespace/class[@name="TextItem"]/*" />
    public partial class TextItem : Control
    {
        /// <include file="../namespaces.xml" path="namespace/class[@name="TextItem"]/class[@name="Attributes"]/*" />
        public new partial class Attributes : Control.Attributes
        {
            /// <include file="../namespaces.xml" path="namespace/class[@name="TextItem"]/class[@name="Attributes"]/constructor[@name="constructor1"]/*" />
            public Attributes(Attributes attrs) : base(attrs)
            {
                // A null source returns once the base constructor has run, so the new set keeps
                // the values it was initialised with.
                if (attrs == null)
                {
                    return;
                }

                // Each nested attribute object is replaced only when the source has one. A null in
                // the source leaves this instance's current value in place. This differs from the
                // plain fields further down, which are copied even when they are null.
                if (attrs.BGImageAttrs != null)
                {
                    if (BGImageAttrs == null)
                        BGImageAttrs = new BGImageAttributes();
                    // The Clone result is cast with `as`, so the field ends up null if the nested
                    // Clone returns an object of another type.
                    BGImageAttrs = attrs.BGImageAttrs.Clone() as BGImageAttributes;
                }

                if (attrs.ListLineImageAttrs != null)
                {
                    if (ListLineImageAttrs == null)
                        ListLineImageAttrs = new ImageAttributes();
                    ListLineImageAttrs = attrs.ListLineImageAttrs.Clone() as ImageAttributes;
                }

                if (attrs.MainIconAttrs != null)
                {
                    if (MainIconAttrs == null)
                        MainIconAttrs = new ImageAttributes();
                    MainIconAttrs = attrs.MainIconAttrs.Clone() as ImageAttributes;
                }

                // The main text, both sub texts and the icon text each take a TextAttributes value
                // cloned from their own counterpart in the source.
                if (attrs.MainTextAttrs != null)
                {
                    if (MainTextAttrs == null)
                        MainTextAttrs = new TextAttributes();
                    MainTextAttrs = attrs.MainTextAttrs.Clone() as TextAttributes;
                }

                if (attrs.SubText1Attrs != null)
                {
                    if (SubText1Attrs == null)
                        SubText1Attrs = new TextAttributes();
                    SubText1Attrs = attrs.SubText1Attrs.Clone() as TextAttributes;
                }

                if (attrs.SubText2Attrs != null)
                {
                    if (SubText2Attrs == null)
                        SubText2Attrs = new TextAttributes();
                    SubText2Attrs = attrs.SubText2Attrs.Clone() as TextAttributes;
                }

                if (attrs.IconTextAttrs != null)
                {
                    if (IconTextAttrs == null)
                        IconTextAttrs = new TextAttributes();
                    IconTextAttrs = attrs.IconTextAttrs.Clone() as TextAttributes;
                }

                if (attrs.CheckIconAttrs != null)
                {
                    if (CheckIconAttrs == null)
                        CheckIconAttrs = new ImageAttributes();
                    CheckIconAttrs = attrs.CheckIconAttrs.Clone() as ImageAttributes;
                }

                // The information icon uses its own InformationIconAttributes type and is copied
                // the same way as the image attributes above.
                if (attrs.InformationIconAttrs != null)
                {
                    if (InformationIconAttrs == null)
                    {
                        InformationIconAttrs = new InformationIconAttributes();
                    }
                    InformationIconAttrs = attrs.InformationIconAttrs.Clone() as InformationIconAttributes;
                }

                // The progress bar, switch, slider and check box view attributes are the four
                // embedded component configurations. Each is set from the Clone of the matching
                // source object.
                if (attrs.ProgressBarViewAttrs != null)
                {
                    if (ProgressBarViewAttrs == null)
                        ProgressBarViewAttrs = new ProgressBarViewAttributes();
                    ProgressBarViewAttrs = attrs.ProgressBarViewAttrs.Clone() as ProgressBarViewAttributes;
                }

                if (attrs.SwitchViewAttrs != null)
                {
                    if (SwitchViewAttrs == null)
                        SwitchViewAttrs = new SwitchViewAttributes();
                    SwitchViewAttrs = attrs.SwitchViewAttrs.Clone() as SwitchViewAttributes;
                }

                if (attrs.SliderViewAttrs != null)
                {
                    if (SliderViewAttrs == null)
                        SliderViewAttrs = new SliderViewAttributes();
                    SliderViewAttrs = attrs.SliderViewAttrs.Clone() as SliderViewAttributes;
                }

                if (attrs.CheckBoxViewAttrs != null)
                {
                    if (CheckBoxViewAttrs == null)
                        CheckBoxViewAttrs = new CheckBoxViewAttributes();
                    CheckBoxViewAttrs = attrs.CheckBoxViewAttrs.Clone() as CheckBoxViewAttributes;
                }

                // Animation settings follow the same present-in-source rule as the other nested
                // objects.
                if (attrs.AnimationAttrs != null)
                {
                    if (AnimationAttrs == null)
                        AnimationAttrs = new AnimationAttributes();
                    AnimationAttrs = attrs.AnimationAttrs.Clone() as AnimationAttributes;
                }

                // copy
                typeState = attrs.typeState;
                // From here on, fields are assigned without a null check. Any value in the source,
                // including null, overwrites what this instance had, so the copy matches the
                // source field for field.
                parentGap = attrs.parentGap;
                siblingGap = attrs.siblingGap;
                siblingGap2 = attrs.siblingGap2;
                informationGap = attrs.informationGap;

                // The style of each text part is copied along with the area ratio and the spacing
                // around the text and check icon. This keeps the copy's text layout the same as
                // the source's.
                mainTextStyle = attrs.mainTextStyle;
                subText1Style = attrs.subText1Style;
                subText2Style = attrs.subText2Style;
                iconTextStyle = attrs.iconTextStyle;
                textAreaRatio = attrs.textAreaRatio;
                mainSubTextGap = attrs.mainSubTextGap;
                iconTextGap = attrs.iconTextGap;
                checkIconGap = attrs.checkIconGap;

                // The enlarge and high-contrast flags are copied so that a copy renders in the
                // same accessibility mode as its source.
                enlargeState = attrs.enlargeState;
                highContrastState = attrs.highContrastState;

                // Measured heights and the check icon width are carried over as they are.
                mainTextHeight = attrs.mainTextHeight;
                subText1Height = attrs.subText1Height;
                checkIconWidth = attrs.checkIconWidth;

                checkIconPosition = attrs.checkIconPosition;

                // These fields describe the optional selected and normal appearance: selected
                // background colour, border vectors and image URL.
                bgColorForSelectedOptional = attrs.bgColorForSelectedOptional;

                // The two border vectors are set only when the source has one. They take the
                // source's value by assignment, not through a Clone call as the nested attribute
                // objects do.
                if(attrs.normalOptionalBorder != null)
                {
                    if(normalOptionalBorder == null)
                        normalOptionalBorder = new Vector4();
                    normalOptionalBorder = attrs.normalOptionalBorder;
                }

                if(attrs.normalOptionalBorderFor9Patch != null)
                {
                    if (normalOptionalBorderFor9Patch == null)
                        normalOptionalBorderFor9Patch = new Vector4();
                    normalOptionalBorderFor9Patch = attrs.normalOptionalBorderFor9Patch;
                }

                // The URL is copied unconditionally, so a null URL in the source clears this one.
                normalOptionalURL = attrs.normalOptionalURL;

            }

            /// <include file="../namespaces.xml" path="namespace/class[@name="TextItem"]/class[@name="Attributes"]/method[@name="CloneAttr"]/*" />
            public override Control.Attributes Clone()
            {
                // Logs the call, then builds the copy through the copy constructor. The result is
                // typed as the base Control.Attributes, so callers cast it back to
                // TextItem.Attributes.
                TNLog.I("Clone Attributes");
                return new Attributes(this);
            }
        }

        /// <include file="../namespaces.xml" path="namespace/class[@name="TextItem"]/enumeration[@name="ComponentTypes"]/*" />
        public enum ComponentTypes
        {
            /// <include file="../namespaces.xml" path="namespace/class[@name="TextItem"]/enumeration[@name="ComponentTypes"]/field[@name="None"]/*" />
            None,
            /// <include file="../namespaces.xml" path="namespace/class[@name="TextItem"]/enumeration[@name="ComponentTypes"]/field[@name="ProgressBar"]/*" />
            ProgressBar,
            /// <include file="../namespaces.xml" path="namespace/class[@name="TextItem"]/enumeration[@name="ComponentTypes"]/field[@name="Switch"]/*" />
            Switch,
            /// <include file="../namespaces.xml" path="namespace/class[@name="TextItem"]/enumeration[@name="ComponentTypes"]/field[@name="Slider"]/*" />
            Slider
        }

        /// <include file="../namespaces.xml" path="namespace/class[@name="TextItem"]/enumeration[@name="NormalTypes"]/*" />
        public enum NormalTypes
        {
            /// <include file="../namespaces.xml" path="namespace/class[@name="TextItem"]/enumeration[@name="NormalTypes"]/field[@name="Default"]/*" />
            Default = 0,
            /// <include file="../namespaces.xml" path="namespace/class[@name="TextItem"]/enumeration[@name="NormalTypes"]/field[@name="Optional"]/*" />
            Optional
        }

        /// <include file="../namespaces.xml" path="namespace/class[@name="TextItem"]/enumeration[@name="SelectedTypes"]/*" />
        public enum SelectedTypes
        {
            /// <include file="../namespaces.xml" path="namespace/class[@name="TextItem"]/enumeration[@name="SelectedTypes"]/field[@name="Default"]/*" />
            Default = 0,
            /// <include file="../namespaces.xml" path="namespace/class[@name="TextItem"]/enumeration[@name="SelectedTypes"]/field[@name="Optional"]/*" />
            Optional
        }

        /// <include file="../namespaces.xml" path="namespace/class[@name="TextItem"]/enumeration[@name="MainIconTypes"]/*" />
        public enum MainIconTypes
        {
            /// <include file="../namespaces.xml" path="namespace/class[@name="TextItem"]/enumeration[@name="MainIconTypes"]/field[@name="Small"]/*" />
            Small,
            /// <include file="../namespaces.xml" path="namespace/class[@name="TextItem"]/enumeration[@name="MainIconTypes"]/field[@name="Large"]/*" />
            Large
        }

        /// <include file="../namespaces.xml" path="namespace/class[@name="TextItem"]/enumeration[@name="SelectedStates"]/*" />
        public enum SelectedStates
        {
            /// <include file="../namespaces.xml" path="namespace/class[@name="TextItem"]/enumeration[@name="SelectedStates"]/field[@name="UnSelected"]/*" />
            UnSelected,
            /// <include file="../namespaces.xml" path="namespace/class[@name="TextItem"]/enumeration[@name="SelectedStates"]/field[@name="Selected"]/*" />
            Selected
        }

        /// <summary>
        /// Internal list of the item's layout variants, kept in the typeState field and copied by
        /// the copy constructor. None is the first, default member.
        /// </summary>
        internal enum TypeState
        {
            None,
            WhiteSingleline01,
            WhiteSingleline01_Expand,
            WhiteSingleline02,
            WhiteSingleline02_Expand,
            WhiteSingleline03,
            WhiteSingleline04,
            WhiteSingleline05,
            WhiteSingleline06,
            WhiteSingleline07,
            WhiteMultiline01,
            WhiteMultiline01_Expand,
            WhiteMultiline02,
            WhiteMultiline03
        }

        /// <summary>
        /// Internal display state with explicit values: Normal 0, Focused 1, Selected 2.
        /// </summary>
        internal enum CurrentState
        {
            Normal = 0,
            Focused = 1,
            Selected = 2
        }
    }
}
