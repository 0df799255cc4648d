/*
 * Keeps one shared, translucent dark layer that covers the whole background area and is built on
 * demand under a parent the caller supplies. RenderDim stores the JSON parameters and rebuilds the
 * layer, first tearing down any earlier layer together with its four edge pieces. ShowDim and
 * HideDim only toggle the existing layer, and do nothing before the first render. DestroyDim
 * detaches and disposes the edge pieces and the layer through componentDispose and clears the
 * references, so a later RenderDim starts fresh.
 */
using LitJson;
using System;
using System.Reflection;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.SAF
{
    public class SAFDimView
    {
        /// <summary>
        /// The full-screen layer; null until RenderDim runs and null again after DestroyDim.
        /// </summary>
        private View dimView = null;
        /// <summary>
        /// Holds the last parameters passed to RenderDim, which become null when RenderDim is
        /// called without them; Render4DimWgt reads the keys itemIndex, X and Y from here.
        /// </summary>
        private JsonData dimParams = new JsonData();

        /// <summary>
        /// Edge pieces that use the layer as their parent; Destory4DimWgt disposes each of them and
        /// clears its reference.
        /// </summary>
        private View topDim = null;
        private View leftDim = null;
        private View rightDim = null;
        private View bottomDim = null;

        /// <summary>
        /// Created once, when the type is first used, so every caller shares the same layer.
        /// </summary>
        private static SAFDimView instance = new SAFDimView();
        public static SAFDimView Instance
        {
            get { return instance; }
        }
        /// <summary>
        /// Exposes the current layer, or null when none is rendered.
        /// </summary>
        public View DimViewObj
        {
            get { return dimView; }
        }

        /// <summary>
        /// 暂定接口
        /// </summary>
        public void RenderDim(View parentView, JsonData param = null)
        {
            SAFLogger.Log("");
            dimParams = param;
            // The layer is always sized to the full background, not to the parent passed in.
            renderPopupDimView(CommonDefine.BG_W, CommonDefine.BG_H, parentView);
        }

        public void DestroyDim()
        {
            SAFLogger.Log("");
            // The edge pieces are removed first, while the layer still holds them as children.
            Destory4DimWgt();
            componentDispose(dimView);
            dimView = null;
        }

        private void Destory4DimWgt()
        {
            SAFLogger.Log("");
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
            SAFLogger.Log("");
            // Does nothing before RenderDim or after DestroyDim.
            if (null != dimView)
            {
                this.dimView.Hide();
            }
        }

        public void ShowDim()
        {
            SAFLogger.Log("");
            if (null != dimView)
            {
                this.dimView.Show();
            }
        }

        private void renderPopupDimView(int x, int y, View parentView)
        {
            SAFLogger.Log("");
            // Rendering twice replaces the old layer, so only one layer built here is attached at
            // a time.
            if (dimView != null)
            {
                DestroyDim();
            }
            dimView = new View();
            dimView.Size2D = new Size2D(x, y);
            dimView.BackgroundColor = new Color(0.07f, 0.11f, 0.13f, 0.4f);
            dimView.Position = new Position(0f, 0f, 0f);

            // Without a parent the layer is built but not shown until a caller adds DimViewObj
            // somewhere.
            if (parentView != null)
            {
                parentView.Add(dimView);
            }
        }

        private void Render4DimWgt()
        {
            SAFLogger.Log("");
            // Each of the three keys must hold integer text, or int.Parse throws; if dimParams is
            // null, the indexer call throws as well.
            int index = int.Parse(dimParams["itemIndex"].ToString());
            SAFLogger.Log("itemIndex: " + index);
            int comparedW = int.Parse(dimParams["X"].ToString())-2;
            int comparedH = int.Parse(dimParams["Y"].ToString());

            // The top strip spans the full width from y = 0 down to Y; for Y = 300 it is BG_W by
            // 300, and leftDim starts just below it at y = 300.
            topDim = new View();
            topDim.Size2D = new Size2D(CommonDefine.BG_W, comparedH);
            topDim.BackgroundColor = new Color(0.07f, 0.11f, 0.13f, 0.4f);
            topDim.PivotPoint = PivotPoint.TopLeft;
            topDim.Position = new Position(0f, 0f, 0f);
            dimView.Add(topDim);

            leftDim = new View();
            leftDim.BackgroundColor = new Color(0.07f, 0.11f, 0.13f, 0.4f);
            leftDim.PivotPoint = PivotPoint.TopLeft;
            leftDim.Position = new Position(0f, comparedH, 0f);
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
            SAFLogger.Log("");
        }

        private void HideDimView(object obj)
        {
            SAFLogger.Log("");
            bool isVisible = dimView ? true : false;
            if (isVisible)
            {
                DestroyDim();
            }
        }

        /// <summary>
        /// Takes any object and ignores null; a View is first removed from its parent, then a
        /// public method named Dispose is looked up by reflection and invoked with no arguments.
        /// </summary>
        private void componentDispose(object obj)
        {
            SAFLogger.Log("");
            if (obj != null)
            {
                View component = obj as View;
                if ((null != component) && (null != component.GetParent()))
                {
                    component.GetParent().Remove(component);
                }
                global::System.Type type = obj.GetType();
                MethodInfo methodInfo = type.GetMethod("Dispose");
                if (null != methodInfo)
                {
                    methodInfo.Invoke(obj, null);
                }
            }
        }
    }
}
