/*
 * Menu entry that disconnects Bluetooth audio after the user confirms. Selecting it shows a
 * Disconnect/Cancel box. Only the Disconnect button has a callback. That callback disconnects
 * synchronously, then posts the boolean result through FSEventManager to ShowResultMessageBox,
 * which reports success or failure. deviceName is used only to fill text in these boxes; the
 * disconnect step itself does not filter on it.
 */
using System;
using System.Collections.Generic;
using Tizen.Network.Bluetooth;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class DisconnectMenuItem : CompSettingMenuBase
    {
        /// <summary>
        /// Display name that is substituted into the confirmation and success texts.
        /// </summary>
        private string deviceName;
        private Element parent;

        public DisconnectMenuItem(Element parent, string deviceName)
        {
            this.parent = parent;
            ID = "Disconnect";
            this.deviceName = deviceName;
        }

        public override void Update()
        {
            Title = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.Disconnect);
        }

        public override string VoiceMenuCommandSid()
        {
            return "COM_TV_SID_DISCONNECT";
        }

        public override void OnSelected()
        {
            base.OnSelected();
            KPIManager.SendMenuSelect(this, parent);
            ShowConfirmMessageBox();
        }

        /// <summary>
        /// Builds the confirmation box. Disconnect is wired to OnDisConnectButtonSelected, and
        /// Cancel is given no callback.
        /// </summary>
        private void ShowConfirmMessageBox()
        {
            string disc = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.Disconnect);
            string canc = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.Cancel);
            List<MessageBox.Button> btnList = new List<MessageBox.Button>()
            {
                new MessageBox.Button(disc, OnDisConnectButtonSelected),
                new MessageBox.Button(canc, null),
            };
            string titleText = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.Disconnect);

            string content = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.DisconnectContents);
            // If the resource text is missing, a fixed fallback string is shown and string.Format
            // is skipped. This means a missing template never reaches the format call.
            if(string.IsNullOrEmpty(content))
            {
                FSLogger.Error("DisconnectContents does not exist");
                content = "DisconnectContents Does Not Exist";
            }
            else
            {
                // The template is expected to hold a {0} placeholder for the device name.
                content = string.Format(content, deviceName);
            }

            MessageBox msg = new MessageBox(titleText, content, btnList,
                1, DimType.Dim);
            msg.Show();
        }

        private void OnDisConnectButtonSelected()
        {
            // The disconnect runs before the event is posted. The result travels as element 0 of
            // an object array, which is the exact shape that ShowResultMessageBox casts back.
            bool result = DisconnectDevice();
            FSLogger.Debug("OnDisConnectButtonSelected result: " + result);
            FSEventManager.Send(ShowResultMessageBox,
                new FSEventManager.Object(this, new object[] { result }));
        }

        /// <summary>
        /// Walks every bonded device and skips those that are not connected or have no
        /// BluetoothAudio profile. It disconnects all profiles on every device that remains. The
        /// result is true if at least one disconnect call returned. An exception is logged and
        /// stops the loop, but a true already set is kept. For example, if the first device
        /// disconnects and the second throws, the method returns true.
        /// </summary>
        private bool DisconnectDevice()
        {
            FSLogger.Debug("DisconnectDevice");
            bool result = false;

            try
            {
                IEnumerable<BluetoothDevice> bondedDeviceList = BluetoothAdapter.GetBondedDevices();
                foreach(BluetoothDevice device in bondedDeviceList)
                {
                    if(!device.IsConnected)
                    {
                        continue;
                    }

                    BluetoothAudio bluetoothAudio = null;
                    bluetoothAudio = device.GetProfile<BluetoothAudio>();

                    if(bluetoothAudio == null)
                    {
                        continue;
                    }

                    // The config value is written before each disconnect call, so it is already in
                    // place when that call runs.
                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.BtMsgType, "bt_msg_set_dontuse");
                    bluetoothAudio.Disconnect(BluetoothAudioProfileType.All);
                    result = true;
                }
            }
            catch(Exception ex)
            {
                FSLogger.Exception(ex);
            }

            return result;
        }

        private void ShowResultMessageBox(FSEventManager.Object obj)
        {
            // This cast relies on the payload built in OnDisConnectButtonSelected: an object[]
            // whose first element is a bool.
            bool result = (bool)((object[])obj.param)[0];
            FSLogger.Debug("Result: " + result);
            string closeBtn = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.Ok);
            List<MessageBox.Button> btnList = new List<MessageBox.Button>()
            {
                new MessageBox.Button(closeBtn, null),
            };
            string titleText = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.Disconnect);

            MessageBox msg = new MessageBox(titleText, ContentsText(result), btnList,
                0, DimType.Dim);
            msg.Show();
        }

        /// <summary>
        /// On success this returns the completion template filled with deviceName. Otherwise it
        /// returns the generic Failed text.
        /// </summary>
        private string ContentsText(bool result)
        {
            if (result)
            {
                return string.Format(ResourceSoundOutput.Text(ResourceSoundOutput.TextType.DisconnectCompelete),
                    deviceName);
            }

            return ResourceSoundOutput.Text(ResourceSoundOutput.TextType.Failed);
        }
    }
}
