/*
 * Draws one animated dot per page and animates the change when the current step moves.
 * PaginationBase calls InitalizeImages when TotalStep changes and UpdateCurrentStep when
 * CurrentStep changes. Dots are added or removed to match the new total. The incoming dot plays
 * one frame range and the outgoing dot plays another. The dot elements are looked up under "1-"
 * plus a 1-based index, and the overlay colours are applied to each dot as it is created and again
 * whenever they change.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// This class is Pagination component.
    /// </summary>
    public class Pagination : PaginationBase
    {
        /// <summary>
        /// Pagination preset.
        /// </summary>
        PaginationPresetBase paginationPreset = null;
        /// <summary>
        /// A null value means the dots' preset overlay is left untouched.
        /// </summary>
        string themeOverlayColorPreset = null;
        string themeOverlayColorChip = null;

        /// <summary>
        /// Total number of Pagination images in previous step.
        /// </summary>
        int previousTotalStep = 0;

        /// <summary>
        /// Constructor of Pagination.
        /// </summary>
        /// <param name="preset">preset</param>
        public Pagination(string preset = "C_Pagination_01")
        {
            // Builds the tree from the preset. If the name does not resolve to a
            // PaginationPresetBase, no tree is built.
            Initalize(preset);
        }

        /// <summary>
        /// ThemeOverlayColorPreset.
        /// </summary>
        public string ThemeOverlayColorPreset
        {
            set
            {
                themeOverlayColorPreset = value;
                // Reapplies the overlay to every existing dot. Dots created later receive it in
                // InitalizeImages.
                UpdateOverlayColor();
            }
            get
            {
                return themeOverlayColorPreset;
            }
        }

        /// <summary>
        /// ThemeOverlayColorChip.
        /// </summary>
        public string ThemeOverlayColorChip
        {
            set
            {
                themeOverlayColorChip = value;
                UpdateOverlayColor();
            }
            get
            {
                return themeOverlayColorChip;
            }
        }

        /// <inheritdoc/>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
                return;

            if (type == DisposeTypes.Explicit)
            {
            }

            // Dispose base.
            base.Dispose(type);
        }

        /// <inheritdoc/>
        protected override void InitalizeImages()
        {
            // An unchanged count does no work.
            if (previousTotalStep == TotalStep)
            {
                return;
            }
            else if (previousTotalStep < TotalStep)
            {
                // Growing from 3 to 5 creates dots 4 and 5. Each dot's lookup by "1-" + i relies
                // on CreateImage having registered it under that key.
                for (int i = (previousTotalStep + 1); i <= TotalStep; i++)
                {
                    paginationPreset.CreateImage(i);

                    // DotSize is read only here, so changing it later does not resize dots that
                    // already exist.
                    elements["1-" + i.ToString()].UnitSize = DotSize;
                    if (elements["1-" + i.ToString()] is FrameImageBox)
                    {
                        FrameImageBox frameImageBox = elements["1-" + i.ToString()] as FrameImageBox;
                        if(themeOverlayColorPreset != null)
                        {
                            frameImageBox.ThemeOverlayColorPreset = themeOverlayColorPreset;
                        }
                        if(themeOverlayColorChip != null)
                        {
                            frameImageBox.ThemeOverlayColorChip = themeOverlayColorChip;
                        }
                        AddToParent(frameImageBox);
                    }
                }
            }
            else
            {
                // Shrinking first moves the current step onto the last remaining dot, through the
                // CurrentStep setter. For example, going from 5 to 3 with step 4 moves to step 2.
                if (CurrentStep >= TotalStep)
                {
                    CurrentStep = TotalStep - 1;
                }

                // Removes the dots past the new total from container "1" and disposes them. Going
                // from 5 to 3 removes dots 4 and 5.
                for (int i = (TotalStep + 1); i <= previousTotalStep; i++)
                {
                    View dotItem = elements["1-" + i.ToString()];
                    if (dotItem != null)
                    {
                        ((Container)elements["1"]).Remove(dotItem);
                        dotItem.Dispose();
                        dotItem = null;
                    }
                }
            }

            UpdateLayout();

            // After the first build, previousStep is reset to -1 so that the next CurrentStep
            // assignment is not skipped and the first dot gets animated.
            if (previousTotalStep == 0)
            {
                previousStep = -1;
            }
            previousTotalStep = TotalStep;
        }

        /// <inheritdoc/>
        protected override void UpdateCurrentStep()
        {
            // Setting the step that is already shown does not replay any animation.
            if (previousStep == CurrentStep)
            {
                return;
            }

            if (CheckValid(CurrentStep))
            {
                // Steps are 0-based but image names are 1-based, so step 0 uses "Image1".
                int stepIndex = CurrentStep + 1;
                FrameImageBox image = GetElement("Image" + stepIndex.ToString()) as FrameImageBox;
                if (image != null)
                {
                    image.FolderPath = paginationPreset.PaginationResourceURL;
                    image.Stop(FrameImageBox.EndActions.StopFinal);
                    // The new step plays frames 0 to 19, from a stopped state.
                    image.SetMinandMaxFrame(0, 19, false);
                    image.Play();
                }
            }
            // previousStep is -1 before the first step, so CheckValid skips the outgoing animation
            // then.
            if (CheckValid(previousStep))
            {
                int stepIndex = previousStep + 1;
                FrameImageBox image = GetElement("Image" + stepIndex.ToString()) as FrameImageBox;
                if (image != null)
                {
                    image.FolderPath = paginationPreset.PaginationResourceURL;
                    image.Stop(FrameImageBox.EndActions.StopFinal);
                    // The outgoing step plays frames 19 to 35.
                    image.SetMinandMaxFrame(19, 35, false);
                    image.Play();
                }
            }

            previousStep = CurrentStep;
        }

        /// <summary>
        /// Initalize.
        /// </summary>
        /// <param name="presetName">presetName</param>
        private void Initalize(string presetName)
        {
            // The tree, the element table and the element name all come from the preset, so
            // CreateTree runs only after they are set.
            PaginationPresetBase paginationPreset = PresetManager.GetPreset(presetName) as PaginationPresetBase;
            if (paginationPreset != null)
            {
                this.paginationPreset = paginationPreset;
                this.elements = paginationPreset.elements;
                base.elementName = paginationPreset.ElementName;
                CreateTree();
            }
        }

        /// <summary>
        /// Update overlay color.
        /// </summary>
        private void UpdateOverlayColor()
        {
            // Only non-null colours are applied, so setting a colour back to null leaves the dots'
            // existing overlay in place.
            for (int i = 1; i <= TotalStep; i++)
            {
                FrameImageBox image = elements["1-" + i.ToString()] as FrameImageBox;
                if (image != null)
                {
                    if (themeOverlayColorPreset != null)
                    {
                        image.ThemeOverlayColorPreset = themeOverlayColorPreset;
                    }
                    if (themeOverlayColorChip != null)
                    {
                        image.ThemeOverlayColorChip = themeOverlayColorChip;
                    }
                }
            }
        }
    }
}
