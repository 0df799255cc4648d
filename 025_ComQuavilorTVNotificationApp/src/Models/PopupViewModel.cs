/*
 * Holds the title, message and an ordered button list for a popup; each button pairs text with an
 * optional click action. The list is created on the first AddButton and dropped by Clear, so
 * ButtonCount and GetButton treat a missing list as empty.
 */
using System;
using System.Collections.Generic;

namespace Com.Quavilor.TV.NotificationApp.Models
{
    public class PopupViewModel
    {
        string title;
        string message;
        public List<Button> buttons;

        public string Title { get => title; set => title = value; }
        public string Message { get => message; set => message = value; }

        public void Clear()
        {
            title = null;
            message = null;
            buttons?.Clear();
            buttons = null;
        }
        public int ButtonCount
        {
            get
            {
                if(buttons == null)
                {
                    return 0;
                }
                return buttons.Count;
            }
        }

        public void AddButton(String buttonText, System.Action clickedAction = null)
        {
            if (buttons == null)
            {
                buttons = new List<Button>();
            }

            Button button = new Button(buttonText, clickedAction);
            buttons.Add(button);
        }

        /// <summary>
        /// Returns null instead of throwing for a missing list or an index past the end. A negative
        /// index also returns null, because the catch turns the exception into null.
        /// </summary>
        public Button GetButton(int index)
        {
            if (buttons == null)
            {
                return null;
            }
            if(index >= buttons.Count)
            {
                return null;
            }

            try
            {
                return buttons[index];
            }
            catch (Exception)
            {
                return null;
            }
        }

        public class Button
        {
            public string Text { get; }
            public System.Action ClickAction { get; }
            /// <summary>
            /// The text and action are fixed when the button is constructed.
            /// </summary>
            public Button(String text, System.Action clickAction)
            {
                Text = text;
                ClickAction = clickAction;
            }
        }
    }
}
