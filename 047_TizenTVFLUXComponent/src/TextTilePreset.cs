/*
 * The base for all text tiles. It holds the size and padding settings that the derived tile
 * layouts read, the role keys for the check box and progress bar, and helpers that create those
 * two children on demand. The constructor starts a performance tracker first, the tile bases
 * record their steps, and the leaf tiles stop it. Initialize then packs the check box and progress
 * bar settings into TileElementProperty records.
 */
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Base Class of TextTile(SingleLine, DoubleLine, TripleLine)
    /// </summary>
    public class TextTilePreset : PresetBase
    {
        //TextTile Element Name       
        internal string CHECKBOX = "CheckBox";
        internal string PROGRESSBAR = "ProgressBar";
        internal string CHECKBOXLAYOUT = "CheckBoxLayout";
        internal string PROGRESSBARLAYOUT = "ProgressBarLayout";

        //Member variable
        public Tizen.NUI.Extents Padding { get; set; } = new Tizen.NUI.Extents(3, 3, 1, 1);
        public UnitSize MinUnitSize { get; set; } = new UnitSize(9, 9);
        public UnitSize DefaultUnitSize { get; set; } = new UnitSize(49, 10);
        public int ProgressBarUnitHeight { get; set; } = 1;
        public UnitSize ImageDefaultUnitSize { get; set; } = new UnitSize(7, 7);
        public UnitSize ImageMinimumUnitSize { get; set; } = new UnitSize(4, 4);
        public Dictionary<string, int> ElementHeight = new Dictionary<string, int>();
        public Dictionary<string, int> ElementWeight = new Dictionary<string, int>();
        public int DividerPixelHeight { get; set; } = 2;
        public int MainTextHeight { get; set; } = 6;
        public UnitSize CheckBoxUnitSize { get; set; } = new UnitSize(5, 5);
        public UnitSize ComponentAreaDefaultUnitSize { get; set; } = new UnitSize(0, 0);

        //member variable for internal function 
        internal TileElementProperty CheckBoxProperty;
        internal TileElementProperty ProgressBarProperty;
        /// <summary>
        /// The tracker is started in the constructor, recorded by the tile bases, and stopped and
        /// set to null by the leaf tile constructors.
        /// </summary>
        internal PerformanceTracker performanceTracker = new PerformanceTracker();

        //Constructor
        public TextTilePreset()
        {
            // Start comes before Initialize and before any derived constructor body, so every
            // later Record falls inside the trace.
            performanceTracker.Start(PerformanceTracker.TRACING_LEVEL.SERIAL_PRESET_DETAIL);
            Initialize();
        }

        //Public function
        public void CreateCheckBox(string name, string presetName = "C_CheckBox_01")
        {
            // Discards the created control; CreateCheckBoxInternal returns it.
            CreateCheckBoxInternal(name, presetName);
        }

        public void CreateProgressBar(string name, string presetName = "C_ProgressBarStack_01")
        {
            CreateProgressBarInternal(name, presetName);
        }

        //Internal function
        internal CheckBox CreateCheckBoxInternal(string name, string presetName = "C_CheckBox_01")
        {
            // Stores the check box in elements under name, replacing any element already there,
            // and returns it.
            CheckBox newChild = new CheckBox(presetName, false)
            {
                Name = name
            };
            elements[name] = newChild;

            return newChild;
        }

        internal ProgressBar CreateProgressBarInternal(string name, string presetName = "C_ProgressBarStack_01")
        {
            ProgressBar newChild = new ProgressBar
            {
                Name = name
            };
            elements[name] = newChild;

            return newChild;
        }

        void Initialize()
        {
            // Built from the values present at this point, CheckBoxUnitSize 5 by 5 and
            // ProgressBarUnitHeight 1. Reassigning those properties later does not change these
            // records.
            CheckBoxProperty = new TileElementProperty
            {
                Size = CheckBoxUnitSize,
                ElementName = CHECKBOX,
                ParentElementName = CHECKBOXLAYOUT,
            };
            // The width is 0 and the width policy is MatchParent, so only the 1-unit height is
            // fixed.
            ProgressBarProperty = new TileElementProperty
            {
                Size = new UnitSize(0, ProgressBarUnitHeight),
                ElementName = PROGRESSBAR,
                ParentElementName = PROGRESSBARLAYOUT,
                WidthResizePolicyType = ResizePolicyTypes.MatchParent
            };
        }
    } // class TextTilePreset
} // namespace Tizen.TV.FLUX.Component
