using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.NUI.Binding;
using Tizen.TV.UIFW.UIConfig;
using System.Linq;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Image Tile Preset
    /// </summary>
    /// <remarks> Always include image tile element in your preset. </remarks>
    /// <since_tizen> 8 </since_tizen>
    public class ImageTilePreset : PresetBase
    {
        /// <since_tizen> 8 </since_tizen>
        public Extents Padding { get; set; } = new Extents(1, 1, 1, 1);

        /// <since_tizen> 8 </since_tizen>
        public UnitSize UIPlateDefaultUnitSize { get; set; } = new UnitSize(49, 28);

        /// <since_tizen> 8 </since_tizen>
        public UnitSize CheckBoxUnitSize { get; set; } = new UnitSize(5, 5);

        /// <since_tizen> 8 </since_tizen>
        public int AdditionalInfo1UnitHeight = 4;

        /// <since_tizen> 8 </since_tizen>
        public UnitSize AdditionalInfo2DefaultUnitSize { get; set; } = new UnitSize(15, 15);

        /// <since_tizen> 8 </since_tizen>
        public int AdditionalInfo3UnitHeight = 5;

        /// <since_tizen> 8 </since_tizen>
        public int AdditionalInfo4UnitHeight = 5;

        /// <summary>
        /// These properties are built in Initialize from the values the properties have at
        /// construction time. Changing Padding or the sizes later does not update them.
        /// </summary>
        internal TileElementProperty CheckBoxProperty;
        internal TileElementProperty InfoTrayProperty;

        internal string CHECKBOX = "CheckBox";
        internal string INFOTRAY = "InfoTray";
        internal string ADDITIONALAREA = "AdditionalArea";

        /// <summary>
        /// Every preset constructor stops this tracker and then sets it to null. It can therefore
        /// only be used during construction.
        /// </summary>
        internal PerformanceTracker performanceTracker = new PerformanceTracker();

        /// <summary>
        /// Constructor of Image Tile Preset
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public ImageTilePreset()
        {
            // Tracking has to start before anything else so that the Record calls in subclasses
            // have a running trace.
            performanceTracker.Start(PerformanceTracker.TRACING_LEVEL.SERIAL_PRESET_DETAIL);

            ThemeBackgroundColorPreset = "CP_Internal_ImageTileCommonBG";

            // Initialize runs from the base constructor, which happens before subclass
            // constructors or initializers. It therefore always sees the default Padding and
            // sizes.
            Initialize();
            performanceTracker.Record(string.Format("{0} ImageTilePreset - ComponentState", this));
        }

        /// <summary>
        /// Create Info Tray inside Image Tile
        /// </summary>
        /// <param name="name"> Name of element </param>
        /// <param name="presetName"> Preset name of to create </param>
        /// <returns> created info tray </returns>
        /// <since_tizen> 8 </since_tizen>
        public InfoTray CreateInfoTray(string name, string presetName)
        {
            InfoTray infoTray = new InfoTray(presetName)
            {
                Name = name
            };

            elements[name] = infoTray;
            return infoTray;
        }

        /// <summary>
        /// Update UIPlate plane color of image tile
        /// </summary>
        /// <param name="treeName"> Name of UIPlate element </param>
        /// <param name="planeColor"> Background plane color of UIPlate </param>
        /// <since_tizen> 8 </since_tizen>
        public void UpdateUIPlatePlaneColorForNormalState(string treeName, Color planeColor)
        {
            // The indexer throws if treeName is missing from elements. If the element exists but
            // is not a UIPlate, nothing happens.
            if (elements[treeName] is UIPlate uiplate)
            {
                // The same colour is applied to all six states, so the plate keeps one colour
                // whether it is selected, disabled or checked.
                uiplate.UpdateStateProperty(StateUtility.Normal, "BackgroundPlaneColor", planeColor);
                uiplate.UpdateStateProperty(StateUtility.Selected, "BackgroundPlaneColor", planeColor);
                uiplate.UpdateStateProperty(StateUtility.Disabled, "BackgroundPlaneColor", planeColor);
                uiplate.UpdateStateProperty(StateUtility.NormalChecked, "BackgroundPlaneColor", planeColor);
                uiplate.UpdateStateProperty(StateUtility.SelectedChecked, "BackgroundPlaneColor", planeColor);
                uiplate.UpdateStateProperty(StateUtility.DisabledChecked, "BackgroundPlaneColor", planeColor);
            }
        }

        /// <summary>
        /// Create Checkbox inside Image Tile
        /// </summary>
        /// <remarks> Checkbox is hiding in default. Use CheckBoxVisibility for check box visibility. </remarks>
        /// <param name="name"> Name of element </param>
        /// <param name="presetName"> Preset name of to create </param>
        /// <since_tizen> 8 </since_tizen>
        public void CreateCheckBox(string name, string presetName = "C_CheckBox_01")
        {
            CreateCheckBoxInternal(name, presetName);
        }

        /// <summary>
        /// Create Text Tile inside Image Tile
        /// </summary>
        /// <param name="name"> Name of element </param>
        /// <param name="presetName"> Preset name of to create <br />
        ///  - C_TextTileSingleLine <br />
        ///  - C_TextTileDoubleLine <br />
        ///  - C_TextTileTripleLine
        /// </param>
        /// <returns> created text tile </returns>
        /// <since_tizen> 8 </since_tizen>
        public TextTileBase CreateTextTile(string name, string presetName, int height)
        {
            TextTileBase textTile = null;
            // The tile type is chosen by substring, in the order SingleLine, DoubleLine,
            // TripleLine. Any name that contains none of these leaves the tile null.
            if (presetName.Contains("SingleLine"))
            {
                textTile = new TextTileSingleLine(presetName, false);
            }
            else if (presetName.Contains("DoubleLine"))
            {
                textTile = new TextTileDoubleLine(presetName, false);
            }
            else if (presetName.Contains("TripleLine"))
            {
                textTile = new TextTileTripleLine(presetName, false);
            }

            // An unmatched preset name still stores null under the name and returns null. Callers
            // that dereference the result will then throw.
            if (textTile != null)
            {
                textTile.Name = name;
                textTile.UnitSizeHeight = height;

                // The tile is embedded, so its own checkbox and focus are switched off and the
                // outer image tile handles both.
                textTile.CheckBoxVisibility = false;
                textTile.Focusable = false;
            }

            elements[name] = textTile;
            // Only one TextTile name mapping is kept. A second call replaces it.
            ElementName["TextTile"] = name;

            return textTile;
        }

        // ==================================================================================================================================
        #region internal functions
        internal CheckBox CreateCheckBoxInternal(string name, string presetName = "C_CheckBox_01")
        {
            CheckBox checkBox = new CheckBox(presetName, false)
            {
                Name = name
            };

            elements[name] = checkBox;
            return checkBox;
        }

        private void Initialize()
        {
            CheckBoxProperty = new TileElementProperty()
            {
                ElementName = CHECKBOX,
                ParentElementName = ADDITIONALAREA,
                Size = CheckBoxUnitSize,
                Position = new UnitPosition((int)Padding.Start, (int)Padding.Top)
            };

            InfoTrayProperty = new TileElementProperty()
            {
                ElementName = INFOTRAY,
                ParentElementName = ADDITIONALAREA,
                Size = new UnitSize(0, AdditionalInfo1UnitHeight),
                Position = new UnitPosition(-Padding.Start, (int)Padding.Top),
                ParentOrigin = ParentOrigin.TopRight,
                PivotPoint = Tizen.NUI.PivotPoint.TopRight,
                PositionUsesPivotPoint = true
            };
        }
        #endregion
    }
}
