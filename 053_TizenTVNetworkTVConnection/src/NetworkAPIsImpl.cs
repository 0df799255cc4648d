/*
 * Bridges managed event subscriptions and plain calls to the native Vdcapi interop layer for TV
 * network features, through one shared instance reached via Instance. Each public-facing event
 * keeps a private handler list whose transition between empty and non-empty drives the matching
 * native set or unset call, so native registration follows the first subscriber and ends with the
 * last. Each registration stores a delegate in a field and passes it to native code, which invokes
 * it to raise the managed event with null as sender. Every native call is given the connection
 * handle from ConnectionManager, except the Util, SetVDPrint, SaveNetworkInfo and
 * RestoreNetworkInfo calls. The non-event methods return the raw native result code, and callers
 * must check it.
 */
using System;

namespace Tizen.TV.Network.TVConnection
{
    internal class NetworkAPIsImpl : IDisposable
    {
        /// <summary>
        /// Built once during type initialization and read-only afterwards, so every caller shares
        /// the same handler lists and native registrations.
        /// </summary>
        private static readonly NetworkAPIsImpl _instance = new NetworkAPIsImpl();

        /// <summary>
        /// Backing list for the client registration event; whether it is null is the only record of
        /// whether the native callback is currently set.
        /// </summary>
        private event EventHandler<ClientRegistrationStateChangedEventArgs> EvClientRegistrationStateEventArgs;

        internal event EventHandler<ClientRegistrationStateChangedEventArgs> ClientRegistrationStateEventArgs
        {
            // Example: adding A to an empty list sets the native callback and then adds A; adding
            // B only logs and appends B. Removing A leaves B, so the callback stays set; removing
            // B empties the list and unsets it.
            add
            {
                if (null == EvClientRegistrationStateEventArgs)
                {
                    Log.Error("Tizen.TV.Network.TVConnection", " Registering Callback ");
                    // Runs before the += below, so if this call throws, the handler is never added
                    // and the list stays empty for the next attempt.
                    RegisterClientRegistrationStateChangedEventCb();
                }
                else
                {
                    Log.Error("Tizen.TV.Network.TVConnection", "[Error] Callback already registered please deregister before registering new callback");
                }

                EvClientRegistrationStateEventArgs += value;
            }

            remove
            {
                // The removal has to happen before the null check so that taking away the last
                // handler is what triggers the native unset. Removing a handler that was never
                // added while the list is already empty leaves it null, so the unset call still
                // runs.
                EvClientRegistrationStateEventArgs -= value;

                if (null == EvClientRegistrationStateEventArgs)
                {
                    Log.Error("Tizen.TV.Network.TVConnection", " Deregistering Callback ");
                    UnregisterClientRegistrationStateChangedEventCb();
                }
                else
                {
                    Log.Error("Tizen.TV.Network.TVConnection", "Multiple registrations happened will deregister when all callbacks are deregistered");
                }
            }
        }

        /// <summary>
        /// Held in an instance field so the delegate handed to native code stays reachable for the
        /// lifetime of the singleton rather than only for the duration of the register call.
        /// </summary>
        private Interop.Vdcapi.ClientRegistrationStateChangedCallback EvClientRegistrationStateEventCb;

        private void RegisterClientRegistrationStateChangedEventCb()
        {
            var priviledgeChecker = new PriviledgeChecker(false);
            var callTracker = new CallTracker(System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Translates the native arguments into event args. The ?. reads the list once, so a
            // handler removed concurrently cannot cause a null dereference, and an event that
            // arrives before the += in the add accessor finishes is dropped.
            EvClientRegistrationStateEventCb =
                delegate (int result, IntPtr eventData, IntPtr userData)
                {
                    EvClientRegistrationStateEventArgs?.Invoke(null, new ClientRegistrationStateChangedEventArgs(result, eventData));
                };

            // IntPtr.Zero is passed as user data; the delegate ignores its userData argument and
            // relies on the captured instance instead.
            int ret = Interop.Vdcapi.SetClientRegistrationStateChangedCallback(Tizen.Network.Connection.ConnectionManager.GetConnectionHandle(), EvClientRegistrationStateEventCb, IntPtr.Zero);
            // Any result other than ConnectionError.None is logged with its enum name and handed
            // to the error factory; the console line only reports success or failure.
            if (ret != (int)Tizen.Network.Connection.ConnectionError.None)
            {
                Console.WriteLine("******************************Client Registration fail*****************************");
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to get register client, Error - " + (Tizen.Network.Connection.ConnectionError)ret);
                TVConnectionErrorFactory.ThrowConnectionException(ret);
            }

            else
            {
                Console.WriteLine("******************************Client Registration Success******************************");
            }
        }

        private void UnregisterClientRegistrationStateChangedEventCb()
        {
            var priviledgeChecker = new PriviledgeChecker(false);
            var callTracker = new CallTracker(System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Unsetting needs only the connection handle. The delegate field keeps its old value
            // and is replaced on the next registration.
            int ret = Interop.Vdcapi.UnsetClientRegistrationStateChangedCallback(Tizen.Network.Connection.ConnectionManager.GetConnectionHandle());
            if (ret != (int)Tizen.Network.Connection.ConnectionError.None)
            {
                Console.WriteLine("******************************Client Deregistration fail*****************************");
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to get unregister client, Error - " + (Tizen.Network.Connection.ConnectionError)ret);
                TVConnectionErrorFactory.ThrowConnectionException(ret);
            }
            else
            {
                Console.WriteLine("******************************Client Deregistration Success******************************");
            }
        }

        private event EventHandler<DNSLookupStateChangedEventArgs> EvDNSLookupStateEventArgs;

        /// <summary>
        /// Same first-subscriber and last-subscriber pattern as the client registration event, but
        /// applied to the DNS lookup callback.
        /// </summary>
        internal event EventHandler<DNSLookupStateChangedEventArgs> DNSLookupStateEventArgs
        {
            add
            {
                if (null == EvDNSLookupStateEventArgs)
                {
                    Log.Error("Tizen.TV.Network.TVConnection", " Registering Callback ");
                    RegisterDNSLookupStateChangedEventCb();
                }
                else
                {
                    Log.Error("Tizen.TV.Network.TVConnection", "[Error] Callback already registered please deregister before registering new callback");
                }

                EvDNSLookupStateEventArgs += value;
            }

            remove
            {
                EvDNSLookupStateEventArgs -= value;

                if (null == EvDNSLookupStateEventArgs)
                {
                    Log.Error("Tizen.TV.Network.TVConnection", " Deregistering Callback ");
                    UnregisterDNSLookupStateChangedEventCb();
                }
                else
                {
                    Log.Error("Tizen.TV.Network.TVConnection", "Multiple registrations happened will deregister when all callbacks are deregistered");
                }
            }
        }

        private Interop.Vdcapi.DNSLookupStateChangedCallback EvDNSLookupStateEventCb;

        private void RegisterDNSLookupStateChangedEventCb()
        {
            var priviledgeChecker = new PriviledgeChecker(false);
            var callTracker = new CallTracker(System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Native code reports two integers, error and result, and both are forwarded unchanged
            // into the event args.
            EvDNSLookupStateEventCb =
                                  delegate (int error, int result, IntPtr userData)
                                  {
                                      EvDNSLookupStateEventArgs?.Invoke(null, new DNSLookupStateChangedEventArgs(error, result));
                                  };
            // An error code is logged, and thrown through the factory, in the same way as the
            // client registration path.
            int ret = Interop.Vdcapi.SetDNSLookupStateChangedCallback(Tizen.Network.Connection.ConnectionManager.GetConnectionHandle(), EvDNSLookupStateEventCb, IntPtr.Zero);
            if (ret != (int)Tizen.Network.Connection.ConnectionError.None)
            {
                Console.WriteLine("******************************DNS Lookup fail*****************************");
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to get DNS Lookup, Error - " + (Tizen.Network.Connection.ConnectionError)ret);
                TVConnectionErrorFactory.ThrowConnectionException(ret);
            }
            else
            {
                Console.WriteLine("******************************DNS Lookup Success******************************");
            }
        }

        private void UnregisterDNSLookupStateChangedEventCb()
        {
            var priviledgeChecker = new PriviledgeChecker(false);
            var callTracker = new CallTracker(System.Reflection.MethodBase.GetCurrentMethod().Name);
            int ret = Interop.Vdcapi.UnsetDNSLookupStateChangedCallback(Tizen.Network.Connection.ConnectionManager.GetConnectionHandle());
            if (ret != (int)Tizen.Network.Connection.ConnectionError.None)
            {
                Console.WriteLine("******************************DNS Lookup Deregistration fail*****************************");
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to get DNS Lookup, Error - " + (Tizen.Network.Connection.ConnectionError)ret);
                TVConnectionErrorFactory.ThrowConnectionException(ret);
            }
            else
            {
                Console.WriteLine("******************************DNS Lookup Deregistration Success******************************");
            }
        }

        private event EventHandler<IsOnlineAsyncStateChangedEventArgs> EvIsOnlineAsyncStateEventArgs;

        internal event EventHandler<IsOnlineAsyncStateChangedEventArgs> IsOnlineAsyncStateEventArgs
        {
            // Unlike the other events, this accessor calls the native registration on every add,
            // not only the first. Each call replaces the stored delegate, which then raises the
            // whole handler list.
            add
            {
                if (EvIsOnlineAsyncStateEventArgs == null)
                {
                    Log.Error("Tizen.TV.Network.TVConnection", " Registering Callback ()");
                }
                else
                {
                    Log.Error("Tizen.TV.Network.TVConnection", "Callback already registered please deregister before registering new callback but still registering callback");
                }

                RegisterIsOnlineAsyncStateChangedEventCb();
                EvIsOnlineAsyncStateEventArgs += value;
            }

            remove
            {
                // Removing from an empty list does nothing beyond logging, so the native unset is
                // skipped when nothing is subscribed.
                if (EvIsOnlineAsyncStateEventArgs == null)
                {
                    Log.Error("Tizen.TV.Network.TVConnection", "No callback already registered ignoring deregistration ()");
                }
                else
                {
                    EvIsOnlineAsyncStateEventArgs -= value;
                    if (EvIsOnlineAsyncStateEventArgs == null)
                    {
                        Log.Error("Tizen.TV.Network.TVConnection", " Deregistering Callback ()");
                        UnregisterIsOnlineAsyncStateChangedEventCb();
                    }
                    else
                    {
                        Log.Error("Tizen.TV.Network.TVConnection", "Multiple registrations happened ");
                    }
                }
            }
        }

        /// <summary>
        /// Overwritten on each add, so only the delegate from the most recent registration is kept
        /// reachable through this field.
        /// </summary>
        Interop.Vdcapi.IsOnlineAsyncStateChangedCallback EvIsOnlineAsyncStateEventCb;

        private void RegisterIsOnlineAsyncStateChangedEventCb()
        {
            var priviledgeChecker = new PriviledgeChecker(false);
            var callTracker = new CallTracker(System.Reflection.MethodBase.GetCurrentMethod().Name);
            EvIsOnlineAsyncStateEventCb =
            delegate (int result, IntPtr userData)
            {
                // Logs each received result before raising the event. When no handler is attached,
                // the callback is ignored.
                if (null != EvIsOnlineAsyncStateEventArgs)
                {
                    Log.Error("Tizen.TV.Network.TVConnection", "EvIsOnlineAsyncStateEventCb Callback received " + result);
                    EvIsOnlineAsyncStateEventArgs?.Invoke(null, new IsOnlineAsyncStateChangedEventArgs(result));
                }
            };
            int ret = Interop.Vdcapi.SetIsOnlineAsyncStateChangedCallback(Tizen.Network.Connection.ConnectionManager.GetConnectionHandle(), EvIsOnlineAsyncStateEventCb, IntPtr.Zero);
            // Checking the result is delegated to WifiAPIsImpl's shared helper, instead of the
            // inline logging used by the client registration and DNS paths.
            WifiAPIsImpl.ReturnCheckForRegistration(ret);
        }

        private void UnregisterIsOnlineAsyncStateChangedEventCb()
        {
            var priviledgeChecker = new PriviledgeChecker(false);
            var callTracker = new CallTracker(System.Reflection.MethodBase.GetCurrentMethod().Name);
            int ret = Interop.Vdcapi.UnsetIsOnlineAsyncStateChangedCallback(Tizen.Network.Connection.ConnectionManager.GetConnectionHandle());
            WifiAPIsImpl.ReturnCheckForDeregistration(ret);
        }

        private event EventHandler<IsOnlineIPV6AsyncStateChangedEventArgs> EvIsOnlineIPV6AsyncStateEventArgs;

        internal event EventHandler<IsOnlineIPV6AsyncStateChangedEventArgs> IsOnlineIPV6AsyncStateEventArgs
        {
            // Follows the first-subscriber and last-subscriber pattern, so repeated adds do not
            // repeat the native IPv6 registration.
            add
            {
                if (null == EvIsOnlineIPV6AsyncStateEventArgs)
                {
                    Log.Error("Tizen.TV.Network.TVConnection", " Registering Callback ");
                    RegisterIsOnlineIPV6AsyncStateChangedEventCb();
                }
                else
                {
                    Log.Error("Tizen.TV.Network.TVConnection", "[Error] Callback already registered please deregister before registering new callback");
                }

                EvIsOnlineIPV6AsyncStateEventArgs += value;
            }

            remove
            {
                EvIsOnlineIPV6AsyncStateEventArgs -= value;

                if (null == EvIsOnlineIPV6AsyncStateEventArgs)
                {
                    Log.Error("Tizen.TV.Network.TVConnection", " Deregistering Callback ");
                    UnregisterIsOnlineIPV6AsyncStateChangedEventCb();
                }
                else
                {
                    Log.Error("Tizen.TV.Network.TVConnection", "Multiple registrations happened will deregister when all callbacks are deregistered");
                }
            }
        }

        Interop.Vdcapi.IsOnlineIPV6AsyncStateChangedCallback EvIsOnlineIPV6AsyncStateEventCb;

        private void RegisterIsOnlineIPV6AsyncStateChangedEventCb()
        {
            var priviledgeChecker = new PriviledgeChecker(false);
            var callTracker = new CallTracker(System.Reflection.MethodBase.GetCurrentMethod().Name);
            EvIsOnlineIPV6AsyncStateEventCb =
            delegate (int result, IntPtr userData)
            {
                if (null != EvIsOnlineIPV6AsyncStateEventArgs)
                {
                    EvIsOnlineIPV6AsyncStateEventArgs?.Invoke(null, new IsOnlineIPV6AsyncStateChangedEventArgs(result));
                }
            };
            int ret = Interop.Vdcapi.SetIsOnlineIPV6AsyncStateChangedCallback(Tizen.Network.Connection.ConnectionManager.GetConnectionHandle(), EvIsOnlineIPV6AsyncStateEventCb, IntPtr.Zero);
            WifiAPIsImpl.ReturnCheckForRegistration(ret);
        }

        private void UnregisterIsOnlineIPV6AsyncStateChangedEventCb()
        {
            var priviledgeChecker = new PriviledgeChecker(false);
            var callTracker = new CallTracker(System.Reflection.MethodBase.GetCurrentMethod().Name);
            int ret = Interop.Vdcapi.UnsetIsOnlineIPV6AsyncStateChangedCallback(Tizen.Network.Connection.ConnectionManager.GetConnectionHandle());
            // The same shared helper checks the result for deregistration as well.
            WifiAPIsImpl.ReturnCheckForDeregistration(ret);
        }

        private event EventHandler<TcpSynStateChangedEventArgs> EvTcpSynStateEventArgs;

        internal event EventHandler<TcpSynStateChangedEventArgs> TcpSynStateEventArgs
        {
            // Registering here starts a native TCP SYN probe whose target is fixed inside
            // RegisterTcpSynStateChangedEventCb, so subscribers cannot choose the host, port or
            // timeout.
            add
            {
                if (null == EvTcpSynStateEventArgs)
                {
                    Log.Error("Tizen.TV.Network.TVConnection", " Registering Callback ");
                    RegisterTcpSynStateChangedEventCb();
                }
                else
                {
                    Log.Error("Tizen.TV.Network.TVConnection", "[Error] Callback already registered please deregister before registering new callback");
                }

                EvTcpSynStateEventArgs += value;
            }

            remove
            {
                EvTcpSynStateEventArgs -= value;

                if (null == EvTcpSynStateEventArgs)
                {
                    Log.Error("Tizen.TV.Network.TVConnection", " Deregistering Callback ");
                    UnregisterTcpSynStateChangedEventCb();
                }
                else
                {
                    Log.Error("Tizen.TV.Network.TVConnection", "Multiple registrations happened will deregister when all callbacks are deregistered");
                }
            }
        }

        private Interop.Vdcapi.TcpSynStateChangedCallback EvTcpSynStateEventCb;

        private void RegisterTcpSynStateChangedEventCb()
        {
            var priviledgeChecker = new PriviledgeChecker(false);
            var callTracker = new CallTracker(System.Reflection.MethodBase.GetCurrentMethod().Name);
            TcpSynUserData userdataTemp = null;
            // The native callback type supplies a TcpSynUserData object rather than an IntPtr as
            // its second argument. Only the result is forwarded to subscribers.
            EvTcpSynStateEventCb =
            delegate (int result, TcpSynUserData userData)
            {
                if (null != EvTcpSynStateEventArgs)
                {
                    EvTcpSynStateEventArgs?.Invoke(null, new TcpSynStateChangedEventArgs(result));
                }
                userdataTemp = userData;
            };

            string _svrIP = "www.google.com";
            int _timeout = 10;
            int _portNum = 80;

            // Unlike the other set calls, this one also carries the probe host, timeout and port,
            // ahead of the callback and the IntPtr.Zero user data.
            int ret = Interop.Vdcapi.SetTcpSynStateChangedCallback(Tizen.Network.Connection.ConnectionManager.GetConnectionHandle(), _svrIP, _timeout, _portNum, EvTcpSynStateEventCb, IntPtr.Zero);
            WifiAPIsImpl.ReturnCheckForRegistration(ret);
        }

        private void UnregisterTcpSynStateChangedEventCb()
        {
            var priviledgeChecker = new PriviledgeChecker(false);
            var callTracker = new CallTracker(System.Reflection.MethodBase.GetCurrentMethod().Name);
            int ret = Interop.Vdcapi.UnsetTcpSynStateChangedCallback(Tizen.Network.Connection.ConnectionManager.GetConnectionHandle());
            WifiAPIsImpl.ReturnCheckForDeregistration(ret);
        }

        /// <summary>
        /// The managed parameters come in the order (dNS, addressFamily), but the native call takes
        /// the address family first and the DNS string last.
        /// </summary>
        internal int NetworkChangeDNS(string dNS, int addressFamily)
        {
            return Interop.Vdcapi.NetworkChangeDNS(Tizen.Network.Connection.ConnectionManager.GetConnectionHandle(), addressFamily, dNS);
        }

        internal int RestoreDNSServer()
        {
            return Interop.Vdcapi.RestoreDNSServer(Tizen.Network.Connection.ConnectionManager.GetConnectionHandle());
        }

        /// <summary>
        /// The native call writes the check outcome into result. The returned int is a separate
        /// error code, and the caller must test it before trusting result.
        /// </summary>
        internal int CheckHTTP(string url, string keyword, string requestHeader, ref int result)
        {
            return Interop.Vdcapi.CheckHTTP(Tizen.Network.Connection.ConnectionManager.GetConnectionHandle(), url, keyword, requestHeader, ref result);
        }

        internal int SetArpIntervalForCheckGateway(int arpInterval)
        {
            return Interop.Vdcapi.SetArpIntervalForCheckGateway(Tizen.Network.Connection.ConnectionManager.GetConnectionHandle(), arpInterval);
        }

        /// <summary>
        /// arpInterval is filled in by the native call. On failure its value is whatever native
        /// code left in it, and the caller must check the return code first.
        /// </summary>
        internal int GetArpIntervalForCheckGateway(ref int arpInterval)
        {
            return Interop.Vdcapi.GetArpIntervalForCheckGateway(Tizen.Network.Connection.ConnectionManager.GetConnectionHandle(), ref arpInterval);
        }

        internal int SetVendorName(string vendor)
        {
            return Interop.Vdcapi.SetVendorName(Tizen.Network.Connection.ConnectionManager.GetConnectionHandle(), vendor);
        }

        /// <summary>
        /// Returns the error code, and data receives the vendor string. The extra false argument is
        /// passed through as a fixed value.
        /// </summary>
        internal int GetVendorName(out string data)
        {
            return Interop.Vdcapi.GetVendorName(Tizen.Network.Connection.ConnectionManager.GetConnectionHandle(), out data, false);
        }

        /// <summary>
        /// This call and the Util calls below take no connection handle. They pass their argument
        /// straight to Vdcapi and return its code without logging or checking it.
        /// </summary>
        internal int SetVDPrint(bool flag)
        {
            return Interop.Vdcapi.SetVDPrint(flag);
        }

        internal int UtilSetSTSMode(bool mode)
        {
            return Interop.Vdcapi.UtilSetSTSMode(mode);
        }

        internal int UtilSetWakeOnMobileMode(bool mode)
        {
            return Interop.Vdcapi.UtilSetWakeOnMobileMode(mode);
        }

        internal int UtilSetNTPTimeServer(string address)
        {
            return Interop.Vdcapi.UtilSetNTPTimeServer(address);
        }

        internal int UtilSetUseNTP(bool use)
        {
            return Interop.Vdcapi.UtilSetUseNTP(use);
        }

        /// <summary>
        /// mode is written by the native call, so its value is meaningful only when the returned
        /// code indicates success.
        /// </summary>
        internal int UtilGetWakeOnMobileMode(ref int mode)
        {
            return Interop.Vdcapi.UtilGetWakeOnMobileMode(ref mode);
        }

        internal int UtilRunEUWirelessRegulationTestMode(string options)
        {
            return Interop.Vdcapi.UtilRunEUWirelessRegulationTestMode(options);
        }

        internal int UtilResetNetworkSettingInfo()
        {
            return Interop.Vdcapi.UtilResetNetworkSettingInfo();
        }

        internal int UtilSetWowFilterSourceIP(string ip)
        {
            return Interop.Vdcapi.UtilSetWowFilterSourceIP(ip);
        }

        /// <summary>
        /// SaveNetworkInfo and RestoreNetworkInfo are separate native calls with no arguments.
        /// Nothing in this class enforces calling them in any order.
        /// </summary>
        internal int SaveNetworkInfo()
        {
            return Interop.Vdcapi.SaveNetworkInfo();
        }

        internal int RestoreNetworkInfo()
        {
            return Interop.Vdcapi.RestoreNetworkInfo();
        }
        /// <summary>
        /// The only way to reach the singleton. The constructor is never called anywhere else in
        /// this file.
        /// </summary>
        internal static NetworkAPIsImpl Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Finalizer path: calls Dispose(false), so only the disposed flag is affected. Native
        /// callbacks are unset only by removing event handlers, not here.
        /// </summary>
        ~NetworkAPIsImpl()
        {
            Dispose(false);
        }

        /// <summary>
        /// dispose
        /// </summary>
        public void Dispose()
        {
            // Suppressing finalization after Dispose(true) prevents the finalizer from running
            // Dispose(false) a second time.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// check disposed ot not
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// disposeing
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls, including one from the finalizer after an explicit
            // Dispose, return without doing anything.
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
            }

            // Set on both the disposing and finalizing paths. Nothing else in the class reads this
            // flag, so events and native calls keep working after disposal.
            disposed = true;
        }
    }
}
