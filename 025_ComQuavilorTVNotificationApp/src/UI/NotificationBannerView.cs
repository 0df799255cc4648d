/*
 * Builds a notification banner from a linear layout that holds a framed background image with the
 * banner GUI inside, plus an optional bottom button that shows a count. Listeners follow the
 * banner through PopupEvent: ButtonPressed carries the banner button index, while PopupShow,
 * PopupHiddenStarted and PopupHiddenFinished carry no data. Appear raises PopupShow either from a
 * one-shot timer or partway through a scale-and-fade animation. RequestHide parks any video canvas
 * off-screen and raises HideReady, after a 200 ms timer when SystemConfig.IsAnimationSupported is
 * set. Disappear fades the banner out and raises PopupHiddenFinished when that fade ends. Timers
 * and animations are created lazily, reused, and released in Dispose.
 */
using System;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Com.Quavilor.TV.NotificationApp.Models;
using Com.Quavilor.TV.NotificationApp.Voice;

namespace Com.Quavilor.TV.NotificationApp.UI
{
    /// <summary>
    /// Pairs an event kind with optional data; in this view only ButtonPressed carries data, the
    /// pressed button's index as a boxed int.
    /// </summary>
    public class PopupEventArgs : EventArgs
    {
        public enum EventType
        {
            ButtonPressed,
            PopupShow,
            PopupHiddenStarted,
            PopupHiddenFinished
        }

        public readonly EventType type;
        public readonly object data;

        public PopupEventArgs(EventType type, object data)
        {
            this.type = type;
            this.data = data;
        }
    }

    /// <summary>
    /// The view's own UnitSize is copied from bannerViewLayout only inside UpdateLayout, so it
    /// stays stale until that method runs.
    /// </summary>
    class NotificationBannerView : Component
    {
        private readonly Layout bannerViewLayout;
        private readonly Layout frameLayout;
        private readonly ImageBox bgImage;
        private readonly Layout frameLayoutChild;
        private readonly BannerGUI notificationBannerGUI;
        private Layout viewAllButtonLayout;
        private ButtonBasicText viewAllButton;

        private Timer showTimer;
        private NotificationInfo notification;
        private FluxAnimation appearAni;
        private FluxAnimation disappearAni;
        private Timer videoHideTimer;

        public event EventHandler<PopupEventArgs> PopupEvent;
        public event Action ViewAllButtonClick;
        public event Action HideReady;
        /// <summary>
        /// Cleared by the first banner button focus that arrives while
        /// ViewManager.Instance.NotiCenter exists; that focus and any earlier ones are not voiced,
        /// later ones are.
        /// </summary>
        internal bool isFirstEntered = true;
        /// <summary>
        /// False again once CreateOrUpdateViewAllButton nulls the button for a count below 2.
        /// </summary>
        internal bool HasViewAllButton => viewAllButton != null && viewAllButton.Visibility;
        /// <summary>
        /// Keeps the last count so the focus voice guide reads the same number the button text
        /// shows.
        /// </summary>
        private int viewAllButtonCount = 0;

        public BannerContent contents => notificationBannerGUI.content;
        public NotificationInfo Notification
        {
            get => notification;
            set
            {
                // A null value is logged and ignored, so the current notification and GUI stay as
                // they are.
                if (value == null)
                {
                    NotiLogger.Info("notification is null");
                    return;
                }
                notification = value;
                // The icon URL is reassigned only when the path differs, so an unchanged path
                // leaves the icon image untouched.
                if (notificationBannerGUI.icon.ResourceUrl != notification.IconPath)
                {
                    notificationBannerGUI.icon.ResourceUrl = notification.IconPath;
                }
                // The content itself decides, through needUpdateParentLayout, whether the frame
                // and view sizes must be recomputed.
                notificationBannerGUI.content.Update(notification, out bool needUpdateParentLayout);

                if (needUpdateParentLayout)
                {
                    UpdateLayout();
                }
            }
        }

        public bool IsDisappearAniPlaying => disappearAni?.State == Animation.States.Playing;

        /// <summary>
        /// Builds the tree bannerViewLayout, then frameLayout with bgImage and frameLayoutChild,
        /// then the BannerGUI; the frame starts at 1x1 units and gets its real size only from
        /// UpdateLayout.
        /// </summary>
        public NotificationBannerView(NotificationInfo notification)
        {
            this.notification = notification;

            bannerViewLayout = new Layout(LayoutTypes.Linear)
            {
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                    ItemGap = -1,
                },
            };
            Add(bannerViewLayout);

            frameLayout = new Layout(LayoutTypes.Frame)
            {
                UnitSize = new UnitSize(1, 1),
            };
            bannerViewLayout.Add(frameLayout);
            
            bgImage = new ImageBox
            {
                SynchronousLoading = true,
                ResourceUrl = Resource.BannerBG
            };
            frameLayout.Add(bgImage);

            frameLayoutChild = new Layout(LayoutTypes.Absolute);
            // Two units of padding on each side add up to the +4 that UpdateLayout adds to the GUI
            // width and height.
            frameLayoutChild.LayoutParam.Padding.Top = 2;
            frameLayoutChild.LayoutParam.Padding.Bottom = 2;
            frameLayoutChild.LayoutParam.Padding.Left = 2;
            frameLayoutChild.LayoutParam.Padding.Right = 2;
            frameLayout.Add(frameLayoutChild);

            notificationBannerGUI = new BannerGUI(notification);
            // Content button clicks become ButtonPressed events, and focus changes drive the voice
            // guide.
            notificationBannerGUI.content.ButtonClick += OnBannerButtonClicked;
            notificationBannerGUI.content.ButtonFocused += OnBannerButtonFocused;
            frameLayoutChild.Add(notificationBannerGUI);
        }

        /// <summary>
        /// The button exists only for counts of 2 or more: a count of 3 creates it or retitles an
        /// existing one, and a later count of 1 removes it.
        /// </summary>
        public void CreateOrUpdateViewAllButton(int count)
        {
            NotiLogger.Info("count : " + count);
            viewAllButtonCount = count;
            if (count < 2)
            {
                if (viewAllButton != null)
                {
                    // If the button being removed holds focus, focus first moves to the last
                    // banner button so it does not stay on a disposed view.
                    if (viewAllButton.HasFocus() && notificationBannerGUI.content.Buttons != null && notificationBannerGUI.content.Buttons.Length > 0)
                    {
                        FocusManager.Instance.SetCurrentFocusView(notificationBannerGUI.content.Buttons.Last());
                    }
                    viewAllButton.FocusGained -= OnViewAllButtonFocusGained;
                        
                    viewAllButton.UnparentAndDispose();
                    viewAllButtonLayout?.UnparentAndDispose();
                    
                    viewAllButton = null;
                }
            }
            else
            {
                // An existing button only gets new text; this branch does no relayout.
                if (viewAllButton != null)
                {
                    NotiLogger.Info("update count");
                    viewAllButton.Text = string.Format(NotificationAppTextResources.Resources.TV_SID_NOTIFICATION_MIX_VIEW_ALL, count);
                    return;
                }

                // The row is 11 units tall, which fits the 9-unit button plus its 2-unit bottom
                // padding.
                viewAllButtonLayout = new Layout(LayoutTypes.Linear)
                {
                    Name = "ViewAllButton",
                    UnitSizeHeight = 11,
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FitToUnitSize,
                        Align = Aligns.BottomCenter,
                        Padding = new Padding { Bottom = 2 },
                    },
                };
                bannerViewLayout.Add(viewAllButtonLayout);

                viewAllButton = new ButtonBasicText("C_ButtonBasicText_01", null)
                {
                    UnitSize = new UnitSize(64, 9),
                    Text = string.Format(NotificationAppTextResources.Resources.TV_SID_NOTIFICATION_MIX_VIEW_ALL, count),
                };
                viewAllButton.KeyEvent += OnViewAllButtonClicked;
                viewAllButton.FocusGained += OnViewAllButtonFocusGained;
                viewAllButtonLayout.Add(viewAllButton);
                // Relayout so the view's UnitSize grows to include the new row.
                UpdateLayout();
            }
        }

        /// <summary>
        /// The order matters because each size depends on the previous one: the GUI is measured
        /// first, and the frame becomes the GUI size plus 4 units (a 60x20 GUI gives a 64x24
        /// frame). The outer layout is then measured from the frame, and only after that is the
        /// view's size copied from it.
        /// </summary>
        public override void UpdateLayout()
        {
            notificationBannerGUI.UpdateLayout();
            frameLayout.UnitSize = new UnitSize(notificationBannerGUI.UnitSizeWidth + 4, notificationBannerGUI.UnitSizeHeight + 4);
            bannerViewLayout.UpdateLayout();
            UnitSize = new UnitSize(bannerViewLayout.UnitSize.Width, bannerViewLayout.UnitSize.Height);
            // Content is laid out last, once the outer sizes are fixed.
            contents.UpdateLayout();
        }

        /// <summary>
        /// Releases the button, the banner content and the GUI, then the timers and animations, and
        /// finally the base component.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (viewAllButton != null)
            {
                viewAllButton.FocusGained -= OnViewAllButtonFocusGained;
                viewAllButton.UnparentAndDispose();
                viewAllButton = null;
            }
			
			Notification = null;
            notificationBannerGUI.content.Dispose();
            // From here on the contents property returns null.
            notificationBannerGUI.content = null;
            notificationBannerGUI.Dispose();

            // A pending show timer is disposed first; animations, the video timer and the base
            // disposal are then always handled.
            if (showTimer != null)
            {
                showTimer.Dispose();
                showTimer = null;
            }
            {
                if (appearAni != null)
                {
                    appearAni.Dispose();
                    appearAni = null;
                }
                if (disappearAni != null)
                {
                    disappearAni.Dispose();
                    disappearAni = null;
                }
                if (videoHideTimer != null)
                {
                    // The tick handler is detached before the timer is stopped and released, so no
                    // later tick can raise HideReady.
                    videoHideTimer.Tick -= OnVideoHideTimerTick;
                    videoHideTimer.Stop();
                    videoHideTimer.Dispose();
                    videoHideTimer = null;
                }
                base.Dispose(type);
            }
        }

        /// <summary>
        /// With IsAnimationSupported set, PopupShow comes from a timer of 10 ms for a new
        /// notification or 400 ms otherwise. Without it, the banner starts at half opacity and 90%
        /// scale and animates to full size.
        /// </summary>
        public void Appear()
        {
            if (SystemConfig.IsAnimationSupported)
            {
                // The interval is fixed when the timer is created, so a reused timer keeps the
                // delay chosen for the first notification.
                if (showTimer == null)
                {
                    showTimer = new Timer(AppStatus.IsNewNotification ? 10u : 400u);
                    showTimer.Tick += OnShowTimer;
                }
                showTimer.Start();
            }
            else
            {
                Opacity = 0.5f;
                Scale = new Size(0.9f, 0.9f, 0.9f);
                // A disappear animation that is still playing is stopped so it cannot fight the
                // appear animation over the same properties.
                if (disappearAni != null && disappearAni.State == Animation.States.Playing)
                {
                    disappearAni.Clear();
                    disappearAni.Stop();
                }

                // The animation is built once, so its ProgressNotification value reflects
                // IsNewNotification as it was on the first call.
                if (appearAni == null)
                {
                    appearAni = new FluxAnimation
                    {
                        DefaultAlphaFunction = Style.GetAlphaFunction(AnimationStyle.Basic),
                    };
                    appearAni.AnimateTo(this, "Scale", new Size(1.0f, 1.0f, 1.0f), 0, 500, Style.GetAlphaFunction(AnimationStyle.Elastic));
                    appearAni.AnimateTo(this, "Opacity", 1.0f, 0, 200);
                    // The animation lasts 500 ms (the longest track), so PopupShow fires about 50
                    // ms in for a new notification and about 200 ms in otherwise.
                    appearAni.ProgressNotification = AppStatus.IsNewNotification ? 0.1f : 0.4f;
                    appearAni.ProgressReached += OnBannerViewAppeared;
                }
                appearAni.Play();
            }
        }

        private void OnBannerViewAppeared(object sender, EventArgs e)
        {
            PopupEvent?.Invoke(this, new PopupEventArgs(PopupEventArgs.EventType.PopupShow, null));
        }

        public void RequestHide()
        {
            // A video canvas is moved to x equal to the window width, shrunk to 1x1 and hidden, so
            // it leaves the screen before the hide completes.
            if (Notification?.IsVideoNotification == true)
            {
                if (contents.Video.videoCanvasView != null)
                {
                    contents.Video.videoCanvasView.Position2D = new Position2D(Window.Instance.WindowSize.Width, 0);
                    contents.Video.videoCanvasView.Size2D = new Size2D(1, 1);
                    contents.Video.videoCanvasView.Hide();
                }
            }

            if (SystemConfig.IsAnimationSupported)
            {
                if (videoHideTimer == null)
                {
                    videoHideTimer = new Timer(200);
                    videoHideTimer.Tick += OnVideoHideTimerTick;
                }
                videoHideTimer.Start();
            }
            else
            {
                HideReady?.Invoke();
            }
        }

        /// <summary>
        /// Returning false stops the timer after one tick, so each Start gives exactly one
        /// HideReady.
        /// </summary>
        private bool OnVideoHideTimerTick(object source, Timer.TickEventArgs e)
        {
            if (this == null)
            {
                return false;
            }
            HideReady?.Invoke();
            return false;
        }

        public void Disappear()
        {
            // The icon is released at the start of the hide, and the field is nulled so later code
            // sees it gone.
            notificationBannerGUI.icon?.UnparentAndDispose();
            notificationBannerGUI.icon = null;
            
            if (appearAni != null && appearAni.State == Animation.States.Playing)
            {
                // If the appear animation is cut off before its progress notification fires
                // (stopped at 0.05 with a threshold of 0.1, say), PopupShow is raised here so
                // listeners still see a show before the hide.
                if (appearAni.CurrentProgress < appearAni.ProgressNotification)
                {
                    NotiLogger.Info("animation is still playing. invoke FinishedCallback");
                    PopupEvent?.Invoke(this, new PopupEventArgs(PopupEventArgs.EventType.PopupShow, null));
                }
                appearAni.Clear();
                appearAni.Stop();
                // The button is removed when the appear animation is cut short, so it is not part
                // of the fade.
                viewAllButton?.UnparentAndDispose();
                viewAllButton = null;
            }
            
            // Built only once, so the button tracks are added only if a button existed on the
            // first call.
            if (disappearAni == null)
            {
                disappearAni = new FluxAnimation();
                // Opacity fades over 200 ms while the scale track runs for 500 ms, so Finished and
                // PopupHiddenFinished come only after the longer track.
                int durationMs = 200;

                disappearAni.AnimateTo(this, "Opacity", 0.0f, 0, durationMs, Style.GetAlphaFunction(AnimationStyle.Basic));
                disappearAni.AnimateTo(this, "Scale", new Size(0.95f, 0.95f, 0.95f), 0, 500, Style.GetAlphaFunction(AnimationStyle.Out));
                disappearAni.Finished += OnDisappearAniFinished;

                if (viewAllButton != null)
                {
                    disappearAni.AnimateTo(viewAllButton, "Opacity", 0.0f, 0, durationMs);
                    disappearAni.AnimateTo(viewAllButton, "Scale", new Size(0.99f, 0.99f, 0.99f), 0, durationMs);
                }
            }
            
            if (SystemConfig.IsTizenLite)
            {
                // A pending show timer is fired at once so PopupShow comes before
                // PopupHiddenStarted, unless the app is hidden, in which case OnShowTimer restarts
                // it.
                if (showTimer != null)
                {
                    OnShowTimer(this, null);
                }
            }

            // Focus is cleared before listeners learn that the hide has started.
            FocusManager.Instance.ClearFocus();

            PopupEvent?.Invoke(this, new PopupEventArgs(PopupEventArgs.EventType.PopupHiddenStarted, null));
            disappearAni.Play();
        }

        /// <summary>
        /// While AppMain.isHidden is set, returning true keeps the timer running and holds
        /// PopupShow back. Otherwise PopupShow is raised once, and the timer is detached and
        /// released, so the next Appear creates a new one with a fresh interval.
        /// </summary>
        private bool OnShowTimer(object source, Timer.TickEventArgs e)
        {
            if (AppMain.isHidden)
            {
                NotiLogger.Info("ReStart");
                showTimer?.Start();
                return true;
            }

            OnBannerViewAppeared(this, e);
            if (showTimer != null)
            {
                showTimer.Tick -= OnShowTimer;
                showTimer.Dispose();
                showTimer = null;
            }
            return false;
        }

        private void OnBannerButtonFocused(string buttonText)
        { 
            if (isFirstEntered && ViewManager.Instance.NotiCenter != null)
            {
                isFirstEntered = false;
            }
            else if (!isFirstEntered)
            {
                // The button text is followed by the localized button word.
                TtsHelper.Instance.PlayVoiceGuide(buttonText + " " + NotificationAppTextResources.Resources.TV_SID_BUTTON);
            }
        }

        private void OnBannerButtonClicked(int index)
        {
            // The index is boxed into PopupEventArgs.data for listeners to unpack.
            PopupEvent?.Invoke(this, new PopupEventArgs(PopupEventArgs.EventType.ButtonPressed, index));
        }

        private bool OnViewAllButtonClicked(object source, KeyEventArgs e)
        {
            // Only a Return key-down counts as a press; returning true marks the key as handled,
            // and any other key is passed on.
            if (e.IsPressed())
            {
                ViewAllButtonClick?.Invoke();
                return true;
            }
            return false;
        }

        private void OnViewAllButtonFocusGained(object sender, EventArgs e)
        {
            if (SystemConfig.IsTTSON)
            {
                // Reads the stored count in the same format as the button text, then the button
                // word, and only when TTS is on.
                TtsHelper.Instance.PlayVoiceGuide(string.Format(NotificationAppTextResources.Resources.TV_SID_NOTIFICATION_MIX_VIEW_ALL, viewAllButtonCount) + "," + NotificationAppTextResources.Resources.TV_SID_BUTTON);
            }
        }

        private void OnDisappearAniFinished(object sender, EventArgs e)
        {
            // Raised when the whole disappear animation ends, including the 500 ms scale track.
            PopupEvent?.Invoke(this, new PopupEventArgs(PopupEventArgs.EventType.PopupHiddenFinished, null));
        }
    }
}
