/*
 * Tile base class whose size and scale follow its state: Normal, NormalFocused, Selected and
 * SelectedFocused all go to one handler. Focus widens the tile and plays an elastic scale-in
 * animation, and selection shrinks it. Returning to normal restores the narrow width. The focus
 * animation is reused across state changes and disposed with the item.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class FluxSystemBase : TileView
    {
        private float focusedScale = 1.46f;
        protected Vector3 selectedScaleFactor = new Vector3(0.79f, 0.79f, 1f);

        private FluxAnimation focusInAnimationPlayer = null;

        protected UnitSize unfocusedSize = new UnitSize(6, 6);
        protected UnitSize focusedSize = new UnitSize(19, 19);

        /// <summary>
        /// If RemovedTile is true, then it has been already disposed.
        /// </summary>
        internal bool RemovedTile = false;

        public FluxSystemBase(string presetName = null) : base(presetName)
        {
            State.AddStateAction(StateUtility.Normal, StateChangeAction);
            State.AddStateAction(StateUtility.NormalFocused, StateChangeAction);
            State.AddStateAction(StateUtility.Selected, StateChangeAction);
            State.AddStateAction(StateUtility.SelectedFocused, StateChangeAction);
        }

        /// <summary>
        /// Change the size of the visual when the state change.
        /// </summary>
        private void StateChangeAction(string from, string to)
        {
            // Once RemovedTile is set, state changes are ignored so a disposed tile isn't
            // modified.
            if (RemovedTile)
            {
                FSLogger.Debug("It's destroyed.");
                return;
            }
            
            // Cancel the previous animation
            focusInAnimationPlayer?.Stop();
            focusInAnimationPlayer?.Clear();

            FSLogger.Debug(from + " => " + to);
            // Order matters because matching is by substring. SelectedFocused also contains
            // "Focused" but takes the Selected branch, and NormalFocused also contains "Normal"
            // but takes the Focused branch.
            if (to.Contains("Selected"))
            {
                Scale = selectedScaleFactor;
            } else if (to.Contains("Focused"))
            {
                UnitSizeWidth = focusedSize.Width;

                if (focusInAnimationPlayer == null)
                {
                    focusInAnimationPlayer = new FluxAnimation();
                    focusInAnimationPlayer.Duration = 500;
                    focusInAnimationPlayer.DefaultAlphaFunction = GUIDef.ALPHAFUNCTION_FLUX_ELASTIC;
                }

                // Scale starts at 1 / 1.46 ≈ 0.685 and animates back to 1 over 500 with the
                // elastic curve, so the widened tile grows into place.
                Scale = new Vector3(1 / focusedScale, 1 / focusedScale, 1);
                // Interpolate the Scale property to Vector3(1, 1, 1) from the Scale property value of the visual immediately before the application runs.
                using (Vector3 vector3 = new Vector3(1, 1, 1))
                {
                    focusInAnimationPlayer.AnimateTo(this, "Scale", vector3);
                }
                focusInAnimationPlayer.Play();
            } else if (to.Contains("Normal"))
            {
                UnitSizeWidth = unfocusedSize.Width;
                Scale = new Vector3(1, 1, 1);
            }

            // After leaving NormalFocused the tile narrows, so the parent is laid out again at
            // once. The check also holds for any target containing "Normal", including
            // NormalFocused itself.
            if (from.Contains("NormalFocused") && to.Contains("Normal"))
            {
                //forcibly update layout
                ComponentBase layout = GetParent() as ComponentBase;
                if (layout != null)
                {
                    layout.UpdateLayout();
                }
            }
        }

        internal override void ResetView()
        {
            // Width returns to the unfocused 6 units before the base reset runs.
            UnitSizeWidth = unfocusedSize.Width;
            base.ResetView();
        }

        public override void DisposeItem()
        {
            // The animation goes to the helper through a local and the result is written back, so
            // the field holds whatever the helper leaves.
            FluxAnimation ani = focusInAnimationPlayer;
            DisposeAndEraseAni(ref ani);
            focusInAnimationPlayer = ani;
            base.DisposeItem();
        }
    }  
}
