/*
 * Turns native Vdcapi Wi-Fi notifications into .NET events and adds thin wrappers over other
 * native Wi-Fi module and access-point calls. Each exposed event has a private backing event. The
 * first subscriber makes the add accessor register a native lambda with Vdcapi, and the remove
 * accessor unregisters it once the last subscriber leaves. When the native side fires, the lambda
 * wraps the raw result in an event-args object and raises the backing event with a null sender.
 * Registration and deregistration status codes are logged by two static helpers, and the shared
 * object is reached through Instance.
 */
using System;
using static System.Reflection.MethodBase;
using static Interop;
using Tizen.Network.WiFi;
using Tizen.Network.Connection;

namespace Tizen.TV.Network.TVConnection
{
    internal class WifiAPIsImpl : IDisposable
    {
        /// <summary>
        /// Created once when the type initializes and returned by Instance, so every caller of
        /// Instance shares the same subscriber lists and native registrations.
        /// </summary>
        private static readonly WifiAPIsImpl _instance = new WifiAPIsImpl();
        /// <summary>
        /// These six fields hold the delegates handed to native code. Keeping them in fields of the
        /// shared instance keeps each delegate reachable while native code may still invoke it. A
        /// delegate held only in a local could be garbage collected while still registered.
        /// </summary>
        private Vdcapi.WifiIsOnlineAsyncStateChangedCallback EvWifiIsOnlineAsyncStateEventCb;
        private Vdcapi.WifiIsOnlineIPV6AsyncStateChangedCallback EvWifiIsOnlineIPV6AsyncStateEventCb;
        private Vdcapi.WifiScanFinishedStateChangedCallback EvWifiScanFinishedStateEventCb;
        private Vdcapi.WifiAPGatewayAsyncStateChangedCallback EvWifiAPGatewayAsyncStateEventCb;
        private Vdcapi.WifiAPGateway6AsyncStateChangedCallback EvWifiAPGateway6AsyncStateEventCb;
        private Vdcapi.WifiSingleChannelScanStateChangedCallback EvWifiSingleChannelScanStateEventCb;
        /// <summary>
        /// Set by Dispose(bool) so repeated Dispose or finalizer calls do nothing after the first.
        /// </summary>
        private bool disposed = false;


        /// <summary>
        /// Private backing events hold the managed subscribers. The lambdas test them for null to
        /// decide whether anyone is listening, and the accessors below use that test to know when
        /// to register or unregister.
        /// </summary>
        private event EventHandler<WifiIsOnlineAsyncStateChangedEventArgs> EvWifiIsOnlineAsyncStateEventArgs;
        private event EventHandler<WifiIsOnlineIPV6AsyncStateChangedEventArgs> EvWifiIsOnlineIPV6AsyncStateEventArgs;
        private event EventHandler<WifiScanFinishedStateChangedEventArgs> EvWifiScanFinishedStateEventArgs;
        private event EventHandler<WifiAPGatewayAsyncStateChangedEventArgs> EvWifiAPGatewayAsyncStateEventArgs;
        private event EventHandler<WifiAPGateway6AsyncStateChangedEventArgs> EvWifiAPGateway6AsyncStateEventArgs;
        private event EventHandler<WifiSingleChannelScanStateChangedEventArgs> EvWifiSingleChannelScanStateEventArgs;

        /// <summary>
        /// Only the first subscriber triggers native registration. Example: A subscribes, the list
        /// is null, so the callback is registered. B subscribes, the list is non-null, so only a
        /// log entry is written and B is combined. Removing A leaves B, so nothing is unregistered.
        /// Removing B empties the list and unregisters.
        /// </summary>
        internal event EventHandler<WifiIsOnlineAsyncStateChangedEventArgs> WifiIsOnlineAsyncStateEventArgs
        {
            add
            {
                // The null check must run before the handler is combined below. Otherwise the list
                // would never be null at this point, and native registration would never happen.
                if (EvWifiIsOnlineAsyncStateEventArgs == null)
                {
                    Log.Error("Tizen.TV.Network.TVConnection", " Registering Callback ");
                    RegisterWifiIsOnlineAsyncStateChangedEventCb();
                }
                else
                {
                    Log.Error("Tizen.TV.Network.TVConnection", "[Error] Callback already registered please deregister before registering new callback");
                }

                // The handler is added whether or not registration ran, so later subscribers share
                // the single native callback.
                EvWifiIsOnlineAsyncStateEventArgs += value;
            }

            remove
            {
                // Removing first means the null test below sees the list after this handler is
                // gone. Removing a handler that was never added leaves the list unchanged. If the
                // list was already null, the unregister call still runs.
                EvWifiIsOnlineAsyncStateEventArgs -= value;
                if (EvWifiIsOnlineAsyncStateEventArgs == null)
                {
                    Log.Error("Tizen.TV.Network.TVConnection", " Deregistering Callback ");
                    UnregisterWifiIsOnlineAsyncStateChangedEventCb();
                }
                else
                {
                    Log.Error("Tizen.TV.Network.TVConnection", "Multiple registrations happened will deregister when all callbacks are deregistered");
                }

            }
        }

        /// <summary>
        /// Logs the native status from an unset call. The int is compared with
        /// ConnectionError.None, and any other value is cast back to ConnectionError so the log
        /// shows its enum name. Nothing is thrown, so callers carry on whatever the result.
        /// </summary>
        internal static void ReturnCheckForDeregistration(int ret)
        {
            if (ret != (int)ConnectionError.None)
            {
                Console.WriteLine(
                    "******************************Online Async deregistration fail*****************************");
                Log.Error(
                    "Tizen.TV.Network.TVConnection", "Failed to get Online Async deregistration, Error - " +
                                                     (ConnectionError)ret);
            }
            else
                Console.WriteLine(
                    "******************************Online Async deregistration Success******************************");
        }

        /// <summary>
        /// Same check as ReturnCheckForDeregistration, for set calls. A failed registration is only
        /// logged, and the event accessor still adds the subscriber.
        /// </summary>
        internal static void ReturnCheckForRegistration(int ret)
        {
            if (ret != (int)ConnectionError.None)
            {
                Console.WriteLine(
                    "******************************Online Async registration fail*****************************");
                Log.Error(
                    "Tizen.TV.Network.TVConnection",
                    "Failed to Online Async registration, Error - " + (ConnectionError)ret);
            }
            else
                Console.WriteLine(
                    "******************************Online Async registration Success******************************");
        }

        /// <summary>
        /// Builds the native callback and registers it against the connection handle from
        /// ConnectionManager. Only the add accessor calls it, on the first subscription.
        /// </summary>
        private void RegisterWifiIsOnlineAsyncStateChangedEventCb()
        {
            PriviledgeChecker PrivCheck = new PriviledgeChecker(false);
            CallTracker callTrack = new CallTracker(GetCurrentMethod().Name);
            // The lambda is stored in the field before being passed to native code, so the
            // delegate stays referenced for as long as it may be called.
            EvWifiIsOnlineAsyncStateEventCb = (result, userData) =>
            {
                // The subscriber list can become null after the last remove. This check avoids
                // invoking a null delegate if native code fires around that time.
                if (EvWifiIsOnlineAsyncStateEventArgs != null)
                {
                    WifiIsOnlineAsyncStateChangedEventArgs WifiIsOnlineAsyncStateChangedEventArgs =
                        new WifiIsOnlineAsyncStateChangedEventArgs(result);
                    // Sender is null because the event is raised from a native callback rather
                    // than from a particular object.
                    EvWifiIsOnlineAsyncStateEventArgs(null, WifiIsOnlineAsyncStateChangedEventArgs);
                }
            };

            // The third argument is user data returned to the callback. IntPtr.Zero is passed
            // because the lambda does not use it.
            int ret = Interop.Vdcapi.SetWifiIsOnlineAsyncStateChangedCallback(
                Tizen.Network.Connection.ConnectionManager.GetConnectionHandle(), EvWifiIsOnlineAsyncStateEventCb,
                IntPtr.Zero);
            ReturnCheckForRegistration(ret);
        }

        /// <summary>
        /// Called only from the remove accessor once no subscribers remain. It unsets the native
        /// callback on the same connection handle used at registration.
        /// </summary>
        private void UnregisterWifiIsOnlineAsyncStateChangedEventCb()
        {
            PriviledgeChecker PrivCheck = new PriviledgeChecker(false);
            CallTracker callTrack = new CallTracker(GetCurrentMethod().Name);
            int ret = Interop.Vdcapi.UnsetWifiIsOnlineAsyncStateChangedCallback(
                Tizen.Network.Connection.ConnectionManager.GetConnectionHandle());
            ReturnCheckForDeregistration(ret);
        }

        /// <summary>
        /// Same first-subscribe, last-unsubscribe pattern as WifiIsOnlineAsyncStateEventArgs, for
        /// the IPv6 online result.
        /// </summary>
        internal event EventHandler<WifiIsOnlineIPV6AsyncStateChangedEventArgs> WifiIsOnlineIPV6AsyncStateEventArgs
        {
            add
            {
                if (EvWifiIsOnlineIPV6AsyncStateEventArgs == null)
                {
                    Log.Error("Tizen.TV.Network.TVConnection", " Registering Callback ");
                    RegisterWifiIsOnlineIPV6AsyncStateChangedEventCb();
                }
                else
                {
                    Log.Error("Tizen.TV.Network.TVConnection", "[Error] Callback already registered please deregister before registering new callback");
                }

                EvWifiIsOnlineIPV6AsyncStateEventArgs += value;
            }

            remove
            {
                EvWifiIsOnlineIPV6AsyncStateEventArgs -= value;
                if (EvWifiIsOnlineIPV6AsyncStateEventArgs == null)
                {
                    Log.Error("Tizen.TV.Network.TVConnection", " Deregistering Callback ");
                    UnregisterWifiIsOnlineIPV6AsyncStateChangedEventCb();
                }
                else
                {
                    Log.Error("Tizen.TV.Network.TVConnection", "Multiple registrations happened will deregister when all callbacks are deregistered");
                }
            }
        }

        /// <summary>
        /// Same flow as the IPv4 registration, storing the lambda in its own field and raising the
        /// IPv6 backing event.
        /// </summary>
        private void RegisterWifiIsOnlineIPV6AsyncStateChangedEventCb()
        {
            PriviledgeChecker PrivCheck = new PriviledgeChecker(false);
            CallTracker callTrack = new CallTracker(GetCurrentMethod().Name);
            EvWifiIsOnlineIPV6AsyncStateEventCb = (result, userData) =>
            {
                if (EvWifiIsOnlineIPV6AsyncStateEventArgs != null)
                {
                    WifiIsOnlineIPV6AsyncStateChangedEventArgs WifiIsOnlineIPV6AsyncStateChangedEventArgs =
                        new WifiIsOnlineIPV6AsyncStateChangedEventArgs(result);
                    EvWifiIsOnlineIPV6AsyncStateEventArgs(null, WifiIsOnlineIPV6AsyncStateChangedEventArgs);
                }
            };

            // Registered against the connection handle, the same handle its unregister method
            // passes.
            int ret = Interop.Vdcapi.SetWifiIsOnlineIPV6AsyncStateChangedCallback(
                Tizen.Network.Connection.ConnectionManager.GetConnectionHandle(),
                EvWifiIsOnlineIPV6AsyncStateEventCb, IntPtr.Zero);
            ReturnCheckForRegistration(ret);
        }

        private void UnregisterWifiIsOnlineIPV6AsyncStateChangedEventCb()
        {
            PriviledgeChecker PrivCheck = new PriviledgeChecker(false);
            CallTracker callTrack = new CallTracker(GetCurrentMethod().Name);
            int ret = Interop.Vdcapi.UnsetWifiIsOnlineIPV6AsyncStateChangedCallback(
                Tizen.Network.Connection.ConnectionManager.GetConnectionHandle());
            ReturnCheckForDeregistration(ret);
        }

        /// <summary>
        /// Same subscription pattern, driven by native scan-finished notifications.
        /// </summary>
        internal event EventHandler<WifiScanFinishedStateChangedEventArgs> WifiScanFinishedStateEventArgs
        {
            add
            {
                if (EvWifiScanFinishedStateEventArgs == null)
                {
                    Log.Error("Tizen.TV.Network.TVConnection", " Registering Callback ");
                    RegisterWifiScanFinishedStateChangedEventCb();
                }
                else
                {
                    Log.Error("Tizen.TV.Network.TVConnection", "[Error] Callback already registered please deregister before registering new callback");
                }

                EvWifiScanFinishedStateEventArgs += value;
            }

            remove
            {
                EvWifiScanFinishedStateEventArgs -= value;
                if (EvWifiScanFinishedStateEventArgs == null)
                {
                    Log.Error("Tizen.TV.Network.TVConnection", " Deregistering Callback ");
                    UnregisterWifiScanFinishedStateChangedEventCb();
                }
                else
                {
                    Log.Error("Tizen.TV.Network.TVConnection", "Multiple registrations happened will deregister when all callbacks are deregistered");
                }
            }
        }

        /// <summary>
        /// The native set call here takes only the delegate and user data, not a connection or
        /// Wi-Fi handle.
        /// </summary>
        private void RegisterWifiScanFinishedStateChangedEventCb()
        {
            PriviledgeChecker PrivCheck = new PriviledgeChecker(false);
            CallTracker callTrack = new CallTracker(GetCurrentMethod().Name);
            // The native error value is passed straight into the event-args constructor.
            EvWifiScanFinishedStateEventCb = (error, userData) =>
            {
                if (EvWifiScanFinishedStateEventArgs != null)
                {
                    WifiScanFinishedStateChangedEventArgs WifiScanFinishedStateEvArgs =
                        new WifiScanFinishedStateChangedEventArgs(error);
                    EvWifiScanFinishedStateEventArgs(null, WifiScanFinishedStateEvArgs);
                }
            };

            int ret = Interop.Vdcapi.SetWifiScanFinishedStateChangedCallback(EvWifiScanFinishedStateEventCb,
                IntPtr.Zero);
            ReturnCheckForRegistration(ret);
        }

        private void UnregisterWifiScanFinishedStateChangedEventCb()
        {
            PriviledgeChecker PrivCheck = new PriviledgeChecker(false);
            CallTracker callTrack = new CallTracker(GetCurrentMethod().Name);
            // The unset call receives the connection handle from ConnectionManager.
            int ret = Interop.Vdcapi.UnsetWifiScanFinishedStateChangedCallback(
                Tizen.Network.Connection.ConnectionManager.GetConnectionHandle());
            ReturnCheckForDeregistration(ret);
        }

        /// <summary>
        /// Same subscription pattern for the IPv4 access-point gateway result.
        /// </summary>
        internal event EventHandler<WifiAPGatewayAsyncStateChangedEventArgs> WifiAPGatewayAsyncStateEventArgs
        {
            add
            {
                if (EvWifiAPGatewayAsyncStateEventArgs == null)
                {
                    Log.Error("Tizen.TV.Network.TVConnection", " Registering Callback ");
                    RegisterWifiAPGatewayAsyncStateChangedEventCb();
                }
                else
                {
                    Log.Error("Tizen.TV.Network.TVConnection", "[Error] Callback already registered please deregister before registering new callback");
                }

                EvWifiAPGatewayAsyncStateEventArgs += value;
            }

            remove
            {
                EvWifiAPGatewayAsyncStateEventArgs -= value;
                if (EvWifiAPGatewayAsyncStateEventArgs == null)
                {
                    Log.Error("Tizen.TV.Network.TVConnection", " Deregistering Callback ");
                    UnregisterWifiAPGatewayAsyncStateChangedEventCb();
                }
                else
                {
                    Log.Error("Tizen.TV.Network.TVConnection", "Multiple registrations happened will deregister when all callbacks are deregistered");
                }

            }
        }

        private void RegisterWifiAPGatewayAsyncStateChangedEventCb()
        {
            PriviledgeChecker PrivCheck = new PriviledgeChecker(false);
            CallTracker callTrack = new CallTracker(GetCurrentMethod().Name);
            EvWifiAPGatewayAsyncStateEventCb = (error, userData) =>
            {
                if (EvWifiAPGatewayAsyncStateEventArgs != null)
                {
                    WifiAPGatewayAsyncStateChangedEventArgs WifiAPGatewayAsyncStateEvArgs =
                        new WifiAPGatewayAsyncStateChangedEventArgs(error);
                    EvWifiAPGatewayAsyncStateEventArgs(null, WifiAPGatewayAsyncStateEvArgs);
                }
            };
            // Registration here uses the WiFiManager handle rather than the connection handle.
            SafeWiFiManagerHandle _handle = WiFiManager.GetWiFiHandle();
            int ret = Interop.Vdcapi.SetWifiAPGatewayAsyncStateChangedCallback(_handle,
                EvWifiAPGatewayAsyncStateEventCb, IntPtr.Zero);
            ReturnCheckForRegistration(ret);
        }

        private void UnregisterWifiAPGatewayAsyncStateChangedEventCb()
        {
            PriviledgeChecker PrivCheck = new PriviledgeChecker(false);
            CallTracker callTrack = new CallTracker(GetCurrentMethod().Name);
            // The unset call passes the connection handle from ConnectionManager.
            int ret = Interop.Vdcapi.UnsetWifiAPGatewayAsyncStateChangedCallback(
                Tizen.Network.Connection.ConnectionManager.GetConnectionHandle());
            ReturnCheckForDeregistration(ret);
        }

        /// <summary>
        /// Same subscription pattern for the IPv6 access-point gateway result.
        /// </summary>
        internal event EventHandler<WifiAPGateway6AsyncStateChangedEventArgs> WifiAPGateway6AsyncStateEventArgs
        {
            add
            {
                if (EvWifiAPGateway6AsyncStateEventArgs == null)
                {
                    Log.Error("Tizen.TV.Network.TVConnection", " Registering Callback ");
                    RegisterWifiAPGateway6AsyncStateChangedEventCb();
                }
                else
                {
                    Log.Error("Tizen.TV.Network.TVConnection", "[Error] Callback already registered please deregister before registering new callback");
                }

                EvWifiAPGateway6AsyncStateEventArgs += value;
            }

            remove
            {
                EvWifiAPGateway6AsyncStateEventArgs -= value;
                if (EvWifiAPGateway6AsyncStateEventArgs == null)
                {
                    Log.Error("Tizen.TV.Network.TVConnection", " Deregistering Callback ");
                    UnregisterWifiAPGateway6AsyncStateChangedEventCb();
                }
                else
                {
                    Log.Error("Tizen.TV.Network.TVConnection", "Multiple registrations happened will deregister when all callbacks are deregistered");
                }
            }
        }

        private void RegisterWifiAPGateway6AsyncStateChangedEventCb()
        {
            PriviledgeChecker PrivCheck = new PriviledgeChecker(false);
            CallTracker callTrack = new CallTracker(GetCurrentMethod().Name);
            EvWifiAPGateway6AsyncStateEventCb = (error, userData) =>
            {
                if (EvWifiAPGateway6AsyncStateEventArgs != null)
                {
                    WifiAPGateway6AsyncStateChangedEventArgs WifiAPGateway6AsyncStateEvArgs =
                        new WifiAPGateway6AsyncStateChangedEventArgs(error);
                    EvWifiAPGateway6AsyncStateEventArgs(null, WifiAPGateway6AsyncStateEvArgs);
                }
            };
            // Also registered with the WiFiManager handle, like the IPv4 gateway callback.
            SafeWiFiManagerHandle _handle = WiFiManager.GetWiFiHandle();
            int ret = Interop.Vdcapi.SetWifiAPGateway6AsyncStateChangedCallback(_handle,
                EvWifiAPGateway6AsyncStateEventCb, IntPtr.Zero);
            ReturnCheckForRegistration(ret);
        }

        private void UnregisterWifiAPGateway6AsyncStateChangedEventCb()
        {
            PriviledgeChecker PrivCheck = new PriviledgeChecker(false);
            CallTracker callTrack = new CallTracker(GetCurrentMethod().Name);
            int ret = Interop.Vdcapi.UnsetWifiAPGateway6AsyncStateChangedCallback(
                Tizen.Network.Connection.ConnectionManager.GetConnectionHandle());
            ReturnCheckForDeregistration(ret);
        }

        /// <summary>
        /// Same subscription pattern for single-channel scan state notifications.
        /// </summary>
        internal event EventHandler<WifiSingleChannelScanStateChangedEventArgs> WifiSingleChannelScanStateEventArgs
        {
            add
            {
                if (EvWifiSingleChannelScanStateEventArgs == null)
                {
                    Log.Error("Tizen.TV.Network.TVConnection", " Registering Callback ");
                    RegisterWifiSingleChannelScanStateChangedEventCb();
                }
                else
                {
                    Log.Error("Tizen.TV.Network.TVConnection", "[Error] Callback already registered please deregister before registering new callback");
                }

                EvWifiSingleChannelScanStateEventArgs += value;
            }

            remove
            {
                EvWifiSingleChannelScanStateEventArgs -= value;
                if (EvWifiSingleChannelScanStateEventArgs == null)
                {
                    Log.Error("Tizen.TV.Network.TVConnection", " Deregistering Callback ");
                    UnregisterWifiSingleChannelScanStateChangedEventCb();
                }
                else
                {
                    Log.Error("Tizen.TV.Network.TVConnection", "Multiple registrations happened will deregister when all callbacks are deregistered");
                }
            }
        }

        private void RegisterWifiSingleChannelScanStateChangedEventCb()
        {
            PriviledgeChecker PrivCheck = new PriviledgeChecker(false);
            CallTracker callTrack = new CallTracker(GetCurrentMethod().Name);
            // Captured by the lambda. It is 0 when passed as the first argument of the set call
            // below.
            int temp = 0;
            EvWifiSingleChannelScanStateEventCb = (error, userData) =>
            {
                if (EvWifiSingleChannelScanStateEventArgs != null)
                {
                    // This assignment runs only when native code fires. It updates the captured
                    // variable, not the argument already passed at registration.
                    temp = userData;
                    WifiSingleChannelScanStateChangedEventArgs WifiSingleChannelScanStateEvArgs =
                        new WifiSingleChannelScanStateChangedEventArgs(error);
                    EvWifiSingleChannelScanStateEventArgs(null, WifiSingleChannelScanStateEvArgs);
                }
            };

            // Called with temp still 0, because the lambda body has not run yet at this point.
            int ret = Interop.Vdcapi.SetWifiSingleChannelScanStateChangedCallback(temp,
                EvWifiSingleChannelScanStateEventCb, IntPtr.Zero);
            ReturnCheckForRegistration(ret);
        }

        /// <summary>
        /// Unsets the single-channel scan callback, passing the connection handle.
        /// </summary>
        private void UnregisterWifiSingleChannelScanStateChangedEventCb()
        {
            PriviledgeChecker PrivCheck = new PriviledgeChecker(false);
            CallTracker callTrack = new CallTracker(GetCurrentMethod().Name);
            int ret = Interop.Vdcapi.UnsetWifiSingleChannelScanStateChangedCallback(
                Tizen.Network.Connection.ConnectionManager.GetConnectionHandle());
            ReturnCheckForDeregistration(ret);
        }

        /// <summary>
        /// Returns the native status cast to int, with no logging or error translation. The same
        /// holds for each wrapper below.
        /// </summary>
        internal int WifiSetModuleHigh()
        {
            return (int)Interop.Vdcapi.WifiSetModuleHigh();
        }

        internal int WifiSetModuleLow()
        {
            return (int)Interop.Vdcapi.WifiSetModuleLow();
        }

        /// <summary>
        /// On return, isHigh holds whatever the native call wrote into it. The returned int is only
        /// the status.
        /// </summary>
        internal int WifiIsModuleHigh(ref int isHigh)
        {
            return (int)Interop.Vdcapi.WifiIsModuleHigh(ref isHigh);
        }

        /// <summary>
        /// Uses the current WiFiManager handle, and native code fills data through the out
        /// parameter.
        /// </summary>
        internal int WifiAPGetProtocol(out String data)
        {
            return (int)Interop.Vdcapi.WifiAPGetProtocol(WiFiManager.GetWiFiHandle(), out data);
        }

        /// <summary>
        /// Native code writes the bandwidth into the ref argument, and the int return is the
        /// status.
        /// </summary>
        internal int WifiAPGetBandwidth(ref int bandwidth)
        {
            return (int)Interop.Vdcapi.WifiAPGetBandwidth(WiFiManager.GetWiFiHandle(), ref bandwidth);
        }


        /// <summary>
        /// Native code writes the support result into featureSupported.
        /// </summary>
        internal int WifiCheckTDLSP2PHandoverFeature(ref int featureSupported)
        {
            return (int)Interop.Vdcapi.WifiCheckTDLSP2PHandoverFeature(ref featureSupported);
        }

        /// <summary>
        /// The passphrase comes back through the out string, and the return value is the native
        /// status.
        /// </summary>
        internal int WifiGetAPPassphrase(out string passkey)
        {
            return (int)Interop.Vdcapi.WifiGetAPPassphrase(out passkey);
        }

        /// <summary>
        /// The bssid string is handed unchanged to the native call.
        /// </summary>
        internal int WifiSetBSSID(string bssid)
        {
            return (int)Interop.Vdcapi.WifiSetBSSID(bssid);
        }

        /// <summary>
        /// Takes no handle and returns the native status as int.
        /// </summary>
        internal int WifiFlushBss()
        {
            return (int)Interop.Vdcapi.WifiFlushBss();
        }

        /// <summary>
        /// Exposes the single field-initialized instance. There is no lazy creation or locking,
        /// because the field is set during type initialization.
        /// </summary>
        internal static WifiAPIsImpl Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The finalizer passes false, so the disposing branch is skipped on the finalizer thread.
        /// </summary>
        ~WifiAPIsImpl()
        {
            Dispose(false);
        }

        /// <summary>
        /// Explicit disposal passes true, then suppresses finalization so the finalizer does not
        /// run Dispose again.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only sets the flag; native registrations are removed only through the event remove
        /// accessors.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // Makes a second call return at once, whichever path made the first call.
            if (disposed)
                return;

            // Runs only for explicit Dispose calls, not the finalizer. It is currently empty.
            if (disposing)
            {
            }

            // Set last, so any work above completes before the object counts as disposed.
            disposed = true;
        }
    }
}
