/*
 * A PIN entry component that keeps typed digits in an array, with -1 for empty slots, and moves a
 * cursor across boxes named PinBox1, PinBox2 and so on. Digit and BackSpace presses arrive through
 * the component's KeyEvent. Each one updates the array and cursor, shows or hides a box's asterisk
 * image, moves the focus highlight and raises PinInputEvent with a 1-based box number. Focus
 * changes grab or release the More key, which the window-level handler turns into a request to
 * show an external number pad. The pad is also shown on Return and on the first focus gain, and
 * hidden on focus loss and explicit disposal.
 */
using System;
using System.Linq;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    public class PinBase : Component
    {
        /// <summary>
        /// previousIndex is the last filled slot and currentIndex the next one to fill, both
        /// 0-based. They are equal at the start (both 0) and once the last slot is filled (both
        /// pinBoxCount - 1), which PressNumberKey and PressBackSpace use as their ignore
        /// conditions.
        /// </summary>
        private int previousIndex;
        private int currentIndex;
        /// <summary>
        /// The 0-based box whose plate is highlighted; it may equal pinBoxCount after the last
        /// digit, which leaves no plate highlighted.
        /// </summary>
        private int pinBoxUIPlateFocusedIndex;
        /// <summary>
        /// One entry per box: -1 means empty, otherwise a digit from 0 to 9.
        /// </summary>
        private int[] inputtedPins;
        private EventHandler<int> pinInputHandler;
        /// <summary>
        /// Set on the first focus gain; before that, ShowNumberPad asks the pad to skip speech.
        /// </summary>
        private bool isFirsttimeFocusGained = false;
        private const string MOREKEY = "more_key";

        internal uint pinBoxRowCount;
        internal uint pinBoxCountPerRow;
        internal uint pinBoxCount;

        public PinBase(uint pinBoxRowCount, uint pinBoxCountPerRow)
        {
            this.pinBoxRowCount = pinBoxRowCount;
            this.pinBoxCountPerRow = pinBoxCountPerRow;
            Initialize();
        }

        public PinBase(string presetName, uint pinBoxRowCount, uint pinBoxCountPerRow)
        {
            this.presetName = presetName;
            this.pinBoxRowCount = pinBoxRowCount;
            this.pinBoxCountPerRow = pinBoxCountPerRow;
            Initialize();
        }

        #region Dispose
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            // Only explicit disposal hides the pad, releases the More key and removes the window
            // handler; the window's KeyEvent holds a delegate to this component until that handler
            // is removed.
            if (type == DisposeTypes.Explicit)
            {
                //Called by User
                //Release your own managed resources here.
                //You should release all of your own disposable objects here.
                HideNumberPad();
                TVWindow.UnGrabKey(Window.Instance, "XF86More", TVKeyGrabModes.Top);
                Window.Instance.KeyEvent -= OnKeyEventFromWindow;
                DestroyTree();
                KeyEvent -= OnKeyEvent;
            }

            base.Dispose(type);
        }

        #endregion Dispose

        public override void OnFocusLost()
        {
            Log.Info("TV.FLUX.Component", " ----- lost focus -----");
            // Passing true clears every box's highlight, but pinBoxUIPlateFocusedIndex is kept, so
            // OnFocusGained restores the same box.
            UpdatePinBoxUIPlateState(true);

            HideNumberPad();
            TVWindow.UnGrabKey(Window.Instance, "XF86More", TVKeyGrabModes.Top);
        }

        public override void OnFocusGained()
        {
            Log.Info("TV.FLUX.Component", " ----- gained focus -----");
            UpdatePinBoxUIPlateState();

            // The pad opens automatically only on the first focus gain; after that it needs Return
            // or the More key.
            if (!isFirsttimeFocusGained)
            {
                ShowNumberPad();
                isFirsttimeFocusGained = true;
            }

            // Grabbing the More key while focused lets OnKeyEventFromWindow receive it, and
            // OnFocusLost releases the grab.
            TVWindow.GrabKey(Window.Instance, "XF86More", TVKeyGrabModes.Top);
        }

        public override void UpdateLayout()
        {
            base.UpdateLayout();
        }

        public int[] GetInputtedPins()
        {
            // Returns the live array, not a copy, so later input changes what the caller holds.
            return inputtedPins;
        }

        public void ResetPins()
        {
            // Moves the cursor back to the first box, empties every slot, hides its asterisk and
            // clears all highlights; PinInputEvent is not raised.
            previousIndex = 0;
            currentIndex = 0;
            pinBoxUIPlateFocusedIndex = 0;
            for (int i = 0; i < pinBoxCount; i++)
            {
                inputtedPins[i] = -1;
                ChangePinBoxAsteriskVisibility(i + 1, enableShow: false);
            }

            UpdatePinBoxUIPlateState(true);
        }

        public event EventHandler<int> PinInputEvent
        {
            add
            {
                pinInputHandler += value;
            }
            remove
            {
                pinInputHandler -= value;
            }
        }

        private void Initialize()
        {
            // Subscribed here and removed in Dispose, but only on explicit disposal.
            Window.Instance.KeyEvent += OnKeyEventFromWindow;

            KeyEvent += OnKeyEvent;
            Focusable = true;

            previousIndex = 0;
            currentIndex = 0;
            pinBoxUIPlateFocusedIndex = 0;
            // For Pin2Line with 4 boxes per row: 2 × 4 = 8 slots, all starting at -1.
            pinBoxCount = pinBoxRowCount * pinBoxCountPerRow;
            inputtedPins = new int[pinBoxCount];

            for (int i = 0; i < pinBoxCount; i++)
            {
                inputtedPins[i] = -1;
            }

            isFirsttimeFocusGained = false;
            EnablePropagateState = false;
        }

        private void ShowNumberPad(string keyName = "")
        {
            try
            {
                var appControl = new AppControl()
                {
                    ApplicationId = "org.tizen.function-osd",
                };

                // Asks the pad application for the NUM_PIN type. Only a rejected launch is caught
                // below; other exceptions propagate.
                appControl.ExtraData?.Add("type", "NUM_PIN");

                // isFirsttimeFocusGained is still false during the first OnFocusGained call, so
                // only that launch carries tts=skip.
                if (!isFirsttimeFocusGained)
                {
                    appControl.ExtraData?.Add("tts", "skip");
                }

                // Set only when the More key triggered the launch.
                if (keyName == MOREKEY)
                {
                    Log.Info("TV.FLUX.Component", "keyName = more_key");
                    appControl.ExtraData?.Add("launch_mode", keyName);
                }

                AppControl.SendLaunchRequest(appControl);
                Log.Info("TV.FLUX.Component", "show number pad");
            }
            catch (Tizen.Applications.Exceptions.LaunchRejectedException e)
            {
                Log.Fatal("TV.FLUX.Component", "Applications.Exceptions.LaunchRejectedException = " + e);
            }
        }

        private void HideNumberPad()
        {
            try
            {
                var appControl = new AppControl()
                {
                    ApplicationId = "org.tizen.function-osd"
                };

                // Sends a hide command to the same application instead of a type.
                appControl.ExtraData?.Add("cmd", "hide");
                AppControl.SendLaunchRequest(appControl);
                Log.Info("TV.FLUX.Component", "hide number pad");
            }
            catch (Tizen.Applications.Exceptions.LaunchRejectedException e)
            {
                Log.Fatal("TV.FLUX.Component", "Applications.Exceptions.LaunchRejectedException = " + e);
            }
        }

        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            // Only key-down is handled. BackSpace is the only key reported as consumed; digits and
            // Return return false and keep propagating.
            if (e.Key.State == Key.StateType.Down)
            {
                // The key names are not logged: the digit keys are the PIN being entered.
                Log.Info("TV.FLUX.Component", "---, on key event, e.Key.State = " + e.Key.State);
                if (e.Key.KeyPressedName == "BackSpace")
                {
                    PressBackSpace(value: -1);
                    return true;
                }
                else if (e.Key.KeyPressedName == "0" || e.Key.KeyPressedName == "1" || e.Key.KeyPressedName == "2" || e.Key.KeyPressedName == "3" || e.Key.KeyPressedName == "4" || e.Key.KeyPressedName == "5" || e.Key.KeyPressedName == "6" || e.Key.KeyPressedName == "7" || e.Key.KeyPressedName == "8" || e.Key.KeyPressedName == "9" || e.Key.KeyPressedName == "KP_0" || e.Key.KeyPressedName == "KP_1" || e.Key.KeyPressedName == "KP_2" || e.Key.KeyPressedName == "KP_3" || e.Key.KeyPressedName == "KP_4" || e.Key.KeyPressedName == "KP_5" || e.Key.KeyPressedName == "KP_6" || e.Key.KeyPressedName == "KP_7" || e.Key.KeyPressedName == "KP_8" || e.Key.KeyPressedName == "KP_9")
                {
                    // Digits are ignored unless the component has focus.
                    if (IsFocused)
                    {
                        int value = 0;
                        // For "0" to "9" the first character gives the digit, e.g. "7" - '0' = 7;
                        // for "KP_7" the character at index 3 gives 7.
                        if (e.Key.KeyPressedName == "0" || e.Key.KeyPressedName == "1" || e.Key.KeyPressedName == "2" || e.Key.KeyPressedName == "3" || e.Key.KeyPressedName == "4" || e.Key.KeyPressedName == "5" || e.Key.KeyPressedName == "6" || e.Key.KeyPressedName == "7" || e.Key.KeyPressedName == "8" || e.Key.KeyPressedName == "9")
                        {
                            value = e.Key.KeyPressedName[0] - '0';
                        }
                        else if (e.Key.KeyPressedName == "KP_0" || e.Key.KeyPressedName == "KP_1" || e.Key.KeyPressedName == "KP_2" || e.Key.KeyPressedName == "KP_3" || e.Key.KeyPressedName == "KP_4" || e.Key.KeyPressedName == "KP_5" || e.Key.KeyPressedName == "KP_6" || e.Key.KeyPressedName == "KP_7" || e.Key.KeyPressedName == "KP_8" || e.Key.KeyPressedName == "KP_9")
                        {
                            value = e.Key.KeyPressedName[3] - '0';
                        }

                        PressNumberKey(value);
                    }
                }
                else if (e.Key.LogicalKey == "KP_0" || e.Key.LogicalKey == "KP_1" || e.Key.LogicalKey == "KP_2" || e.Key.LogicalKey == "KP_3" || e.Key.LogicalKey == "KP_4" || e.Key.LogicalKey == "KP_5" || e.Key.LogicalKey == "KP_6" || e.Key.LogicalKey == "KP_7" || e.Key.LogicalKey == "KP_8" || e.Key.LogicalKey == "KP_9")
                {
                    if (IsFocused)
                    {
                        // Catches keypad digits whose pressed name did not match but whose logical
                        // key is KP_0 to KP_9.
                        int value = e.Key.LogicalKey[3] - '0';
                        PressNumberKey(value);
                    }
                }
                else if (e.Key.KeyPressedName == "Return")
                {
                    // Return reopens the number pad.
                    ShowNumberPad();
                }
            }

            return false;
        }

        private void PressNumberKey(int value)
        {
            // With 8 boxes, both indexes are 7 after the 8th digit, so further digits are dropped
            // until BackSpace.
            if (previousIndex == pinBoxCount - 1 && currentIndex == pinBoxCount - 1)
            {
                return; // ignore
            }

            if (currentIndex > pinBoxCount - 1)
            {
                return;
            }

            Log.Info("TV.FLUX.Component", "---1---, previousIndex = " + previousIndex.ToString() + ", currentIndex = " + currentIndex.ToString());
            // Worked case with 8 boxes: the first digit fills slot 0, leaving previousIndex 0 and
            // currentIndex 1. On the 8th digit currentIndex stays 7 instead of moving past the
            // end.
            inputtedPins[currentIndex] = value;
            previousIndex = currentIndex;
            if (currentIndex < pinBoxCount - 1)
            {
                currentIndex++;
            }

            Log.Info("TV.FLUX.Component", "---2---, previousIndex = " + previousIndex.ToString() + ", currentIndex = " + currentIndex.ToString());
            // The returned 1-based box number is also the 0-based index of the next box, so the
            // highlight moves one box ahead. After the 8th digit it is 8, and no plate is
            // highlighted.
            int index = UpdatePinBoxAsteriskState(false);
            UpdatePinUIPlate(index, false);
            pinInputHandler?.Invoke(this, index);
        }

        private void PressBackSpace(int value)
        {
            // At the start nothing is filled, so BackSpace does nothing.
            if (previousIndex == 0 && currentIndex == 0)
            {
                return; // ignore
            }

            if (previousIndex < 0)
            {
                return;
            }

            Log.Info("TV.FLUX.Component", "---3---, previousIndex = " + previousIndex.ToString() + ", currentIndex = " + currentIndex.ToString());
            // Clears the last filled slot to -1 and makes it the next one to fill. From full
            // (7,7), slot 7 is cleared and the indexes become 6 and 7; from one digit (0,1), slot
            // 0 is cleared and both become 0.
            inputtedPins[previousIndex] = value;
            currentIndex = previousIndex;
            if (previousIndex > 0)
            {
                previousIndex--;
            }

            Log.Info("TV.FLUX.Component", "---4---, previousIndex = " + previousIndex.ToString() + ", currentIndex = " + currentIndex.ToString());
            // Returns currentIndex + 1, and UpdatePinUIPlate subtracts 1, so the highlight lands
            // on the cleared box.
            int index = UpdatePinBoxAsteriskState(true);
            UpdatePinUIPlate(index, true);
            pinInputHandler?.Invoke(this, index);
        }

        private int UpdatePinBoxAsteriskState(bool isReversed)
        {
            int index = 0;
            if (isReversed)
            {
                int shouldHideAsteriskIndex = currentIndex + 1; // start from 1
                Log.Info("TV.FLUX.Component", "<<< shouldHideAsteriskIndex = " + shouldHideAsteriskIndex.ToString());
                ChangePinBoxAsteriskVisibility(shouldHideAsteriskIndex, enableShow: false);
                index = shouldHideAsteriskIndex;
            }
            else
            {
                int shouldShowAsteriskIndex = 0;
                // Both indexes at the end means the last slot was just filled and currentIndex did
                // not advance, so currentIndex already names that slot; otherwise the filled slot
                // is one behind currentIndex.
                if (previousIndex == pinBoxCount - 1 && currentIndex == pinBoxCount - 1)
                {
                    shouldShowAsteriskIndex = currentIndex; // currentIndex has updated, index start from 0
                }
                else
                {
                    shouldShowAsteriskIndex = currentIndex - 1; // currentIndex have not updated, index start from 0
                }
                shouldShowAsteriskIndex += 1; // index start from 1
                Log.Info("TV.FLUX.Component", ">>> shouldShowAsteriskIndex = " + shouldShowAsteriskIndex.ToString());
                ChangePinBoxAsteriskVisibility(shouldShowAsteriskIndex, enableShow: true);
                index = shouldShowAsteriskIndex;
            }

            return index;
        }

        private void ChangePinBoxAsteriskVisibility(int index, bool enableShow)
        {
            // index is 1-based; the asterisk is the element named PinBoxNImage for box PinBoxN.
            string actionName = "PinBox" + index.ToString();
            ComponentBase asteriskElement = GetElement(actionName + "Image");
            if (enableShow)
            {
                asteriskElement?.Show();
                // An animated asterisk plays when shown and is rewound to frame 0 when hidden, so
                // the next show starts from the beginning.
                if (asteriskElement is FrameImageBox f1)
                {
                    f1.Play();
                }
            }
            else
            {
                asteriskElement?.Hide();
                if (asteriskElement is FrameImageBox f2)
                {
                    f2.CurrentFrameIndex = 0;
                }
            }

            // Relayouts the box after the visibility change.
            GetElement(actionName)?.UpdateLayout();
        }

        private void SetPinBoxUIPlateToNormalState(int index)
        {
            if (GetPinBoxUIPlate(index) != null)
            {
                Log.Info("TV.FLUX.Component", "Update PinBox to Normal state, index = " + index.ToString());
                GetPinBoxUIPlate(index).Focused = false;
            }
        }

        private void SetPinBoxUIPlateToFocusState(int index)
        {
            if (GetPinBoxUIPlate(index) != null)
            {
                Log.Info("TV.FLUX.Component", "Update PinBox to Focus state, ------------------- index = " + index.ToString());
                GetPinBoxUIPlate(index).Focused = true;
            }
        }

        private Layout GetPinBox(int index)
        {
            string actionName = "PinBox" + (index + 1).ToString(); // start from 1

            if (GetElement(actionName) is Layout pinBox)
            {
                return pinBox;
            }

            return null;
        }

        private UIPlate GetPinBoxUIPlate(int index)
        {
            // Converts the 0-based index to the 1-based element name, e.g. 0 becomes
            // PinBox1UIPlate.
            string actionName = "PinBox" + (index + 1).ToString() + "UIPlate"; // start from 1

            if (GetElement(actionName) is UIPlate pinBoxUIPlate)
            {
                return pinBoxUIPlate;
            }

            return null;
        }

        private void UpdatePinUIPlate(int inputtedIndex, bool isReversed)
        {
            // inputtedIndex: start from 1

            int index = 0;
            if (isReversed)
            {
                // BackSpace passes the cleared box's 1-based number, so subtracting 1 highlights
                // that box. A digit passes the filled box's number, which is used as-is and
                // highlights the box after it.
                index = inputtedIndex - 1;
            }
            else
            {
                index = inputtedIndex;
            }

            pinBoxUIPlateFocusedIndex = index;

            UpdatePinBoxUIPlateState();
        }

        private void UpdatePinBoxUIPlateState(bool disable = false)
        {
            for (int i = 0; i < pinBoxCount; i++)
            {
                // One plate is focused when disable is false and the index is in range; every
                // other plate is set to normal, and all of them are when disable is true.
                if (!disable && i == pinBoxUIPlateFocusedIndex)
                {
                    SetPinBoxUIPlateToFocusState(i);
                }
                else
                {
                    SetPinBoxUIPlateToNormalState(i);
                }
            }
        }

        private void OnKeyEventFromWindow(object sender, Window.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                // Handled at window level, since OnKeyEvent has no branch for this key.
                if (e.Key.KeyPressedName == "XF86More")
                {
                    Log.Info("TV.FLUX.Component", "Show NumberPad by press XF86More");
                    ShowNumberPad(MOREKEY);
                }
            }
        }

        internal void OnTextRelayout(object sender, EventArgs e)
        {
            if (GetElement("RootLayout") is Layout rootLayout)
            {
                // The root layout is laid out first so that its unit size reflects the new text
                // before it is copied to the component.
                rootLayout.UpdateLayout();
                UnitSize = new UnitSize(rootLayout.UnitSizeWidth, rootLayout.UnitSizeHeight);
            }
        }

        internal void AddActionToUIPlate()
        {
            for (int i = 0; i < pinBoxCount; i++)
            {
                if (GetPinBoxUIPlate(i) is UIPlate uiPlate)
                {
                    // Lets each box plate take focus with default focus motion; boxes without a
                    // plate are skipped.
                    uiPlate.DefaultFocusMotionEnabled = true;
                    uiPlate.Focusable = true;
                }
            }
        }
    }
}
