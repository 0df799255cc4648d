/*
 * Makes a text toggle button that steps through TextStringList on each Return press, writes the
 * current string into its Label element and raises IndexChangedEvent with the new position.
 * UpdateText both advances the index and shows the string. Because of this, assigning the list
 * also moves the position by one. The index starts at -1, so the first UpdateText call shows the
 * first string.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// ButtonToggleText class is toggle button which is constructed by text.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    public class ButtonToggleText : ButtonBase
    {
        /// <summary>
        /// IndexChangedEvent
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public event EventHandler<IndexChangedArgs> IndexChangedEvent
        {
            add
            {
                // Handlers are kept in a private delegate that AddIndexChangedEvent invokes after
                // each accepted press.
                indexChangedHandler += value;
            }
            remove
            {
                indexChangedHandler -= value;
            }
        }

        /// <summary>
        /// IndexChangedArgs payload class for IndexChangedEvent.
        /// </summary>
        public class IndexChangedArgs : EventArgs
        {
            /// <summary>
            /// Gets or Sets Index.
            /// </summary>
            public int Index;
        }

        /// <summary>
        /// TextStringList
        /// </summary>
        public global::System.Collections.Generic.List<string> TextStringList
        {
            get
            {
                return textStringList;
            }
            set
            {
                // Items are added to the existing list, and UpdateText then advances the index.
                // Assigning [A,B] goes from -1 to 0 and shows A; then assigning [C] makes the list
                // [A,B,C] and moves to 1, showing B.
                foreach (var item in value)
                {
                    textStringList.Add(item);
                }
                UpdateText();
            }
        }

        private EventHandler<IndexChangedArgs> indexChangedHandler;
        /// <summary>
        /// -1 means nothing is shown yet; UpdateText sets it back to -1 whenever the list is empty.
        /// </summary>
        private int index = -1;
        private global::System.Collections.Generic.List<string> textStringList = new global::System.Collections.Generic.List<string>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public ButtonToggleText(string preset = "C_ButtonToggleText_01", string name = null) : base(preset, name)
        {
        }

        /// <summary>
        /// OnKeyEvent
        /// </summary>
        /// <param name="source">source</param>
        /// <param name="e">KeyEventArgs</param>
        /// <returns> The key event is consumed or propagated to the parent. </returns>
        protected override bool OnKeyEvent(object source, KeyEventArgs e)
        {
            switch (e.Key.State)
            {
                case Key.StateType.Down:
                    {
                        if (e.Key.KeyPressedName == "Return")
                        {
                            AudioFeedback.Instance.Play(AudioFeedback.Pattern.Select);
                            // Press effect
                            PlayPressFeedbackAnimation();

                            // A disabled button still gives sound and animation but leaves the key
                            // unconsumed.
                            if (Disabled)
                            {
                                return false;
                            }

                            // The event reports the index of the string just displayed, because
                            // UpdateText advances it first.
                            UpdateText();
                            AddIndexChangedEvent();
                            return true;
                        }
                        break;
                    }
                default:
                    break;
            }
            return false;
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }
            // The string list is released only on explicit disposal.
            if (type == DisposeTypes.Explicit)
            {
                textStringList?.Clear();
                textStringList = null;
            }
            base.Dispose(type);
        }

        /// <summary>
        /// AddIndexChangedEvent
        /// </summary>
        private void AddIndexChangedEvent()
        {
            var events = new IndexChangedArgs()
            {
                Index = index,
            };
            indexChangedHandler?.Invoke(this, events);
        }

        /// <summary>
        /// UpdateText
        /// </summary>
        private void UpdateText()
        {
            // With an empty list the label is left as it was, and a press reports index -1.
            if (textStringList.Count == 0)
            {
                index = -1;
            }
            else
            {
                // Wraps on the list length: with three strings the index runs -1, 0, 1, 2, 0.
                index++;
                if (index >= textStringList.Count)
                {
                    index = 0;
                }

                // If there is no Label TextBox, only the index moves.
                TextBox label = GetElement("Label") as TextBox;
                if (label != null)
                {
                    label.Text = textStringList[index];
                }
            }
        }
    }
}
