/*
 * Implements a settings-menu entry that sends the sound of one multi-view screen to a chosen
 * output. The screen is identified by vsID, which is taken from the parent sound output layer. Run
 * and SetUserData fetch the entry's SoundOutputData from the parent by instance ID and pass it to
 * a single MultiScreenSoundOutputElement. When selected, a Multiroom Link choice goes through the
 * ACM API: the network speaker starts at once, or, for push-direct speakers, only after the user
 * confirms in a popup. Any other choice is applied in ChangeSpeaker through HDMI-CEC, Bluetooth
 * and the sound manager. OnSelected reads the data loaded by Run or SetUserData.
 */
using System;
using Tizen.Applications;
using Tizen.TV.Multimedia;
using Tizen.TV.Network.BluetoothDevice;
using Tizen.TV.Network.Speaker;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System.Hdmicec;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingMultiScreenSoundOutput : Component
    {
        #region Member variable

        /// <summary>
        /// Class ID of component.
        /// </summary>
        public static readonly string CLASS_ID = "s/setting.layer.multiscreen_soundoutput";

        /// <summary>
        /// Entry data fetched from the parent by instance ID; reloaded in Run and SetUserData and
        /// read by every selection handler.
        /// </summary>
        private CompSettingSoundOuputLayer.SoundOutputData data;

        /// <summary>
        /// Parent layer cast to its concrete type; null when the component was created under
        /// another kind of parent.
        /// </summary>
        private CompSettingSoundOuputLayer parent;

        private BluetoothAudio btAudio = new BluetoothAudio();

        /// <summary>
        /// Connection type reported by AcmApi.GetSpksConnectionTypeByID for which selection shows
        /// the confirmation popup instead of starting the speaker directly.
        /// </summary>
        private readonly int CONNECTION_SUPPORT_PUSH_DIRECT = 1;

        /// <summary>
        /// Multi-view screen index copied from the parent once at construction; stays 0 if the
        /// parent is not a CompSettingSoundOuputLayer. It is passed as an int to the sound manager
        /// and as a string to the CEC, Bluetooth and ACM calls.
        /// </summary>
        private int vsID;

        /// <summary>
        /// Multiroom ID of the last popup shown; the popup callback only logs it and reads the ID
        /// it starts from data.
        /// </summary>
        private int directPopupId;
        #endregion

        #region Constructor

        public CompSettingMultiScreenSoundOutput(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            this.parent = parent as CompSettingSoundOuputLayer;
            // The exception thrown here is caught and logged right below, so construction never
            // fails; the component then keeps vsID at 0.
            try
            {
                if(this.parent == null)
                {
                    throw new Exception("parent as CompSettingSoundOuputLayer is null");
                }
                vsID = this.parent.vsID;
            }
            catch(Exception e)
            {
                FSLogger.Exception(e);
            }
            FSLogger.Debug("CompSettingMultiScreenSoundOutput instanceId: " + instanceId + ", vsID: " + vsID);
        }

        ~CompSettingMultiScreenSoundOutput()
        {
        }
        #endregion

        #region Public Method

        public override void Run(int syncCount = 0)
        {
            FSLogger.Debug("Run");
            this.data = parent?.GetSoundOutputData(this.InstanceID);

            // Elements and CurrentElement are set before base.Run so the base run works with this
            // single element.
            Elements = new Element[] { new MultiScreenSoundOutputElement(this, data.soundOutputData) };
            CurrentElement = Elements[0];

            base.Run(syncCount);

            this.UpdateAll();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.Debug("CompSettingMultiScreenSoundOutput Alloc");
            return new CompSettingMultiScreenSoundOutput(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            FSLogger.Debug("CompSettingMultiScreenSoundOutput OnSelected");
            base.OnSelected(element);

            // The stored output type is cast to the route enum so the same value can be compared
            // with MultiroomLink here and passed to the sound manager in ChangeSpeaker.
            SoundTvOutputRoute soundOutputType = (SoundTvOutputRoute)data.soundOutputData.soundOutputType;
            if (soundOutputType == SoundTvOutputRoute.MultiroomLink)
            {
                // Process operation for Multiroom Link Speaker
                if (!SelectMultiRoomSpeaker())
                {
                    // A false result means the screen already uses a Multiroom Link that cannot be
                    // cancelled, so the key is ignored.
                    return;
                }
            } else
            {
                ChangeSpeaker(soundOutputType);
            }
        }
        #endregion

        #region Private Method

        /// <summary>
        /// Applies a non-Multiroom route for this screen. Example: moving from Receiver to Tv first
        /// turns the receiver off through CEC, then switches the route, then clears the master
        /// mute. Moving to Receiver turns the receiver on before switching. Exceptions are logged
        /// and swallowed, so a failing step leaves the later steps unapplied.
        /// </summary>
        private void ChangeSpeaker(SoundTvOutputRoute speakerSelection)
        {
            try
            {
                FSLogger.Info("vsID: " + vsID);
                SoundOutputElementCommon.SoundOutput currentSoundOutput = SoundOutputCommon.MultiSoundOutput(vsID);
                FSLogger.Info("speakerSelection: " + speakerSelection);
                if (speakerSelection == SoundTvOutputRoute.Receiver)
                {
                    HdmiCec.CecSetReceiverOnInMultiView(vsID.ToString());
                    Audio.SoundManagerSetMultiviewSpeakerSelection(speakerSelection, vsID);
                }
                else
                {
                    // The receiver is switched off only when it is the screen's current output,
                    // and always before the new route is set.
                    if (currentSoundOutput == SoundOutputElementCommon.SoundOutput.Receiver)
                    {
                        HdmiCec.CecSetReceiverOffInMultiView(vsID.ToString());
                    }
                    // Bluetooth headset and Sound Share targets have their device info registered
                    // for this screen before the route switch.
                    if (data.soundOutputData.soundOutputType == SoundOutputElementCommon.SoundOutput.BluetoothHeadSet ||
                        data.soundOutputData.soundOutputType == SoundOutputElementCommon.SoundOutput.SoundShare)
                    {
                        FSLogger.Info("vsID: " + vsID + ", address: " + data.soundOutputData.btInfo.Address);
                        btAudio.SetConnectedBtSpeakerInfo(vsID.ToString(), data.soundOutputData.btInfo);
                    }
                    Audio.SoundManagerSetMultiviewSpeakerSelection(speakerSelection, vsID);
                    // Only the TV speaker route clears the master mute.
                    if (speakerSelection == SoundTvOutputRoute.Tv)
                    {
                        FSLogger.Debug("SoundManagerSetMasterMute as false");
                        Audio.SoundManagerSetMasterMute(false);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Returns false only when the screen already uses Multiroom Link and AcmApi reports it
        /// cannot be cancelled. Every other path, including a caught exception, returns true.
        /// </summary>
        private bool SelectMultiRoomSpeaker()
        {
            try
            {
                SoundOutputElementCommon.SoundOutput currentSoundOutput = SoundOutputCommon.MultiSoundOutput(vsID);
                if (currentSoundOutput == SoundOutputElementCommon.SoundOutput.MultiroomLink)
                {
                    if (!AcmApi.CanCancelMultiroomLink())
                    {
                        FSLogger.Debug("Can not cancle multiroom link ignore select key");
                        return false;
                    }
                }
                int connectionType = AcmApi.GetSpksConnectionTypeByID(data.soundOutputData.multiRoomId);
                FSLogger.Info("GetSpksConnectionTypeByID: " + connectionType);

                // Push-direct speakers wait for the popup. Other speakers start immediately with
                // the third argument false, whereas the popup's auto-setting button passes true.
                if (connectionType == CONNECTION_SUPPORT_PUSH_DIRECT)
                {
                    ShowPushDirectPopup(data.soundOutputData.multiRoomId);
                }
                else
                {
                    if (currentSoundOutput == SoundOutputElementCommon.SoundOutput.Receiver)
                    {
                        HdmiCec.CecSetReceiverOffInMultiView(vsID.ToString());
                    }
                    AcmApi.Multiscreen_StartNetworkSpeakerByID(vsID.ToString(), data.soundOutputData.multiRoomId, false, false);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return true;
        }

        /// <summary>
        /// Builds a two-button dialog dimmed for multi-view. Only the first (auto setting) button
        /// has a callback here; the second passes null.
        /// </summary>
        private void ShowPushDirectPopup(int multiRoomId)
        {
            directPopupId = multiRoomId;
            FSLogger.Debug("ShowPushDirectPopup directPopupId: " + directPopupId);
            string button1Text = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.AutoSetting);
            string button2Text = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.BtDeviceList);

            var buttonList = new global::System.Collections.Generic.List<MessageBox.Button>
            {
                new MessageBox.Button(button1Text, OnAutoSettingButtonSelected),
                new MessageBox.Button(button2Text, null)
            };
            string infoMessage = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.PushDirectMessage);
            string title = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.AudioOut);
            MessageBox msgBox1 = new MessageBox(title, infoMessage, buttonList, 0, DimType.MultiView);
            msgBox1.Show();
        }

        /// <summary>
        /// Callback of the popup's auto-setting button. It reads the screen's current output again
        /// at callback time, turns the receiver off if that output is Receiver, then starts the
        /// network speaker with the third argument true.
        /// </summary>
        private void OnAutoSettingButtonSelected()
        {
            try
            {
                FSLogger.Debug("OnAutoSettingButtonSelected directPopupId: " + directPopupId);
                SoundOutputElementCommon.SoundOutput currentSoundOutput = SoundOutputCommon.MultiSoundOutput(vsID);
                FSLogger.Debug("currentSoundOutput: " + currentSoundOutput);
                if (currentSoundOutput == SoundOutputElementCommon.SoundOutput.Receiver)
                {
                    HdmiCec.CecSetReceiverOffInMultiView(vsID.ToString());
                }
                AcmApi.Multiscreen_StartNetworkSpeakerByID(vsID.ToString(), data.soundOutputData.multiRoomId, true, false);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
        #endregion

        #region Override

        public override string AcceleratorInfo()
        {
            // Built from the overall sound output in SoundOutputCommon, not from the per-screen
            // output for vsID.
            return "SO_" + SoundOutputCommon.SoundOutput().ToString();
        }

        public override void SetUserData(Object userdata)
        {
            FSLogger.Debug("SetUserData");
            base.SetUserData(userdata);
            // Data is reloaded after the base call. The null-conditionals let this run before Run
            // has created the element, in which case only data is updated.
            this.data = parent?.GetSoundOutputData(this.InstanceID);
            (this.CurrentElement as MultiScreenSoundOutputElement)?.UpdateData(data?.soundOutputData);
        }
        #endregion
    }
}
