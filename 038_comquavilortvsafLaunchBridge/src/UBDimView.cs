/*
 * Builds and tears down a translucent full-screen overlay in Tizen NUI that dims whatever lies
 * behind it, shared through one static instance. RenderDim stores the caller's parameters and
 * creates the overlay, first destroying any overlay already present. ShowDim and HideDim only
 * toggle its visibility and do nothing when no overlay exists. DestroyDim disposes the four strip
 * views and then the overlay itself, each through componentDispose, which detaches a view from its
 * parent before calling its Dispose.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace com.quavilor.tv.safLaunchBridge
{
    public class UBDimView
    {
        private int BG_W = 1920;
        private int BG_H = 1080;
        /// <summary>
        /// The overlay root; null until RenderDim runs and null again after DestroyDim.
        /// </summary>
        private View dimView = null;
        /// <summary>
        /// Parameters given to RenderDim; Render4DimWgt reads itemIndex, X and Y from it as
        /// integers.
        /// </summary>
        private LitJson.JsonData dimParams = new LitJson.JsonData();
        // TOP-4dim
        private View topDim = null;
        private View leftDim = null;
        private View rightDim = null;
        private View bottomDim = null;

        public View DimViewObj
        {
            get
            {
                return this.dimView;
            }
        }

        /// <summary>
        /// Created when the type loads, so Instance never returns null.
        /// </summary>
        private static UBDimView instance = new UBDimView();

        public static UBDimView Instance
        {
            get
            { 
                return instance;
            }
        }

        public UBDimView()
        {}

        public void RenderDim(View parentView, LitJson.JsonData param = null)
        {
            LaunchBridgeLogger.Log("");
            // Stored as given, so a null argument leaves dimParams null.
            dimParams = param;

            // Screen width and height are passed as the overlay size, not as a position.
            renderPopupDimView(this.BG_W, this.BG_H, parentView);
        }

        public void DestroyDim()
        {
            LaunchBridgeLogger.Log("");
            // The strips are disposed before dimView, the view they were added to.
            Destory4DimWgt();
            componentDispose(dimView);
            // With the field null, ShowDim and HideDim do nothing until the next RenderDim.
            dimView = null;
        }

        private void Destory4DimWgt()
        {
            LaunchBridgeLogger.Log("");
            componentDispose(topDim);
            topDim = null;

            componentDispose(leftDim);
            leftDim = null;

            componentDispose(rightDim);
            rightDim = null;

            componentDispose(bottomDim);
            bottomDim = null;
        }

        public void HideDim()
        {
            LaunchBridgeLogger.Log("");
            if (null != this.dimView)
            {
                dimView.Hide();
            }
        }

        public void ShowDim()
        {
            LaunchBridgeLogger.Log("");

            if (null != this.dimView)
            {
                dimView.Show();
            }
        }

        private void renderPopupDimView(int x, int y, View parentView)
        {
            LaunchBridgeLogger.Log("");
            if(dimView != null)
            {
                // Any earlier overlay and its strips are disposed first, so repeated renders
                // replace the overlay rather than stacking copies.
                DestroyDim();
            }

            dimView = new View();
            dimView.Size2D = new Size2D(x, y);
            // Dark blue-grey at 40% opacity.
            dimView.BackgroundColor = new Color(0.07f, 0.11f, 0.13f, 0.4f);
            dimView.Position = new Position(0, 0, 0);

            // With no parent the overlay is still created and kept in dimView but is not added to
            // any view.
            if (parentView != null)
            {
                parentView.Add(dimView);
            }
        }

        private void Render4DimWgt()
        {
            LaunchBridgeLogger.Log("");
            // Each value goes through ToString and then int.Parse, which throws when the key holds
            // text that is not an integer.
            int itemIndex = int.Parse(dimParams["itemIndex"].ToString());
            LaunchBridgeLogger.Log("itemIndex: " + itemIndex.ToString());

            int dimRightRadius = int.Parse(dimParams["X"].ToString()) - 2;
            int selItemPosY = int.Parse(dimParams["Y"].ToString());

            topDim = new View();
            // The top strip spans the full width from the top edge down to Y; for Y = 300 it is
            // 1920x300 at the origin, and the left strip starts at row 300.
            topDim.Size2D = new Size2D(BG_W, selItemPosY);
            topDim.BackgroundColor = new Color(0.07f, 0.11f, 0.13f, 0.4f);
            topDim.PivotPoint = PivotPoint.TopLeft;
            topDim.Position = new Position(0, 0, 0);
            dimView.Add(topDim);

            leftDim = new View();
            leftDim.BackgroundColor = new Color(0.07f, 0.11f, 0.13f, 0.4f);
            leftDim.PivotPoint = PivotPoint.TopLeft;
            leftDim.Position = new Position(0, selItemPosY, 0);
            dimView.Add(leftDim);

            rightDim = new View();
            rightDim.BackgroundColor = new Color(0.07f, 0.11f, 0.13f, 0.4f);
            rightDim.PivotPoint = PivotPoint.TopLeft;
            dimView.Add(rightDim);

            bottomDim = new View();
            bottomDim.BackgroundColor = new Color(0.07f, 0.11f, 0.13f, 0.4f);
            bottomDim.PivotPoint = PivotPoint.TopLeft;
            dimView.Add(bottomDim);
        }

        private void ShowDimView(object obj)
        {
            LaunchBridgeLogger.Log("");
        }

        private void HideDimView(object obj)
        {
            LaunchBridgeLogger.Log("");

            bool curWgtCreated = this.dimView ? true : false;
            if (curWgtCreated)
            {
                DestroyDim();
            }
        }

        private void componentDispose(object obj)
        {
            LaunchBridgeLogger.Log("");

            if(obj != null)
            {
                // Objects that are not Views are left untouched.
                View ViewObj = obj as Tizen.NUI.BaseComponents.View;

                if (null != ViewObj)
                {
                    if (null != ViewObj.GetParent())
                    {
                        // Detached first so the parent no longer holds the view when it is
                        // disposed.
                        ViewObj.GetParent()?.Remove(ViewObj);
                    }

                    Type compType = obj.GetType();
                    // Dispose is found and invoked by reflection on the object's runtime type.
                    System.Reflection.MethodInfo method = compType.GetMethod("Dispose");
                    if (null != method)
                    {
                        method.Invoke(obj, null);
                    }
                }
            }
        }
    }
} 
