/*
 * Dumps the live NUI view tree of the running application into an XML file when a native analyzer
 * service asks for it, and draws a red frame over screen rectangles that the service asks to
 * highlight. Initialize builds the two callbacks, connects to the native side with the application
 * id and then registers them. The native side later calls NUIAnalyzerCallback to start a dump, or
 * NUIHighlightCallback with a rectangle. A dump walks each layer of the default window depth-first
 * through TraverseObject, which hands every View to the Get*Info helpers; each helper appends one
 * child element per property. The highlight overlay and its border are created once and afterwards
 * only moved and resized.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    internal static class NUIAnalyzer
    {
        /// <summary>
        /// Fixed output path; each successful dump overwrites this file with the whole current
        /// tree.
        /// </summary>
        private static readonly string ANALYZER_LOG_FILE_PATH = "/run/user/5001/dumpfile.log";

        /// <summary>
        /// Overlay for highlighting, created on the first highlight request and reused for every
        /// later one.
        /// </summary>
        private static VisualView visualView = null;
        /// <summary>
        /// Red border drawn inside visualView; it is created together with the first overlay and
        /// afterwards only resized.
        /// </summary>
        private static BorderVisual borderVisualMap = null;

        /// <summary>
        /// The delegates are kept in static fields so they stay reachable for as long as native
        /// code may call them, instead of living only for the duration of Initialize.
        /// </summary>
        private static Interop.NUIAnalyzer.NUIAnalyzerCallback RequestDataCallback;
        private static Interop.NUIAnalyzer.NUIAnalyzerHighlightCallback HighlightCallback;

        /// <summary>
        /// Order matters: the delegates are built first, then the native side is initialized and
        /// connected with this application's id, and only then are the callbacks registered. Any
        /// exception is logged and swallowed, so the app keeps running without the analyzer and the
        /// steps after the failing one are skipped.
        /// </summary>
        public static void Initialize()
        {
            try
            {
                RequestDataCallback = new Interop.NUIAnalyzer.NUIAnalyzerCallback(NUIAnalyzerCallback);
                HighlightCallback = new Interop.NUIAnalyzer.NUIAnalyzerHighlightCallback(NUIHighlightCallback);

                Interop.NUIAnalyzer.Initialize();
                Interop.NUIAnalyzer.Connect(Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId);
                Interop.NUIAnalyzer.RegisterRequestCallback(RequestDataCallback);
                Interop.NUIAnalyzer.RegisterHighlighyCallback(HighlightCallback);
            }
            catch (Exception exception)
            {
                Tizen.Log.Error("TV.FLUX.Component", "NUI Analyzer Initial Fail. Can not use Analyzer " + exception.Message);
            }
        }

        /// <summary>
        /// Places a transparent overlay over the given pixel rectangle, raised to the top of the
        /// default layer, with a red border of size 5 that matches the rectangle. For example,
        /// (100, 50, 300, 200) gives a 300×200 frame positioned at 100,50.
        /// </summary>
        private static void NUIHighlightCallback(int x, int y, int w, int h)
        {
            if (visualView == null)
            {
                visualView = new VisualView();
                visualView.BackgroundColor = Color.Transparent;
                visualView.Position2D = new Position2D(x, y);
                visualView.Size2D = new Size2D(w, h);
                visualView.RaiseToTop();

                Window.Instance.GetDefaultLayer().Add(visualView);
            }
            else
            {
                visualView.Position2D = new Position2D(x, y);
                visualView.Size2D = new Size2D(w, h);
            }

            // On later calls only the border's size is updated so that it follows the new
            // rectangle; the overlay's new position moves it.
            if (borderVisualMap == null)
            {
                borderVisualMap = new BorderVisual();
                borderVisualMap.Color = Color.Red;
                borderVisualMap.BorderSize = 5.0f;
                borderVisualMap.Size = new Vector2(w, h);
                // The visual is registered under a fixed name, so each overlay has a single
                // border.
                visualView.AddVisual("borderVisual1", borderVisualMap);
            }
            else
            {
                borderVisualMap.Size = new Vector2(w, h);
            }
        }

        /// <summary>
        /// Callback : Analyzer data request
        /// </summary>
        private static void NUIAnalyzerCallback()
        {
            // Any failure while building or saving the dump is logged here instead of propagating
            // back into the native caller.
            try
            {
                AnalyzerSearchDump();
            }
            catch (Exception exception)
            {
                Tizen.Log.Error("TV.FLUX.Component", "NUI Analyzer dump failed. " + exception.Message);
            }
        }

        /// <summary>
        /// Builds a fresh XmlDocument for each request: a NUI root that holds a Window element
        /// containing the window title (" NoName " when the title is null), followed by one object
        /// element per layer. Layer elements are appended to the root beside the Window element,
        /// not inside it.
        /// </summary>
        private static void AnalyzerSearchDump(View parent = null)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode root = doc.CreateElement("NUI");
            doc.AppendChild(root);

            // Only the default window is listed, so this loop runs once.
            List<Window> winList = new List<Window> { Window.Instance };
            foreach (Window window in winList)
            {
                XmlNode node = doc.CreateElement("Window");
                if (window.Title == null)
                {
                    node.InnerText = " NoName ";
                }
                else
                {
                    node.InnerText = window.Title;
                }

                root.AppendChild(node);

                for (int layeridx = 0; layeridx < window.LayerCount; layeridx++)
                {
                    Layer layer = window.GetLayer((uint)layeridx);
                    if (layer == null)
                    {
                        // A null layer aborts the whole dump before Save, so no file is written
                        // for this request; NUIAnalyzerCallback logs the exception.
                        throw new ArgumentNullException("Layer is null!!!");
                    }

                    // Layers start at depth 1, and each layer's own visibility is passed down as
                    // the inherited flag.
                    TraverseObject(doc, root, layer, 1, layer.Visibility);
                }
            }

            doc.Save(ANALYZER_LOG_FILE_PATH);
        }

        /// <summary>
        /// Appends the geometry and state of one view as child elements of item. Positions are
        /// reported as top-left corners in screen pixels and sizes are multiplied by world scale.
        /// FluxView instances also get the same values in units.
        /// </summary>
        private static void GetBaseInfo(View obj, XmlDocument doc, XmlNode item)
        {
            XmlNode node;
            View view = obj;

            node = doc.CreateElement("X");
            float screenX = 0.0f;
            // When the position uses the pivot point, ScreenPosition is taken as the pivot's
            // location and shifted back by pivot times size. Example: ScreenPosition.X 500,
            // PivotPoint.X 0.5 and width 200 give 500 - 0.5*200 = 400.
            if (view.PositionUsesPivotPoint)
            {
                screenX = view.ScreenPosition.X - view.PivotPoint.X * view.CurrentSize.Width;
            }
            else
            {
                screenX = view.ScreenPosition.X;
            }

            node.InnerText = screenX.ToString();
            item.AppendChild(node);

            node = doc.CreateElement("Y");
            float screenY = 0.0f;
            if (view.PositionUsesPivotPoint)
            {
                screenY = view.ScreenPosition.Y - view.PivotPoint.Y * view.CurrentSize.Height;
            }
            else
            {
                screenY = view.ScreenPosition.Y;
            }

            node.InnerText = screenY.ToString();
            item.AppendChild(node);
            if (obj is FluxView)
            {
                FluxView fluxView = (FluxView)view;
                node = doc.CreateElement("unitX");
                // Pixel coordinates are truncated to int before conversion, so 400.7 reaches
                // PixelToUnit as 400.
                node.InnerText = DisplayMetrics.Instance.PixelToUnit((int)screenX).ToString();
                item.AppendChild(node);
                node = doc.CreateElement("unitY");
                node.InnerText = DisplayMetrics.Instance.PixelToUnit((int)screenY).ToString();
                item.AppendChild(node);
                node = doc.CreateElement("unitW");
                // Unit width and height scale the view's declared UnitSize by world scale rather
                // than converting its current pixel size.
                node.InnerText = (fluxView.UnitSize.Width * view.WorldScale.X).ToString();
                item.AppendChild(node);
                node = doc.CreateElement("unitH");
                node.InnerText = (fluxView.UnitSize.Height * view.WorldScale.Y).ToString();
                item.AppendChild(node);
            }

            node = doc.CreateElement("Pivot");
            node.InnerText = view.PositionUsesPivotPoint.ToString();
            item.AppendChild(node);

            node = doc.CreateElement("PivotX");
            node.InnerText = view.PivotPoint.X.ToString();
            item.AppendChild(node);
            node = doc.CreateElement("PivotY");
            node.InnerText = view.PivotPoint.Y.ToString();
            item.AppendChild(node);

            // The reported size includes world scale, so width 200 at scale 1.5 gives W 300; the
            // pivot shift for X and Y above uses the unscaled CurrentSize.
            node = doc.CreateElement("W");
            node.InnerText = (view.CurrentSize.Width * view.WorldScale.X).ToString();
            item.AppendChild(node);
            node = doc.CreateElement("H");
            node.InnerText = (view.CurrentSize.Height * view.WorldScale.Y).ToString();
            item.AppendChild(node);

            node = doc.CreateElement("Opacity");
            node.InnerText = view.Opacity.ToString();
            item.AppendChild(node);

            node = doc.CreateElement("Visible");
            node.InnerText = view.Visibility.ToString();
            item.AppendChild(node);

            node = doc.CreateElement("Focusable");
            node.InnerText = view.Focusable.ToString();
            item.AppendChild(node);
            node = doc.CreateElement("Focus");
            node.InnerText = view.HasFocus().ToString();
            item.AppendChild(node);

            node = doc.CreateElement("BGcolor");
            node.InnerText = view.BackgroundColor.ToString();
            item.AppendChild(node);
        }

        /// <summary>
        /// Adds a TEXT element only for TextEditor, TextField and TextLabel, checked in that order.
        /// An empty string is written as " none ", and other view types get no element.
        /// </summary>
        private static void GetTextInfo(View obj, XmlDocument doc, XmlNode item)
        {
            string text = null;
            bool check = false;

            XmlNode node = doc.CreateElement("TEXT");
            if ((obj as TextEditor) is TextEditor)
            {
                TextEditor editor = obj as TextEditor;
                text = editor.Text;
                check = true;

            }
            else if ((obj as TextField) is TextField)
            {
                TextField field = obj as TextField;
                text = field.Text;
                check = true;
            }
            else if ((obj as TextLabel) is TextLabel)
            {
                TextLabel label = obj as TextLabel;
                text = label.Text;
                check = true;
            }

            if (check)
            {
                if (text != "")
                {
                    node.InnerText = text;
                }
                else
                {
                    node.InnerText = " none ";
                }

                item.AppendChild(node);
            }

            return;
        }

        /// <summary>
        /// Writes an IMG element with the resource URL for ImageView or AnimatedVectorImageView,
        /// using " none " for an empty URL; the two branches read differently named properties.
        /// Other views add nothing.
        /// </summary>
        private static void GetImageInfo(View obj, XmlDocument doc, XmlNode item)
        {
            if (obj is ImageView)
            {
                ImageView imageView = obj as ImageView;
                XmlNode node = doc.CreateElement("IMG");

                if (imageView.ResourceUrl != "")
                {
                    node.InnerText = imageView.ResourceUrl;
                }
                else
                {
                    node.InnerText = " none ";
                }

                item.AppendChild(node);
            }
            else if (obj is AnimatedVectorImageView)
            {
                AnimatedVectorImageView imageView = obj as AnimatedVectorImageView;
                XmlNode node = doc.CreateElement("IMG");

                if (imageView.ResourceURL != "")
                {
                    node.InnerText = imageView.ResourceURL;
                }
                else
                {
                    node.InnerText = " none ";
                }

                item.AppendChild(node);
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// For a Component, the Style element ends up as the preset name plus a trailing space, or
        /// " - " when the name is empty; one of the two branches always replaces the initial " none
        /// ".
        /// </summary>
        private static void GetPresetInfo(View obj, XmlDocument doc, XmlNode item)
        {
            if (obj is Component)
            {
                Component component = (Component)obj;
                XmlNode node = doc.CreateElement("Style");

                node.InnerText = " none ";

                if (component.presetName != "")
                {
                    node.InnerText = component.presetName + " ";
                }
                else
                {
                    node.InnerText = " - ";
                }

                item.AppendChild(node);
            }
        }

        /// <summary>
        /// For a Layout, writes its type, then the four padding values, alignment, item gap and
        /// rearrange setting from its FluxLayoutParam.
        /// </summary>
        private static void GetLayoutInfo(View obj, XmlDocument doc, XmlNode item)
        {
            if (obj is Layout)
            {
                Layout layout = (Layout)obj;
                XmlNode node = doc.CreateElement("LayoutType");

                node.InnerText = layout.Type.ToString();
                item.AppendChild(node);

                FluxLayoutParam layoutParam = layout.LayoutParam;

                XmlNode paddingL = doc.CreateElement("PaddingLeft");
                paddingL.InnerText = layoutParam.Padding.Left.ToString();
                item.AppendChild(paddingL);
                XmlNode paddingT = doc.CreateElement("PaddingTop");
                paddingT.InnerText = layoutParam.Padding.Top.ToString();
                item.AppendChild(paddingT);
                XmlNode paddingR = doc.CreateElement("PaddingRight");
                paddingR.InnerText = layoutParam.Padding.Right.ToString();
                item.AppendChild(paddingR);
                XmlNode paddingB = doc.CreateElement("PaddingBottom");
                paddingB.InnerText = layoutParam.Padding.Bottom.ToString();
                item.AppendChild(paddingB);

                XmlNode align = doc.CreateElement("Align");
                align.InnerText = layoutParam.Align.ToString();
                item.AppendChild(align);

                XmlNode itemGap = doc.CreateElement("ItemGap");
                itemGap.InnerText = layoutParam.ItemGap.ToString();
                item.AppendChild(itemGap);

                XmlNode rearrange = doc.CreateElement("Rearrange");
                rearrange.InnerText = layoutParam.Rearrange.ToString();
                item.AppendChild(rearrange);
            }
        }

        /// <summary>
        /// Produces output only for a FluxView whose LayoutParam is a LayoutItemParam: the two
        /// resize policies as single letters, then omission, priority and weight. Any other view or
        /// parameter type returns without adding elements.
        /// </summary>
        private static void GetLayoutParamInfo(View obj, XmlDocument doc, XmlNode item)
        {
            if ((obj as FluxView)?.LayoutParam == null)
            {
                return;
            }

            if (((obj as FluxView)?.LayoutParam as LayoutItemParam) is LayoutItemParam param)
            {
                XmlNode widthResizePolicy = doc.CreateElement("WidthResizePolicy");
                widthResizePolicy.InnerText = CheckresizePolicy(param.WidthResizePolicy);
                item.AppendChild(widthResizePolicy);
                XmlNode heightResizePolicy = doc.CreateElement("HeightResizePolicy");
                heightResizePolicy.InnerText = CheckresizePolicy(param.HeightResizePolicy);
                item.AppendChild(heightResizePolicy);

                XmlNode omission = doc.CreateElement("Omission");
                omission.InnerText = param.Omission.ToString();
                item.AppendChild(omission);

                XmlNode priority = doc.CreateElement("Priority");
                priority.InnerText = param.Priority.ToString();
                item.AppendChild(priority);

                XmlNode weight = doc.CreateElement("Weight");
                weight.InnerText = param.Weight.ToString();
                item.AppendChild(weight);
            }
        }

        /// <summary>
        /// Maps a resize policy to a one-letter code to keep the output short; any value not listed
        /// in the switch falls through to "-".
        /// </summary>
        private static string CheckresizePolicy(ResizePolicyTypes type)
        {
            switch (type)
            {
                case ResizePolicyTypes.Fixed:
                    return "F";
                case ResizePolicyTypes.MatchParent:
                    return "M";
                case ResizePolicyTypes.Reserved:
                    return "R";
                case ResizePolicyTypes.Shared:
                    return "S";
                case ResizePolicyTypes.Wrap:
                    return "W";
            }

            return "-";
        }

        // Traverse each node in the tree via Depth-First Search
        private static void TraverseObject(XmlDocument doc, XmlNode parent, Animatable obj, int depth, bool parentVisiblity)
        {
            if (obj == null)
            {
                return;
            }

            // The element is filled first and attached to parent only at the end, so each subtree
            // is complete before it joins the document.
            XmlNode item = doc.CreateElement("object");

            XmlNode typeNode = doc.CreateElement("Type");
            typeNode.InnerText = obj.GetType().Name;
            item.AppendChild(typeNode);

            // A view gets its name, ID and every property group, and then its children recurse
            // with item as their parent.
            if (obj is View)
            {
                View view = obj as View;

                XmlNode node = doc.CreateElement("NAME");
                // An empty name is written as " - ".
                if ((view.Name != ""))
                {
                    node.InnerText = view.Name;
                }
                else
                {
                    node.InnerText = " - ";
                }

                item.AppendChild(node);

                XmlNode idnode = doc.CreateElement("ID");
                idnode.InnerText = view.ID.ToString();
                item.AppendChild(idnode);

                GetBaseInfo(view, doc, item);

                GetTextInfo(view, doc, item);

                GetImageInfo(view, doc, item);

                GetPresetInfo(view, doc, item);

                GetLayoutParamInfo(view, doc, item);

                GetLayoutInfo(view, doc, item);

                for (uint childIdx = 0; childIdx < view.ChildCount; childIdx++)
                {
                    // Children are visited in index order, so the XML keeps sibling order. The
                    // visibility passed down is this view's visibility ANDed with the inherited
                    // flag.
                    TraverseObject(doc, item, view.GetChildAt(childIdx), depth + 1, view.Visibility & parentVisiblity);
                }
            }
            else if (obj is Layer)
            {
                // A layer contributes only its Type element, with its children nested inside it.
                Layer layer = obj as Layer;

                for (uint childIdx = 0; childIdx < layer.ChildCount; childIdx++)
                {
                    TraverseObject(doc, item, layer.GetChildAt(childIdx), depth + 1, layer.Visibility & parentVisiblity);
                }
            }
            else
            {
                // Any object that is neither a View nor a Layer is dropped together with its
                // children, because it never reaches AppendChild.
                return;
            }

            parent.AppendChild(item);
        }
    }
}
