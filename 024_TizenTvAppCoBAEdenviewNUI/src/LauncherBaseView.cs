/*
 * Gives launcher tiles a shared set of sizes and a state machine that scales the tile by focus and
 * selection. The sizes hide the inherited TileView members. Because they are expression-bodied,
 * each read builds a new UnitSize or Vector3.
 */
using Tizen.Multimedia;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class LauncherBaseView : TileView
    {
        protected static new UnitSize unfocusedSize => new UnitSize(13, 13);
        protected static new UnitSize selectedSize => new UnitSize(15, 15);
        protected static new UnitSize focusedSize => new UnitSize(19, 19);

        protected static Vector3 unfocusedScaleFactor => new Vector3(1f, 1f, 1f);
        protected static Vector3 selectedScaleFactor => new Vector3(1.15f, 1.15f, 1f);
        protected static Vector3 focusedScaleFactor => new Vector3(1.46f, 1.46f, 1f);

        public LauncherBaseView() : base()
        {
            Focusable = true;
            // The state machine is filled with its states before it is assigned to State.
            this.LauncherBaseViewState(stateMachine);
            this.State = stateMachine;
        }
        /// <summary>
        /// Selected and SelectedFocused share 1.15, so focusing a selected tile does not enlarge it
        /// further. The factors track the sizes: 13 x 1.46 is about 19, and 13 x 1.15 is about 15.
        /// </summary>
        private void LauncherBaseViewState(StateMachine machine)
        {
            machine.AddStateProperty(NormalState);
            machine.AddStateProperty(SelectedState);
            machine.AddStateProperty(NormalFocusedState);
            machine.AddStateProperty(SelectedFocusedState);

            NormalState.SetPropertyValue("Scale", unfocusedScaleFactor);
            NormalFocusedState.SetPropertyValue("Scale", focusedScaleFactor);
            SelectedFocusedState.SetPropertyValue("Scale", selectedScaleFactor);
            SelectedState.SetPropertyValue("Scale", selectedScaleFactor);
        }
    }
}
