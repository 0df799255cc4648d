/*
 * Focus states that are entered for a while and know which focus type to return to: a popup, which
 * keeps its dim type, and a launcher or accelerator menu, which keeps the tile it was opened for.
 */
using System;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class PopupState : TemporaryState
    {
        public DimType DimType { get; }
        public PopupState(FocusType returnToState, DimType dimType) : base(FocusType.Popup, returnToState)
        {
            DimType = dimType;
        }
        public override string ToString()
        {
            return string.Format("{0} returnType = {1}", Type, ReturnToState);
        }
        /// <summary>
        /// Popups compare by dim type only; the return state plays no part.
        /// </summary>
        public override bool Equals(object obj)
        {
            var item = obj as PopupState;
            return item != null && DimType == item.DimType;
        }
    }

    internal class MenuState : TemporaryState
    {
        public Tile Tile { get; }
        public MenuState(FocusType focusType, Tile tile) : base(focusType, GetReturnState(focusType))
        {
            Tile = tile;
        }
        /// <summary>
        /// Each menu returns to the view it belongs to; any other type throws while the state is
        /// being constructed.
        /// </summary>
        static FocusType GetReturnState(FocusType currentType)
        {
            switch (currentType)
            {
                case FocusType.LauncherMenu:
                    return FocusType.Launcher;
                case FocusType.AcceleratorMenu:
                    return FocusType.Accelerator;
                default:
                    throw new Exception("Unknown menu type: " + currentType);
            }
        }
        public override string ToString()
        {
            return Type + " tile = " + Tile?.ID;
        }
        /// <summary>
        /// Equal when both the tile and the menu type match.
        /// </summary>
        public override bool Equals(object obj)
        {
            var item = obj as MenuState;
            return item != null && Tile == item.Tile && Type == item.Type;
        }
    }
}
