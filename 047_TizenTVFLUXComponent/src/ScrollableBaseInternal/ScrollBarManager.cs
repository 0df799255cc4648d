/*
 * Drives a list's scroll bar and its two edge shadows. The owner hands in the shadow and bar views
 * through write-only setters, and this class destroys them on Dispose. UpdateScrollShadow hides
 * the shadow at an edge the list has reached, mirrored for right-to-left horizontal lists.
 * UpdateScrollBar shows the bar if hidden, sizes its thumb and sets its value from range and
 * offset. It then starts a 1.2-second one-shot timer that hides the bar again.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.ScrollableBaseInternal
{
    internal class ScrollBarManager : IDisposable
    {
        private ScrollShadow scrollShadow1;
        private ScrollShadow scrollShadow2;
        private ScrollBar scrollBar;

        /// <summary>
        /// When false, UpdateScrollShadow hides both shadows.
        /// </summary>
        internal bool ScrollShadowEnabled = true;

        /// <summary>
        /// Tracks whether the bar was shown by an update and not yet hidden by the timer, so the
        /// appear animation plays only when it was not showing.
        /// </summary>
        private bool scrollbarVisiblity = false;
        private Timer scrollBarShowTimer;

        internal ScrollBarManager()
        {
        }

        public void Dispose()
        {
            if (scrollBarShowTimer != null)
            {
                scrollBarShowTimer.Tick -= OnShowTimerTick;
                DestroyUtility.DestroyTimer(ref scrollBarShowTimer);
            }

            DestroyUtility.DestroyView(ref scrollShadow1);
            DestroyUtility.DestroyView(ref scrollShadow2);
            DestroyUtility.DestroyView(ref scrollBar);
        }

        public ScrollShadow ScrollShadow1 { set => scrollShadow1 = value; }
        public ScrollShadow ScrollShadow2 { set => scrollShadow2 = value; }
        public ScrollBar ScrollBar { set => scrollBar = value; }

        internal void Hide()
        {
            if (scrollBar != null)
            {
                scrollBar.Opacity = 0.0f;
            }
        }

        /// <summary>
        /// page is true when the list sits at that edge, so the shadow there hides.
        /// </summary>
        private void ControlScrollShadow(bool page, ScrollShadow scrollshadow)
        {
            if (ScrollShadowEnabled)
            {
                if (page)
                    scrollshadow.Hide();
                else
                    scrollshadow.Show();
            }
            else
            {
                scrollshadow.Hide();
            }
        }

        internal void UpdateScrollShadow(bool horizontal, bool firstPage, bool lastpage)
        {
            // In right-to-left horizontal lists the first page lies on the second shadow's side,
            // so the roles swap.
            if(FeatureManager.CurrentUIDirection == UIDirection.Rtl && horizontal)
            {
                ControlScrollShadow(firstPage, scrollShadow2);
                ControlScrollShadow(lastpage, scrollShadow1);
            }
            else 
            {
                ControlScrollShadow(firstPage, scrollShadow1);
                ControlScrollShadow(lastpage, scrollShadow2);
            }
        }

        internal void UpdateScrollBar(float range, float offset, bool scrollHorizontal)
        {
            if (scrollBar == null || scrollBar.Visibility == false)
                return;

            if(scrollbarVisiblity == false)
            {
                scrollBar.ShowWithAppearAnimation();
                scrollBar.LowerToBottom();
            }

            if(FeatureManager.CurrentUIDirection == UIDirection.Rtl && scrollHorizontal)
            {
                // Mirrors the offset: range 1000 and offset 200 become 800.
                offset = range - offset;
            }
            // pageSize is the bar's length along the scroll axis, and barSize is its thickness.
            float pageSize = scrollBar.Direction == ScrollBar.DirectionType.Vertical ? scrollBar.SizeHeight : scrollBar.SizeWidth;
            float barSize = scrollBar.Direction == ScrollBar.DirectionType.Vertical ? scrollBar.SizeWidth : scrollBar.SizeHeight;
            // Thumb length is pageSize / range rounded (range is the last step index), but never
            // less than twice the bar thickness. A range of 0 gives the whole page.
            float scroSize = range > 0 ? (float)Math.Round(pageSize / range) : pageSize;
            // Example: pageSize 1080 and range 4 give 270, while barSize 8 sets a floor of 16.
            float minSize = barSize * 2;
            if(scroSize < minSize)
            {
                scroSize = minSize;
            }

            // Sizes are converted from pixels to units, and the thumb's length goes on the scroll
            // axis.
            if (scrollBar.Direction == ScrollBar.DirectionType.Vertical)
                scrollBar.ScrollSize = new UnitSize(DisplayMetrics.Instance.PixelToUnit((int)barSize), DisplayMetrics.Instance.PixelToUnit((int)scroSize));
            else
                scrollBar.ScrollSize = new UnitSize(DisplayMetrics.Instance.PixelToUnit((int)scroSize), DisplayMetrics.Instance.PixelToUnit((int)barSize));

            // An offset outside 0 to range still resizes the thumb but leaves the value and the
            // hide timer untouched.
            if (offset < 0.0f || offset > range)
                return;
            scrollBar.MinValue = 0;
            // The casts to uint drop any fraction.
            scrollBar.MaxValue = (uint)range;
            scrollBar.SetCurrentValue((uint)offset);

            if (scrollBarShowTimer == null)
            {
                scrollBarShowTimer = new Timer(1200);
                scrollBarShowTimer.Tick += OnShowTimerTick;
            }
            scrollBarShowTimer.Start();
            scrollbarVisiblity = true;
        }

        /// <summary>
        /// Returning false makes the hide fire once per Start.
        /// </summary>
        private bool OnShowTimerTick(object source, EventArgs e)
        {
            if (scrollBar != null)
            {
                scrollBar.HideWithDisappearAnimation();
                scrollbarVisiblity = false;
            }
            return false;
        }
    }
}
