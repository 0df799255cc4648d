/*
 * Keeps banner items in the preset's "BannerBaseView" element and keeps an optional "Pagination"
 * element in step with that view's item count and focused index. The constructor makes the
 * component focusable and routes its key and focus events through private handlers to protected
 * virtual hooks. Subclasses change behaviour by overriding BannerKeyEvent, BannerViewFocusGained
 * and BannerViewFocusLost rather than resubscribing to the events. Explicit disposal unhooks those
 * handlers and destroys the child tree before the base disposes.
 */
using System;
using System.ComponentModel;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// BannerBase
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class BannerBase : Component
    {
        private bool enableAutoScroll;
        private uint autoScrollTimeInterval;
        private global::Tizen.NUI.Timer autoScrollTimer;
        private AnimationPlayer appearScaleAni;
        private AnimationPlayer appearOpacityAni;
        private EventHandler<int> focusChangedEventHandler;

        /// <summary>
        /// BannerBase constructor
        /// </summary>
        /// <param name="preset">preset</param>
        public BannerBase(string preset = "P_BannerBase") : base(preset)
        {
            // Runs after the base constructor has applied the preset, so elements looked up later
            // by GetElement come from that preset.
            Initialize();
        }

        /// <summary>
        /// Add component as a child
        /// </summary>
        /// <param name="child">child</param>
        /// <returns>void</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Add(global::Tizen.NUI.BaseComponents.View child)
        {
            // Pass-through to the base; the attribute only hides it from editor completion.
            base.Add(child);
        }

        /// <summary>
        /// Remove child which also added by user
        /// </summary>
        /// <param name="child">child</param>
        /// <returns>void</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Remove(global::Tizen.NUI.BaseComponents.View child)
        {
            base.Remove(child);
        }

        /// <summary>
        /// Add component as a child
        /// </summary>
        /// <param name="item">item</param>
        /// <returns>void</returns>
        public virtual void AddItem(ComponentBase item)
        {
            // Focusable is cleared even when the preset has no BannerBaseView, in which case the
            // item is added nowhere.
            item.Focusable = false;
            if (GetElement("BannerBaseView") is BannerBaseView bannerBaseView)
            {
                bannerBaseView.AddItem(item);
                // Pagination is refreshed after every add so its step count matches the view's
                // ItemCount.
                if (GetElement("Pagination") is Pagination pagination)
                {
                    pagination.TotalStep = bannerBaseView.ItemCount;
                    pagination.CurrentStep = (int)bannerBaseView.FocusedItemIndex;
                }
            }
        }

        /// <summary>
        /// RemoveItem
        /// </summary>
        /// <param name="item">item</param>
        /// <returns>void</returns>
        public virtual void RemoveItem(ComponentBase item)
        {
            if (GetElement("BannerBaseView") is BannerBaseView bannerBaseView)
            {
                // Mirrors AddItem: remove from the view, then resync the pagination count and
                // current step.
                bannerBaseView.RemoveItem(item);
                if (GetElement("Pagination") is Pagination pagination)
                {
                    pagination.TotalStep = bannerBaseView.ItemCount;
                    pagination.CurrentStep = (int)bannerBaseView.FocusedItemIndex;
                }
            }
        }

        /// <summary>
        /// AddItemBuffer
        /// </summary>
        /// <param name="item">item</param>
        /// <returns>void</returns>
        public virtual void AddItemBuffer(ComponentBase item)
        {
            return;
        }

        /// <summary>
        /// RemoveItemBuffer
        /// </summary>
        /// <param name="item">item</param>
        /// <returns>void</returns>
        public virtual void RemoveItemBuffer(ComponentBase item)
        {
            return;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected override void Dispose(global::Tizen.NUI.DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            // Only explicit disposal unhooks the three handlers and tears down the child tree with
            // DestroyTree.
            if (type == global::Tizen.NUI.DisposeTypes.Explicit)
            {
                KeyEvent -= OnKeyEvent;
                FocusGained -= OnFocusGained;
                FocusLost -= OnFocusLost;

                DestroyTree();
            }

            base.Dispose(type);
        }

        /// <summary>
        /// BannerKeyEvent
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        /// <return>bool</return>
        protected virtual bool BannerKeyEvent(object sender, global::Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            // Default handling: Left/Right key-down moves focus in the view and updates
            // pagination, and returns true even without a view; any other key returns false so it
            // propagates.
            if (e.Key.State == global::Tizen.NUI.Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Left" || e.Key.KeyPressedName == "Right")
                {
                    if (GetElement("BannerBaseView") is BannerBaseView bannerBaseView)
                    {
                        bannerBaseView.MoveFocus(e.Key.KeyPressedName);
                        if (GetElement("Pagination") is Pagination pagination)
                        {
                            pagination.CurrentStep = (int)bannerBaseView.FocusedItemIndex;
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// BannerViewFocusGained
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        /// <return>void</return>
        protected virtual void BannerViewFocusGained(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// BannerViewFocusLost
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        /// <return>void</return>
        protected virtual void BannerViewFocusLost(object sender, EventArgs e)
        {
        }

        private void Initialize()
        {
            // Focusable so the component receives key and focus events at all.
            Focusable = true;

            KeyEvent += OnKeyEvent;
            FocusGained += OnFocusGained;
            FocusLost += OnFocusLost;
        }

        private bool OnKeyEvent(object sender, global::Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            // The hook's return value goes back to NUI and decides whether the key is consumed, so
            // an override replaces the default handling entirely.
            return BannerKeyEvent(sender, e);
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            // Empty by default; a subclass adds focus-gain behaviour by overriding the hook.
            BannerViewFocusGained(sender, e);
        }

        private void OnFocusLost(object sender, EventArgs e)
        {
            BannerViewFocusLost(sender, e);
        }
    }
}
