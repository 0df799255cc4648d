/*
 * Forwards calls to a native context service through one lazily created object, covering reads,
 * writes, one-shot requests and subscriptions keyed by subject strings. Requests and subscriptions
 * are kept in two static lists. Each entry pairs the caller's callback with the delegate handed to
 * native code, the subject and the user data pointer. Native code calls back into
 * OnRequestCallback or OnSubscribeCallback, which scan those lists and forward the event to each
 * entry whose subject and user data match. Request entries are then dropped, while subscription
 * entries stay until Unsubscribe. Channel change notifications take a separate path: the native
 * callback is registered when the first handler attaches and unregistered when the last one
 * leaves.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.ContextAware
{
    /// <summary>
    /// Instances come only through Instance because the constructor is private. The two callback
    /// lists are static, so their entries are shared by every caller.
    /// </summary>
    internal class ContextAwareImpl
    {
        private const string LOG_TAG = "CS_CAF";
        /// <summary>
        /// Subscription entries. They stay until Unsubscribe, InitService or FiniService removes
        /// them, and OnSubscribeCallback scans them on every native event.
        /// </summary>
        private static List<ContextAwareCallbackArgs> m_CallbackList = new List<ContextAwareCallbackArgs>();
        /// <summary>
        /// Pending request entries. Each one is removed when a reply with its subject and user data
        /// arrives, or straight away if the native request call returns false.
        /// </summary>
        private static List<ContextAwareRequestCallbackArgs> m_RequestCallbackList = new List<ContextAwareRequestCallbackArgs>();
        /// <summary>
        /// Holds the delegate passed to native code for channel changes, so it stays reachable
        /// while native code may call it.
        /// </summary>
        private Interop.BridgeAPI.ChannelChangedCallback _channelChangedCallback;
        private static ContextAwareImpl _instance;
        /// <summary>
        /// Backing multicast delegate. Null means no handlers are attached, and the ChannelChanged
        /// accessors use that to decide when to register and unregister natively.
        /// </summary>
        private event EventHandler<ChannelChangedEventArgs> _channelChanged;

        /// <summary>
        /// Ties native channel callback registration to the handler count, so native code is only
        /// hooked while someone listens.
        /// </summary>
        internal event EventHandler<ChannelChangedEventArgs> ChannelChanged
        {
            add
            {
                // Registration happens only on the step from no handlers to one, so a second
                // handler reuses the existing native callback instead of registering again.
                if (_channelChanged == null)
                {
                    RegisterChannelChangeEvent();
                }
                _channelChanged += value;
            }
            remove
            {
                _channelChanged -= value;
                // Unregistration happens only once the removal has left the delegate empty, so
                // other handlers keep receiving events.
                if (_channelChanged == null)
                {
                    UnRegisterChannelChangeEvent();
                }
            }
        }

        /// <summary>
        /// Subscription entries are cleared before the native init call, so callbacks subscribed
        /// earlier are no longer reached by OnSubscribeCallback. Pending request entries are left
        /// as they are. Returns the native result unchanged.
        /// </summary>
        internal bool InitService()
        {
            if (m_CallbackList.Count > 0)
            {
                m_CallbackList.Clear();
            }
            return Interop.BridgeAPI.CS_InitService();
        }

        /// <summary>
        /// Clears subscription entries the same way InitService does, then returns the result of
        /// the native shutdown call. Pending request entries are not touched.
        /// </summary>
        internal bool FiniService()
        {
            if (m_CallbackList.Count > 0)
            {
                m_CallbackList.Clear();
            }
            return Interop.BridgeAPI.CS_FiniService();
        }

        internal bool SetSourceAndModel(ContextAwareSrcType srcType, ContextAwareModelType modelType)
        {
            return Interop.BridgeAPI.CS_SetSourceAndModel(srcType, modelType);
        }

        /// <summary>
        /// Both arguments are passed by ref, so the native call fills them in. The return value is
        /// the native status.
        /// </summary>
        internal bool GetSourceAndModel(ref ContextAwareSrcType srcType, ref ContextAwareModelType modelType)
        {
            return Interop.BridgeAPI.CS_GetSourceAndModel(ref srcType, ref modelType);
        }

        /// <summary>
        /// elementSize goes to native code by ref and may be updated there. A null, empty or
        /// whitespace list throws InvalidOperationException, so this method either returns true or
        /// throws and never returns false.
        /// </summary>
        internal bool GetChannelList(out string channelList, ref int elementSize)
        {
            string list = Interop.BridgeAPI.CS_GetChannelList(ref elementSize);
            if (string.IsNullOrWhiteSpace(list))
            {
                throw new global::System.InvalidOperationException("error! get most watched channel lists");
            }

            channelList = list;
            return true;
        }

        /// <summary>
        /// A null, empty or whitespace result throws InvalidOperationException, so a successful
        /// call always yields a non-blank string and returns true.
        /// </summary>
        internal bool GetCurrentChannelInfo(out string channelInfo)
        {
            string info = Interop.BridgeAPI.CS_GetCurrentChannelInfo();
            if (string.IsNullOrWhiteSpace(info))
            {
                throw new global::System.InvalidOperationException("error! get the current channel info");
            }

            channelInfo = info;
            return true;
        }

        /// <summary>
        /// Passes the channel numbers and extended source type to native code. No result is
        /// reported back to the caller.
        /// </summary>
        internal void RemoveChannelFromList(int major, int minor, ContextAwareSrcExtType srcExtType)
        {
            Interop.BridgeAPI.CS_RemoveChannelFromList(major, minor, srcExtType);
        }

        /// <summary>
        /// Same as RemoveChannelFromList, with a service ID string added to identify the channel.
        /// </summary>
        internal void RemoveChannelFromListWithServiceID(int major, int minor, string serviceID, ContextAwareSrcExtType srcExtType)
        {
            Interop.BridgeAPI.CS_RemoveChannelFromListWithServiceID(major, minor, serviceID, srcExtType);
        }

        /// <summary>
        /// Creates a new lambda on each registration and stores it in the field before handing it
        /// over. The lambda reads _channelChanged at call time, so handlers added later are also
        /// reached. Events are raised with a null sender. The native user data is IntPtr.Zero and
        /// the lambda ignores it.
        /// </summary>
        private bool RegisterChannelChangeEvent()
        {
            _channelChangedCallback = (ContextAwareEventType EventType, string EventData, int EventSize, IntPtr UserData) =>
            {
                _channelChanged?.Invoke(null, new ChannelChangedEventArgs(EventType, EventData, EventSize));
            };

            return Interop.BridgeAPI.CS_RegisterChannelCallback(_channelChangedCallback, IntPtr.Zero);
        }

        private bool UnRegisterChannelChangeEvent()
        {
            return Interop.BridgeAPI.CS_UnRegisterChannelCallback();
        }

        internal void SetFirstscreenAction(string componentId, string jsonData)
        {
            Interop.BridgeAPI.CS_SetFirstscreenAction(componentId, jsonData);
        }

        /// <summary>
        /// Reads a fixed subject with an empty JSON object as input. A null, empty or whitespace
        /// reply throws InvalidOperationException instead of being returned.
        /// </summary>
        internal string GetVoiceGuideRecommandList()
        {
            string subjectID = "R/VoiceGuide/RecommandList";
            string inputJson = "{}";
            string recommendList = Interop.BridgeAPI.CS_ContextAware_Read(subjectID, inputJson);

            if (string.IsNullOrWhiteSpace(recommendList))
            {
                throw new global::System.InvalidOperationException("error! get voice recommand list");
            }

            return recommendList;
        }

        /// <summary>
        /// Writes an empty JSON object to a fixed subject. Nothing from the native call is
        /// returned.
        /// </summary>
        internal void ResetData()
        {
            string subjectID = "W/ContextAware/ResetData";
            string inputJson = "{}";
            Interop.BridgeAPI.CS_ContextAware_Write(subjectID, inputJson);
        }

        /// <summary>
        /// Convenience overload that sends an empty JSON object as input. The native reply is
        /// returned as is, with no blank check.
        /// </summary>
        internal string Read(string subjectId)
        {
            string inputJson = "{}";
            return Interop.BridgeAPI.CS_ContextAware_Read(subjectId, inputJson);
        }

        internal string Read(string subjectId, string inputJson)
        {
            return Interop.BridgeAPI.CS_ContextAware_Read(subjectId, inputJson);
        }

        /// <summary>
        /// Returns true after the native write call; nothing from that call is checked here.
        /// </summary>
        internal bool Write(string subjectId, string inputJson)
        {
            Interop.BridgeAPI.CS_ContextAware_Write(subjectId, inputJson);

            return true;
        }

        /// <summary>
        /// Returns false without contacting the native side when an identical request is already
        /// pending. The entry is stored before the native call and removed again if that call
        /// returns false.
        /// </summary>
        internal bool Request(string subjectId, RequestCallbackObject objCallback, IntPtr pData)
        {
            // The triple of callback, subject and user data must be unique among pending requests.
            // Delegate == compares target and method, so two separately created delegates to the
            // same method on the same object count as equal.
            for (int i = 0; i < m_RequestCallbackList.Count; i++)
            {
                if (m_RequestCallbackList[i].APICallback == objCallback
                    && m_RequestCallbackList[i].Subject == subjectId
                    && m_RequestCallbackList[i].UserData == pData)
                {
                    Log.Error(LOG_TAG, "[Request] Duplicated Subject and Callback" + subjectId);
                    return false;
                }
            }

            // Each call creates its own delegate instance, which lets the failure path below find
            // exactly this entry by reference.
            Interop.BridgeAPI.RequestCallback pCallbackFunction = new Interop.BridgeAPI.RequestCallback(OnRequestCallback);
            // The entry is stored before the native call, so a reply delivered while that call is
            // still running can already find it. The stored delegate also stays reachable for
            // native code.
            m_RequestCallbackList.Add(new ContextAwareRequestCallbackArgs(objCallback, pCallbackFunction, subjectId, pData));
            Log.Info(LOG_TAG, "Success to Request : " + subjectId);
            // This overload always sends this fixed input JSON and never takes one from the
            // caller.
            string inputJson = "{\"DataSize\" : 10}";
            bool bRet = Interop.BridgeAPI.CS_ContextAware_Request(subjectId, inputJson, pCallbackFunction, pData);
            if (!bRet)
            {
                // ReferenceEquals matches only the delegate created in this call, so other pending
                // entries with the same subject stay in the list.
                m_RequestCallbackList.RemoveAll(obj => ReferenceEquals(obj.ServiceCallback, pCallbackFunction));
            }
            return bRet;
        }

        /// <summary>
        /// Works like the overload above, but passes the caller's JSON through unchanged and logs
        /// it before the native request.
        /// </summary>
        internal bool Request(string subjectId, string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            for (int i = 0; i < m_RequestCallbackList.Count; i++)
            {
                if (m_RequestCallbackList[i].APICallback == objCallback
                    && m_RequestCallbackList[i].Subject == subjectId
                    && m_RequestCallbackList[i].UserData == pData)
                {
                    Log.Error(LOG_TAG, "[Request] Duplicated Subject and Callback" + subjectId);
                    return false;
                }
            }

            Interop.BridgeAPI.RequestCallback pCallbackFunction = new Interop.BridgeAPI.RequestCallback(OnRequestCallback);
            m_RequestCallbackList.Add(new ContextAwareRequestCallbackArgs(objCallback, pCallbackFunction, subjectId, pData));
            Log.Info(LOG_TAG, "Input JSON : " + inputJson);
            Log.Info(LOG_TAG, "Success to Request : " + subjectId);

            bool bRet = Interop.BridgeAPI.CS_ContextAware_Request(subjectId, inputJson, pCallbackFunction, pData);
            if (!bRet)
            {
                m_RequestCallbackList.RemoveAll(obj => ReferenceEquals(obj.ServiceCallback, pCallbackFunction));
            }
            return bRet;
        }

        /// <summary>
        /// Returns false if the same callback, subject and user data are already subscribed. The
        /// entry is added before the native call and removed again if native returns false.
        /// </summary>
        internal bool Subscribe(string subjectId, SubscribeCallbackObject objCallback, IntPtr pData)
        {
            for (int i = 0; i < m_CallbackList.Count; i++)
            {
                if (m_CallbackList[i].APICallback == objCallback
                    && m_CallbackList[i].Subject == subjectId
                    && m_CallbackList[i].UserData == pData)
                {
                    Log.Error(LOG_TAG, "[Subscribe] Duplicated Subject and Callback" + subjectId);
                    return false;
                }
            }

            // Keeping the delegate in the entry keeps it reachable for native code. It also lets
            // Unsubscribe hand the very same instance back to the native side.
            Interop.BridgeAPI.SubscribeCallback pCallbackFunction = new Interop.BridgeAPI.SubscribeCallback(OnSubscribeCallback);
            m_CallbackList.Add(new ContextAwareCallbackArgs(objCallback, pCallbackFunction, subjectId, pData));
            Log.Info(LOG_TAG, "Success to subscribe" + subjectId);
            bool bRet = Interop.BridgeAPI.CS_ContextAware_Subscribe(subjectId, pCallbackFunction, pData);
            if (!bRet)
            {
                // ReferenceEquals removes only the entry added just above, because every Subscribe
                // call builds its own delegate.
                m_CallbackList.RemoveAll(obj => ReferenceEquals(obj.ServiceCallback, pCallbackFunction));
            }
            return bRet;
        }

        /// <summary>
        /// Looks for the first entry with the same callback, subject and user data, using the same
        /// delegate equality as Subscribe. Returns the native result, or false when nothing
        /// matches, without calling native code in that case.
        /// </summary>
        internal bool Unsubscribe(string subjectId, SubscribeCallbackObject objCallback, IntPtr pData)
        {
            for (int i = 0; i < m_CallbackList.Count; i++)
            {
                if (m_CallbackList[i].APICallback == objCallback
                    && m_CallbackList[i].Subject == subjectId
                    && m_CallbackList[i].UserData == pData)
                {
                    // Passes the delegate stored at subscription time rather than a new one, so
                    // native code receives the instance it registered.
                    bool bRet = Interop.BridgeAPI.CS_ContextAware_Unsubscribe(subjectId, m_CallbackList[i].ServiceCallback, pData);
                    // The entry is removed whatever bRet is, so a failed native unsubscribe still
                    // leaves no local entry for later events.
                    m_CallbackList.RemoveAt(i);
                    Log.Info(LOG_TAG, "Success to unsubscribe Subject and Callback" + subjectId);
                    return bRet;
                }
            }

            Log.Error(LOG_TAG, "Unsubscribe fail, because cannot fine subject and callback");
            return false;
        }

        /// <summary>
        /// Every delegate built in Subscribe points to this one static method, so the list scan,
        /// not the delegate instance, decides who is notified. For example, two callbacks
        /// subscribed to one subject with the same user data are both called for a single native
        /// event.
        /// </summary>
        public static void OnSubscribeCallback(string Subject, string EventData, IntPtr UserData)
        {
            for (int i = 0; i < m_CallbackList.Count; i++)
            {
                // Delivery matches on subject and user data, so each native invocation reaches
                // only the subscribers registered with the user data the native side passed back.
                if (m_CallbackList[i].Subject == Subject && m_CallbackList[i].UserData == UserData)
                {
                    m_CallbackList[i].APICallback(Subject, EventData, UserData);
                }
            }
        }

        /// <summary>
        /// Shared static target of every request delegate. Example: with entries A (subject S, data
        /// 1), B (S, 1) and C (S, 2), a reply for S with data 1 calls A and B, removes both, leaves
        /// C pending and logs a remaining size of 1.
        /// </summary>
        public static void OnRequestCallback(string Subject, string EventData, IntPtr UserData)
        {
            for (int i = 0; i < m_RequestCallbackList.Count; i++)
            {
                // Matching is by subject and user data, so only the pending callers that made
                // this request receive this reply.
                if (m_RequestCallbackList[i].Subject == Subject && m_RequestCallbackList[i].UserData == UserData)
                {
                    m_RequestCallbackList[i].APICallback(Subject, EventData, UserData);
                };
            };
            // A result ends only the pending requests with its subject and user data; requests
            // with other user data stay pending.
            m_RequestCallbackList.RemoveAll(obj => obj.Subject == Subject && obj.UserData == UserData);
            // The count logged here is taken after removal and includes requests for other
            // subjects as well.
            Log.Info(LOG_TAG, "Finish RequestCallback, Remain Request List Size : " + m_RequestCallbackList.Count.ToString());
        }

        /// <summary>
        /// Each wrapper from here to the end of the topic list passes a fixed subject string,
        /// together with the caller's arguments, to Read, Request, Subscribe or Unsubscribe.
        /// </summary>
        internal string ReadPrefChannelList(string inputJson)
        {
            return Read("Pref/Channel/List", inputJson);
        }
        internal bool RequestPrefChannelList(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Pref/Channel/List", inputJson, objCallback, pData);
        }
        /// <summary>
        /// Subscribe and Unsubscribe must be given the same callback and user data, because
        /// Unsubscribe matches on those together with this subject.
        /// </summary>
        internal bool SubscribePrefChannelList(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Pref/Channel/List", objCallback, pData);
        }
        internal bool UnsubscribePrefChannelList(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Pref/Channel/List", objCallback, pData);
        }
        internal string ReadPrefChannelListByCurrentSource(string inputJson)
        {
            return Read("Pref/Channel/List/CurrentSource", inputJson);
        }
        internal bool RequestPrefChannelListByCurrentSource(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Pref/Channel/List/CurrentSource", inputJson, objCallback, pData);
        }
        internal string ReadPrefChannelListByCurrentSourceMRU(string inputJson)
        {
            return Read("Pref/Channel/List/CurrentSource/MRU", inputJson);
        }
        internal bool RequestPrefChannelListByCurrentSourceMRU(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Pref/Channel/List/CurrentSource/MRU", inputJson, objCallback, pData);
        }
        internal string ReadPrefChannelListWeekTimeTable(string inputJson)
        {
            return Read("Pref/Channel/List/WeekTimeTable", inputJson);
        }
        internal bool RequestPrefChannelListWeekTimeTable(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Pref/Channel/List/WeekTimeTable", inputJson, objCallback, pData);
        }
        internal bool SubscribePrefChannelListWeekTimeTable(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Pref/Channel/List/WeekTimeTable", objCallback, pData);
        }
        internal bool UnsubscribePrefChannelListWeekTimeTable(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Pref/Channel/List/WeekTimeTable", objCallback, pData);
        }
        internal string ReadCurrentBroadcastProgram(string inputJson)
        {
            return Read("Ctx/Media/Broadcast/Program/Current", inputJson);
        }
        internal bool RequestCurrentBroadcastProgram(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Ctx/Media/Broadcast/Program/Current", inputJson, objCallback, pData);
        }
        /// <summary>
        /// The subscription uses the Changed subject while Read and Request use the Current
        /// subject. OnSubscribeCallback therefore only sees events that native code sends under the
        /// Changed subject.
        /// </summary>
        internal bool SubscribeBroadcastProgram(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Ctx/Media/Broadcast/Program/Changed", objCallback, pData);
        }
        internal bool UnsubscribeBroadcastProgram(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Ctx/Media/Broadcast/Program/Changed", objCallback, pData);
        }
        internal string ReadCurrentBroadcastStatus(string inputJson)
        {
            return Read("Ctx/Media/Broadcast/Status/Current", inputJson);
        }
        internal bool RequestCurrentBroadcastStatus(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Ctx/Media/Broadcast/Status/Current", inputJson, objCallback, pData);
        }
        /// <summary>
        /// Same Current and Changed split as the broadcast program wrappers above.
        /// </summary>
        internal bool SubscribeBroadcastStatus(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Ctx/Media/Broadcast/Status/Changed", objCallback, pData);
        }
        internal bool UnsubscribeBroadcastStatus(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Ctx/Media/Broadcast/Status/Changed", objCallback, pData);
        }
        internal string ReadCurrentSourceInfo(string inputJson)
        {
            return Read("Ctx/Media/Source/Info/Current", inputJson);
        }
        internal bool RequestCurrentSourceInfo(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Ctx/Media/Source/Info/Current", inputJson, objCallback, pData);
        }
        internal bool SubscribeSourceInfo(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Ctx/Media/Source/Info/Changed", objCallback, pData);
        }
        internal bool UnsubscribeSourceInfo(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Ctx/Media/Source/Info/Changed", objCallback, pData);
        }
        internal string ReadCurrentAppInfo(string inputJson)
        {
            return Read("Ctx/App/Info/Current", inputJson);
        }
        internal bool RequestCurrentAppInfo(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Ctx/App/Info/Current", inputJson, objCallback, pData);
        }
        internal bool SubscribeAppInfo(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Ctx/App/Info/Changed", objCallback, pData);
        }
        internal bool UnsubscribeAppInfo(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Ctx/App/Info/Changed", objCallback, pData);
        }
        internal string ReadCurrentVolumeLevel(string inputJson)
        {
            return Read("Ctx/Sound/Volume/Level/Current", inputJson);
        }
        internal bool RequestCurrentVolumeLevel(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Ctx/Sound/Volume/Level/Current", inputJson, objCallback, pData);
        }
        internal bool SubscribeVolumeLevel(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Ctx/Sound/Volume/Level/Changed", objCallback, pData);
        }
        internal bool UnsubscribeVolumeLevel(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Ctx/Sound/Volume/Level/Changed", objCallback, pData);
        }
        /// <summary>
        /// This subject is only subscribed in this class; no Read or Request wrapper uses it.
        /// </summary>
        internal bool SubscribeLKFSValue(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Ctx/Sound/LKFS/Value", objCallback, pData);
        }
        internal bool UnsubscribeLKFSValue(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Ctx/Sound/LKFS/Value", objCallback, pData);
        }
        internal string ReadCurrentSoundOutputStatus(string inputJson)
        {
            return Read("Ctx/Sound/Output/Status/Current", inputJson);
        }
        internal bool RequestCurrentSoundOutputStatus(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Ctx/Sound/Output/Status/Current", inputJson, objCallback, pData);
        }
        internal bool SubscribeSoundOutputStatus(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Ctx/Sound/Output/Status/Changed", objCallback, pData);
        }
        internal bool UnsubscribeSoundOutputStatus(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Ctx/Sound/Output/Status/Changed", objCallback, pData);
        }
        internal string ReadCurrentSoundOutputMode(string inputJson)
        {
            return Read("Ctx/Sound/Output/Mode/Current", inputJson);
        }
        internal bool RequestCurrentSoundOutputMode(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Ctx/Sound/Output/Mode/Current", inputJson, objCallback, pData);
        }
        internal bool SubscribeSoundOutputMode(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Ctx/Sound/Output/Mode/Changed", objCallback, pData);
        }
        internal bool UnsubscribeSoundOutputMode(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Ctx/Sound/Output/Mode/Changed", objCallback, pData);
        }
        /// <summary>
        /// These wrappers use a Data prefix instead of Ctx, and otherwise follow the same Current
        /// and Changed pattern.
        /// </summary>
        internal string ReadCurrentSourceStatus(string inputJson)
        {
            return Read("Data/Source/Status/Current", inputJson);
        }
        internal bool RequestCurrentSourceStatus(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Data/Source/Status/Current", inputJson, objCallback, pData);
        }
        internal bool SubscribeSourceStatus(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Data/Source/Status/Changed", objCallback, pData);
        }
        internal bool UnsubscribeSourceStatus(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Data/Source/Status/Changed", objCallback, pData);
        }
        /// <summary>
        /// The same subject string is written by WriteRawStreamingEvent below, besides being
        /// subscribed here.
        /// </summary>
        internal bool SubscribeStreamingEvent(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Data/Streaming/Event", objCallback, pData);
        }
        internal bool UnsubscribeStreamingEvent(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Data/Streaming/Event", objCallback, pData);
        }
        internal string ReadCurrentBrightnessLevel(string inputJson)
        {
            return Read("Ctx/Env/Brightness/Level/Current", inputJson);
        }
        internal bool RequestCurrentBrightnessLevel(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Ctx/Env/Brightness/Level/Current", inputJson, objCallback, pData);
        }
        internal bool SubscribeBrightnessLevel(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Ctx/Env/Brightness/Level/Changed", objCallback, pData);
        }
        internal bool UnsubscribeBrightnessLevel(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Ctx/Env/Brightness/Level/Changed", objCallback, pData);
        }
        /// <summary>
        /// Request-only topic. No Read, Subscribe or Unsubscribe wrapper uses this subject.
        /// </summary>
        internal bool RequestStatisticApp(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Data/Statistic/App", inputJson, objCallback, pData);
        }
        /// <summary>
        /// Returns true in every case, because Write does not check the native result.
        /// </summary>
        internal bool WriteRawStreamingEvent(string inputJson)
        {
            return Write("Data/Streaming/Event", inputJson);
        }

        /// <summary>
        /// Creates the object on first access and returns that same object on every later access.
        /// </summary>
        internal static ContextAwareImpl Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ContextAwareImpl();
                }

                return _instance;
            }
        }

        private ContextAwareImpl()
        { }

        /// <summary>
        /// Unregisters the native channel callback only if handlers are still attached when the
        /// object is collected. The static _instance reference keeps the object reachable until it
        /// is cleared.
        /// </summary>
        ~ContextAwareImpl()
        {
            if (_channelChanged != null)
            {
                UnRegisterChannelChangeEvent();
            }
        }
    }   // class ContextAwareImpl

    /// <summary>
    /// One pending request: the caller's callback, the delegate given to native code, the subject
    /// and the user data. All four are set once in the constructor and only read afterwards.
    /// </summary>
    internal class ContextAwareRequestCallbackArgs
    {
        /// <summary>
        /// Caller-supplied callback, invoked by OnRequestCallback when a matching reply arrives.
        /// </summary>
        private RequestCallbackObject mAPICallback;
        /// <summary>
        /// Delegate handed to native code. Its identity is what the failure path in Request removes
        /// by.
        /// </summary>
        private Interop.BridgeAPI.RequestCallback mServiceCallback;
        private string mSubject;
        private IntPtr mUserData;

        internal ContextAwareRequestCallbackArgs(RequestCallbackObject pAPICallback, Interop.BridgeAPI.RequestCallback pServiceCallback, string pSubject, IntPtr pUserData)
        {
            mAPICallback = pAPICallback;
            mServiceCallback = pServiceCallback;
            mSubject = pSubject;
            mUserData = pUserData;
        }

        internal RequestCallbackObject APICallback
        {
            get { return mAPICallback; }
        }

        /// <summary>
        /// Compared by reference, not by delegate equality, when a failed native request is rolled
        /// back.
        /// </summary>
        internal Interop.BridgeAPI.RequestCallback ServiceCallback
        {
            get { return mServiceCallback; }
        }

        internal string Subject
        {
            get { return mSubject; }
        }

        /// <summary>
        /// Compared by pointer value together with Subject, both in the duplicate check and when a
        /// reply is dispatched.
        /// </summary>
        internal IntPtr UserData
        {
            get { return mUserData; }
        }
    }   // class ContextAwareRequestCallbackArgs


}
