/*
 * Makes a focusable card whose background plate works in one of two modes. In sharing mode (the
 * default), a single static UIPlate serves every sharing card. It is placed into the focused
 * card's RootLayout and unparented when focus leaves, while the card's own BackgroundColor is
 * mapped to theme color chips through ThemeHelper. In non-sharing mode, each card gets its own
 * UIPlate, registered as the Background element, and forwards the theme preset and chip to it. A
 * high-contrast inner line is created or destroyed depending on the system setting and
 * HighContrastStrokeEnabled. The same stroke flag is passed on to whichever plate is in use.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// <summary> Card
    /// class Card inherits from the Component. 
    /// \n Use the class Card for the selectable units like movie thumbnail item, 
    /// album thumbnail item, app icon item, image thumbnail item, and so on, which typically have a bitmap file, title line, and caption line. 
    /// In Launcher, Card is set for displaying Tizen application icon, name, and caption.
    /// 
    /// @}
    /// </summary>
    /// \n Available Presets by default:
    /// \n not supported
    public class Card : Component
    {
        /// <summary>
        /// isUIPlateSharing
        /// </summary>
        private readonly bool isUIPlateSharing = true;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="preset">preset</param>
        public Card(string preset = "C_Card_01") : base(preset)
        {
            // Runs after the base constructor, so the preset's elements such as RootLayout can
            // already be looked up.
            Initialize();
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="preset">preset</param>
        /// <param name="isUIPlateSharing">isUIPlateSharing</param>
        public Card(string preset, bool isUIPlateSharing) : base(preset)
        {
            // Set before Initialize, which reads it to choose between the shared plate and a plate
            // of the card's own.
            this.isUIPlateSharing = isUIPlateSharing;
            Initialize();
        }

        //@cond exclude_from_doc_comment
        /// <summary>
        /// HighContrastStrokeEnabled
        /// </summary>
        public bool HighContrastStrokeEnabled
        {
            get
            {
                return highContrastStrokeEnabled;
            }

            set
            {
                // Rebuilds or removes the inner line and passes the flag on to the plate in use.
                highContrastStrokeEnabled = value;
                HandleHighContrast();
            }
        }
        //@endcond

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            // On explicit disposal the inner line is destroyed and any ThemeHelper mapping made by
            // SetThemeColorPreset or SetThemeColorChip is undone.
            if (type == DisposeTypes.Explicit)
            {
                DestroyUtility.DestroyView(ref innerLine);

                if (isMap)
                {
                    ThemeHelper.Instance.UnMapColorChip(this, "BackgroundColor");
                    isMap = false;
                }

                if (commonUIplate != null && commonUIplateAdded)
                {
                    // The shared plate is only unparented, and only if this card holds it; it is
                    // not destroyed, so other cards can keep using it.
                    commonUIplate.Unparent();
                }

                DestroyUtility.DestroyView(ref innerLine);

                // Drops the cached references; the views themselves belong to the layout tree.
                rootLayout = null;
                uiPlate = null;
            }
            base.Dispose(type);
        }

        protected override void OnHighContrastChanged(object sender, EventArgs e)
        {
            // A change in the system high-contrast setting is handled the same way as changing the
            // property.
            HandleHighContrast();
        }

        [Obsolete("Deprecated Deprecated since Tizen6.0  User don't need to inherit this APIs. And this method works before only 6.0(API 8.8.0)" +
            "\\ningroup Tizen.TV.FLUX.Component" +
            "\\nbrief ChangeStateColor" +
            "\\nsince_tizen 6.0" +
            "\\nversion 1.1.25" +
            "\\nprivlevel platform" +
            "\\nprivilege")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void ChangeStateColor()
        {
            // To avoid changing color by User side
        }


        /// <summary>
        /// Applies color for state
        /// </summary>
        /// <param name="currentState">currentState</param>
        internal override void ApplyStateColor(string currentState)
        {
            // Non-sharing cards do nothing here, since their own plate gets colors through
            // SetThemeColorPreset and SetThemeColorChip.
            if (isUIPlateSharing)
            {
                // Apply ThemeChange COlor
                if (themeBackgroundColorChip != null)
                {
                    // An explicitly set chip takes priority over the preset.
                    ThemeHelper.Instance.ChangeColorchip(this, "BackgroundColor", themeBackgroundColorChip);
                }
                else if (themeBackgroundColorPreset != null)
                {
                    // The preset maps state names to chip names, and the chip for the given state
                    // is applied to BackgroundColor.
                    ColorPreset colorPreset = ColorPresetManager.GetColorPreset(themeBackgroundColorPreset);
                    string currentColorChip = colorPreset.ColorPresetSet[currentState];
                    ThemeHelper.Instance.ChangeColorchip(this, "BackgroundColor", currentColorChip);
                }

                // Contains matches the focused state anywhere in the state string, so combined
                // states that include it also take the shared plate.
                if (currentState.Contains(StateUtility.Focused))
                {
                    AddCommonUIPlate();
                }
                else
                {
                    RemoveCommonUIPlate();
                }
            }
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        /// <param name="preset">preset</param>
        internal override void InitializeComponent(PresetBase preset)
        {
            CardPresetBase cardpreset = preset as CardPresetBase;
            if (cardpreset != null)
            {
                DefaultFocusMotionEnabled = true;
                isCardPresetBase = true;
            }
        }

        /// <summary>
        /// SetThemeColorPreset
        /// </summary>
        /// <param name="colorPreset">colorPreset</param>
        internal override void SetThemeColorPreset(string colorPreset)
        {
            // In sharing mode the preset colors the card itself. Otherwise it is only stored and
            // passed on to the card's own plate.
            if (isUIPlateSharing)
            {
                themeBackgroundColorPreset = colorPreset;

                ColorPreset themeColorPreset = ColorPresetManager.GetColorPreset(themeBackgroundColorPreset);
                // Looks up the chip for the card's present state so the first mapping matches what
                // is on screen.
                string currentColorChip = themeColorPreset.ColorPresetSet[this.State.CurrentState];
                Log.Fatal("TV.FLUX.Component", "themeBackgroundColorPreset :" + themeBackgroundColorPreset + ", CurrentState:" + State.CurrentState + ", CurrentColorChip :" + currentColorChip);
                // The first call maps BackgroundColor and sets isMap so Dispose can undo it. Later
                // calls remap, but an earlier explicit chip still takes priority over the preset.
                if (!isMap)
                {
                    ThemeHelper.Instance.MapColorChip(this, "BackgroundColor", currentColorChip);
                    isMap = true;

                }
                else
                {
                    if (themeBackgroundColorChip != null)
                    {
                        ThemeHelper.Instance.ChangeColorchip(this, "BackgroundColor", themeBackgroundColorChip);
                    }
                    else
                    {
                        ThemeHelper.Instance.MapColorChip(this, "BackgroundColor", currentColorChip);
                    }
                }
            }
            else
            {
                // Store Prest Name
                themeBackgroundColorPreset = colorPreset;

                // Apply Change Color
                uiPlate = uiPlate ?? GetElement("Background") as UIPlate;
                // The Background plate is looked up once and cached. The preset is assigned only
                // when it differs from the current one.
                if (uiPlate != null)
                {
                    if (uiPlate.ThemeBackgroundPlaneColorPreset != themeBackgroundColorPreset)
                    {
                        uiPlate.ThemeBackgroundPlaneColorPreset = themeBackgroundColorPreset;
                    }
                }
            }
        }

        /// <summary>
        /// SetThemeColorChip
        /// </summary>
        /// <param name="colorChip">colorChip</param>
        internal override void SetThemeColorChip(string colorChip)
        {
            if (isUIPlateSharing)
            {
                themeBackgroundColorChip = colorChip;

                Log.Fatal("TV.FLUX.Component", "themeBackgroundColorChip :" + themeBackgroundColorChip);
                // Same map-then-change pattern as the preset path, but the chip given here is
                // always applied.
                if (!isMap)
                {
                    ThemeHelper.Instance.MapColorChip(this, "BackgroundColor", themeBackgroundColorChip);
                    isMap = true;

                }
                else
                {
                    ThemeHelper.Instance.ChangeColorchip(this, "BackgroundColor", themeBackgroundColorChip);

                }
            }
            else
            {
                // Store ColorChip
                themeBackgroundColorChip = colorChip;

                // Apply Change Color
                uiPlate = uiPlate ?? GetElement("Background") as UIPlate;
                // The non-sharing card's own Background plate gets the chip.
                if (uiPlate != null)
                {
                    if (uiPlate.ThemeBackgroundColorChip != themeBackgroundColorChip)
                    {
                        uiPlate.ThemeBackgroundPlaneColorChip = themeBackgroundColorChip;
                    }
                }
            }
        }

        /// <summary>
        /// AddCommonUIPlate
        /// </summary>
        private void AddCommonUIPlate()
        {
            // Attaches only in sharing mode, only if this card does not already hold the plate,
            // and only once the plate exists.
            if (isUIPlateSharing && !commonUIplateAdded && commonUIplate != null)
            {
                // The single plate keeps the colors of whichever card last used it, so each attach
                // copies this card's preset, chip, state and unit size to make it look like this
                // card's own background.
                if (commonUIplate.ThemeBackgroundPlaneColorPreset != this.ThemeBackgroundColorPreset)
                {
                    commonUIplate.ThemeBackgroundPlaneColorPreset = this.ThemeBackgroundColorPreset;
                }
                if (commonUIplate.ThemeBackgroundPlaneColorChip != this.ThemeBackgroundColorChip)
                {
                    commonUIplate.ThemeBackgroundPlaneColorChip = this.ThemeBackgroundColorChip;
                }
                commonUIplate.ChangeState(State.CurrentState);
                commonUIplate.UnitSize = new UnitSize(UnitSizeWidth, UnitSizeHeight);
                // RootLayout is looked up once and cached; if the preset has none, the plate is
                // not added.
                rootLayout = rootLayout ?? GetElement("RootLayout") as Layout;
                if (rootLayout != null)
                {
                    rootLayout.Add(commonUIplate);
                }
                // Lowered so it draws behind the card's content.
                commonUIplate.LowerToBottom();
                commonUIplateAdded = true;
                // The plate may have last been used by a card with a different stroke setting, so
                // this card's setting is applied again.
                commonUIplate.HighContrastStrokeEnabled = highContrastStrokeEnabled;
            }
        }

        /// <summary>
        /// RemoveCommonUIPlate
        /// </summary>
        private void RemoveCommonUIPlate()
        {
            // Unparenting on focus loss frees the single plate for the next focused card.
            if (isUIPlateSharing && commonUIplateAdded && commonUIplate != null)
            {
                commonUIplate.Unparent();
                commonUIplateAdded = false;
            }
        }

        /// <summary>
        /// DummyUIPlate
        /// </summary>
        internal static readonly ComponentBase DummyUIPlate = new ComponentBase();

        /// <summary>
        /// DummyUIPlateName
        /// </summary>
        internal static string DummyUIPlateName = "DummyUIPlate";

        /// <summary>
        /// DummyUIPlateIndex
        /// </summary>
        internal static string DummyUIPlateIndex = "1-1";

        /// <summary>
        /// commonUIplate
        /// </summary>
        private static UIPlate commonUIplate = null;

        /// <summary>
        /// commonUIplateAdded
        /// </summary>
        private bool commonUIplateAdded = false;

        /// <summary>
        /// innerLine
        /// </summary>
        private InnerLine innerLine = null;

        /// <summary>
        /// rootLayout
        /// </summary>
        private Layout rootLayout = null;

        /// <summary>
        /// uiPlate
        /// </summary>
        private UIPlate uiPlate = null;

        /// <summary>
        /// highContrastStrokeEnabled
        /// </summary>
        private bool highContrastStrokeEnabled = true;

        /// <summary>
        /// isCardPresetBase
        /// </summary>
        private bool isCardPresetBase = false;

        /// <summary>
        /// InitializeUIPlate
        /// </summary>
        private void InitializeUIPlate()
        {
            // Clear Dummy 
            DummyUIPlate?.Unparent();
            // Removes the placeholder entries from the element tables. The non-sharing branch
            // below reuses key 1-1 for the real Background plate.
            if (elements.ContainsKey(DummyUIPlateIndex))
            {
                elements.Remove(DummyUIPlateIndex);
            }

            if (elementName.ContainsKey(DummyUIPlateName))
            {
                elementName.Remove(DummyUIPlateName);
            }

            if (isUIPlateSharing)
            {
                // Cards built on a CardPresetBase use the CP_Plane220 color preset.
                if (isCardPresetBase)
                {
                    ThemeBackgroundColorPreset = "CP_Plane220";
                }

                // The first sharing card creates the plate once, with its own colors;
                // AddCommonUIPlate later brings them up to date for each focused card.
                if (commonUIplate == null)
                {
                    commonUIplate = new UIPlate
                    {
                        Name = "CardCommonUIPlate",
                        PlateType = "Rect",
                        BackgroundStrokeColorVisible = false,
                        ThemeBackgroundPlaneColorPreset = ThemeBackgroundColorPreset,
                        ThemeBackgroundPlaneColorChip = ThemeBackgroundColorChip
                    };
                }
            }
            else
            {
                UIPlate uiPlate = new UIPlate { Name = "Background", PlateType = "Rect", BackgroundStrokeColorVisible = false };
                // Registering the plate under the name Background at key 1-1 lets
                // GetElement("Background") find it for color and high-contrast updates.
                elementName["Background"] = "1-1";
                elements["1-1"] = uiPlate;
                rootLayout = rootLayout ?? GetElement("RootLayout") as Layout;
                if (rootLayout != null)
                {
                    rootLayout.Add(uiPlate);
                }

                // Lowered so it draws behind the card's content.
                uiPlate.LowerToBottom();
            }
        }

        /// <summary>
        /// Initialize
        /// </summary>
        private void Initialize()
        {
            // Making the card focusable lets it receive focus, which in sharing mode brings the
            // shared plate.
            Focusable = true;

            // The plate is set up first so HandleHighContrast can pass the stroke flag to it.
            InitializeUIPlate();
            HandleHighContrast();
        }

        /// <summary>
        /// CreateHighContrastInnerLine
        /// </summary>
        private void CreateHighContrastInnerLine()
        {
            // At most one inner line is kept per card.
            if (innerLine == null)
            {
                innerLine = new InnerLine();
                innerLine.WidthResizePolicy = ResizePolicyType.FillToParent;
                innerLine.HeightResizePolicy = ResizePolicyType.FillToParent;
                this.Add(innerLine);
                // Takes the current state's color right away, then is raised so the stroke draws
                // over the card's content.
                innerLine.ApplyStateColor(State.CurrentState);
                innerLine.RaiseToTop();
            }
        }

        /// <summary>
        /// HandleHighContrast
        /// </summary>
        private void HandleHighContrast()
        {
            // The inner line exists only when both system high contrast and this card's flag are
            // on; otherwise it is destroyed.
            if (AccessibilityManager.Instance.HighContrast && highContrastStrokeEnabled)
            {
                CreateHighContrastInnerLine();
            }
            else
            {
                DestroyUtility.DestroyView(ref innerLine);
            }

            // The stroke flag goes to the shared plate in sharing mode, or to the card's own
            // Background plate otherwise.
            if (isUIPlateSharing)
            {
                if (commonUIplate != null)
                {
                    commonUIplate.HighContrastStrokeEnabled = highContrastStrokeEnabled;
                }
            }
            else
            {
                UIPlate uiPlate = GetElement("Background") as UIPlate;
                if (uiPlate != null)
                {
                    uiPlate.HighContrastStrokeEnabled = highContrastStrokeEnabled;
                }
            }
        }
    }
}
