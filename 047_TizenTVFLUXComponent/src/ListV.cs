/*
 * Wraps a vertical scrolling list built from preset elements: "List", "ClipRoot", top and bottom
 * scroll shadows, and a scroll bar. Its settings are exposed as properties that forward to the
 * inner ScrollableBase or its layout manager. The constructor installs a vertical
 * LinearLayoutManager with a push-back scale factor of 1.08, attaches the top and bottom shadows
 * and the scroll bar, and turns off long-press motion. Each UpdateLayout keeps both shadows
 * horizontally aligned with the list. Unlike ListH, it has no appear or disappear motions.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.Binding;

namespace Tizen.TV.FLUX.Component {
    public class ListV : ListBase {
        public ListV(string preset = "P_ListV_01"):base(preset) {
            Initialize();
        }
        /// <summary>
        /// After the base layout, both shadows copy the list's X position and width so they span
        /// exactly the list's columns; their vertical placement is left as the preset sets it.
        /// Nothing happens when there is no List element.
        /// </summary>
        public override void UpdateLayout() {
            base.UpdateLayout();
            ScrollableBase list = this.GetElement("List") as ScrollableBase;
            if (list != null) {
                ScrollShadow topShadow = this.GetElement("ScrollShadowTop") as ScrollShadow;
                if (topShadow != null) {
                    topShadow.PositionX = list.PositionX;
                    topShadow.SizeWidth = list.SizeWidth;
                }
                ScrollShadow bottomShadow = this.GetElement("ScrollShadowBottom") as ScrollShadow;
                if (bottomShadow != null) {
                    bottomShadow.PositionX = list.PositionX;
                    bottomShadow.SizeWidth = list.SizeWidth;
                }
            }
        }
        /// <summary>
        /// Forwards to the list and returns null when the list is missing.
        /// </summary>
        public string SubtitleMotionType
        {
            get
            {
                ScrollableBase list = this.GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    return list.SubtitleMotionType;
                }
                return null;
            }
            set
            {
                ScrollableBase list = this.GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    list.SubtitleMotionType = value;
                }
            }
        }

        /// <summary>
        /// Forwards to the list; returns false, or ignores the new value, when the list is missing.
        /// </summary>
        public bool StateSelectEnabled
        {
            get
            {
                ScrollableBase list = this.GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    return list.StateSelectEnabled;
                }
                return false;
            }
            set
            {
                ScrollableBase list = this.GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    list.StateSelectEnabled = value;
                }
            }
        }

        /// <summary>
        /// Only ClipToBoundingBox on ClipRoot reads as true, so another mode or a missing ClipRoot
        /// reads as false. Setting false selects Disabled.
        /// </summary>
        public bool ClippingEnabled
        {
            get
            {
                ComponentBase clipRoot = this.GetElement("ClipRoot");
                if (clipRoot != null)
                {
                    if (clipRoot.ClippingMode == ClippingModeType.ClipToBoundingBox)
                    {
                        return true;
                    }
                }
                return false;
            }

            set
            {
                ComponentBase clipRoot = this.GetElement("ClipRoot");
                if (clipRoot != null)
                {
                    clipRoot.ClippingMode = (value) ? ClippingModeType.ClipToBoundingBox : ClippingModeType.Disabled;
                }
            }
        }

        /// <summary>
        /// Takes effect only through a LinearLayoutManager, as Initialize installs. Otherwise the
        /// getter returns true and the setter does nothing.
        /// </summary>
        internal bool KeepUnfoldedAtSelectState
        {
            get
            {
                ScrollableBase list = this.GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    LinearLayoutManager la = list.GetLayoutManager() as LinearLayoutManager;
                    if (la != null)
                    {
                        return la.KeepUnfoldedAtSelectState;
                    }
                }
                return true;
            }
            set
            {
                ScrollableBase list = this.GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    LinearLayoutManager la = list.GetLayoutManager() as LinearLayoutManager;
                    if (la != null)
                    {
                        la.KeepUnfoldedAtSelectState = value;
                    }
                }
            }
        }

        /// <summary>
        /// The fallback of 1.08 matches the value Initialize gives the layout manager, so reads
        /// agree whether or not the manager exists.
        /// </summary>
        public float PushBackScaleFactor
        {
            get
            {
                ScrollableBase list = this.GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    if (list.GetLayoutManager() != null)
                    {
                        return list.GetLayoutManager().PushBackScaleFactor;
                    }
                }
                Log.Fatal("TV.FLUX.Component", $"list is null, use default value 1.08f");
                return 1.08f;
            }
            set
            {
                ScrollableBase list = this.GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    if (list.GetLayoutManager() != null)
                    {
                        list.GetLayoutManager().PushBackScaleFactor = value;
                    }
                }
            }
        }

        /// <summary>
        /// Installs the vertical layout manager with push-back 1.08 set at creation. The top shadow
        /// is attached as the first shadow and the bottom as the second, followed by the scroll
        /// bar. A missing element gives null from the cast. Long-press motion is switched off.
        /// </summary>
        void Initialize() {
            ScrollableBase list = this.GetElement("List") as ScrollableBase;
            if (list != null) {
                LinearLayoutManager la = new LinearLayoutManager(LinearLayoutManagerinternal.VERTICAL) {
                    PushBackScaleFactor =1.08f
                };
                list.SetLayoutManager(la);
                list.AttachShadow1(this.GetElement("ScrollShadowTop") as ScrollShadow);
                list.AttachShadow2(this.GetElement("ScrollShadowBottom") as ScrollShadow);
                list.AttachScrollBar(this.GetElement("ScrollBar") as ScrollBar);
                list.LongPressMotionEnabled = false;
            }
        }
    }

}
