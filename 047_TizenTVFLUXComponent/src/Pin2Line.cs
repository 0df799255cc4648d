/*
 * A two-row PIN entry component: the first row takes the PIN and the second its confirmation, each
 * with a message text above it. Each constructor first runs PinBase setup for 2 rows, which sizes
 * the pin array, and then this class's Initialize. Initialize copies a preset's elements, builds
 * both rows of pin boxes, readies their focus plates and builds the tree. Relayouts of the two
 * message texts go to PinBase.OnTextRelayout, and Dispose detaches those handlers before PinBase's
 * own disposal.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    public class Pin2Line : PinBase
    {
        public Pin2Line(uint pinBoxCountPerRow = 4) : base(2, pinBoxCountPerRow)
        {
            // The default preset name must be set before Initialize, which looks the preset up by
            // this name.
            presetName = "C_PIN2Line_01";
            Initialize();
        }

        public Pin2Line(string presetName, uint pinBoxCountPerRow = 4) : base(presetName, 2, pinBoxCountPerRow)
        {
            Initialize();
        }

        public string EnterMessageText
        {
            get
            {
                // The getter throws when the element is missing or is not a TextBox, while the
                // setter does nothing in that case.
                if (GetElement("EnterMessage") is TextBox textBox)
                {
                    return textBox.Text;
                }
                throw new ArgumentNullException("EnterMessage Text is null!!!");
            }
            set
            {
                if (GetElement("EnterMessage") is TextBox textBox)
                {
                    // Setting text also makes the box visible.
                    textBox.Text = value;
                    textBox.Show();
                }
            }
        }

        public string ConfirmMessageText
        {
            get
            {
                if (GetElement("ConfirmMessage") is TextBox textBox)
                {
                    return textBox.Text;
                }
                throw new ArgumentNullException("ConfirmMessage Text is null!!!");
            }
            set
            {
                if (GetElement("ConfirmMessage") is TextBox textBox)
                {
                    textBox.Text = value;
                    textBox.Show();
                }
            }
        }

        public int GapBetweenPins
        {
            get
            {
                // Returns 0 when there is no RootLayout, and the setter then has no effect.
                if (GetElement("RootLayout") is Layout rootLayout)
                {
                    return rootLayout.LayoutParam.ItemGap;
                }
                return 0;
            }
            set
            {
                if (GetElement("RootLayout") is Layout rootLayout)
                {
                    rootLayout.LayoutParam.ItemGap = value;
                }
            }
        }

        #region Dispose
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            // Remove Event
            if (GetElement("EnterMessage") is TextBox messageText1)
            {
                messageText1.Relayout -= OnTextRelayout;
            }

            if (GetElement("ConfirmMessage") is TextBox messageText3)
            {
                messageText3.Relayout -= OnTextRelayout;
            }

            base.Dispose(type);
        }

        #endregion Dispose

        private void Initialize()
        {
            //--++--# Create Element #--++--#

            CPin2Line tmpPreset = PresetManager.GetPreset(presetName) as CPin2Line;

            // With no preset of this type nothing is built, and only the message handlers below
            // are attempted.
            if (tmpPreset != null)
            {
                elements = tmpPreset.elements;
                elementName = tmpPreset.ElementName;

                // The third argument numbers boxes across both rows: with 4 per row the entry row
                // gets 1 to 4, and the confirm row continues with pinBoxCountPerRow + i + 1,
                // giving 5 to 8.
                for (uint i = 0; i < pinBoxCountPerRow; i++)
                {
                    tmpPreset.CreatePinBox(elementName["EnterPin"], i + 1, i + 1);
                }

                for (uint i = 0; i < pinBoxCountPerRow; i++)
                {
                    tmpPreset.CreatePinBox(elementName["ConfirmPin"], i + 1, pinBoxCountPerRow + i + 1);
                }

                // Runs only after the boxes exist, since it looks up each box's plate by name.
                AddActionToUIPlate();
                CreateTree();
            }

            if (GetElement("EnterMessage") is TextBox messageText1)
            {
                messageText1.Relayout += OnTextRelayout;
            }

            if (GetElement("ConfirmMessage") is TextBox messageText3)
            {
                messageText3.Relayout += OnTextRelayout;
            }
        }
    }
}
