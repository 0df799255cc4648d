/*
 * Builds and keeps the list of sound output choices for one side of a multi-view screen, and
 * rebuilds it whenever audio, speaker, source or power-related state changes. Run subscribes to
 * config keys, Bluetooth speaker, multiview speaker, multiroom and MBR events and three vconf
 * keys, and OnExit removes them again. Every event ends in UpdateAllElements, which skips in
 * standby, rebuilds the dictionary through UpdateData and then reloads and refreshes the child
 * components. UpdateData only runs when IsVsIDReady finds multi-view mode on, which also fixes
 * vsID at 100 for the "Left" instance and 101 otherwise. Entries are added in a fixed order and
 * keyed by position, so they can be fetched by a numeric string id through GetSoundOutputData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Tizen.TV.Multimedia;
using Tizen.TV.Network.BluetoothDevice;
using Tizen.TV.Network.Speaker;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System;
using Tizen.TV.System.Hdmicec;
using Tizen.Applications;
using Tizen.TV.System.Framework;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// The three listener interfaces deliver their callbacks to the OnChange overloads and
    /// OnMbrStateChanged, and each of those leads to UpdateAllElements.
    /// </summary>
    public class CompSettingSoundOuputLayer : Component, IConfigIntListener, IConfigStrListener, IMbrStateChangedListener
    {
        public static readonly string CLASS_ID = "s/setting_soundouput.layer";          /// see Property IDs
        /// <summary>
        /// Stays -1 until IsVsIDReady succeeds, then holds 100 or 101; it is passed to the
        /// multiview speaker and receiver queries and matched against Bluetooth speaker VsId
        /// strings.
        /// </summary>
        public int vsID = -1;

        /// <summary>
        /// Last value read from the soundvsinfo vconf key; while it is empty, a change of that key
        /// falls through to a refresh, and once it is non-empty later changes of that key return
        /// early.
        /// </summary>
        private string soundVsInfo = string.Empty;

        /// <summary>
        /// submenu data structure
        /// </summary>
        public class SoundOutputData
        {
            /// <summary>
            /// One record per menu entry; the Generate methods fill its type, names, Bluetooth info
            /// and flagSelect.
            /// </summary>
            public SoundOutputElementCommon.SoundOutputElementData soundOutputData = new SoundOutputElementCommon.SoundOutputElementData();
        }

        /// <summary>
        /// Read again at the start of every successful UpdateData from MultiSoundOutput(vsID); the
        /// Generate methods compare against it to mark the selected entry, and the vconf callback
        /// compares it with the global sound output.
        /// </summary>
        private SoundOutputElementCommon.SoundOutput currentSoundOutput;
        /// <summary>
        /// The same instance is used to subscribe, unsubscribe and query connected speakers, so the
        /// removal in UnregisterUpdateHandler targets the same event.
        /// </summary>
        private BluetoothAudio btAudio = new BluetoothAudio();
        /// <summary>
        /// Only read by IsStandByMode.
        /// </summary>
        FSPowerManager powerManager = new FSPowerManager();
        /// Submenu data set
        private Dictionary<int, SoundOutputData> soundOutputData = new Dictionary<int, SoundOutputData>();

        /// <summary>
        ///  Constructor
        /// </summary>
        /// <param name="parent">parent component id</param>
        /// <param name="instanceId">instance id</param>
        public CompSettingSoundOuputLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("Constructor: " + instanceId);

            /// 1. Generate Sub:SoundOutput Menu Data
            /// 2. Instantiate SubMenu BPI model Class
            Elements = new Element[] { new SettingSoundOutputLayerElement(this) };
            // UpdateData returns false without touching the dictionary when multi-view is not on,
            // so at construction the list may still be empty; Run tries again.
            CurrentElement = Elements[0];

            /// Update SubMenu Data
            UpdateData();
            // The control and its list component are created after the first data attempt, with
            // this layer as their parent.
            m_control = new ComponentControl(this, new CompSettingSoundOuputList(this));
        }

        /// <summary>
        /// Run function is called, when component is mapped
        /// </summary>
        /// <param name="syncCount">sync count</param>
        public override void Run(int syncCount = 0)
        {
            FSLogger.Debug("Run");
            base.Run(syncCount);
            // Handlers are added on every Run and removed in OnExit; a second += of the same
            // method without an OnExit in between would make each event trigger two refreshes.
            RegisterUpdateHandler();
            /// Update Data when component is mapped because of sync issue.
            UpdateData();
        }

        /// <summary>
        /// OnExit function is called, when component is unmapped
        /// </summary>
        /// <returns>void</returns>
        public override void OnExit()
        {
            base.OnExit();
            UnregisterUpdateHandler();         
        }

        /// <summary>
        /// Register Update Handler
        /// </summary>
        /// <returns>void</returns>
        private void RegisterUpdateHandler()
        {
            // Any exception is logged and stops the remaining registrations, so subscriptions
            // after the failing call are not made.
            try
            {
                /// Dual Out Common config register
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.SETTING_OUTPUT_AVAIL_VOLUME_OPERATION, this);
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.IS_BT_SPEAKER_CONNECTING, this);
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.EVENT_TV_SOUND_OUTPUT_MODE_CHANGED, this);

                /// BT Speaker changed event
                btAudio.BluetoothSpeakerInfoChangedEventHandler += OnBtSpeakerChanged;
                Audio.multiviewSpeakerChanged += OnSpeakerChanged;
                AcmApi.MultiroomChanged += OnMultiroomChanged;
                // MBR state events arrive through OnMbrStateChanged on this object.
                Singleton<MbrManager>.GetInstance().RegisterEventHandler(this);

                // All three vconf keys share OnVconfCallBack, which tells them apart by key name;
                // the user data pointer is not read.
                Vconf.NotifyKeyChanged("memory/multiscreen/info", new Vconf.VconfCallBack(OnVconfCallBack), IntPtr.Zero);
                Vconf.NotifyKeyChanged("memory/multiscreen/soundvsinfo", new Vconf.VconfCallBack(OnVconfCallBack), IntPtr.Zero);
                Vconf.NotifyKeyChanged("memory/ssc/is_3dcollobation_supported", new Vconf.VconfCallBack(OnVconfCallBack), IntPtr.Zero);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        private void OnVconfCallBack(IntPtr node, IntPtr userData)
        {
            // The native node is copied into a VconfKeyNode so the changed key's name can be read
            // as an ANSI string.
            VconfKeyNode vkn = (VconfKeyNode)Marshal.PtrToStructure(node, typeof(VconfKeyNode));
            string vconfKeyName = Marshal.PtrToStringAnsi(vkn.keyname);

            FSLogger.Info("keyNode name: " + vconfKeyName);

            if (vconfKeyName == "memory/multiscreen/soundvsinfo")
            {
                // The previous value is kept so the check below can tell a first fill from a later
                // change.
                string beforeSoundVsInfo = soundVsInfo;
                soundVsInfo = Vconf.GetString("memory/multiscreen/soundvsinfo");

                FSLogger.Info("Before soundVsInfo: " + beforeSoundVsInfo + ", After soundVsInfo: " + soundVsInfo);

                /// in case that OnVconfCallback lcoated soon then multyScreenInfo callback.. so...
                if (!string.IsNullOrEmpty(beforeSoundVsInfo))
                {
                    // Example: a change from "" to a value falls through to the refresh, while a
                    // later change from that value to another one returns here without any update.
                    FSLogger.Info("beforeSoundVsInfo is not empty do not update");
                    return;
                }
            }

            // Called once and reused by both checks below; as a side effect it also sets vsID to
            // 100 or 101.
            bool vsIdReady = IsVsIDReady();
            if (vconfKeyName == "memory/multiscreen/info" && vsIdReady)
            {
                // lastSoundOutput comes from the general SoundOutput() query, while
                // currentSoundOutput is the value cached for this side by the last UpdateData; a
                // branch runs if either matches, checked in the order external, receiver,
                // multiroom.
                SoundOutputElementCommon.SoundOutput lastSoundOutput = SoundOutputCommon.SoundOutput();
                FSLogger.Info(string.Format("currentMultiViewSoundOutput: {0}, soundOutput: {1}", currentSoundOutput, lastSoundOutput));
                if (lastSoundOutput == SoundOutputElementCommon.SoundOutput.TvDualExternal ||
                    currentSoundOutput == SoundOutputElementCommon.SoundOutput.TvDualExternal)
                {
                    // only processes on symphony mode
                    FSLogger.Error(string.Format("Symphony mode set External Spekaer currentMultiViewSoundOutput: {0}, soundOutput: {1}", currentSoundOutput, lastSoundOutput));
                    // The global speaker is switched first, then both sides, 100 and 101, get the
                    // same route, the ids IsVsIDReady assigns to "Left" and to the other instance.
                    SoundOutputCommon.ChangeSpeaker(SoundTvOutputRoute.SoundTvOutputExternalSpeaker);
                    Audio.SoundManagerSetMultiviewSpeakerSelection(SoundTvOutputRoute.SoundTvOutputExternalSpeaker, 100);
                    Audio.SoundManagerSetMultiviewSpeakerSelection(SoundTvOutputRoute.SoundTvOutputExternalSpeaker, 101);
                }
                else if (lastSoundOutput == SoundOutputElementCommon.SoundOutput.TvDualReceiver ||
                    currentSoundOutput == SoundOutputElementCommon.SoundOutput.TvDualReceiver)
                {
                    // only processes on symphony mode
                    FSLogger.Error(string.Format("Symphony mode set Receiver Spekaer currentMultiViewSoundOutput: {0}, soundOutput: {1}", currentSoundOutput, lastSoundOutput));
                    SoundOutputCommon.ChangeSpeaker(SoundTvOutputRoute.SoundTvOutputReceivers);
                    // In the receiver case each side first gets a CEC receiver turn-on with its id
                    // as a string, followed by its speaker selection.
                    HdmiCec.CecSetReceiverOnInMultiView("100");
                    Audio.SoundManagerSetMultiviewSpeakerSelection(SoundTvOutputRoute.SoundTvOutputReceivers, 100);
                    HdmiCec.CecSetReceiverOnInMultiView("101");
                    Audio.SoundManagerSetMultiviewSpeakerSelection(SoundTvOutputRoute.SoundTvOutputReceivers, 101);
                }
                else if (lastSoundOutput == SoundOutputElementCommon.SoundOutput.TvDualMultiRoom ||
                    currentSoundOutput == SoundOutputElementCommon.SoundOutput.TvDualMultiRoom)
                {
                    // only processes on symphony mode
                    FSLogger.Error(string.Format("Symphony mode set TV Spekaer currentMultiViewSoundOutput: {0}, soundOutput: {1}", currentSoundOutput, lastSoundOutput));
                    SoundOutputCommon.ChangeSpeaker(SoundTvOutputRoute.SoundTvOutputMultiroom);
                    Audio.SoundManagerSetMultiviewSpeakerSelection(SoundTvOutputRoute.SoundTvOutputMultiroom, 100);
                    Audio.SoundManagerSetMultiviewSpeakerSelection(SoundTvOutputRoute.SoundTvOutputMultiroom, 101);
                }
            }

            // Any of the three keys, including the 3D collaboration key that skips the block
            // above, refreshes when the id is ready; here UpdateAllElements runs inside the vconf
            // callback itself.
            if (vsIdReady)
            {
                UpdateAllElements();
            }
        }

        private void OnMultiroomChanged(object sender, MultiroomChangeEvent e)
        {
            try
            {
                FSLogger.Info(string.Format("OnMultiroomChanged vsid: {0}", e.MultiroomChangeType));
                // The refresh runs in a callback given to FSEventManager.Send, as in the speaker
                // and Bluetooth handlers; the change type is only logged.
                FSEventManager.Send((FSEventManager.Object o) =>
                {
                    UpdateAllElements();
                });
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }
        }

        private void OnSpeakerChanged(object sender, MultiviewSpeakerSelectionChangeEvent e)
        {
            /// to avoid cross talk
            FSLogger.Info(string.Format("OnSpeakerChanged vsid: {0}, speaker: {1}, comp vsID: {2}", e.Vsid, e.Route, vsID));

            // The event's vsid and route are only logged; every change refreshes this layer
            // whichever side it concerns.
            FSEventManager.Send((FSEventManager.Object o) =>
            {
                UpdateAllElements();
            });
        }

        private void OnBtSpeakerChanged(object sender, BtSpkInfoChangedEventArgs e)
        {
            /// to avoid cross talk
            FSLogger.Info(string.Format("OnBtSpeakerChanged changedSpeaker vsid: {0}, comp vsID: {1}", e.Speaker.VsId, vsID));

            // The speaker's VsId is only logged here; matching against vsID happens later in
            // GenerateBtDeviceData.
            FSEventManager.Send((FSEventManager.Object o) =>
            {
                UpdateAllElements();
            });
        }

        /// <summary>
        /// UpdateAll element and ReLoad child
        /// </summary>
        /// <returns>void</returns>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            // Any registered int key refreshes the list; the new value is only logged.
            FSLogger.Info(string.Format("OnCommonConfigChanged key: {0} /changedValue: {1}", key, changedValue));
            UpdateAllElements();
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Debug(string.Format("OnCommonConfigChanged key: {0} /changedValue: {1}", key, changedValue));
            // Same for the registered string key, whose value is also not used.
            UpdateAllElements();
        }

        public void OnMbrStateChanged(MbrStateChangedEventArgs eventArgs)
        {
            FSLogger.Debug(string.Format("[{0}] {1}); {2} {3}", vsID, eventArgs.EventType, eventArgs.Source, eventArgs.OldSource));

            /// for source changing event
            if (eventArgs.EventType == MbrStateEvent.ChangeSourceCompleted || eventArgs.EventType == MbrStateEvent.ApplyGuiDChangeCompleted)
            {
                // Only completed source changes and completed ApplyGuiD changes refresh; all other
                // MBR events are only logged.
                UpdateAllElements();
            }
        }

        /// <summary>
        /// Pipeline: skip in standby, rebuild the data, reload the children, clear their user data
        /// and call UpdateAll.
        /// </summary>
        private void UpdateAllElements()
        {
            FSLogger.Debug("UpdateAllElements");
            /// in the case of receiving multiple events at same time
            if (IsStandByMode())
            {
                FSLogger.Debug("Skip update stand by powerstate");
                return;
            }

            // False means vsID is not ready, so the previous list and children stay as they were.
            if (UpdateData() == false)
            {
                return;
            }

            // Children are reloaded only after the dictionary is rebuilt, so they see the new
            // entry count.
            ReloadChild();
            if (ChildAll() == null)
            {
                FSLogger.Error("child is null");
                return;
            }

            foreach (Component child in ChildAll())
            {
                FSLogger.Debug("ID: " + child.ID);
                // Every child's user data is reset to null before UpdateAll.
                child.SetUserData(null); /// clear UserData 
            }
            UpdateAll();
        }

        private bool IsStandByMode()
        {
            FSLogger.Debug(string.Format("Power State: {0}", powerManager?.PowerState()));
            // With the null-conditional call a null powerManager gives null, which is not Standby,
            // so the method returns false.
            if (powerManager?.PowerState() == FSPowerManager.State.Standby)
            {
                return true;
            }
            return false;
        }

        private void UnregisterUpdateHandler()
        {
            try
            {
                // Stops notifications for the same three keys registered in RegisterUpdateHandler.
                Vconf.IgnoreKeyChanged("memory/multiscreen/info", new Vconf.VconfCallBack(OnVconfCallBack));
                Vconf.IgnoreKeyChanged("memory/multiscreen/soundvsinfo", new Vconf.VconfCallBack(OnVconfCallBack));
                Vconf.IgnoreKeyChanged("memory/ssc/is_3dcollobation_supported", new Vconf.VconfCallBack(OnVconfCallBack));
                Audio.multiviewSpeakerChanged -= OnSpeakerChanged;
                btAudio.BluetoothSpeakerInfoChangedEventHandler -= OnBtSpeakerChanged;
                AcmApi.MultiroomChanged -= OnMultiroomChanged;

                // Mirrors the config registrations; an exception here is logged and stops the
                // remaining removals.
                FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.IS_BT_SPEAKER_CONNECTING, this);
                FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.EVENT_TV_SOUND_OUTPUT_MODE_CHANGED, this);
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.SETTING_OUTPUT_AVAIL_VOLUME_OPERATION, this);
                Singleton<MbrManager>.GetInstance().UnregisterEventHandler(this);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Return the number of submenus button
        /// </summary>
        public int SoundOutputCount()
        {
            FSLogger.Debug(string.Format("SoundOutputCount : {0}", soundOutputData.Count));
            // Equals the entries from the last successful UpdateData; 0 before any success.
            return soundOutputData.Count;
        }

        private bool UpdateData()
        {
            FSLogger.Debug("UpdateData");
            // GetSoundOutputData takes the same lock, so a lookup cannot run while the list is
            // being cleared and refilled.
            lock (this)
            {
                /// To solve ignore vsid ready 
                if (IsVsIDReady() == false)
                {
                    FSLogger.Debug("Skip update stand by powerstate");
                    return false;
                }

                // Cleared only after the readiness check, so a failed check keeps the old entries.
                soundOutputData.Clear();
                // Each Generate method adds at key soundOutputData.Count, so keys run 0..n-1 in
                // the order below; e.g. a usable TV speaker, no receiver and two sound-share
                // Bluetooth speakers give keys 0, 1 and 2.
                FSLogger.Debug(string.Format("Step 1 : {0}", soundOutputData.Count));
                /// 0. UPDATE Current multiview sound output 
                currentSoundOutput = SoundOutputCommon.MultiSoundOutput(vsID);

                /// 1. Set tv speaker data to submenu data
                GenerateTvSpeakerData();
                FSLogger.Debug(string.Format("Step 2 : {0}", soundOutputData.Count));

                /// 2. Set receiver data to submenu data
                GenerateReceiverData();
                FSLogger.Debug(string.Format("Step 3 : {0}", soundOutputData.Count));

                /// 3. Set btDevice data to submenu data
                GenerateBtDeviceData();
                FSLogger.Debug(string.Format("Step 4 : {0}", soundOutputData.Count));

                /// 4. Set multiRoom data to submenu data
                GenerateMultiRoomData();
                FSLogger.Debug(string.Format("Step 5 : {0}", soundOutputData.Count));

                /// 5. Set external speaker data to submenu data
                GenerateExternalSpeakerData();
                FSLogger.Debug(string.Format("Step 6 : {0}", soundOutputData.Count));

                // True even when no Generate step added anything.
                return true;
            }
        }

        /// <summary>
        /// Reads the multi-view JSON and returns true only when mode is "on" and this side's
        /// quality value is present and not -1; on success vsID is set to 100 or 101.
        /// </summary>
        private bool IsVsIDReady()
        {
            try
            {
                /// multiScreenInfo : {"mode":"off","HighQuality":-1,"LowQuality":-1,"X3D":-1,"MultiInfo":-1,"GameDynamicFrame":-1,"vTISmartMenu":false,"NotFHD":false,"allinone":false,"ChatOnPip":false,"SourceIndex":-1,"LowLatencyOn":false}
                string multiScreenInfo = Vconf.GetString("memory/multiscreen/info");
                FSLogger.Info("multiScreenInfo : " + multiScreenInfo);

                if (string.IsNullOrEmpty(multiScreenInfo))
                {
                    // A missing or empty value means multi-view data is not available yet.
                    return false;
                }

                // Malformed JSON throws here and is caught below, giving false.
                Newtonsoft.Json.Linq.JObject jObject = Newtonsoft.Json.Linq.JObject.Parse(multiScreenInfo);
                // Any mode text other than exactly "on" counts as not ready.
                if (jObject["mode"] == null
                    || jObject["mode"].ToString() != "on")
                {
                    FSLogger.Info("mode is not on");
                    return false;
                }

                // The "Left" instance reads HighQuality and every other instance reads LowQuality.
                if (InstanceID == "Left")
                {
                    if (jObject["HighQuality"] == null)
                    {
                        FSLogger.Info("HighQuality is null");
                        return false;
                    }
                    /// update vsID before generate data to avoid vsID mismatch issue
                    vsID = int.Parse(jObject["HighQuality"].ToString());
                }
                else
                {
                    if (jObject["LowQuality"] == null)
                    {
                        FSLogger.Info("LowQuality is null");
                        return false;
                    }
                    /// update vsID before generate data to avoid vsID mismatch issue
                    vsID = int.Parse(jObject["LowQuality"].ToString());
                }

                // After a false return vsID keeps either the parsed value or its earlier value
                // when the field was missing.
                FSLogger.Info(string.Format("IntanceID: {0}, vsID: {1}", InstanceID, vsID));
                /// in the case of 2nd trial after Split Sound setting(vsID is -1 does not need to retry to generate data)
                if (vsID == -1)
                {
                    // Example: LowQuality of -1 leaves vsID at -1 and returns false, so UpdateData
                    // skips the rebuild.
                    return false;
                }

                // The parsed number only decides readiness; vsID is then replaced by the fixed id
                // for the side, and a non-integer value would already have thrown in int.Parse and
                // returned false.
                if (InstanceID == "Left")
                    vsID = 100;
                else
                    vsID = 101;

                return true;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }
        }

        private void GenerateTvSpeakerData()
        {
            // The readiness check re-reads vconf, so if multi-view turns off during an update,
            // this entry is skipped while others may still be added.
            if (IsVsIDReady() == false)
            {
                return;
            }

            bool flagSoundTvOutputSpeakerUsable = false;

            try
            {
                // The flag starts false, so an exception from the query also means no TV speaker
                // entry.
                Audio.SoundManagerIsMultiviewSpeakerUsable(SoundTvOutputRoute.SoundTvOutputSpeakers, vsID, ref flagSoundTvOutputSpeakerUsable);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            if (flagSoundTvOutputSpeakerUsable == false)
            {
                FSLogger.Error("SoundTvOutputSpeaker is not usable");
                return;
            }

            var soundOutput = new SoundOutputData();
            soundOutput.soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.TvSpeaker;
            // Only the entry matching the cached current output is marked selected.
            if (currentSoundOutput == SoundOutputElementCommon.SoundOutput.TvSpeaker)
            {
                soundOutput.soundOutputData.flagSelect = true;
            }
            soundOutputData.Add(soundOutputData.Count, soundOutput);
        }

        private void GenerateReceiverData()
        {
            if (IsVsIDReady() == false)
            {
                return;
            }

            try
            {
                /// CecCheckReceiverAvailabilityInMultiView의 api에서 dtv 미동작(symphony 미지원)
                var receiverAvailability = HdmiCec.CecCheckReceiverAvailabilityInMultiView(vsID.ToString());
                // Any non-zero value counts as available; if the CEC call throws, the exception is
                // logged and the method goes on to GetReceiverData.
                if (receiverAvailability == 0)  /// CEC_AUDIO_RECEIVER_NOT_AVAILABLE = 0
                {
                    FSLogger.Debug("CecCheckReceiverAvailabilityInMultiView return false do not add recevier data");
                    return;
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            var soundOutput = new SoundOutputData();

            // GetReceiverData fills the record; false adds no receiver entry.
            if (SoundOutputCommon.GetReceiverData(ref soundOutput.soundOutputData) == false)
            {
                return;
            }

            if (currentSoundOutput == SoundOutputElementCommon.SoundOutput.Receiver)
            {
                soundOutput.soundOutputData.flagSelect = true;
            }

            soundOutputData.Add(soundOutputData.Count, soundOutput);
        }

        private void GenerateBtDeviceData()
        {
            try
            {
                List<BluetoothSpeaker> btSpeakerList;
                btSpeakerList = btAudio.GetConnectedSpeakerInfo();

                // No connected speakers adds no Bluetooth entries.
                if (btSpeakerList == null || btSpeakerList.Count == 0)
                {
                    FSLogger.Info("btSpeakerList == null || btSpeakerList.Count == 0");
                    return;
                }

                foreach (BluetoothSpeaker speakerInfo in btSpeakerList)
                {
                    /// to avoid crash
                    if (speakerInfo.Info == null)
                    {
                        // Speakers without Info are skipped, since type and names are read from
                        // it.
                        FSLogger.Info("speakerInfo.Info == null");
                        continue;
                    }

                    FSLogger.Info(string.Format("VsID speakerInfo: {0}, vsID: {1}", speakerInfo.VsId, vsID));
                    FSLogger.Info(string.Format("SpeakerType: {0}, currentSoundOutput: {1}", speakerInfo.Info.SpeakerType, currentSoundOutput));

                    var soundOutput = new SoundOutputData();
                    // Mobile sound share maps to BluetoothHeadSet; sound-share app and SoundShare
                    // map to SoundShare.
                    switch (speakerInfo.Info.SpeakerType)
                    {
                        case SpeakerType.ConnectingSoundShareMobileDevice:
                            soundOutput.soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.BluetoothHeadSet;
                            break;
                        case SpeakerType.ConnectingSoundShareApp:
                        case SpeakerType.SoundShare:
                            soundOutput.soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.SoundShare;
                            break;
                        // continue inside the switch moves to the next speaker, so every other
                        // speaker type adds no entry.
                        default:
                            continue;
                    }

                    soundOutput.soundOutputData.deviceName = speakerInfo.Info.Name;
                    soundOutput.soundOutputData.modelName = speakerInfo.Info.IconType;
                    soundOutput.soundOutputData.btInfo = speakerInfo.Info;

                    // Selected when VsId contains vsID as text and the current output equals the
                    // mapped type; e.g. vsID 100 matches a VsId of "100" or any string containing
                    // "100".
                    if (string.IsNullOrEmpty(speakerInfo.VsId) == false &&
                        speakerInfo.VsId.Contains(vsID.ToString()) &&
                        currentSoundOutput == soundOutput.soundOutputData.soundOutputType)
                    {
                        soundOutput.soundOutputData.flagSelect = true;
                    }
                    // Every speaker that passes the type mapping gets an entry, whichever side its
                    // VsId names.
                    soundOutputData.Add(soundOutputData.Count, soundOutput);
                    FSLogger.Info("deviceName: " + speakerInfo.Info.Name + " / modelName: " + speakerInfo.Info.IconType + " / address: " + speakerInfo.Info.Address);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        private void GenerateMultiRoomData()
        {
            // No readiness or vsID check here; network speakers are listed for both sides alike.
            if (AcmApi.FlagEnableNetworkSpeaker() == false)
            {
                FSLogger.Debug("CompSettingSoundOuputLayer NetworkSpeaker Disable");
                return;
            }

            /// get network list data using AcmApi
            AcmApi.NetSpkListInfo[] netSpkList = AcmApi.GetNetSpkListInfo(out int networkCount);
            FSLogger.Debug("Network Count: " + networkCount.ToString());
            // A count below 1 adds nothing; otherwise the loop walks the returned array itself
            // rather than networkCount.
            if (networkCount < 1)
            {
                return;
            }

            foreach (AcmApi.NetSpkListInfo netSpkInfo in netSpkList)
            {
                var soundOutput = new SoundOutputData();
                // The helper's result is not checked, so each array element adds an entry.
                SoundOutputCommon.GetMultiRoomSpeakerData(netSpkInfo, ref soundOutput.soundOutputData);

                // Entries are marked when the current output is MultiroomLink and the helper set
                // multiRoomSelected, so more than one entry can be marked.
                if (currentSoundOutput == SoundOutputElementCommon.SoundOutput.MultiroomLink &&
                    soundOutput.soundOutputData.multiRoomSelected)
                {
                    soundOutput.soundOutputData.flagSelect = true;
                }

                soundOutputData.Add(soundOutputData.Count, soundOutput);
            }
        }

        private void GenerateExternalSpeakerData()
        {
            if (IsVsIDReady() == false)
            {
                return;
            }

            bool flagSoundTvOutputExternalSpeakerUsable = false;

            try
            {
                // As with the TV speaker, an exception leaves the flag false and no entry is
                // added.
                Audio.SoundManagerIsMultiviewSpeakerUsable(SoundTvOutputRoute.SoundTvOutputExternalSpeaker, vsID, ref flagSoundTvOutputExternalSpeakerUsable);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            if (flagSoundTvOutputExternalSpeakerUsable == false)
            {
                FSLogger.Error("SoundTvOutputExternalSpeaker is not usable");
                return;
            }

            var soundOutput = new SoundOutputData();
            /// step 3: ExternalSpeaker
            if (SoundOutputCommon.GetExternalSpeakerData(ref soundOutput.soundOutputData) == false)
            {
                // GetExternalSpeakerData returning false adds no external speaker entry.
                return;
            }

            if (currentSoundOutput == SoundOutputElementCommon.SoundOutput.ExternalSpeaker)
            {
                soundOutput.soundOutputData.flagSelect = true;
            }

            // Always added last, after the multiroom entries.
            soundOutputData.Add(soundOutputData.Count, soundOutput);
        }

        /// <summary>
        /// Looks up an entry by its position key under the same lock as UpdateData; returns null
        /// when the lookup fails.
        /// </summary>
        internal SoundOutputData GetSoundOutputData(string instanceId)
        {
            FSLogger.Debug("instanceId: " + instanceId);
            try
            {
                lock (this)
                {
                    // Example: "1" gives key 1; a non-numeric id or a key beyond the last entry
                    // throws, is logged and gives null.
                    var index = Int32.Parse(instanceId);

                    return soundOutputData[index];
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return null;
            }
        }

        /// <summary>
        /// this function is used to create component, 
        /// when componentmanager load component(.so) file. 
        /// CompSettingSoundOuputLayer.cs is used for example.
        /// </summary>
        /// <param name="parent">parent component id</param>
        /// <param name="instanceId">instance id</param>
        public static Component Alloc(Component parent, string instanceId)
        {
            // Builds a layer with the given parent and instance id; the instance id chooses the
            // side used by IsVsIDReady.
            return new CompSettingSoundOuputLayer(parent, instanceId);
        }

        /// <summary>
        /// The finalizer only logs; unsubscribing is done in OnExit.
        /// </summary>
        ~CompSettingSoundOuputLayer()
        {
            FSLogger.Debug("Destructor");
        }
    }
}
