/*
 * Shows a bottom popup built from a PopupViewModel, centred in the app's root view, and closes it
 * after a button click, a timeout or the exit key. OnCreate copies the model's title, message and
 * button labels into the popup and subscribes to each button's focus event and to the popup's
 * button event. OnDestroy removes those subscriptions, disposes the popup and its layout, and
 * clears the model's button list, so a model cannot be shown twice. When text-to-speech is on, the
 * first button focus reads the title and message before the button label, and later focus moves
 * read only the label.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Com.Quavilor.TV.NotificationApp.Models;
using Com.Quavilor.TV.NotificationApp.Voice;

namespace Com.Quavilor.TV.NotificationApp.Views
{
    class InfomationPopup : NotificationView
    {
        /// <summary>
        /// Built in OnCreate and set back to null in OnDestroy, so it is null outside that window.
        /// </summary>
        private PopupBottom popup = null;
        private PopupViewModel model;
        private Layout centerLayout = null;
        /// <summary>
        /// Decides whether spoken text is prefixed with the title and message; it is reset in
        /// OnDestroy.
        /// </summary>
        private bool isFirstEntered = true;

        /// <summary>
        /// Fails fast on a null model or a model with zero buttons, since OnCreate needs at least
        /// one button to wire up.
        /// </summary>
        public InfomationPopup(PopupViewModel model) : base("Information", 60000, false)
        {
            this.model = model ?? throw new ArgumentNullException("model can't be null");
            if (model.ButtonCount == 0)
            {
                throw new ArgumentException("there must be over 1 button");
            }
        }

        public override View GetUIView()
        {
            // Returns null before OnCreate and after OnDestroy.
            return popup;
        }

        /// <summary>
        /// The popup's content comes only from the model, so notification events are ignored.
        /// </summary>
        public override void OnNotificationAdded(Models.NotificationInfo info)
        {
            return;
        }

        public override void OnNotificationUpdated(Models.NotificationInfo info)
        {
            return;
        }

        public override void OnNotificationDeleted(int uniqueID)
        {
            return;
        }

        public override void OnTimeOut()
        {
            // Closes the popup when its display time runs out, using the same teardown as the exit
            // key and a click.
            Destroy(null);
        }

        public override void OnExitKeyReceived(string key)
        {
            Destroy(null);
        }

        protected override void OnCreate()
        {
            centerLayout = new Layout(LayoutTypes.RelativeLayout) { Name = "centerLayout" };
            centerLayout.LayoutParam.Align = Aligns.Center;

            popup = new PopupBottom("P_PopupBasicBottom_01");
            popup.UnitSize = new UnitSize(119, 50);
            popup.TitleText = model.Title;
            popup.Focusable = true;
            
            popup.ButtonCount = model.ButtonCount;

            // Button element names are 1-based, so index 0 maps to "Button1" and index 2 to
            // "Button3".
            for (int i = 0; i < model.ButtonCount; i++)
            {
                popup.SetButtonText(i, model.buttons[i].Text);
                popup.GetElement("Button" + (i + 1).ToString()).FocusGained += OnButtonFocusGained;
            }

            popup.MessageText = model.Message;
            popup.ButtonEvent += OnButtonClicked;

            centerLayout.Add(popup);
            NotificationApp.Instance.RootView.Add(centerLayout);
            // Relayout after adding so the new centred layout is measured and placed.
            NotificationApp.Instance.RootView.UpdateLayout();
        }

        protected override void OnDestroy(object hint)
        {
            // Reset so the next showing reads the title and message again.
            isFirstEntered = true;
            if (popup != null)
            {
                // popup.ButtonCount was copied from the model in OnCreate, so this detaches every
                // handler that was attached.
                for (int i = 0; i < popup.ButtonCount; i++)
                {
                    popup.GetElement("Button" + (i + 1).ToString()).FocusGained -= OnButtonFocusGained;
                }

                popup.ButtonEvent -= OnButtonClicked;
                popup.UnparentAndDispose();
                popup = null;
            }

            if (centerLayout != null)
            {
                centerLayout.UnparentAndDispose();
                centerLayout = null;
            }
            // The button list belongs to the model, so clearing it empties it for any other holder
            // of that model too.
            model.buttons.Clear();
            this.model = null;
        }

        protected override void OnUpdate()
        {
            return;
        }

        protected override void OnFocusGained()
        {
            NotiLogger.Info("focus gained");
            // Keyboard focus always starts on the first button.
            popup.FocusedButtonIndex = 0;
        }

        private void OnButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            // Event types other than Clicked are ignored and leave the popup open.
            if (e.EventType == PopupBase.EventTypes.Clicked)
            {
                // GetButton returns null for an index it does not hold, which is handled below.
                var clickedButton = model.GetButton(e.ButtonIndex);
                if(clickedButton == null)
                {
                    NotiLogger.Error(string.Format("the given index({0}) is out of range.", e.ButtonIndex));
                }
                else
                {
                    clickedButton.ClickAction?.Invoke();
                }

                // Runs even when the index was invalid, so any click closes the popup after its
                // action.
                Destroy(null);
            }
        }

        private void OnButtonFocusGained(object sender, EventArgs e)
        {
            if (!SystemConfig.IsTTSON)
            {
                return;
            }

            if (sender is ButtonBasicText)
            {
                // For a button labelled "OK" this gives "OK," followed by the localized button
                // word.
                var voiceText = ((ButtonBasicText)sender).Text + "," + NotificationAppTextResources.Resources.TV_SID_BUTTON;

                if (isFirstEntered)
                {
                    // Only the first focus after creation gets the title and message in front.
                    voiceText = model.Title + "," + model.Message + voiceText;
                    isFirstEntered = false;
                }

                TtsHelper.Instance.PlayVoiceGuide(voiceText);
            }
        }
    }
}
