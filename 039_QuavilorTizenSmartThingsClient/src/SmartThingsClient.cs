using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Quavilor.Tizen.SmartThings.Client
{
    using Tizen = global::Tizen;

    /// <summary>
    /// This class provides the C# interfaces for the SmartThings Client  features.
    /// It includes interfaces to connect or disconnect with the SmartThings Client, get the list of devices and interact with them, get the scenes, execute the scene, get the devices or groups data.
    /// </summary>
    public class SmartThingsClient : IDisposable
    {
        internal const string TAG = SmartThingsClientLog.LOG_TAG;
        /// <summary>
        /// Zero until ConnectAsync obtains a handle from native Connect. It is reset to zero when
        /// the connection callback reports any status other than Connected.
        /// </summary>
        private IntPtr _handle = IntPtr.Zero;
        /// <summary>
        /// True only while a ConnectAsync call is waiting for its first connection callback.
        /// </summary>
        private bool _needTask = false;
        /// <summary>
        /// This makes repeated Dispose calls return immediately.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// Created in ConnectAsync and set to null when the connection drops. The device, group,
        /// scene and subgroup queries all depend on it being set.
        /// </summary>
        private InstanceManager Instance;
        /// <summary>
        /// Delegates passed to native code are kept in fields so the garbage collector cannot
        /// reclaim them while native code still holds the function pointer. A collected delegate
        /// would crash on the next native callback.
        /// </summary>
        private Interop.SmartThingsClient.ConnectionStateCallBack _connectionStatusCallback = null;
        private Interop.SmartThingsClient.SignInStateChangedCallBack _signInStateChangedCallback =null;
        private Interop.SmartThingsClient.UIMetadataUpdatedCallBack _uiMetadataUpdatedCallback = null;
        private Interop.SmartThingsClient.NotificationReceivedCallback _notificationReceivedCallback = null;
        private Interop.SmartThingsClient.ActivateSHPMigrationCallback _activateSHPMigrationCallback = null;
        private Interop.SmartThingsClient.SHPDevicePeerTokenCallback _shpDevicePeerTokenCallback = null;
        private Interop.SmartThingsClient.ThirdPartyNotificationCallback _thirdPartyNotificationCallback = null;
        private Interop.SmartThingsClient.FileCallback _receivedFileCallback = null;
        private Interop.SmartThingsClient.AccessoryListCallback _accessoryListCallback = null;
        //SmartThingsClient Event handler list 
        private event EventHandler<SignInStatusEventArgs> _signInStatusChanged = null;
        private event EventHandler<UIMetadataEventArgs> _uiMetadataUpdated = null;
        private event EventHandler<NotificationEventArgs> _notificationReceived = null;
        private event EventHandler<ActivateSHPMigrationEventArgs> _activateSHPMigration = null;
        private event EventHandler<SHPDevicePeerTokenEventArgs> _shpDevicePeerToken = null;
        private event EventHandler<ThirdPartyNotificationEventArgs> _thirdPartyNotification = null;
        private event EventHandler<FileEventArgs> _receivedFile = null;
        /// <summary>
        /// Creates a SmartThingsClient instance.
        /// </summary>
        /// <since_tizen>6</since_tizen>
        public SmartThingsClient()
        {
            Tizen.Log.Debug(SmartThingsClientLog.LOG_TAG, "SmartThingsClient Constructor " );
        }

        /// <summary>
        /// Connect event notifier, which indicates that the SmartThings Client connection is changed.
        /// </summary>
        /// <since_tizen>6</since_tizen>
        public event EventHandler<ConnectionStatusEventArgs> ConnectionChanged;

        /// <summary>
        /// SmartThingsClient Event notifier.
        /// </summary>
        /// <since_tizen>6</since_tizen>
        public event EventHandler<SmartThingsClientEventArgs> SmartThingsClientEvent;

        /// <summary>
        /// Sign-in status changed by user action event.
        /// </summary>
        /// <since_tizen>6</since_tizen>
        public event EventHandler<SignInStatusEventArgs> SignInStatusChanged
        {
            add
            {
                // Each add installs a new native callback that replaces the previous one. That
                // callback fans out to every handler in _signInStatusChanged, so all subscribers
                // still receive it.
                _signInStateChangedCallback = (isSignedIn, userData) =>
                {
                    SignInStatusEventArgs eventArgs = new SignInStatusEventArgs();
                    eventArgs.IsSignedIn = isSignedIn;
                    // The cached sign-in flag follows the latest callback, so it matches the last
                    // pushed state between reads of IsSignedIn.
                    _IsSignedIn = isSignedIn;

                    // On sign-out, the devices, groups and scenes held by Instance are dropped.
                    // This stops queries from returning the previous account's data.
                    if (!isSignedIn && Instance != null)
                    {
                        //Clear Instance Information
                        Instance.RemoveAllDevices();
                        Instance.RemoveAllGroups();
                        Instance.RemoveAllScenes();
                    }

                    // All events in this class are raised with a null sender.
                    _signInStatusChanged?.Invoke(null, eventArgs);
                };
                // The native callback is registered before the handler is added. If registration
                // fails, the exception leaves the subscriber list unchanged.
                int ret = Interop.SmartThingsClient.SetSignInStateChangeCB(_handle, _signInStateChangedCallback, IntPtr.Zero);

                if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
                {
                    Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to set sign-in state changed callback");
                    throw SmartThingsClientError.GetException(ret);
                }

                _signInStatusChanged += value;
            }

            remove
            {
                _signInStatusChanged -= value;
                if (_signInStatusChanged != null)
                {
                    return;
                }
                _signInStateChangedCallback = null;

                int ret = Interop.SmartThingsClient.UnsetSignInStateChangeCB(_handle);

                if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
                {
                    Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to unset sign-in state changed callback");
                    throw SmartThingsClientError.GetException(ret);
                }
            }
        }

        /// <summary>
        /// UI Metadata updated event.
        /// </summary>
        /// <since_tizen>6</since_tizen>
        public event EventHandler<UIMetadataEventArgs> UIMetadataChanged
        {
            add
            {
                _uiMetadataUpdatedCallback = (vid, uiMetadata, userData) =>
                {
                    UIMetadataEventArgs eventArgs = new UIMetadataEventArgs();
                    eventArgs.Vid = vid;
                    eventArgs.UIMetadata = uiMetadata;

                    _uiMetadataUpdated?.Invoke(null, eventArgs);
                };

                // Registration comes first, for the same reason as in SignInStatusChanged: a
                // native failure throws before the handler is added.
                int ret = Interop.SmartThingsClient.SetUIMetadataUpdatedCB(_handle, _uiMetadataUpdatedCallback, IntPtr.Zero);

                if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
                {
                    Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to set UI Metadata updated callback");
                    throw SmartThingsClientError.GetException(ret);
                }

                _uiMetadataUpdated += value;
            }

            remove
            {
                _uiMetadataUpdated -= value;
                if (_uiMetadataUpdated != null)
                {
                    return;
                }
                _uiMetadataUpdatedCallback = null;

                int ret = Interop.SmartThingsClient.UnsetUIMetadataUpdatedCB(_handle);

                if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
                {
                    Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to unset UI Metadata updated callback");
                    throw SmartThingsClientError.GetException(ret);
                }
            }
        }

        /// <summary>
        /// When a notification is received from Third Party Cloud, Notification received callback will be invoked.
        /// </summary>
        /// <since_tizen>6</since_tizen>
        public event EventHandler<NotificationEventArgs> NotificationReceived
        {
            add
            {
                _notificationReceivedCallback = (deviceId, resUri, rcsRep, userData) =>
                {
                    NotificationEventArgs eventArgs = new NotificationEventArgs();
                    eventArgs.DeviceId = deviceId;
                    eventArgs.ResourceUri = resUri;
                    eventArgs.ResourceRep = rcsRep;

                    _notificationReceived?.Invoke(null, eventArgs);
                };
                // Registration comes first, so a native failure throws before the handler is
                // added.
                int ret = Interop.SmartThingsClient.SetNotificationCB(_handle, _notificationReceivedCallback, IntPtr.Zero);

                if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
                {
                    Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to set Notification Received callback");
                    throw SmartThingsClientError.GetException(ret);
                }

                _notificationReceived += value;
            }

            remove
            {
                _notificationReceived -= value;
                if (_notificationReceived != null)
                {
                    return;
                }
                _notificationReceivedCallback = null;

                int ret = Interop.SmartThingsClient.UnsetNotificationCB(_handle);

                if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
                {
                    Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to unset Notification Received callback");
                    throw SmartThingsClientError.GetException(ret);
                }
            }
        }

        /// <summary>
        /// When SmartThings Cloud receives notification of SHP Migration completion from the Quavilor TV, SHP Migration event will be invoked.
        /// </summary>
        /// <since_tizen>6</since_tizen>
        public event EventHandler<ActivateSHPMigrationEventArgs> SHPMigrationChanged
        {
            add
            {
                _activateSHPMigrationCallback = (result, userData) =>
                {
                    ActivateSHPMigrationEventArgs eventArgs = new ActivateSHPMigrationEventArgs();
                    eventArgs.Result = result;

                    _activateSHPMigration?.Invoke(null, eventArgs);
                };
                // Subscribing is what starts the native SHP migration. The handler is added only
                // if that call succeeds.
                int ret = Interop.SmartThingsClient.ActivateSHPMigration(_handle, _activateSHPMigrationCallback, IntPtr.Zero);

                if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
                {
                    Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to activate SHP Migration");
                    throw SmartThingsClientError.GetException(ret);
                }

                _activateSHPMigration += value;
            }

            remove
            {
                _activateSHPMigration -= value;
            }
        }

        /// <summary>
        /// When Tizen Wearable retrieves this token from the SmartThings Cloud, SHP Device PeerToken Received event will be invoked.
        /// </summary>
        /// <since_tizen>6</since_tizen>
        public event EventHandler<SHPDevicePeerTokenEventArgs> SHPDevicePeerTokenReceived
        {
            add
            {
                // Subscribing only stores the handler. The native callback is installed by
                // GetSHPDevicePeerToken, so subscribe before calling it, or the result is raised
                // with no listener.
                _shpDevicePeerToken += value;
            }

            remove
            {
                _shpDevicePeerToken -= value;
            }
        }

        /// <summary>
        /// This API registers a notification handle to notify a Tizen device when the domain starts using the SmartThings Notification service.
        /// </summary>
        /// <since_tizen>6</since_tizen>
        public event EventHandler<ThirdPartyNotificationEventArgs> ThirdPartyNotificationChanged
        {
            add
            {
                // Subscribing only stores the handler. The native callback is installed by
                // SetThirdPartyNotification, so subscribe before calling it to receive the
                // registration result.
                _thirdPartyNotification += value;
            }

            remove
            {
                _thirdPartyNotification -= value;
            }
        }

        /// <summary>
        /// When a file-transfer is completed at the OCF framework level, file received event will be invoked.
        /// </summary>
        /// <since_tizen>6</since_tizen>
        public event EventHandler<FileEventArgs> FileReceived
        {
            add
            {
                // Subscribing only stores the handler. The native callback is installed by
                // GetFiles, so subscribe before calling it. The InvalidOCFDeviceID path in
                // GetFiles also raises this event synchronously.
                _receivedFile += value;
            }

            remove
            {
                _receivedFile -= value;
            }
        }

        /// <summary>
        /// Indicates whether the user has signed-in on Tizen device or not.
        /// It is only available when the application calls ConnectAsync() for registering event handlers.
        /// </summary>
        /// <enum cref="None" ></enum> will be throw when SmartThingsClient connection is failed
        /// <since_tizen>6</since_tizen>
        /// <returns>True, if the user has signed-in on Tizen device. Otherwise, False.</returns>
        public bool IsSignedIn
        {
            get
            {
                // Each read asks native code for the current state and refreshes the cached
                // _IsSignedIn, which the sign-in callback also writes.
                int ret = Interop.SmartThingsClient.IsSignedIn(_handle, out _IsSignedIn);

                if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
                {
                    Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to get sign-in status");
                    throw SmartThingsClientError.GetException(ret);
                }
                return _IsSignedIn;
            }
        }
        /// <summary>
        /// This is written both by the IsSignedIn getter and by the sign-in state callback.
        /// </summary>
        private bool _IsSignedIn;


        /// <summary>
        /// Access Token that is used to sign-in with SmartThings account.
        /// </summary>
        /// <since_tizen>6</since_tizen>
        /// <enum cref="None" ></enum> will be throw when SmartThingsClient connection is failed
        public string AccessToken
        {
            get
            {
                // The initial value is always overwritten by the out parameter. Native failures
                // throw instead of returning it.
                string AccessToken = "";

                int ret = Interop.SmartThingsClient.GetAccessToken(_handle, out AccessToken);

                if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
                {
                    Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to get access token");
                    throw SmartThingsClientError.GetException(ret);
                }
                return AccessToken;
            }
        }

        /// <summary>
        /// ID associated with the Tizen device and SmartThings account.
        /// </summary>
        /// <since_tizen>6</since_tizen>
        /// <enum cref="None" ></enum> will be throw when SmartThingsClient connection is failed
        public string DeviceId
        {
            get
            {
                string deviceId = "";
                int ret = Interop.SmartThingsClient.GetDeviceId(_handle, out deviceId);

                if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
                {
                    Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to get device id");
                    throw SmartThingsClientError.GetException(ret);
                }
                return deviceId;
            }
        }

        /// <summary>
        /// ID associated with the login account that is used by Tizen device.
        /// </summary>
        /// <since_tizen>6</since_tizen>
        /// <enum cref="None" ></enum> will be throw when SmartThingsClient connection is failed
        public string ConnectedUserId
        {
            get
            {
                string connectedUserId = "";

                int ret = Interop.SmartThingsClient.GetConnectedUserId(_handle, out connectedUserId);

                if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
                {
                    Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to get connected user id");
                    throw SmartThingsClientError.GetException(ret);
                }
                return connectedUserId;
            }
        }

        /// <summary>
        /// Latest state of connection between Tizen device and SmartThings Cloud
        /// </summary>
        /// <since_tizen>6</since_tizen>
        /// <enum cref="None" ></enum> will be throw when SmartThingsClient connection is failed
        public ClientState ClientState
        {
            get
            {
                int state = 0;

                int ret = Interop.SmartThingsClient.GetClientState(_handle, out state);

                if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
                {
                    Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to get client state");
                    throw SmartThingsClientError.GetException(ret);
                }
                // The native int is cast directly to ClientState, and values outside the enum are
                // passed through without a check.
                return (ClientState)state;
            }
        }

        /// <summary>
        /// This API connects the application to the SmartThings Client and receives the connection result from SmartThings Client.
        /// To run this API, the application must have privilege for creating devices exported by other domains
        /// (http://tizen.org/privilege/datasharing.write) in order to create independent data in the OCF framework.
        /// </summary>
        /// <remarks>
        /// When Connect API is changed by any reason or unconnected to Smart Client, event will be updated. <see cref="ConnectionChanged"/>
        /// </remarks>
        /// <since_tizen>6</since_tizen>
        /// <exception cref="SmartThingsClientError.SmartThingsClientErrorCode.InvalidParameter">When given parameter is invalid</exception>
        /// <exception cref="SmartThingsClientError.SmartThingsClientErrorCode.PrivilegeRequired">When missing privilege for API</exception>
        /// <exception cref="SmartThingsClientError.SmartThingsClientErrorCode.AlreadyProgress">When Connect is already in progress</exception>
        /// <exception cref="SmartThingsClientError.SmartThingsClientErrorCode.Offline">When SmartThings Client is offline</exception>
        /// <exception cref="SmartThingsClientError.SmartThingsClientErrorCode.OutOfMemory">When SmartThings Client is out of memory</exception>
        /// <exception cref="SmartThingsClientError.SmartThingsClientErrorCode.SmartThingsCloudServiceError">When SmartThings Cloud Server is failed</exception>
        /// <exception cref="SmartThingsClientError.SmartThingsClientErrorCode.OperationFailed">When internal operation is failed</exception>
        /// <returns>A task that represents the asynchronous Connect operation</returns>
        public async Task<ConnectionStatus> ConnectAsync()
        {
            Tizen.Log.Info(SmartThingsClientLog.LOG_TAG, "SmartThings Client Connect called " );

            // TaskCompletionSource
            var tcs = new TaskCompletionSource<ConnectionStatus>();

            _connectionStatusCallback = (result, connectionStatus, userData) =>
            {
                ConnectionStatusEventArgs eventArgs = new ConnectionStatusEventArgs();
                // The native status int is cast directly to ConnectionStatus. ConnectionChanged
                // reports whatever value native code sends.
                eventArgs.Status = (ConnectionStatus)connectionStatus;
                Tizen.Log.Info(SmartThingsClientLog.LOG_TAG, "######### Receive Connection Callback _needTask : " + _needTask.ToString() + " : " + connectionStatus.ToString() + " ##########");

                // A nonzero result is a connection error, which is reported separately from the
                // status value.
                if (result != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
                {
                    Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to Connect : " + result);

                    // _needTask is true only while ConnectAsync is still waiting. It is cleared
                    // before the task is completed, so later status changes raise
                    // ConnectionChanged only. Completing the same TaskCompletionSource a second
                    // time would throw InvalidOperationException.
                    if (_needTask)
                    {
                        _needTask = false;
                        // After the task is faulted, execution continues, so ConnectionChanged is
                        // still raised and the status branches below still run. _needTask is
                        // already false by then, so the task cannot be completed again.
                        tcs?.SetException(SmartThingsClientError.GetException(result));
                    }
                    else
                    {
                        Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Connection error after connect : " + result);
                    }
                }

                // ConnectionChanged is raised for every status, after any failure has been
                // reported and before the connected-state handling.
                ConnectionChanged?.Invoke(null, eventArgs);

                // Only the Connected status wires InstanceManager events to SmartThingsClientEvent
                // and completes the pending task with a result.
                if (connectionStatus == (int)ConnectionStatus.Connected)
                {
                    // Connected can come while the native Connect call is still running, before
                    // ConnectAsync has created the Instance; it is created here then.
                    if (Instance == null && _needTask)
                    {
                        Instance = new InstanceManager(_handle);
                    }
                    RegisterEvent();
                    if (_needTask)
                    {
                        _needTask = false;
                        tcs?.SetResult((ConnectionStatus)connectionStatus);
                    }
                }
                else
                {
                    // Any status other than Connected drops the handle and the cached data and
                    // sets Instance to null. Only ConnectAsync creates a new InstanceManager, so
                    // device, group and scene queries need a fresh connect after this.
                    _handle = IntPtr.Zero;
                    Instance?.Clear();
                    Instance = null;
                    if (_needTask)
                    {
                        _needTask = false;
                        tcs?.SetException(SmartThingsClientError.GetException((int)SmartThingsClientError.SmartThingsClientErrorCode.OperationFailed));
                    }
                }

            };

            try
            {
                // This is set before the native Connect call because the status callback can fire
                // as soon as Connect has registered it.
                _needTask = true;

                int ret = Interop.SmartThingsClient.Connect(out _handle, _connectionStatusCallback, IntPtr.Zero);

                if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
                {
                    Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to Connect");
                    throw SmartThingsClientError.GetException(ret);
                }

                // The InstanceManager is bound to the handle that the native Connect has just
                // written into _handle, so it has to be created after that call returns, unless
                // the connection callback has already reported Connected and created it.
                if (_needTask)
                {
                    Instance = new InstanceManager(_handle);
                }

                // ConfigureAwait(false) lets the continuation run on whatever thread completes the
                // task. This does not require the caller's synchronization context.
                await tcs.Task.ConfigureAwait(false);

                tcs.Task.Wait();

                return tcs.Task.Result;
            }
            catch (Exception e)
            {
                Tizen.Log.Debug(SmartThingsClientLog.LOG_TAG, e.Message);
                throw;
            }
        }

        /// <summary>
        /// Disconnects the application from the SmartThings Client.
        /// </summary>
        ///<exception cref="SmartThingsClientError.SmartThingsClientErrorCode.OutOfMemory">When SmartThings Client out of Memory</exception>
        ///<exception cref="SmartThingsClientError.SmartThingsClientErrorCode.OperationFailed">When internal operation is failed</exception>
        /// <remarks>
        /// When Connect API is changed by any reason or unconnected to Smart Client, event will be updated. <see cref="ConnectionChanged"/>
        /// </remarks>
        /// <since_tizen>6</since_tizen>
        public void Disconnect()
        {
            // Disconnect uses the current handle, which is zero when no connection exists or after
            // the connection has dropped.
            Tizen.Log.Info(SmartThingsClientLog.LOG_TAG, "Disconnect called " );

            // Errors from native Disconnect are thrown. The handle and the cached data are reset
            // by the connection callback when it reports the new status, not here.
            int ret = Interop.SmartThingsClient.Disconnect(_handle);

            if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
            {
                Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to Disconnect");
                throw SmartThingsClientError.GetException(ret);
            }
        }

        /// <summary>
        /// This API gets the custom device information which is created by a third-party application on a OCF framework.
        /// </summary>
        /// <enum cref="None" ></enum> will be throw when SmartThingsClient connection is failed
        /// <remarks>
        /// If the third-party application detects the device information is change, you should be re-call the GetDevices API to update device information.
        /// </remarks>
        /// <since_tizen>6</since_tizen>
        /// <returns>Devices list</returns>
        public IEnumerable<Device> GetDevices()
        {
            // Precondition: ConnectAsync has completed with Connected, because Instance exists
            // only from then until the connection drops.
            return Instance.GetDevices();
        }

        /// <summary>
        /// This API gets the custom device information which is created by a third-party application on the OCF framework by specifying the device id.
        /// </summary>
        /// <enum cref="None" ></enum> will be throw when SmartThingsClient connection is failed
        /// <remarks>
        /// If the third-party application detects the device information is change, you should be re-call the GetDevices API to update device information.
        /// </remarks>
        /// <since_tizen>6</since_tizen>
        /// <param name="deviceId">A device Id</param>
        /// <returns>Device</returns>
        public Device GetDevice(string deviceId)
        {
            // Lookup by id goes through Instance, and the same precondition as GetDevices applies.
            return Instance.GetDevice(deviceId);
        }

        /// <summary>
        /// This API gets the all group information which is created by the third-party application on a OCF framework.
        /// </summary>
        /// <enum cref="None" ></enum> will be throw when SmartThingsClient connection is failed
        /// <since_tizen>6</since_tizen>
        /// <returns>Group list</returns>
        public IEnumerable<Group> GetGroups()
        {
            // Groups come from Instance and require a live connection.
            return Instance.GetGroups();
        }

        /// <summary>
        /// This API gets the group information which is created by a specified group id.
        /// </summary>
        /// <enum cref="None" ></enum> will be throw when SmartThingsClient connection is failed
        /// <since_tizen>6</since_tizen>
        /// <param name="groupId">A group id</param>
        /// <returns>Group</returns>
        public Group GetGroup(string groupId)
        {
            return Instance.GetGroup(groupId);
        }

        /// <summary>
        /// This API gets a subgroup information which is included in the group list.
        /// </summary>
        /// <enum cref="None" ></enum> will be throw when SmartThingsClient connection is failed
        /// <since_tizen>6</since_tizen>
        /// <returns>Subgroup list</returns>
        public IEnumerable<Subgroup> GetAllSubgroups()
        {
            return Instance.GetAllSubgroups();
        }

        /// <summary>
        /// This API gets the subgroups of the group information which is created by the specified group id.
        /// </summary>
        /// <enum cref="None" ></enum> will be throw when SmartThingsClient connection is failed
        /// <since_tizen>6</since_tizen>
        /// <param name="groupId">A group id</param>
        /// <returns>Subgroup list</returns>
        public IEnumerable<Subgroup> GetSubgroups(string groupId)
        {
            return Instance.GetSubgroups(groupId);
        }

        /// <summary>
        /// This API gets the subgroup information for a specified subgroup id.
        /// </summary>
        /// <enum cref="None" ></enum> will be throw when SmartThingsClient connection is failed
        /// <since_tizen>6</since_tizen>
        /// <param name="subgroupId">A subgroup id</param>
        /// <returns>Subgroup</returns>
        public Subgroup GetSubgroup(string subgroupId)
        {
            return Instance.GetSubgroup(subgroupId);
        }

        /// <summary>
        /// This API gets the all scene which is created by the third-party application on a OCF framework.
        /// </summary>
        /// <enum cref="None" ></enum> will be throw when SmartThingsClient connection is failed
        /// <remarks>
        /// If the third-party application detects the devices, the group or the scene information is change, you should re-call the GetDevices(), GetGroups() or GetScenes()  to get updated information.
        /// </remarks>
        /// <since_tizen>6</since_tizen>
        /// <returns>Scene list</returns>
        public IEnumerable<Scene> GetScenes()
        {
            // Scenes come from Instance. After sign-out or RefreshDeviceInformation, the cached
            // entries are cleared and are loaded again by this call.
            return Instance.GetScenes();
        }

        /// <summary>
        /// This API gets the scene which is created by a specified scene id.
        /// </summary>
        /// <enum cref="None" ></enum> will be throw when SmartThingsClient connection is failed
        /// <remarks>
        /// If the third-party application detects the devices, the group or the scene information is change, you should re-call the GetDevices(), GetGroups() or GetScenes()  to get updated information.
        /// </remarks>
        /// <since_tizen>6</since_tizen>
        /// <param name="sceneId">A scene id</param>
        /// <returns>Scene</returns>
        public Scene GetScene(string sceneId)
        {
            return Instance.GetScene(sceneId);
        }

        /// <summary>
        /// This API gets the UI Metadata information for the specified vendor device id.
        /// </summary>
        /// <enum cref="None" ></enum> will be throw when SmartThingsClient connection is failed
        /// <since_tizen>6</since_tizen>
        /// <param name="vid">A device vendor id</param>
        /// <returns>UI Meta Data Information</returns>
        public string GetUIMetadata(string vid)
        {
            string uiMetadata = "";

            // vid is passed as given. Validation and errors come from native code and are thrown
            // here.
            int ret = Interop.SmartThingsClient.GetUIMetadata(_handle, vid, out uiMetadata);

            if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
            {
                Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to get ui metadata");
                throw SmartThingsClientError.GetException(ret);
            }
            return uiMetadata;
        }

        /// <summary>
        /// This API updates the devices information in cache.
        /// </summary>
        /// <remarks>
        /// If the user needs NamingHint values should call this API.
        /// While this API is called, the groups and scenes informations are also initialized.
        /// </remarks>
        /// <enum cref="None" ></enum> will be throw when SmartThingsClient connection is failed
        /// <since_tizen>6</since_tizen>
        public void RefreshDeviceInformation()
        {
            int ret = Interop.SmartThingsClient.RefreshDeviceInformation(_handle);

            if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
            {
                Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to Refresh Device Information");
                throw SmartThingsClientError.GetException(ret);
            }

            // The cache is cleared only after the native refresh succeeds, so a failed refresh
            // keeps the old entries. Groups and scenes are cleared along with devices, as the
            // remarks state.
            Instance.RemoveAllDevices();
            Instance.RemoveAllGroups();
            Instance.RemoveAllScenes();
        }

        /// <summary>
        /// This API registers a notification handle to notify a Tizen device when the domain starts using the SmartThings Notification service.
        /// </summary>
        /// <enum cref="None" ></enum> will be throw when SmartThingsClient connection is failed
        /// <remarks>
        /// This API is used to support getting a notification when a third-party cloud is hosted in SmartThings Cloud.
        /// In this case, the Tizen device must receive the notification from the cloud,
        /// even if the domain is inactive on the device.
        /// The domain can notify the Tizen device of a particular domain even when the domain is inactive
        /// by registering a handle to receive SmartThings Notification service.
        /// When the registration result is received, the ThirdPartyNotificationChanged event will be invoked.
        /// </remarks>
        /// <since_tizen>6</since_tizen>
        /// <param name="pushProvider">It notifies the origin that sent the notification information.</param>
        /// <param name="pushRegId">SmartThings Cloud and Third Party Cloud cannot send messages to each other because each recognizes the Tizen device as a different value. This parameter is used to match them.</param>
        /// <param name="appId">Registered application id</param>
        /// <param name="locale">Used for multilingual localization. The only valid value is Unicode language code as defined in ISO 10646.</param>
        public void SetThirdPartyNotification(string pushProvider, string pushRegId, string appId, string locale)
        {
            // A new callback is installed on each call and stored in a static field, which keeps
            // it alive until native code reports the result. The result is delivered through
            // ThirdPartyNotificationChanged.
            _thirdPartyNotificationCallback = (result, userDate) =>
            {
                ThirdPartyNotificationEventArgs eventArgs = new ThirdPartyNotificationEventArgs();
                eventArgs.Result = result;

                _thirdPartyNotification?.Invoke(null, eventArgs);
            };

            int ret = Interop.SmartThingsClient.SetThirdPartyNotification(_handle, pushProvider, pushRegId, appId, locale, _thirdPartyNotificationCallback, IntPtr.Zero);

            if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
            {
                Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to set Third Party Notification");
                throw SmartThingsClientError.GetException(ret);
            }
        }

        /// <summary>
        /// This API transfers a Tizen wearable PeerToken to the SmartThings Cloud.
        /// Caution : App cannot call this API Exclusively. SHP Migration will be disabled.
        /// </summary>
        /// <enum cref="None" ></enum> will be throw when SmartThingsClient connection is failed
        /// <remarks>
        /// When this API is returning the all peer token informations, the SHPDevicePeerTokenReceived event will be invoked.
        /// </remarks>
        /// <since_tizen>6</since_tizen>
        /// <param name="deviceId">The id of the SHP peer (such as TV) used to migrate the SmartThings Cloud device stored on the SHP</param>
        public void GetSHPDevicePeerToken(string deviceId)
        {
            // A new callback is installed on each call and kept alive in a static field. The token
            // is delivered through SHPDevicePeerTokenReceived.
            _shpDevicePeerTokenCallback = (result, deviceID, shpDeviceToken, isSetup, userData) =>
            {
                SHPDevicePeerTokenEventArgs eventArgs = new SHPDevicePeerTokenEventArgs();
                eventArgs.DeviceId = deviceID;
                eventArgs.SHPDeviceToken = shpDeviceToken;
                eventArgs.IsSetup = isSetup;

                _shpDevicePeerToken?.Invoke(null, eventArgs);
            };

            int ret = Interop.SmartThingsClient.GetSHPDevicePeerToken(_handle, deviceId, _shpDevicePeerTokenCallback, IntPtr.Zero);

            if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
            {
                Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to get SHP device peer token");
                throw SmartThingsClientError.GetException(ret);
            }
        }

        /// <summary>
        /// This API initiates a remote file transfer request to a remote device.
        /// </summary>
        /// <enum cref="None" ></enum> will be throw when SmartThingsClient connection is failed
        /// <remarks>
        /// When a file-transfer is completed at the OCF framework level, the file-received event will be invoked.
        /// There are some limitations that will now be met for this implementation. : If the other side cannot handle this request(maybe due to proprietary limitations),
        /// then the other side will send the OCF_ERROR_NOT_SUPPORTED error code.
        /// </remarks>
        /// <privilege>http://tizen.org/privilege/smartthings.devices.read </privilege>
        /// <since_tizen>6</since_tizen>
        /// <param name="deviceId">Sending device id</param>
        /// <param name="resourceUri">A Resource URI includes a sending device ID and the resource URI of the remote device to act as a data provider</param>
        /// <param name="queryId">Resource query id</param>
        public void GetFiles(string deviceId, string resourceUri, string queryId)
        {
            // The callback replaces any earlier one and is kept alive in a static field until the
            // transfer completes.
            _receivedFileCallback = (result, fileHandle, filesCnt, ocfErrorCode, userData) =>
            {
                Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "GetFiles received callback");
                if (result != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
                {
                    Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to get files");
                    throw SmartThingsClientError.GetException(result);
                }

                int res = (int)SmartThingsClientError.SmartThingsClientErrorCode.None;

                List<TransferFileData> fileList = new List<TransferFileData>();
                // filesCnt comes from the native callback. Zero skips the loop and raises the
                // event with an empty list.
                for (int i = 0; i < filesCnt; ++i)
                {
                    string src = string.Empty;
                    byte stored = 0;
                    int fileSize = 0;
                    res = Interop.SmartThingsClient.FileGetDetails(fileHandle, out src, out stored, out fileSize);
                    if (res != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
                    {
                        Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to get files");
                        throw SmartThingsClientError.GetException(res);
                    }

                    TransferFileData fileData = new TransferFileData(src, stored, fileSize);
                    fileList.Add(fileData);
                }

                // The handlers receive managed copies in TransferFileData. The native file handle
                // is released only after all handlers have returned.
                FileEventArgs eventArgs = new FileEventArgs(fileList);
                _receivedFile?.Invoke(null, eventArgs);

                // The native file handle is destroyed here, after the event. Nothing may keep
                // fileHandle beyond this callback.
                Interop.SmartThingsClient.FileDestroy(fileHandle);
            };

            int ret = Interop.SmartThingsClient.GetFiles(_handle, deviceId, resourceUri, queryId, _receivedFileCallback, IntPtr.Zero);

            if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
            {
                // An invalid OCF device id is not thrown. Instead, FileReceived is raised at once
                // with a single entry whose source is empty and whose stored flag and size are 0,
                // so subscribers see the failure through the same event as a real transfer.
                if (ret == (int)SmartThingsClientError.SmartThingsClientErrorCode.InvalidOCFDeviceID)
                {
                    // Return Error Event.
                    List<TransferFileData> fileList = new List<TransferFileData>();
                    // The placeholder entry marks a failed request. A real transfer reports its
                    // own source, stored flag and size.
                    TransferFileData fileData = new TransferFileData("", 0, 0);
                    fileList.Add(fileData);

                    FileEventArgs eventArgs = new FileEventArgs(fileList);
                    _receivedFile?.Invoke(null, eventArgs);
                }
                else
                {
                    // Every other native error is thrown to the caller, and no event is raised.
                    Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to get files");
                    throw SmartThingsClientError.GetException(ret);
                }
            }
        }

        /// <summary>
        /// Gets a list of devices connected to SmartThings Client.
        /// </summary>
        /// <enum cref="None" ></enum> will be throw when SmartThingsClient connection is failed
        /// <privilege>http://tizen.org/privilege/smartthings.devices.read</privilege>
        /// <since_tizen>6</since_tizen>
        /// <returns> Task result returns accessory list as JSON string</returns>
        public async Task<string> GetAccessoryListAsync()
        {
            Tizen.Log.Info(SmartThingsClientLog.LOG_TAG, "GetAccessoryListAsync called " );

            // TaskCompletionSource
            var tcs = new TaskCompletionSource<string>();

            // The native callback completes the task with the accessory list JSON string, or
            // faults it when native code reports an error.
            _accessoryListCallback = (result, accessoryList, userData) =>
            {
                if (result != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
                {
                    tcs?.SetException(SmartThingsClientError.GetException(result));
                    return;
                }
                tcs?.SetResult(accessoryList);
            };

            // If the native request fails, the method throws, and the task source is left
            // incomplete.
            int ret = Interop.SmartThingsClient.GetAccessoryList(_handle, _accessoryListCallback, IntPtr.Zero);

            if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
            {
                Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to get accessory list");
                throw SmartThingsClientError.GetException(ret);
            }

            await tcs.Task.ConfigureAwait(false);

            tcs.Task.Wait();

            return tcs.Task.Result;
        }
        #region Application Launch

        /// <summary>
        ///  It adds the application launch condition.
        /// </summary>
        /// <enum cref="None" ></enum> will be throw when SmartThingsClient Adding Condition is failed
        /// <remarks>
        /// When the third-party application detects the scene or the group information is changed, when automation condition is satisfied, the third-party application is launched.
        /// </remarks>
        /// <privilege>http://tizen.org/privilege/smartthings.app_launch</privilege>
        /// <since_tizen>6</since_tizen>
        /// <param name="condition">AppLaunchCondition</param>
        public void AddAppLaunchCondition(AppLaunchCondition condition)
        {
            Tizen.Log.Debug(SmartThingsClientLog.LOG_TAG, "AddAppLaunchCondition.." );

            // The condition's own SetCondition must succeed before its Handle is passed to native
            // code. If it fails, the method throws before any registration is attempted.
            int ret = condition.SetCondition();
            if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
            {
                Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to add app launch condition");
                throw SmartThingsClientError.GetException(ret);
            }

            ret = Interop.SmartThingsClient.AddAppLaunchCondition(_handle, condition.Handle);

            if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
            {
                Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to add app launch condition");
                throw SmartThingsClientError.GetException(ret);
            }

        }

        /// <summary>
        /// Removes the specific application launch condition.
        /// </summary>
        /// <enum cref="None" ></enum> will be throw when SmartThingsClient connection is failed
        /// <remarks>
        /// When the third-party application detects the scene or the group information is changed, when automation condition is satisfied, the third-party application is launched.
        /// So whenever you don't need the application launch, you can remove it with the RemoveAppLaunchCondition function.
        /// </remarks>
        /// <privilege>http://tizen.org/privilege/smartthings.app_launch</privilege>
        /// <since_tizen>6</since_tizen>
        /// <param name="condition">AppLaunchCondition</param>
        public void RemoveAppLaunchCondition(AppLaunchCondition condition)
        {
            Tizen.Log.Debug(SmartThingsClientLog.LOG_TAG, "RemoveAppLaunchCondition" );

            // As in AddAppLaunchCondition, SetCondition runs first, and a failure stops before the
            // native removal.
            int ret = condition.SetCondition();
            if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
            {
                Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to remove app launch condition");
                throw SmartThingsClientError.GetException(ret);
            }

            ret = Interop.SmartThingsClient.RemoveAppLaunchCondition(_handle, condition.Handle);

            if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
            {
                Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to remove app launch condition");
                throw SmartThingsClientError.GetException(ret);
            }
        }

        /// <summary>
        /// Checks if the specific application launch condition is added or not.
        /// </summary>
        /// <enum cref="None" ></enum> will be throw when SmartThingsClient connection is failed
        /// <privilege>http://tizen.org/privilege/smartthings.app_launch</privilege>
        /// <since_tizen>6</since_tizen>
        /// <param name="condition">AppLaunchCondition</param>
        /// <returns>True, if the application launch condition is added. Otherwise, False.</returns>
        public bool IsAppLaunchConditionAdded(AppLaunchCondition condition)
        {
            Tizen.Log.Debug(SmartThingsClientLog.LOG_TAG, "IsAppLaunchConditionAdded" );

            bool result = false;

            // SetCondition runs first here too. A failure throws instead of returning false.
            int ret = condition.SetCondition();
            if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
            {
                Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to check app launch condition added");
                throw SmartThingsClientError.GetException(ret);
            }

            ret = Interop.SmartThingsClient.IsAppLaunchConditionAdded(_handle, condition.Handle, out result);

            if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
            {
                Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, "Failed to check app launch condition added");
                throw SmartThingsClientError.GetException(ret);
            }
            return result;
        }

        /// <summary>
        /// Gets all application launch conditions added.
        /// </summary>
        /// <enum cref="None" ></enum> will be throw when SmartThingsClient connection is failed
        /// <privilege>http://tizen.org/privilege/smartthings.app_launch</privilege>
        /// <since_tizen>6</since_tizen>
        /// <returns>List of App launch condition</returns>
        public IEnumerable<AppLaunchCondition> GetAllAppLaunchCondition()
        {
            Tizen.Log.Debug(SmartThingsClientLog.LOG_TAG, "Get All Launch Condition");

            List<AppLaunchCondition> result = new List<AppLaunchCondition>();

            // This is filled by native code together with count.
            IntPtr options = IntPtr.Zero;
            int count = 0;

            int ret = Interop.SmartThingsClient.GetAllAppLaunchCondition(_handle, out options, out count);

            if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
            {
                Tizen.Log.Info(SmartThingsClientLog.LOG_TAG, "Failed to get all app launch conditions");
                throw SmartThingsClientError.GetException(ret);
            }

            // count is written by native code. Zero gives an empty array, and the method returns
            // an empty list.
            IntPtr[] IntPtrArray = new IntPtr[count];
            // This copies count native pointers from options, one per condition. Each pointer is
            // read below through AppLaunchConditionGetString.
            Marshal.Copy(options, IntPtrArray, 0, count);

            if (IntPtrArray == null)
            {
                Tizen.Log.Info(SmartThingsClientLog.LOG_TAG, "App condition handle is Null");
                throw SmartThingsClientError.GetException((int)SmartThingsClientError.SmartThingsClientErrorCode.OperationFailed);
            }

            for (int i = 0; i < count; i++)
            {
                // Each entry is a new managed AppLaunchCondition filled from the native strings.
                // It is not tied to the native handle it was read from.
                AppLaunchCondition data = new AppLaunchCondition();

                string appId = string.Empty;
                ret = Interop.SmartThingsClient.AppLaunchConditionGetString(IntPtrArray[i], (int)AppLaunchConditionKey.AppId, out appId);
                if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
                {
                    Tizen.Log.Info(SmartThingsClientLog.LOG_TAG, "Fail to get app id");
                    throw SmartThingsClientError.GetException(ret);
                }
                // Each string key is read in turn. The first failure, except for the bundle,
                // throws and discards the entries read so far.
                data.AppId = appId;

                string deviceId = string.Empty;
                ret = Interop.SmartThingsClient.AppLaunchConditionGetString(IntPtrArray[i], (int)AppLaunchConditionKey.DeviceId, out deviceId);
                if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
                {
                    Tizen.Log.Info(SmartThingsClientLog.LOG_TAG, "Fail to get device id");
                    throw SmartThingsClientError.GetException(ret);
                }
                data.DeviceId = deviceId;

                string resourceUri = string.Empty;
                ret = Interop.SmartThingsClient.AppLaunchConditionGetString(IntPtrArray[i], (int)AppLaunchConditionKey.ResourceUri, out resourceUri);
                if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
                {
                    Tizen.Log.Info(SmartThingsClientLog.LOG_TAG, "Fail to get resource uri");
                    throw SmartThingsClientError.GetException(ret);
                }
                data.ResourceUri = resourceUri;

                string propertyName = string.Empty;
                ret = Interop.SmartThingsClient.AppLaunchConditionGetString(IntPtrArray[i], (int)AppLaunchConditionKey.PropertyName, out propertyName);
                if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
                {
                    Tizen.Log.Info(SmartThingsClientLog.LOG_TAG, "Fail to get property name");
                    throw SmartThingsClientError.GetException(ret);
                }
                data.PropertyName = propertyName;

                string propertyType = string.Empty;
                ret = Interop.SmartThingsClient.AppLaunchConditionGetString(IntPtrArray[i], (int)AppLaunchConditionKey.PropertyType, out propertyType);
                if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
                {
                    Tizen.Log.Info(SmartThingsClientLog.LOG_TAG, "Fail to get property type");
                    throw SmartThingsClientError.GetException(ret);
                }
                data.PropertyType = propertyType;

                string propertyValue = string.Empty;
                ret = Interop.SmartThingsClient.AppLaunchConditionGetString(IntPtrArray[i], (int)AppLaunchConditionKey.PropertyValue, out propertyValue);
                if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
                {
                    Tizen.Log.Info(SmartThingsClientLog.LOG_TAG, "Fail to get property value");
                    throw SmartThingsClientError.GetException(ret);
                }
                data.PropertyValue = propertyValue;

                string bundle = string.Empty;
                ret = Interop.SmartThingsClient.AppLaunchConditionGetString(IntPtrArray[i], (int)AppLaunchConditionKey.Bundle, out bundle);
                if (ret != (int)SmartThingsClientError.SmartThingsClientErrorCode.None)
                {
                    Tizen.Log.Info(SmartThingsClientLog.LOG_TAG, "Fail to get property value");
                    // The bundle is optional. A failed read stores an empty string instead of
                    // throwing, unlike the other keys, which abort the whole listing.
                    data.Bundle = string.Empty;
                }
                else
                {
                    data.Bundle = bundle;
                }

                result.Add(data);
            }

            return result;
        }
        #endregion

        #region Event Regist
        internal event EventHandler<GroupInfoEventArgs> GroupEvent;
        internal event EventHandler<DeviceInfoEventArgs> DeviceInfoEvent;
        internal event EventHandler<SceneInfoEventArgs> SceneInfoEvent;

        internal void RegisterEvent()
        {
            try
            {
                // The handlers are stored in the internal event fields and then added to Instance.
                // They forward group, device and scene notifications as one SmartThingsClientEvent
                // carrying the type, the notification kind and the id.
                GroupEvent = (object sender, GroupInfoEventArgs e) =>
                {
                    EventType eventType = EventType.Group;
                    // Subgroups map to EventType.Subgroup. Any other GroupType value keeps the
                    // default, EventType.Group.
                    if (e.GroupType == GroupType.Group)
                        eventType = EventType.Group;
                    else if (e.GroupType == GroupType.SubGroup)
                        eventType = EventType.Subgroup;

                    // Null-checking the event first means no argument object is raised when there
                    // are no subscribers.
                    SmartThingsClientEventArgs eventArgs = new SmartThingsClientEventArgs() { EventType = eventType, NotificationType = e.NotificationType, Id = e.GroupId };
                    if (SmartThingsClientEvent != null)
                    {
                        SmartThingsClientEvent?.Invoke(null, eventArgs);
                    }
                };

                Instance.GroupListUpdated += GroupEvent;

                DeviceInfoEvent = (object sender, DeviceInfoEventArgs e) =>
                {
                    SmartThingsClientEventArgs eventArgs = new SmartThingsClientEventArgs() { EventType = EventType.Device, NotificationType = e.NotificationType, Id = e.DeviceId };
                    if (SmartThingsClientEvent != null)
                    {
                        SmartThingsClientEvent?.Invoke(null, eventArgs);
                    }
                };

                Instance.DeviceDetailUpdated += DeviceInfoEvent;

                SceneInfoEvent = (object sender, SceneInfoEventArgs e) =>
                {
                    SmartThingsClientEventArgs eventArgs = new SmartThingsClientEventArgs() { EventType = EventType.Scene, NotificationType = e.NotificationType, Id = e.SceneId };
                    if (SmartThingsClientEvent != null)
                    {
                        SmartThingsClientEvent?.Invoke(null, eventArgs);
                    }
                };

                Instance.SceneListUpdated += SceneInfoEvent;
            }
            catch (Exception e)
            {
                Tizen.Log.Error(SmartThingsClientLog.LOG_TAG, e.Message);
                // Any exception raised while wiring events is logged and rethrown in this
                // library's exception form.
                throw SmartThingsClientError.GetException(e);
            }
        }
        #endregion Event Regist

        #region Dispose

        ~SmartThingsClient()
        {
            Tizen.Log.Debug(SmartThingsClientLog.LOG_TAG, "SmartThingsClient Destructor " );
            // The finalizer passes false, so only unmanaged cleanup would run on this path.
            Dispose(false);
        }

        /// <summary>
        /// Releases all resource used by the SmartThingsClient object.
        /// </summary>
        /// <since_tizen>6</since_tizen>
        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose, the finalizer is suppressed so the cleanup does not run a
            // second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the SmartThingsClientSmartThingsClient and optionally releases the managed resources
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; 
        /// false to release only unmanaged resources.
        /// </param>
        /// <since_tizen>6</since_tizen>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
            }
            // The flag is set after the cleanup steps, so any later Dispose call returns at the
            // check above.
            _disposed = true;
        }
        #endregion
    }
}
