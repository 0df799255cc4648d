/*
 * Wraps a device reached through the SmartThings client native library: it holds the device's
 * descriptive fields and resource lists and forwards subscribe, resource-URI lookup and remote
 * representation or attribute reads and writes to interop calls keyed by the device Id. Each
 * operation takes the shared native handle from SmartThingsClientHandle, checks its string
 * arguments (JSON payloads through isValidJSON), calls the native function and turns a nonzero
 * return code into a SmartThingsClientError exception. Replies come back through static native
 * callbacks that raise static events with a null sender, so every Device instance shares the same
 * event subscribers. Subscriptions are tracked per instance as exact URI strings in
 * _subscribedFlag.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SmartThingsInterop = Interop.SmartThingsClient;
using System.Runtime.InteropServices;
using Tizen;
using ExceptionCode = Quavilor.Tizen.SmartThings.Client.SmartThingsClientError.SmartThingsClientErrorCode;
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Quavilor.Tizen.SmartThings.Client
{
    /// <summary>
    /// Class representing a device.
    /// </summary>
    public class Device
    {
        /// <summary>
        /// To manage the private data of Device
        /// </summary>
        private CloudDeviceState _CloudDeviceState;
        /// <summary>
        /// Starts at 0 and changes only through the internal ResourceCount setter; nothing in this
        /// class derives it from _Resources.
        /// </summary>
        private int _ResourceCount;
        private string _Id;
        private string _Name;
        private string _Nick;
        private string _Prefix;
        private string _Color;
        private string _Locale;
        private string _GroupId;
        private string _FirmwareVersion;
        private string _ManufactureName;
        private string _VendorId;
        private string _UIMetadataVersion;
        /// <summary>
        /// Filled only by AddDeviceTypes, which appends without removing duplicates.
        /// </summary>
        private List<string> _DeviceTypes;
        /// <summary>
        /// Keyed in practice by resource URI, because AddResource removes any entry with the same
        /// Uri before it appends.
        /// </summary>
        private List<Resource> _Resources;
        private List<string> _ObservableResourceUris;
        /// <summary>
        /// Holds each uris string passed to a successful Subscribe call, compared by exact string
        /// value, so two JSON texts that differ only in spacing count as different subscriptions.
        /// </summary>
        private List<string> _subscribedFlag;
        /// <summary>
        /// Supplies the native handle that every interop call in this class receives as its first
        /// argument.
        /// </summary>
        private SmartThingsClientHandle _handle;

        /// <summary>
        /// Event declaration for Device's Subscribe Event
        /// </summary>
        internal event EventHandler<InternalSubscribeEventArgs> InstanceSubscribeChanged
        {
            // The accessors forward to the static _instanceSubscribe event, so a handler added
            // through any Device instance also receives subscribe callbacks for every other
            // device.
            add
            {
                _instanceSubscribe += value;
            }
            remove
            {
                _instanceSubscribe -= value;
            }
        }
        /// <summary>
        /// Raised by AddResource when it is told to notify, with DeviceId and ResourceUri filled
        /// in; the handler list is static and shared by all instances.
        /// </summary>
        public event EventHandler<SubscribeEventArgs> SubscribeChanged
        {
            add
            {
                _subscribe += value;
            }
            remove
            {
                _subscribe -= value;
            }
        }
        /// <summary>
        /// Raised from _remoteRepresentationCallback for replies to both GetRemoteRepresentation
        /// and SetRemoteRepresentation; callers can tell replies apart by ResourceUri and
        /// PluginCallbackName.
        /// </summary>
        public event EventHandler<RemoteRepresentationEventArgs> RemoteRepresentationChanged
        {
            add
            {
                _remoteRepresentation += value;
            }
            remove
            {
                _remoteRepresentation -= value;
            }
        }

        /// <summary>
        /// Raised from _remoteAttributesCallback for replies to both GetRemoteAttributes and
        /// SetRemoteAttributes.
        /// </summary>
        public event EventHandler<RemoteAttributesEventArgs> RemoteAttributesChanged
        {
            add
            {
                _remoteAttributes += value;
            }
            remove
            {
                _remoteAttributes -= value;
            }
        }

        /// <summary>
        /// Construction is internal, so callers get Device objects from elsewhere in the library,
        /// which then fill the fields through the internal setters and Add methods.
        /// </summary>
        internal Device()
        {
            // Every log line in this class uses the "SC_CSAPI" tag.
            Log.Debug("SC_CSAPI", "Device Constructor ");

            //Device handle
            _handle = SmartThingsClientHandle.GetInstance();

            //Device internal data declarations.
            _CloudDeviceState = CloudDeviceState.Disconnected;
            // All strings start empty rather than null, so getters read before population return
            // "" and the Id passed to native calls is "" until it is set.
            _ResourceCount = 0;
            _Id = string.Empty;
            _Name = string.Empty;
            _Nick = string.Empty;
            _Prefix = string.Empty;
            _Color = string.Empty;
            _Locale = string.Empty;
            _GroupId = string.Empty;
            _FirmwareVersion = string.Empty;
            _ManufactureName = string.Empty;
            _VendorId = string.Empty;
            _UIMetadataVersion = string.Empty;

            // The lists are created here, so the read-only collection properties and Add methods
            // never see a null list.
            _DeviceTypes = new List<string>();
            _Resources = new List<Resource>();
            _ObservableResourceUris = new List<string>();
            _subscribedFlag = new List<string>();

            // Each constructor call assigns a new delegate to this static field, replacing the
            // previous one; the lambda reads only static members, so each replacement behaves the
            // same. Keeping the delegate in a static field keeps it reachable while native code
            // may still call it.
            _remoteRepresentationCallback = (int result, string rcsRep, string resUri,
                                                 string rcsDataType, string ocfErrorCode,
                                                 string pluginCBName, IntPtr userData) =>
            {
                Log.Info("SC_CSAPI", "######### Receive Remote Representation Callback ##########");

                RemoteRepresentationEventArgs eventArgs = new RemoteRepresentationEventArgs()
                {
                    ResourceRepresentation = rcsRep,
                    ResourceUri = resUri,
                    ResourceDataType = rcsDataType,
                    OCFErrorCode = ocfErrorCode,
                    PluginCallbackName = pluginCBName
                };

                // The sender is null because the callback is static and has no link to a Device
                // instance; the result argument is not copied into the event arguments.
                _remoteRepresentation?.Invoke(null, eventArgs);
            };

            // Built the same way as the representation callback, but maps the attribute payload
            // into RemoteAttributesEventArgs.Attributes.
            _remoteAttributesCallback = (int result,
                                                 string attr, string resUri,
                                                 string rcsDataType, string ocfErrorCode,
                                                 string pluginCBName, IntPtr userData) =>
            {
                Log.Info("SC_CSAPI", "######### Receive Remote Attributes Callback ##########");

                RemoteAttributesEventArgs eventArgs = new RemoteAttributesEventArgs()
                {
                    Attributes = attr,
                    ResourceUri = resUri,
                    ResourceDataType = rcsDataType,
                    OCFErrorCode = ocfErrorCode,
                    PluginCallbackName = pluginCBName
                };

                // A null-conditional invoke, so a reply that arrives with no handler attached is
                // logged and dropped.
                _remoteAttributes?.Invoke(null, eventArgs);
            };
        }

        /// <summary>
        /// Runs at finalization and only empties the four managed lists; the static callbacks and
        /// events stay in place for other instances.
        /// </summary>
        ~Device()
        {
            Log.Debug("SC_CSAPI", "Device Destructor ");
            _DeviceTypes.Clear();
            _ObservableResourceUris.Clear();
            _Resources.Clear();
            _subscribedFlag.Clear();
        }

        // CloudDeviceState is Set by Constructor
        /// <summary>
        /// Gets and Sets Device's State
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public CloudDeviceState CloudDeviceState
        {
            get
            {
                return _CloudDeviceState;
            }
            internal set
            {
                _CloudDeviceState = value;
            }
        }

        // ResourceCount is set by Device constructor
        /// <summary>
        /// Gets and Sets Device's resource count
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public int ResourceCount
        {
            get
            {
                return _ResourceCount;
            }
            internal set
            {
                _ResourceCount = value;
            }
        }

        /// <summary>
        /// Gets and Sets Device's Id
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public string Id
        {
            get
            {
                return _Id;
            }
            internal set
            {
                _Id = value;
            }
        }

        /// <summary>
        /// Gets and Sets Device's Name
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public string Name
        {
            get
            {
                return _Name;
            }
            internal set
            {
                _Name = value;
            }
        }

        /// <summary>
        /// Gets and Sets Device's Nick
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public string Nick
        {
            get
            {
                return _Nick;
            }
            internal set
            {
                _Nick = value;
            }
        }

        /// <summary>
        /// Gets and Sets Device's Prefix
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public string Prefix
        {
            get
            {
                return _Prefix;
            }
            internal set
            {
                _Prefix = value;
            }
        }

        /// <summary>
        /// Gets and Sets Device's Color
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public string Color
        {
            get
            {
                return _Color;
            }
            internal set
            {
                _Color = value;
            }
        }

        /// <summary>
        /// Gets and Sets Device's Locale
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public string Locale
        {
            get
            {
                return _Locale;
            }
            internal set
            {
                _Locale = value;
            }
        }

        /// <summary>
        /// Gets and Sets Device's GroupId
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public string GroupId
        {
            get
            {
                return _GroupId;
            }
            internal set
            {
                _GroupId = value;
            }
        }

        /// <summary>
        /// Gets and Sets Device's Firmware version
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public string FirmwareVersion
        {
            get
            {
                return _FirmwareVersion;
            }
            internal set
            {
                _FirmwareVersion = value;
            }
        }

        /// <summary>
        /// Gets and Sets Device's Manufacture name
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public string ManufactureName
        {
            get
            {
                return _ManufactureName;
            }
            internal set
            {
                _ManufactureName = value;
            }
        }

        /// <summary>
        /// Gets and Sets Device's VendorId
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public string VendorId
        {
            get
            {
                return _VendorId;
            }
            internal set
            {
                _VendorId = value;
            }
        }

        /// <summary>
        /// Gets and Sets Device's UI Metadata version
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public string UIMetadataVersion
        {
            get
            {
                return _UIMetadataVersion;
            }
            internal set
            {
                _UIMetadataVersion = value;
            }
        }

        /// <summary>
        /// Gets Device's Types
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public ReadOnlyCollection<string> DeviceTypes { get { return _DeviceTypes.AsReadOnly(); } }

        /// <summary>
        /// Gets Device's individual Resource
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public ReadOnlyCollection<Resource> Resources { get { return _Resources.AsReadOnly(); } }

        /// <summary>
        /// Gets and Sets Device's Observable Resource Types
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public ReadOnlyCollection<string> ObservableResourceUris { get { return _ObservableResourceUris.AsReadOnly(); } }


        /// <summary>
        /// Subscribe to the resource uin of the device.
        /// </summary>
        /// <param name="uris">subscribe [ uris : [resourceUris[], filterProperty ] ] </param>
        /// <param name="pluginCallbackName">callback context to get response of this subscribing from remote device</param>
        /// <since_tizen> 9 </since_tizen>
        public void Subscribe(string uris, string pluginCallbackName)
        {
            // A null check must come before isValidJSON, which calls Trim on its argument and
            // would throw a NullReferenceException on null.
            if (uris == null)
            {
                Log.Debug("SC_CSAPI", "Resource uris are null");
                throw SmartThingsClientError.GetException(ExceptionCode.InvalidParameter);
            }

            // Only text that starts and ends with matching braces or brackets and parses as JSON
            // passes, for example ["/light"]; a bare URI string such as /light is rejected.
            if(!isValidJSON(uris))
            {
                Log.Info("SC_CSAPI", "uris is not json format ");
                throw SmartThingsClientError.GetException(ExceptionCode.InvalidParameter);
            }

            // Repeating Subscribe with the same uris string returns without reaching native code,
            // even when pluginCallbackName differs from the first call.
            if (_subscribedFlag.Contains(uris))
            {
                Log.Info("SC_CSAPI", "Already Subscribed");
                return;
            }

            // The string is recorded before the native call so the duplicate check above already
            // covers it, and it is removed again below if the call fails.
            _subscribedFlag.Add(uris);

            IntPtr handle = _handle.GetHandle();

            //subscribeCallback might have been cleared. set it again here
            if (_subscribeCallback == null)
            {
                // The static field starts with a non-null initializer, so this branch runs only
                // after something else has set it to null.
                Log.Debug("SC_CSAPI", "Subscribe user callback is null");

                // Same body as the static initializer at the bottom of the class: it copies the
                // native arguments into InternalSubscribeEventArgs and raises the static internal
                // event.
                _subscribeCallback = (string deviceId, string resUri, string rcsRep,
                                          string rcsDataType, string ocfErrorCode, string CallbackName, IntPtr userData) =>
                {
                    Log.Info("SC_CSAPI", "_subscribeCallback Di : " + deviceId + ", uri : " + resUri);

                    InternalSubscribeEventArgs eventArgs = new InternalSubscribeEventArgs()
                    {
                        DeviceId = deviceId,
                        ResUri = resUri,
                        RcsRep = rcsRep,
                        RcsDataType = rcsDataType,
                        OcfErrorCode = ocfErrorCode,
                        CallbackName = CallbackName
                    };

                    _instanceSubscribe?.Invoke(null, eventArgs);
                };
            }
            int _ret = 0;
            // The user-data pointer is always IntPtr.Zero, since the callback identifies the
            // source by the deviceId argument rather than by per-call context.
            _ret = SmartThingsInterop.Subscribe(handle, _Id, uris, pluginCallbackName, _subscribeCallback, IntPtr.Zero);
            if (_ret != 0)
            {
                Log.Error("SC_CSAPI", "Fail to Subscribe");
                // Removing the entry on failure lets a later Subscribe with the same string try
                // the native call again before the exception is thrown.
                _subscribedFlag.Remove(uris);
                throw SmartThingsClientError.GetException(_ret);
            }
        }

        /// <summary>
        /// Unlike Subscribe, the uris argument is not checked for JSON form; only null is rejected.
        /// </summary>
        public void Unsubscribe(string uris)
        {
            if (uris == null)
            {
                Log.Debug("SC_CSAPI", "Resource uris are null");
                throw SmartThingsClientError.GetException(ExceptionCode.InvalidParameter);
            }

            // The local record is removed before the native call and stays removed if that call
            // fails, so a later Subscribe with the same string reaches native code again.
            _subscribedFlag.Remove(uris);

            IntPtr handle = _handle.GetHandle();

            int _ret = 0;
            // Native code receives the device Id together with the exact uris string.
            _ret = SmartThingsInterop.Unsubscribe(handle, _Id, uris);
            if (_ret != 0)
            {
                Log.Debug("SC_CSAPI", "Fail to Unsubscribe");
                throw SmartThingsClientError.GetException(_ret);
            }
        }

        /// <summary>
        /// Gets the resource uris of the device
        /// </summary>
        /// <param name="resourceType">retrieve [ resourceType ]</param>
        /// <returns>All the remote resource uri of this device</returns>
        /// <exception cref="SmartThingsClientException">If input resourceType to the method is null</exception>
        /// <exception cref="SmartThingsClientException">If plug-in failed to retrieve Resourceuris from resource</exception>
        /// <since_tizen> 9 </since_tizen>
        public void GetResourceUris(string resourceType, out ReadOnlyCollection<string> ResourceUris, out int ResourceUrisSize)
        {
            // resourceType is only checked for null; an empty string is passed to native code
            // unchanged.
            if (resourceType == null)
            {
                Log.Debug("SC_CSAPI", "Resource type is null");
                throw SmartThingsClientError.GetException(ExceptionCode.InvalidParameter);
            }

            IntPtr handle = _handle.GetHandle();
            IntPtr resUris = IntPtr.Zero;
            List<string> resourceUrilist = new List<string>();
            int urisSize = 0;
            int ret = 0;

            // Native code returns a pointer to an array of urisSize string pointers in resUris.
            ret = SmartThingsInterop.GetResourceUris(handle, _Id, resourceType, out resUris, out urisSize);
            if (ret != 0)
            {
                Log.Debug("SC_CSAPI", "Fail to Unsubscribe");
                throw SmartThingsClientError.GetException(ret);
            }

            // When urisSize is 0 or negative, nothing is read from resUris and the caller gets an
            // empty collection with the size reported by native code.
            if (urisSize > 0)
            {
                IntPtr[] resourceUriIptr = new IntPtr[urisSize];
                // Copies the urisSize pointer values out of native memory first, then decodes each
                // one as an ANSI string; for urisSize 2 this reads two pointers and adds two
                // strings.
                Marshal.Copy(resUris, resourceUriIptr, 0, urisSize);

                for (int i = 0; i < urisSize; ++i)
                {
                    resourceUrilist.Add(Marshal.PtrToStringAnsi(resourceUriIptr[i]));
                }
            }

            // The out size is the native count, so it matches ResourceUris.Count whenever that
            // count is positive.
            ResourceUris = resourceUrilist.AsReadOnly();
            ResourceUrisSize = urisSize;
        }

        /// <summary>
        /// Get the representation from remote device.
        /// </summary>
        /// <param name="resourceUri"></param>
        /// <param name="resourceQueryParam"></param>
        /// <param name="pluginCallbackName"></param>
        /// <since_tizen> 9 </since_tizen>
        public void GetRemoteRepresentation(string resourceUri,
                                                string resourceQueryParam,
                                                string pluginCallbackName)
        {
            Log.Info("SC_CSAPI", "Get Remote Representation called");

            // Rejects both null and empty URIs; resourceQueryParam and pluginCallbackName are
            // passed through without checks and may be null.
            if (string.IsNullOrEmpty(resourceUri))
            {
                Log.Info("SC_CSAPI", "Resource Uri is null ");
                throw SmartThingsClientError.GetException(ExceptionCode.InvalidParameter);
            }

            IntPtr handle = _handle.GetHandle();

            // A zero return means only that the request was accepted; the representation itself is
            // delivered through _remoteRepresentationCallback and the RemoteRepresentationChanged
            // event.
            int _ret = SmartThingsInterop.GetRemoteRepresentation(handle,
                                                       _Id,
                                                       resourceUri,
                                                       resourceQueryParam,
                                                       pluginCallbackName,
                                                       _remoteRepresentationCallback,
                                                       IntPtr.Zero);
            if (_ret != 0)
            {
                Log.Debug("SC_CSAPI", "Fail to get remote representation");
                throw SmartThingsClientError.GetException(_ret);
            }
        }

        /// <summary>
        /// Set the representation to remote device
        /// </summary>
        /// <param name="resourceUri"></param>
        /// <param name="resourceRepresentation"></param>
        /// <param name="resourceQueryParam"></param>
        /// <param name="pluginCallbackName"></param>
        /// <since_tizen> 9 </since_tizen>
        public void SetRemoteRepresentation(string resourceRepresentation,
                                                string resourceUri,
                                                string resourceQueryParam,
                                                string pluginCallbackName)
        {
            Log.Info("SC_CSAPI", "Set Remote Representation called");

            // Both the URI and the payload must be non-empty before the JSON check, so isValidJSON
            // is never given null here.
            if (string.IsNullOrEmpty(resourceUri) == true
                || string.IsNullOrEmpty(resourceRepresentation) == true)
            {
                Log.Info("SC_CSAPI", "Resource Uri / Value is null ");
                throw SmartThingsClientError.GetException(ExceptionCode.InvalidParameter);
            }

            // The payload must be a JSON object or array, for example {"power":"on"}; a scalar
            // such as "on" is rejected before any native call.
            if(!isValidJSON(resourceRepresentation))
            {
                Log.Info("SC_CSAPI", "resourceRepresentation is not json format ");
                throw SmartThingsClientError.GetException(ExceptionCode.InvalidParameter);
            }

            IntPtr handle = _handle.GetHandle();

            // The payload is passed after the URI in the native call, even though it comes first
            // in this method's parameters.
            int _ret = SmartThingsInterop.SetRemoteRepresentation(handle,
                                                       _Id,
                                                       resourceUri,
                                                       resourceRepresentation,
                                                       resourceQueryParam,
                                                       pluginCallbackName,
                                                       _remoteRepresentationCallback,
                                                       IntPtr.Zero);
            // A failure throws using the native code; when the call succeeds, the reply comes
            // through the shared representation callback.
            if (_ret != 0)
            {
                Log.Debug("SC_CSAPI", "Fail to set remote representation");
                throw SmartThingsClientError.GetException(_ret);
            }

        }

        /// <summary>
        /// Get the attributes from remote device
        /// </summary>
        /// <param name="resourceQueryParam"></param>
        /// <param name="resourceUri"></param>
        /// <param name="pluginCallbackName"></param>
        /// <since_tizen> 9 </since_tizen>
        public void GetRemoteAttributes(string resourceUri,
                                            string resourceQueryParam,
                                            string pluginCallbackName)
        {
            Log.Info("SC_CSAPI", "Get Remote Attributes called");

            // Same checks as GetRemoteRepresentation: only the URI is required.
            if (string.IsNullOrEmpty(resourceUri))
            {
                Log.Info("SC_CSAPI", "Resource Uri is null ");
                throw SmartThingsClientError.GetException(ExceptionCode.InvalidParameter);
            }

            IntPtr handle = _handle.GetHandle();

            // The reply is delivered through _remoteAttributesCallback, which raises
            // RemoteAttributesChanged.
            int _ret = SmartThingsInterop.GetRemoteAttributes(handle,
                                                   _Id,
                                                   resourceUri,
                                                   resourceQueryParam,
                                                   pluginCallbackName,
                                                   _remoteAttributesCallback,
                                                   IntPtr.Zero);
            if (_ret != 0)
            {
                Log.Debug("SC_CSAPI", "Fail to get remote attributes");
                throw SmartThingsClientError.GetException(_ret);
            }
        }

        /// <summary>
        /// Set the attributes to remote device
        /// </summary>
        /// <param name="attributes"></param>
        /// <param name="resourceUri"></param>
        /// <param name="resourceQueryParam"></param>
        /// <param name="pluginCallbackName"></param>
        /// <since_tizen> 9 </since_tizen>
        public void SetRemoteAttributes(string attributes,
                                            string resourceUri,
                                            string resourceQueryParam,
                                            string pluginCallbackName)
        {
            Log.Info("SC_CSAPI", "set Remote Attributes called");

            // Null or empty attributes are rejected here, so isValidJSON is never given null.
            if (string.IsNullOrEmpty(resourceUri) == true
                || string.IsNullOrEmpty(attributes) == true)
            {
                Log.Info("SC_CSAPI", "Resource Uri / Value is null ");
                throw SmartThingsClientError.GetException(ExceptionCode.InvalidParameter);
            }

            // Attributes must parse as a JSON object or array, for the same reason as the
            // representation payload.
            if(!isValidJSON(attributes))
            {
                Log.Info("SC_CSAPI", "attributes is not json format ");
                throw SmartThingsClientError.GetException(ExceptionCode.InvalidParameter);
            }
    
            IntPtr handle = _handle.GetHandle();

            // As with SetRemoteRepresentation, the payload follows the URI in the native argument
            // order.
            int _ret = SmartThingsInterop.SetRemoteAttributes(handle,
                                                   _Id,
                                                   resourceUri,
                                                   attributes,
                                                   resourceQueryParam,
                                                   pluginCallbackName,
                                                   _remoteAttributesCallback,
                                                   IntPtr.Zero);
            if (_ret != 0)
            {
                Log.Debug("SC_CSAPI", "Fail to set remote attributes");
                throw SmartThingsClientError.GetException(_ret);
            }

        }

        /// <summary>
        /// Adds Device Types to the Device
        /// </summary>
        /// <param name="deviceType"></param>
        /// <param name="listCnt"></param>
        /// <since_tizen> 9 </since_tizen>
        internal void AddDeviceTypes(string[] deviceType, int listCnt)
        {
            // listCnt sets how many entries are read, so it must not exceed deviceType.Length or
            // an IndexOutOfRangeException is thrown partway through; entries are appended to any
            // already present.
            for (int i = 0; i < listCnt; i++)
            {
                _DeviceTypes.Add(deviceType[i]);
            }
        }

        internal void AddResource(Resource resource, string resUri, bool needInvoke)
        {
            // The match is on resUri, not on resource.Uri, so a resource whose own Uri differs
            // from resUri does not replace an earlier entry stored under its own Uri.
            _Resources.RemoveAll(x => x.Uri == resUri);
            _Resources.Add(resource);
            // The event is raised after the list has been updated, so handlers that read Resources
            // see the new entry.
            if(needInvoke)
            {
                // post subscribe event to app
                SubscribeEventArgs eventArgs = new SubscribeEventArgs()
                {
                    DeviceId = _Id,
                    ResourceUri = resUri
                };

                Log.Info("SC_CSAPI", "Invoke app subscribe event");
                _subscribe?.Invoke(null, eventArgs);
            }
        }

        /// <summary>
        /// Same contract as AddDeviceTypes: listCnt must not exceed the array length, and entries
        /// are appended without removing duplicates.
        /// </summary>
        internal void AddObservableResourceUris(string[] observableResourceUri, int listCnt)
        {
            for (int i = 0; i < listCnt; i++)
            {
                _ObservableResourceUris.Add(observableResourceUri[i]);
            }
        }

        /// <summary>
        /// Requires non-null input. It trims the text, then checks only the first and last
        /// characters before parsing, so "  [1,2] " passes, "42" fails without parsing, and "{a"
        /// fails in the parse.
        /// </summary>
        internal bool isValidJSON(string strInput)
        {
            strInput = strInput.Trim();
            Log.Info("SC_CSAPI", "json str" + strInput);
            // The bracket test is a quick filter; text such as "{]" or "[}" fails it, while "{x}"
            // passes it and is then rejected by the parser.
            if ((strInput.StartsWith("{") && strInput.EndsWith("}")) || //For object
                (strInput.StartsWith("[") && strInput.EndsWith("]"))) //For array
            {
                try
                {
                    // The parsed token is not used; only whether parsing throws decides the
                    // result.
                    var obj = JToken.Parse(strInput);
                    return true;
                }
                catch (JsonReaderException jex)
                {
                    //Exception in parsing json
                    Console.WriteLine(jex.Message);
                    // Parse errors are reported to the console, not to the SC_CSAPI log, and turn
                    // into a false result instead of an exception.
                    return false;
                }
                catch (Exception ex) //some other exception
                {
                    // Any other parse failure is also turned into false, so this method throws
                    // only when strInput is null.
                    Console.WriteLine(ex.ToString());
                    return false;
                }
            }
            else
            {
                // Empty or whitespace-only input lands here after Trim and returns false.
                return false;
            }
        }

        /// <summary>
        /// These events are static, so one handler list serves all Device instances; the public and
        /// internal event accessors above are the only ways to add or remove handlers.
        /// </summary>
        private static event EventHandler<InternalSubscribeEventArgs> _instanceSubscribe;
        private static event EventHandler<SubscribeEventArgs> _subscribe;
        private static event EventHandler<RemoteRepresentationEventArgs> _remoteRepresentation;
        private static event EventHandler<RemoteAttributesEventArgs> _remoteAttributes;
        /// <summary>
        /// Initialized when the type is first used, so Subscribe normally finds it non-null and
        /// passes this delegate to native code.
        /// </summary>
        private static SmartThingsInterop.SubscribeCallback _subscribeCallback = (string deviceId, string resUri, string rcsRep,
                                                                        string rcsDataType, string ocfErrorCode, string CallbackName, IntPtr userData) =>
        {
            Log.Info("SC_CSAPI", "_subscribeCallback Di : " + deviceId + ", uri : " + resUri);

            InternalSubscribeEventArgs eventArgs = new InternalSubscribeEventArgs()
            {
                DeviceId = deviceId,
                ResUri = resUri,
                RcsRep = rcsRep,
                RcsDataType = rcsDataType,
                OcfErrorCode = ocfErrorCode,
                CallbackName = CallbackName
            };

            _instanceSubscribe?.Invoke(null, eventArgs);
        };
        /// <summary>
        /// Stays null until the first Device constructor runs; every get or set remote call happens
        /// on an instance, so the constructor has already assigned it.
        /// </summary>
        private static SmartThingsInterop.RemoteRepresentationCallback _remoteRepresentationCallback = null;
        /// <summary>
        /// Assigned together with the representation callback in each constructor.
        /// </summary>
        private static SmartThingsInterop.RemoteAttributesCallback _remoteAttributesCallback = null;

    }

}
