/*
 * Styles a text label from a numbered font style and the current accessibility state, and binds
 * its text to a view model property. With a style, the constructors read the enlarge and
 * high-contrast flags and subscribe to their change events before looking up attributes in
 * TextLabelStyle. Those handlers refresh the cached flags and reapply the stored style. BindData
 * calls back into UpdateProperty, which writes the bound string into Text and then raises
 * TextChangedEvent. Outline is set as a PropertyMap holding color and width, and is cleared by
 * writing back an emptied map.
 */
using System;
using System.Reflection;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using LitJson;
using Tizen.TV.NUI.Component;
using Tizen.TV.System;

namespace Tizen.TV.Service.SAF
{
    /// <summary>
    /// @class SAFTextLabel
    /// @brief SAFTextLabel
    /// @details SAFTextLabel
    /// </summary>
    public class SAFTextLabel : TextLabel, IBinder
    {
        /// <summary>
        /// @brief Property type to bind
        /// </summary>
        public enum BindPropertyType
        {
            /// <summary>
            /// Min and Max are bounds only, and UpdateProperty rejects both; TEXT is the only
            /// property that is actually bound.
            /// </summary>
            Min = -1, /**< Min property */
            TEXT, /**< Text property */
            Max /**< Max property */
        }

        private DelegateCommand ClickCommand{ get; set; }

        /// <summary>
        /// Multicast delegate behind TextChangedEvent; it is invoked after each bound text update.
        /// </summary>
        private EventHandler<string> textChangedCallbacks;

        public SAFTextLabel(string Text) : base(Text)
        {
            setSystemLanguageDirection();
            // Every constructor creates bindData because BindProperty, UnBindProperty and an
            // explicit Dispose all dereference it without a null check.
            bindData = new BindData(UpdateProperty);
        }

        public SAFTextLabel()
        {
            setSystemLanguageDirection();
            bindData = new BindData(UpdateProperty);
        }

        public SAFTextLabel(string Text, FontStyleName Style) : base(Text)
        {
            SAFLogger.Log("");
            setSystemLanguageDirection();
            // setAccessibility runs before setStyle so the enlarge and high-contrast flags are
            // cached before the first attribute lookup.
            setAccessibility();
            setStyle((int)Style);
            bindData = new BindData(UpdateProperty);
        }

        public SAFTextLabel(FontStyleName Style)
        {
            SAFLogger.Log("");
            setSystemLanguageDirection();
            setAccessibility();
            setStyle((int)Style);
            bindData = new BindData(UpdateProperty);
        }

        private void setSystemLanguageDirection()
        {
            SAFLogger.Log("setSystemLanguageDirection function in");
            try
            {
                // Looks the property up on the runtime type by reflection; if it is absent this is
                // only logged, and any exception is logged and swallowed.
                Type type = this.GetType();
                PropertyInfo object_property = type.GetProperty("MatchSystemLanguageDirection");
                if (object_property != null)
                {
                    // Converts true to whatever type the property declares so SetValue receives a
                    // matching value.
                    object Obj = Convert.ChangeType(true, object_property.PropertyType);
                    object_property.SetValue(this, Obj);
                    SAFLogger.Log("MatchSystemLanguageDirection value =" + object_property.GetValue(this));
                }
                else
                {
                    SAFLogger.Log("there is no MatchSystemLanguageDirection property!!!!");
                }
            }
            catch (Exception e)
            {
                SAFLogger.Log(" error message : " + e.Message);
            }
        }

        private void setAccessibility() 
        {
            SAFLogger.Log("setAccessibility function in");
            // Removing before adding keeps repeated calls, for example a constructor followed by
            // SetStyle, from attaching each handler twice.
            AccessibilityManager.Instance.HighContrastChanged -= OnHighContrastChanged;
            AccessibilityManager.Instance.EnlargeChanged -= OnEnlargeChanged;
            AccessibilityManager.Instance.HighContrastChanged += OnHighContrastChanged;
            AccessibilityManager.Instance.EnlargeChanged += OnEnlargeChanged;
            // Caches the current states so the next ApplyTextAttrsByStyle uses them without
            // waiting for a change event.
            enlargeState = AccessibilityManager.Instance.Enlarge;
            highContrastState = AccessibilityManager.Instance.HighContrast;
        }

        public void SetStyle(int Style)
        {
            SAFLogger.Log("set text Style =" + Style);
            // Accepts styles 1 to 22 only: 5 is applied, while 0 or 23 is logged and ignored. This
            // public path also subscribes to accessibility events, so labels built without a style
            // start tracking them.
            if (Style > 0 && Style < 23)
            {
                setAccessibility();
                setStyle(Style);
            }
            else
            {
                SAFLogger.Log("style is not valid, and style =" + Style);
            }
        }

        private void setStyle(int Style)
        {
            SAFLogger.Log("set text Style =" + Style);
            if (Style > 0 && Style < 23)
            {
                // The stored style is what the accessibility handlers reapply later.
                style = (FontStyleName)Style;
                ApplyTextAttrsByStyle(style);
            }
            else
            {
                SAFLogger.Log("style is not valid, and style =" + Style);
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            // A second Dispose call returns here, so bindData is not disposed twice.
            if (disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                bindData.Dispose();
                bindData = null;

                // Handlers are removed only when a style in the 1 to 22 range is stored.
                if ((int)style > 0 && (int)style < 23)
                {
                    AccessibilityManager.Instance.HighContrastChanged -= OnHighContrastChanged;
                    AccessibilityManager.Instance.EnlargeChanged -= OnEnlargeChanged;
                }
            }

            // The base class is disposed for both explicit and finalizer-driven disposal.
            base.Dispose(type);
        }

        public void BindProperty(BindPropertyType _propertyType, ViewModelBase _VM, string _VMPropertyName)
        {
            SAFLogger.Log("[SAFTextLabel.cs] srcPropertyName = " + _propertyType + ",VM = " + _VM + ", binding VMPropertyName = " + _VMPropertyName);
            // The enum value is stored as an int key, the same int that UpdateProperty later casts
            // back.
            bindData.AddBindData((int)_propertyType, _VM, _VMPropertyName);
        }

        public void UnBindProperty (BindPropertyType _propertyType)
        {
            SAFLogger.Log("_propertyType = " + _propertyType);
            bindData.DelBindData((int)_propertyType);
        }
        
        public void UpdateProperty(int bindType, PropertyInfo propertyInfo, ViewModelBase _viewModel)
        {
            // A bindType of -1 maps to Min and is rejected, as is Max or a null propertyInfo.
            BindPropertyType type = (BindPropertyType) bindType;
            if (type.Equals(BindPropertyType.Min) || type.Equals(BindPropertyType.Max) || propertyInfo == null)
            {
                SAFLogger.Log("propertyInfo or bindType is null, return");
                return;
            }

            // A direct cast, so the bound view model property must hold a string or null; any
            // other type throws InvalidCastException.
            String Value = (String)propertyInfo.GetValue(_viewModel, null);

            if (type == BindPropertyType.TEXT)
            {
                this.Text = Value;
                // Subscribers receive the text as it reads after assignment.
                textChangedEventHandler(this, this.Text);
            }
        }

        public event EventHandler<string> TextChangedEvent
        {
            add
            {
                textChangedCallbacks += value;
            }
            remove
            {
                textChangedCallbacks -= value;
            }
        }

        private void textChangedEventHandler(Object source, string text)
        {
            // Skips the call when nobody has subscribed, which would otherwise throw
            // NullReferenceException.
            if (textChangedCallbacks != null)
            {
                textChangedCallbacks(source, text);
            }
        }

        /// <summary>
        /// A null color falls back to a fixed color with alpha 0.25, and the -1 width sentinel
        /// falls back to 1. For example, SetOutLine(null, 3) gives the default color with width 3.
        /// </summary>
        public void SetOutLine(Color color = null, int width = -1)
        {
            PropertyMap OutLine = new PropertyMap();
            PropertyValue Value = null;
            if (color != null)
            {
                Value = new PropertyValue(color);
            }
            else
            {
                SAFLogger.Log("set color by default");
                // Each channel is a hex byte divided by 255f to fall in the 0 to 1 range.
                Value  = new PropertyValue(new Color((0x22/255f), (0x30/255f), (0x36/255f), 0.25f)); // 0xFF 0x22 0x30 0x36
            }
            OutLine.Add("color", Value);

            PropertyValue Width = null;
            if (width != -1)
            {
                Width = new PropertyValue(width);
            }
            else
            {
                SAFLogger.D("set width by default");
                Width = new PropertyValue(1);
            }
            OutLine.Add("width", Width);
            Width.Dispose();
            Value.Dispose();
            // Assigning the map to Outline is what applies the outline to the label.
            Outline = OutLine;
        }
        public void OutLineDisable()
        {
            SAFLogger.D("Disable OutLine");
            // The getter returns a map. Clearing it and assigning it back removes the outline, and
            // this is skipped when it is already empty.
            var m = Outline;
            if (!m.Empty())
            {
                m.Clear();
                Outline = m;
            }
        }

        //Event Handler
        private void OnHighContrastChanged(object sender, EventArgs e)
        {
            SAFLogger.D("");
            // Refreshes the cached flag before reapplying so the lookup sees the new high-contrast
            // state.
            highContrastState = AccessibilityManager.Instance.HighContrast;
            ApplyTextAttrsByStyle(style);
        }

        private void OnEnlargeChanged(object sender, EventArgs e)
        {
            SAFLogger.Log("");
            enlargeState = AccessibilityManager.Instance.Enlarge;
            ApplyTextAttrsByStyle(style);
        }

        FontStyleName style = FontStyleName.MIN;
        bool enlargeState = false;
        bool highContrastState = false;

        BindData bindData = null;

        public void ApplyTextAttrsByStyle(FontStyleName style, string state = "Normal")
        {
            SAFLogger.D("");
            // Returns early for 0 and MAX and does not store them, so the accessibility handlers
            // keep reapplying the last style that was accepted.
            if ((int)style == 0 || style == FontStyleName.MAX)
                return;
            this.style = style;

            var textAttrs = new TextAttributes();
            // The lookup combines style, state (default "Normal"), and the cached enlarge and
            // high-contrast flags; the TextAttributes created on the line above is replaced
            // straight away.
            textAttrs = TextLabelStyle.GetAttribute(style, state, enlargeState, EnlargeType.Enlarge, highContrastState);

            if (textAttrs == null)
            {
                SAFLogger.Log("textAttrs is null, return");
                return;
            }

            // Each attribute is applied only when it is non-null, so a missing one leaves the
            // label's current setting in place.
            if (textAttrs.FontFamily != null)
            {
                SAFLogger.D("FontFamily = " + textAttrs.FontFamily);
                this.FontFamily = textAttrs.FontFamily;
            }

            if (textAttrs.PointSize != null)
            {
                SAFLogger.D("PointSize = " + textAttrs.PointSize);
                this.PointSize = (float)(textAttrs.PointSize);
            }

            if (textAttrs.TextColor != null)
            {
                float color_r = textAttrs.TextColor.R;
                float color_g = textAttrs.TextColor.G;
                float color_b = textAttrs.TextColor.B;
                float color_a = textAttrs.TextColor.A;
                SAFLogger.D("TextColor, r = " + color_r + ", g = " + color_g + ", b = " + color_b + ", a = " + color_a);
                this.TextColor = new Color(color_r, color_g, color_b, color_a);
            }

            // Thickness stays 0 unless the style supplies one, and it is used only together with
            // an outstroke color.
            int thickness = 0;
            if (textAttrs.OutstrokeThickness != null)
            {
                thickness = (int)textAttrs.OutstrokeThickness;
            }

            // Without an outstroke color, any existing outline is cleared, so switching to such a
            // style drops the outline left by an earlier style.
            if (textAttrs.OutstrokeColor != null)
            {
                float color_r = textAttrs.OutstrokeColor.R;
                float color_g = textAttrs.OutstrokeColor.G;
                float color_b = textAttrs.OutstrokeColor.B;
                float color_a = textAttrs.OutstrokeColor.A;
                SAFLogger.D("OutstrokeColor, r = " + color_r + ", g = " + color_g + ", b = " + color_b + ", a = " + color_a + ", thickness = " + thickness);
                PropertyMap OutLine = new PropertyMap();
                OutLine.Add("color", new PropertyValue(new Color(color_r, color_g, color_b, color_a)));
                OutLine.Add("width", new PropertyValue(thickness));
                Outline = OutLine;
            }
            else
            {
                var m = Outline;
                if (!m.Empty())
                {
                    m.Clear();
                    Outline = m;
                }
            }
            // Runs after attributes change because font size and family affect the label's natural
            // width.
            UpdateMainTextScroll();

            SAFLogger.Log("textlabel Name =" + Name + "Ellipsis  = " + Ellipsis +" MultiLine = " + MultiLine);
        }

        private void UpdateMainTextScroll()
        {
            // Every path ends with auto-scroll disabled; the measured widths are only logged.
            if (enlargeState || highContrastState)
            {
                this.EnableAutoScroll = false;
                return;
            }

            SAFLogger.D("mainText.Text = " + this.Text);
            float naturalWidth = this.NaturalSize2D.Width;
            float settingWidth = this.SizeWidth;
            SAFLogger.D("naturalWidth = " + naturalWidth + ", settingWidth = " + settingWidth);

            this.EnableAutoScroll = false;
        }
    }
}
