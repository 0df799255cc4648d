/*
 * Lazily created singleton that shows at most one multi-line tooltip at a time above a
 * caller-given background layout. ShowTooltip disposes any current tooltip first. It narrows the
 * new one to fit between the anchor and the window edge for the UI direction, and places its arrow
 * at the anchor. It then pops it in with a shared scale and opacity animation. HideTooltip
 * detaches and disposes the tooltip.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class FSTooltip
    {
        internal enum Type
        {
            AmbientLauncher,
            MovableLauncher,
        }

        internal static FSTooltip Instance
        {
            get
            {
                if (instance == null)
                    instance = new FSTooltip();
                return instance;
            }
        }
        private static FSTooltip instance = null;

        /// <summary>
        /// Tooltip example - C_TooltipMultiLine_01
        /// </summary>
        private Tooltip tooltip = null;
        private static int tooltipWidth = 98;

        private FluxAnimation tooltipAni = null;

        private FSTooltip()
        {
            tooltipAni = new FluxAnimation();
            tooltipAni.Looping = false;
            tooltipAni.EndAction = Animation.EndActions.StopFinal;
        }

        ~FSTooltip()
        {
            tooltipAni.Clear();
            tooltipAni.Dispose();
            tooltipAni = null;

            HideTooltip();
        }

        internal void ShowTooltip(string message, Layout bg, UnitPosition pos, Type type = Type.AmbientLauncher)
        {
            FSLogger.Debug($"msg = {message} pos = ({pos?.X}, {pos?.Y})");

            // Runs before the null check, so a null pos just hides the current tooltip.
            HideTooltip();

            if (pos == null)
            {
                return;
            }

            int width = tooltipWidth;
            if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                // In right-to-left layouts the tooltip extends to the right of the anchor, so the
                // space checked runs from pos.X to the window's right edge.
                if ((GUIDef.WINDOW_WIDTH - pos.X) < tooltipWidth)
                {
                    width = GUIDef.WINDOW_WIDTH - pos.X - 5;
                }
            }
            else
            {
                // Left-to-right tooltips extend to the left of the anchor. With pos.X = 60 the
                // default 98 doesn't fit, so width becomes 55 and the tooltip is placed at 60 - 55
                // + 5 = 10.
                if ((pos.X - tooltipWidth) < 0)
                {
                    width = pos.X - 5;
                }
            }

            tooltip = new Tooltip("C_TooltipMultiLine_01", message )
            {
                Name = "TooltipAmbient",
                MultiLineMaxWidth = width,
                Scale = GUIDef.SCALE_DISAPPEAR,
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = ParentOrigin.BottomLeft,
                PositionUsesPivotPoint = true
            };
            // bg must not be null; the tooltip is attached before its arrow and position are set.
            bg.Add(tooltip);

            if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                tooltip.ArrowPosition = Tooltip.ArrowImagePosition.RightBottom;
                tooltip.UnitPosition = new UnitPosition(pos.X - 5, -3);
            }
            else
            {
                tooltip.ArrowPosition = Tooltip.ArrowImagePosition.LeftBottom;
                tooltip.UnitPosition = new UnitPosition(pos.X - width + 5, -3);
            }

            tooltip.Opacity = 0f;
            tooltip.Show();
            // Clearing drops the previous tooltip's animations before new ones are added. Scale
            // starts at 0 and opacity at 100 on the animation's timeline, and both end at 500.
            tooltipAni.Clear();
            tooltipAni.AnimateTo(tooltip, "Scale", GUIDef.SCALE_NORMAL, 0, 500, GUIDef.ALPHAFUNCTION_FLUX_ELASTIC);
            tooltipAni.AnimateTo(tooltip, "Opacity", 1, 100, 500, GUIDef.ALPHAFUNCTION_FLUX_ELASTIC);
            tooltipAni.Play();
        }

        internal void HideTooltip()
        {
            if (tooltip != null)
            {
                tooltip.Unparent();
                tooltip.Dispose();
                tooltip = null;
            }
        }
    }  
}
