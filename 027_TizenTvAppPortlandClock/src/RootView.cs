/*
 * Singleton that owns the 1080x1920 top-level view added to the window's default layer. The
 * clock's views hang below it. With a center pivot, a center parent origin and the position used
 * as the pivot point, position (0,0) places the view's center at the layer's center. View() hands
 * out this view and returns null if construction failed. Destroy detaches and disposes it.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.PortlandClock.Util;
using Tizen.Applications;

namespace Tizen.Tv.App.PortlandClock
{
    public class RootView : global::Tizen.TV.Service.CoBA.Common.Singleton<RootView>
    {
        private View rootView = null;

        public RootView()
        {
            FSLogger.Debug("RootView construct");

            try
            {
                rootView = new View();

                rootView.Name = "PortlandClock RootView";
                rootView.Size2D = new Size2D(1080, 1920);
                rootView.Position2D = new Position2D(0, 0);
                rootView.PivotPoint = Position.PivotPointCenter;
                rootView.PositionUsesPivotPoint = true;
                rootView.ParentOrigin = Position.ParentOriginCenter;
                Window.Instance.GetDefaultLayer().Add(rootView);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        public View View()
        {
            return rootView;
        }

        public void Destroy()
        {
            FSLogger.Debug("RootView Destory");

            try
            {
                // Passing the field by ref lets DisposeView set it to null, so a later View() call
                // returns null.
                UIMacro.DisposeView(ref rootView);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }
}
