/*
 * Builds a one-line PIN entry. It loads a CPin1Line preset by name, takes over its elements, has
 * it create the requested number of pin boxes, and builds the element tree. The Message text box
 * is shown whenever text is assigned, and its Relayout event is hooked to OnTextRelayout on
 * creation and unhooked on disposal.
 */
using System;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Class Pin1Line implements the Pin1Line of Component.
    /// </summary>
    public class Pin1Line : PinBase
    {
        /// <summary>
        /// Gets or sets value of Pin1Line Message text
        /// </summary>
        public string MessageText
        {
            get
            {
                // Reading throws ArgumentNullException when no Message element exists, while
                // setting does nothing in that case.
                TextBox msgText = GetElement("Message") as TextBox;
                if (msgText != null)
                {
                    return msgText.Text;
                }
                else
                {
                    throw new ArgumentNullException("EnterMessage Text is null!!!");
                }
            }
            set
            {
                TextBox msgText = GetElement("Message") as TextBox;
                if (msgText != null)
                {
                    msgText.Text = value;
                    msgText.Show();
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the Pin1Line class.
        /// </summary>
        public Pin1Line(uint pinBoxCount = 4) : base(1, pinBoxCount)
        {
            // Assigned after the base constructor but before Initialize, which looks the preset up
            // by this name.
            presetName = "C_PIN1Line_01";
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the Pin1Line class.
        /// </summary>
        public Pin1Line(string presetName, uint pinBoxCount = 4)
            : base(presetName, 1, pinBoxCount)
        {
            Initialize();
        }

        /// <inheritdoc/>
        protected override void Dispose(NUI.DisposeTypes type)
        {
            if (this.disposed)
            {
                return;
            }
            if (type == NUI.DisposeTypes.Explicit)
            {
                // Called by User
            }
            // Unhooked on both explicit and implicit disposal, before the base class disposes.
            TextBox msgText = GetElement("Message") as TextBox;
            if (null != msgText)
            {
                msgText.Relayout -= OnTextRelayout;
            }
            base.Dispose(type);
        }

        private void Initialize()
        {
            // If no CPin1Line preset matches the name, no elements, pin boxes or tree are created.
            CPin1Line preset = (PresetManager.GetPreset(presetName) as CPin1Line);
            if (preset != null)
            {
                this.elements = preset.elements;
                this.elementName = preset.ElementName;
                for (uint index = 0; index < pinBoxCount; ++index)
                {
                    // Pin boxes are numbered from 1, so a count of 4 creates boxes 1 to 4 before
                    // the tree is built.
                    preset.CreatePinBox((int)index + 1);
                }
                AddActionToUIPlate();
                CreateTree();
            }

            var message = GetElement("Message") as TextBox;
            if (message != null)
            {
                message.Relayout += OnTextRelayout;
            }
        }
    }
}
