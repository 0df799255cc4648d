/*
 * Defines the home page's source component. It holds one CompSourceElement, loads with priority,
 * and gives its control a child cache that lists only the source layer class. When selected, it
 * sends a KPI select event and resolves the active source into a component ID. It then looks that
 * ID up among the source layer's children and focuses the match. If resolving the active source
 * throws, the TV component ID is used instead.
 */
using System;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    // Source Layer in Home Page
    public class CompSource : Component
    {
        public static readonly string CLASS_ID = "s/source";

        public CompSource(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            using (CheckTime ct = new CheckTime("CompSource Constructor - Ver.2"))
            {
                // Elements must be filled before CurrentElement, which takes the first entry.
                Elements = new Element[] { new CompSourceElement(this) };
                CurrentElement = Elements[0];

                PriorityLoad = true;

                // The control gets the CompSourceList cache, whose single item is the source layer
                // class ID that SourceComponent later searches for.
                m_control = new ComponentControl(this, new CompSourceList());
            }
        }

        ~CompSource()
        {
            FSLogger.Debug("CompSource Destructor");
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSource(parent, instanceId);
        }


        /// <summary>
        /// Always asks for focus and reports priority 1 through the ref parameter.
        /// </summary>
        public override bool WantToFocus(ref int priority)
        {
            FSLogger.Debug("set priority : 1");

            priority = 1;
            return true;
        }

        public override void OnFocused(Element element)
        {
            base.OnFocused(element);
        }

        /// <summary>
        /// This method is called to notify that element is selected.
        /// </summary>
        /// <param name="e"></param>
        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            KPIManager.SendSelect(this);

            // This is either an ID generated from the active source or the TV fallback ID from the
            // catch branch.
            string currentComponentInstanceID = CurrentSourceComponentID();

            FSLogger.Info("OnSelected --- SetFocus on current Source : " + currentComponentInstanceID);

            // SourceComponent returns null when the layer or child is not found, so the focus call
            // is null-conditional.
            if (null != currentComponentInstanceID)
            {
                Component sourceComponent = SourceComponent(currentComponentInstanceID);
                sourceComponent?.SetFocus();
            }
        }

        public override string ContentInfo()
        {
            return "SOURCE";
        }

        public override string ContentType()
        {
            return "source";
        }


        ////////////
        // Private //
        ////////////

        /// <summary>
        /// Obtain Current Source's component ID
        /// </summary>
        private string CurrentSourceComponentID()
        {
            try
            {
                // The status output is ignored; only the instance ID feeds the type lookup and ID
                // generation.
                CurrentSourceInfo.GetCurrentSource(out string sourceInstanceID, out CurrentSourceInfo.Status currentSourceInfoStatus);

                SourceType sourceType = SourceManager.GetInstance().SourceType(sourceInstanceID);
                string currentComponent = CompSourceCommon.GenerateComponentID(sourceType, sourceInstanceID);
                FSLogger.Info("  current sourceID : " + currentComponent);

                return currentComponent;
            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("Exception: {0}", e));
                // Any failure in the lookup yields the TV component ID, so OnSelected then tries
                // to focus a TV child of the source layer.
                return Component.ComponentID(Globals.CLASS_ID_TV, "TV");
            }
        }

        /// <summary>
        /// Find Source Component For Id
        /// </summary>
        /// <param name="sourceComponentID"></param>
        /// <returns></returns>
        private Component SourceComponent(string sourceComponentID)
        {
            Component result = null;
            try
            {
                // Matches components by ID against the layer class ID; the as cast yields null if
                // the match is not a CompSourceLayer.
                CompSourceLayer parentLayer = m_control.listComponent.Where(comp => comp.ID == CompSourceLayer.CLASS_ID).FirstOrDefault() as CompSourceLayer;

                result = parentLayer?.Child(sourceComponentID);
            }
            catch (Exception e)
            {
                // Errors are only logged, at info level, and the method returns null.
                FSLogger.Info(string.Format("Exception : {0}", e));
            }

            return result;
        }

        public string Title()
        {
            // Title is null when the current element is not a CompSourceElement.
            CompSourceElement defaultElement = CurrentElement as CompSourceElement;

            return defaultElement?.title;
        }

        // Source's Child Cache
        private class CompSourceList : ComponentCache
        {
            /// <summary>
            /// Always succeeds with exactly one child, the source layer class ID.
            /// </summary>
            public override bool GetItems(out string[] items)
            {
                items = new string[]
                {
                    CompSourceLayer.CLASS_ID
                };
                return true;
            }
        }
    }
}
