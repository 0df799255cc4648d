/*
 * Keeps one process-wide subscriber that registers signal match rules with the TV service and
 * routes incoming signal IPC messages to a callback object. InitTVSConnection must run before
 * Instance() is first used, because the lazily built singleton's constructor waits on the shared
 * static connection. SetCallback installs a delegate for signal messages. Subscribe records each
 * (type, profile, screen) in a lock-guarded sorted map, but only after the connection accepts the
 * match rule. A repeat call for a key already in the map is answered from the map without
 * contacting the service.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;
using static Tizen.TV.Broadcast.TVService.Types.TVSLogger;


namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal partial class SignalSubscriber : ISignalSubscriber
    {
        /// <summary>
        /// Shared by the singleton and the static callback methods; null until InitTVSConnection
        /// assigns it.
        /// </summary>
        static TVServiceAPIConnection tvsConnection;
        static SignalCallbackObject m_callbackobj;
        /// <summary>
        /// Kept so that UnsetCallback can pass back the same delegate instance that was registered.
        /// </summary>
        static IPCCallbackFunction CallbackFunction;

        /// <summary>
        /// Sort key for UserDataMap. SortedDictionary orders and matches keys through CompareTo, so
        /// two keys are equal only when type, profile and screen all match.
        /// </summary>
        private class SignalKey:IComparable
        {
            SignalType type;
            Profile profile;
            UInt16 screen;
            public SignalKey(SignalType t, Profile p, UInt16 s)
            {
                type = t;
                profile = p;
                screen = s;
            }
            /// <summary>
            /// Shorthand key for the main profile on screen 0.
            /// </summary>
            public SignalKey(SignalType t)
            {
                type = t;
                profile = Profile.Main;
                screen = 0;
            }
            /// <summary>
            /// Compares type first, then profile, then screen. Example: for (A, Main, 1) against
            /// (A, Main, 0), type and profile are equal, so screen decides and the result is 1. The
            /// argument must be a SignalKey, because the cast throws for any other type.
            /// </summary>
            public int CompareTo(object obj)
            {
                if (type > ((SignalKey)obj).type)
                    return 1;
                else if (type == ((SignalKey)obj).type)
                {
                    if (profile > ((SignalKey)obj).profile)
                        return 1;
                    else if (profile == ((SignalKey)obj).profile)
                    {
                        if (screen > ((SignalKey)obj).screen)
                            return 1;
                        else if (screen == ((SignalKey)obj).screen)
                            return 0;
                        else
                            return -1;

                    }
                    else
                        return -1;
                }
                else
                    return -1;
            }

            /// <summary>
            /// Uses the same lexicographic order as CompareTo and returns false for equal keys, so
            /// neither &lt; nor &gt; holds for equal keys.
            /// </summary>
            public static bool operator <(SignalKey key1, SignalKey key2)
            {
                if (key1.type != key2.type) { return key1.type < key2.type; }
                else if (key1.profile != key2.profile) { return key1.profile < key2.profile; }
                else if (key1.screen != key2.screen) { return key1.screen < key2.screen; }
                return false;
            }

            public static bool operator >(SignalKey key1, SignalKey key2)
            {
                if (key1.type != key2.type) { return key1.type > key2.type; }
                else if (key1.profile != key2.profile) { return key1.profile > key2.profile; }
                else if (key1.screen != key2.screen) { return key1.screen > key2.screen; }
                return false;
            }
        }
        //Use static object as a key
        private static object locker = new object();
        /// <summary>
        /// Holds one entry per (type, profile, screen). Entries are added under the locker lock,
        /// and only after the service accepts the match rule.
        /// </summary>
        static SortedDictionary<SignalKey, object> UserDataMap = new SortedDictionary<SignalKey, object>();

        string interfaceName = "com.quavilor.ISignalSubscriber";

        internal enum FunctionCode
        {
            Subscribe,
            Unsubscribe,
        }
        /// <summary>
        /// Blocks until the service has created the interface. It is reached only through Nested,
        /// so it runs once, on the first Instance() call.
        /// </summary>
        protected SignalSubscriber()
        {
            tvsConnection.WaitForCreateInterface(interfaceName);
        }

        public static void InitTVSConnection(TVServiceAPIConnection pTVSConnection)
        {
            tvsConnection = pTVSConnection;
        }

        public static SignalSubscriber Instance()
        {
            return Nested.instance;
        }

        /// <summary>
        /// The explicit static constructor keeps instance from being built before Nested is first
        /// touched, so construction waits for Instance().
        /// </summary>
        private class Nested
        {
            static Nested() { }
            internal static readonly SignalSubscriber instance = new SignalSubscriber();
        }

        /// <summary>
        /// Unsets any earlier delegate first, so only the newest OnSignalCallback delegate stays
        /// registered for signal messages.
        /// </summary>
        public static void SetCallback(SignalCallbackObject callbackobj)
        {
            UnsetCallback();

            m_callbackobj = callbackobj;
            CallbackFunction = new IPCCallbackFunction(OnSignalCallback);

            Logger.Info($"CallbackFunctionn={CallbackFunction}",
                "SetCallback");

            tvsConnection.SetCallbackFunction(EIPCMessageType.IPC_MESSAGE_SIGNAL, CallbackFunction);
        }

        public static void UnsetCallback()
        {
            Logger.Info($"Unset CallbackFunction ", "UnsetCallback");
            if (CallbackFunction != null)
            {
                tvsConnection.UnsetCallbackFunction(EIPCMessageType.IPC_MESSAGE_SIGNAL, CallbackFunction);
            }
        }

        /// <summary>
        /// Returns 1 when a new rule is added, and 0 when the key already exists or AddMatchRule
        /// fails. On failure nothing is stored, so a later call retries. The lock spans the service
        /// call, so two threads can't both add a rule for the same key.
        /// </summary>
        public int Subscribe(SignalType type, object pUserData, Profile profileid, UInt16 screenid)
        {
            lock (locker)
            {
                object obj;
                SignalKey key = new SignalKey(type, profileid, screenid);
                if (UserDataMap.TryGetValue(key, out obj))
                {
                    Logger.Debug($"object Subscribe Exist type={type}", "Subscribe");
                    return 0;
                }
                else
                {
                    if (false == tvsConnection.AddMatchRule(EIPCMessageType.IPC_MESSAGE_SIGNAL, (int)type, new TVSHandle(profileid, screenid)))
                    {
                        Logger.Debug($"AddMatchRule false", "Subscribe");
                        return 0;
                    }
                    else
                    {
                        UserDataMap[key] = pUserData;
                    }
                 }
            }
            Logger.Debug($"object Subscribe type={type}", "Subscribe");
            return 1;
        }

        /// <summary>
        /// Uses the main profile, screen 0 and a fresh object as user data.
        /// </summary>
        public int Subscribe(SignalType type)
        {
            return Subscribe(type, new object(), Profile.Main, 0);
        }
    }
}
