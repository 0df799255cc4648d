/*
 * Base class for the screens the app shows through ViewManager, giving each one a guarded
 * lifecycle. Create, Destroy, Pause, Update, SetFocus and the dim calls check State first and then
 * call the matching hook, so subclasses only implement the hooks. Views built with
 * subscribeNotiEvent true listen to ViewManager's notification added, updated and deleted events
 * while created, and views built with false are marked as popups. Destroy also unregisters the
 * view from ViewManager when it is still listed under its Name.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using Com.Quavilor.TV.NotificationApp.Models;

using View = Tizen.NUI.BaseComponents.View;

namespace Com.Quavilor.TV.NotificationApp
{
    public abstract class NotificationView
    {
        private readonly bool subscribeNotiEvent;

        /// <summary>
        /// Starts as Destroyed, so every guarded call except Create is ignored until Create runs.
        /// </summary>
        public InstanceState State { get; private set; } = InstanceState.Destroyed;

        /// <summary>
        /// Always the inverse of subscribeNotiEvent.
        /// </summary>
        internal readonly bool isPopup = false;

        public string Name { get; }
        /// <summary>
        /// SetFocus restores focus to this view when it is still visible and focusable.
        /// </summary>
        public View LastFocused;

        public int HideTime
        {
            get
            {
                return hideTime;
            }
            set
            {
                hideTime = value;

                // Only a created view that is currently in front passes its new time to
                // ViewManager. The assignment in the constructor runs while State is Destroyed, so
                // there it only stores the value.
                if (this.State == InstanceState.Created && ViewManager.Instance.Current == this)
                {
                    ViewManager.Instance.ChangeHideTime(value);
                }
            }
        }
        private int hideTime = 0;

        /// <summary>
        /// DateTime.Now.Ticks at the latest Create, in 100-nanosecond units.
        /// </summary>
        public long creationTime = 0;

        protected bool isDimmed = false;

        public NotificationView(string name, int hideTime, bool subscribeNotiEvent = true)
        {
            this.Name = name;
            this.HideTime = hideTime;

            this.subscribeNotiEvent = subscribeNotiEvent;
            this.isPopup = !subscribeNotiEvent;
        }

        public void Create()
        {
            // Create is ignored on a view that is already created, so the handlers are never
            // subscribed twice.
            if (this.State == InstanceState.Created)
                return;

            creationTime = DateTime.Now.Ticks;
            // State is set before OnCreate, so hooks that call Update, SetFocus or ApplyDim during
            // creation are not rejected.
            State = InstanceState.Created;

            NotiLogger.Info("Create " + Name);

            OnCreate();

            if (this.subscribeNotiEvent)
            {
                ViewManager.Instance.NotificationAdded += OnNotificationAdded;
                ViewManager.Instance.NotificationUpdated += OnNotificationUpdated;
                ViewManager.Instance.NotificationDeleted += OnNotificationDeleted;
            }
        }

        public void Destroy(object hint = null)
        {
            if (this.State == InstanceState.Destroyed)
                return;

            NotiLogger.Info("Destroy " + Name);

            // Handlers are removed first, so no notification event reaches the view while
            // OnDestroy tears it down.
            if (this.subscribeNotiEvent)
            {
                ViewManager.Instance.NotificationAdded -= OnNotificationAdded;
                ViewManager.Instance.NotificationUpdated -= OnNotificationUpdated;
                ViewManager.Instance.NotificationDeleted -= OnNotificationDeleted;
            }

            State = InstanceState.Destroyed;

            RemoveDim();

            OnDestroy(hint);

            // Removal from ViewManager comes last and happens only if a view with this Name is
            // registered.
            if (ViewManager.Instance.GetView(this.Name) != null)
                ViewManager.Instance.Remove(this);
        }

        public void Pause()
        {
            if (this.State != InstanceState.Created)
                return;

            OnPause();
        }

        public void Update()
        {
            if (this.State != InstanceState.Created)
                return;

            NotiLogger.Info("Update " + Name);
            OnUpdate();
        }

        public void SetFocus()
        {
            if (this.State != InstanceState.Created)
                return;

            NotiLogger.Info("SetFocus to " + Name);
            OnFocusGained();

            // The last focused view is restored after OnFocusGained, so it takes precedence over
            // any focus the hook set.
            if (LastFocused != null
                && LastFocused.Visibility
                && LastFocused.Focusable)
            {
                NotiLogger.Info("Focus to Last Focused object " + LastFocused.Name);
                Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(LastFocused);
            }
        }

        public void ApplyDim()
        {
            if (this.State != InstanceState.Created)
                return;

            // isDimmed makes dimming one change per transition: repeated ApplyDim calls run
            // OnDimmed only on the first, until RemoveDim clears the flag.
            if (isDimmed)
                return;

            isDimmed = true;

            OnDimmed();
        }

        public void RemoveDim()
        {
            if (this.State != InstanceState.Created)
                return;

            if (isDimmed == false)
                return;

            isDimmed = false;

            OnDimRemoved();
        }

        public virtual void OnExitKeyReceived(string key)
        {
        }

        public virtual void OnRotationChanged(RotateManager.RotationChangedEventArgs e)
        { }

        public abstract View GetUIView();

        public abstract void OnNotificationAdded(NotificationInfo info);
        public abstract void OnNotificationUpdated(NotificationInfo info);
        public abstract void OnNotificationDeleted(int uniqueID);
        public abstract void OnTimeOut();

        protected abstract void OnCreate();
        protected abstract void OnDestroy(object hint = null);
        protected abstract void OnUpdate();
        protected abstract void OnFocusGained();
        protected virtual void OnPause() { }
        protected virtual void OnDimmed() { }
        protected virtual void OnDimRemoved() { }
    }
}
