/*
 * Wraps the native event logger for managed callers. Each public method first checks two
 * privileges and throws LoggerException with PrivilegeCheckFailed if either is missing. The
 * synchronous path throws on an empty service or event name, or on any native status other than 1.
 * The asynchronous path instead reports empty names through the caller's callback, then records
 * the callback in a shared static map under a lock before passing it to native code.
 * UnregisterUsercallback consults that same map, so only callbacks previously recorded by
 * AddEventLogAsync are unregistered natively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Application;

namespace Tizen.TV.Logger
{
    /// <summary>
    /// The API ​in Tizen.TV.Logger namespace, has functions for logging events to the server.
    /// </summary>
    public delegate void NativeCallback(int errorCode, IntPtr userData);

    public class Logger
    {
        /// <summary>
        /// Holds each callback as both key and value, which keeps the delegate reachable, so the
        /// garbage collector does not free it while native code may still call it.
        /// </summary>
        private static Dictionary<NativeCallback, NativeCallback> registerCallbacks = new Dictionary<NativeCallback, NativeCallback>();
        /// <summary>
        /// Serializes reads and writes of registerCallbacks across threads.
        /// </summary>
        private static readonly object _locker = new object();
        /// <summary>
        /// This function should be called to send Logging data from Service class to Server synchronously
        /// </summary>
        /// <param name="serviceName">Name of service, it must be matched with service name on server</param>
        /// <param name="eventName">Name of event</param>
        /// <param name="category">Category of logging</param>
        /// <param name="description">Description of logging (optional)</param>
        /// <feature>http://developer.quavilor.com/privilege/logging</feature>
        public static void AddEventLogSync(string serviceName, string eventName, string category, string description)
        {
            // Both privilege checks run before any argument check, so an unprivileged caller gets
            // PrivilegeCheckFailed even when the names are empty.
            PrivilegeUtil privUtil = new PrivilegeUtil();
            if (privUtil.IsAllowed("http://tizen.org/privilege/internal/default/platform") == false)
            {
                Log.Error("LOGGER_NEW_CS", "Only allowed for apps who have platform distribute certificate");
                throw new LoggerException("Only allowed for apps who have platform distribute certificate", LoggerError.PrivilegeCheckFailed);
            }
            if (privUtil.IsAllowed("http://developer.quavilor.com/privilege/logging") == false)
            {
                Log.Error("LOGGER_NEW_CS", "Only allowed for apps who have requested [http://developer.quavilor.com/privilege/logging]");
                throw new LoggerException("Only allowed for apps who have requested [http://developer.quavilor.com/privilege/logging]", LoggerError.PrivilegeCheckFailed);
            }
            LoggerError ret = LoggerError.None;

            // Only the exact empty string is rejected here; the service name is checked first, so
            // with both names empty the error is ServiceNameIsEmpty.
            if (serviceName == string.Empty)
            {
                Log.Error("LOGGER_NEW_CS", "serviceName is empty!");
                throw new LoggerException("serviceName is empty!", LoggerError.ServiceNameIsEmpty);
            }
            if (eventName == string.Empty)
            {
                Log.Error("LOGGER_NEW_CS", "eventName is empty!");
                throw new LoggerException("eventName is empty!", LoggerError.EventNameIsEmpty);
            }
            int result = Interop.Logger.AddEventLogSync(serviceName, eventName, category, description);
            // The raw status is cast before the test, so a native -104 surfaces as
            // LoggerError.ServiceNotExisted on the thrown exception.
            ret = (LoggerError)result;
            // 1 is the value of LoggerError.None; every other status, including 0
            // (NativeCallFailed), throws.
            if (result != 1)
            {
                Log.Error("LOGGER_NEW_CS", "Call native [AddEventLogSync] failed!");
                throw new LoggerException("Call native [AddEventLogSync] failed!", ret);
            }
        }

        /// <summary>
        /// This function should be called by Service class to send analytic data to server
        /// </summary>
        /// <param name="serviceName">Name of service, it must be matched with service name on server</param>
        /// <param name="eventName">Name of event</param>
        /// <param name="category">Category of logging</param>
        /// <param name="description">Description of logging (optional)</param>
        /// <feature>http://developer.quavilor.com/privilege/logging</feature>
        public static void AddEventLogAsync(string serviceName, string eventName, string category, string description, NativeCallback userCallback = null, IntPtr userData = new IntPtr())
        {
            // Privilege failures throw here too, rather than being reported through the callback
            // like the name checks below.
            PrivilegeUtil privUtil = new PrivilegeUtil();
            if (privUtil.IsAllowed("http://tizen.org/privilege/internal/default/platform") == false)
            {
                Log.Error("LOGGER_NEW_CS", "Only allowed for apps who have platform distribute certificate");
                throw new LoggerException("Only allowed for apps who have platform distribute certificate", LoggerError.PrivilegeCheckFailed);
            }
            if (privUtil.IsAllowed("http://developer.quavilor.com/privilege/logging") == false)
            {
                Log.Error("LOGGER_NEW_CS", "Only allowed for apps who have requested [http://developer.quavilor.com/privilege/logging]");
                throw new LoggerException("Only allowed for apps who have requested [http://developer.quavilor.com/privilege/logging]", LoggerError.PrivilegeCheckFailed);
            }
            // An empty name never reaches native code; the callback, if supplied, runs
            // synchronously on the caller's thread with the error code.
            if (serviceName == string.Empty)
            {
                Log.Error("LOGGER_NEW_CS", "serviceName is empty!");
                if (userCallback != null)
                {
                    userCallback((int)LoggerError.ServiceNameIsEmpty, userData);
                }
            }
            else if (eventName == string.Empty)
            {
                Log.Error("LOGGER_NEW_CS", "eventName is empty!");
                if (userCallback != null)
                {
                    userCallback((int)LoggerError.EventNameIsEmpty, userData);
                }
            }
            else
            {
                lock (_locker)
                {
                    try
                    {
                        // Indexer assignment overwrites an existing entry, so registering the same
                        // delegate again leaves one entry.
                        registerCallbacks[userCallback] = userCallback;
                    }
                    catch (ArgumentException)
                    {
                        Log.Info("LOGGER_NEW_CS", "callback was already registered with same callback");
                    }
                }
                // Called outside the lock, so the native call does not block other threads
                // registering or unregistering callbacks.
                Interop.Logger.AddEventLogAsync(serviceName, eventName, category, description, userCallback, userData);
            }
        }

        /// <summary>
        /// This function should be called to unregister callback receive result from server
        /// </summary>
        /// <param name="userCallback">Callback which want to unregister.</param>
        /// <feature>http://developer.quavilor.com/privilege/logging</feature>
        public static void UnregisterUsercallback(NativeCallback userCallback)
        {
            // The same two privilege checks guard unregistration.
            PrivilegeUtil privUtil = new PrivilegeUtil();
            if (privUtil.IsAllowed("http://tizen.org/privilege/internal/default/platform") == false)
            {
                Log.Error("LOGGER_NEW_CS", "Only allowed for apps who have platform distribute certificate");
                throw new LoggerException("Only allowed for apps who have platform distribute certificate", LoggerError.PrivilegeCheckFailed);
            }
            if (privUtil.IsAllowed("http://developer.quavilor.com/privilege/logging") == false)
            {
                Log.Error("LOGGER_NEW_CS", "Only allowed for apps who have requested [http://developer.quavilor.com/privilege/logging]");
                throw new LoggerException("Only allowed for apps who have requested [http://developer.quavilor.com/privilege/logging]", LoggerError.PrivilegeCheckFailed);
            }
            // A null callback is ignored without logging or error.
            if (userCallback != null)
            {
                lock (_locker)
                {
                    // Delegate equality compares target and method, so a separate delegate
                    // instance wrapping the same method finds the stored entry.
                    if (registerCallbacks.ContainsKey(userCallback))
                    {
                        Log.Info("LOGGER_NEW_CS", "callback exists");
                        // Native unregistration comes before removal from the map, so the delegate
                        // stays referenced until the native side has released it.
                        Interop.Logger.UnregisterClientCallback(userCallback);
                        Log.Info("LOGGER_NEW_CS", "remove native callback success!");

                        registerCallbacks.Remove(userCallback);
                        Log.Info("LOGGER_NEW_CS", "unregister callback suceess!");
                    }
                    else
                    {
                        // An unknown callback is only logged; the method returns without throwing.
                        Log.Error("LOGGER_NEW_CS", "userCallback is not resgitered!");
                    }
                }
            }
        }
    }
}
