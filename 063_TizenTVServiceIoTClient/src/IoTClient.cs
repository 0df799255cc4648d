/*
 * Keeps a local model of places, devices, modes and groups in sync with a client service, and
 * reports changes to callers. The constructor creates an empty InstanceManager and the event
 * delegate, and Init starts the service and subscribes OnEvent. Each event arrives as a JSON
 * string. WhichType picks the handler from the object's top-level key, and the handler updates
 * objects held by Instance and calls their Notify methods. Places and Devices build the model
 * through BuildNewPlaceMap until one build succeeds; ManageInstance then either installs the
 * result or merges it into the existing Instance. Sync guards the Instance swap and the
 * IsInitialized flag.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.Diagnostics;

namespace Tizen.TV.Service.IoT.Client
{
    internal class IoTClient : IClient
    {
        /// <summary>
        /// Lock shared by SSOUid, Init, Deinit, ManageInstance, RemoveAllClientEventHandler and
        /// CheckInitialized; the Instance replacement and IsInitialized are written only while it
        /// is held.
        /// </summary>
        private readonly Object Sync;
        /// <summary>
        /// Starts as an empty InstanceManager and is replaced once by the first successful build;
        /// later builds are merged into it through ApplyChanges, so the reference stays the same
        /// object until Deinit sets it to null.
        /// </summary>
        private InstanceManager Instance;

        /// <summary>
        /// Kept in a field so the very same delegate instance is passed to SubscribeClientEvent and
        /// UnsubscribeClientEvent.
        /// </summary>
        private SESClient.EventCallback EventCB;

        /// <summary>
        /// Set to true by the first successful build in ManageInstance and never reset in this
        /// class; it decides whether a new build replaces Instance or is merged into it.
        /// </summary>
        private bool IsInitialized;

        private string CodeVersion = "SES CLIENT";

        /// <summary>
        /// Each member name except Unknown is also the top-level JSON key WhichType looks for, so
        /// renaming or reordering members changes which events are recognised and in what priority.
        /// </summary>
        enum EventType
        {
            ClientEvent,
            DeviceStateEvent,
            PropertyUpdateEvent,
            ModeExecutionResult,
            ProfileUpdateEvent,
            ResourceUpdate,
            Unknown
        };

        internal IoTClient()
        {
            Log.Debug(Constant.tag, "IoTClient >>>>  " + CodeVersion);
            Sync = new Object();
            IsInitialized = false;

            Instance = new InstanceManager();
            EventCB = new SESClient.EventCallback(OnEvent);
        }
        /// <summary>
        /// Calls Deinit only while Instance is not null, so an object already deinitialised is not
        /// unsubscribed a second time.
        /// </summary>
        ~IoTClient()
        {
            Log.Debug(Constant.tag, "IoTClient >>>>  Destroy");
            if(Instance != null)
            {
                Deinit();
            }
        }

        /// <summary>
        /// Queries the service under Sync on every read; nothing is cached.
        /// </summary>
        public String SSOUid
        {
            get 
            {
                lock(Sync)
                {
                    string ssoUid;
                    ClientService.GetConnectedSsoUid(out ssoUid);
                    return ssoUid;
                }
            }
        }

        /// <summary>
        /// Initialises the service before subscribing so events can be delivered; the zero
        /// user-data pointer is ignored by OnEvent.
        /// </summary>
        public void Init()
        {
           lock(Sync)
           {
               ClientService.InitClient();
               ClientService.SubscribeClientEvent(EventCB, IntPtr.Zero);
            } 
        }

       /// <summary>
       /// Unsubscribes before deinitialising the service; nulling Instance is what stops the
       /// finalizer from repeating this.
       /// </summary>
       public void Deinit()
        {
            lock(Sync)
            {
                ClientService.UnsubscribeClientEvent(EventCB);
                ClientService.DeinitClient();
                Instance = null;
            }
            Log.Info(Constant.tag, "Deinit of Client objectsss!!!");
        }

        /// <summary>
        /// Tries a build while no build has succeeded yet; if the server is not connected,
        /// BuildNewPlaceMap returns early and the places come from the current, possibly empty,
        /// Instance.
        /// </summary>
        public IEnumerable<IPlace> Places(OrderingOption option)
        {
            Log.Debug(Constant.tag, "IoTClient >>>>  {Places}");

            if (!CheckInitialized())
            {
                BuildNewPlaceMap();
            }
            return Instance.GetPlaces(option);
        }

        /// <summary>
        /// Filtering is a case-sensitive substring test on DeviceType, e.g. filterType "Light"
        /// keeps "SmartLight" and drops "Camera"; the sentinel "no filtering" disables it.
        /// RemoveAll works on the new list, not on Instance.
        /// </summary>
        public IEnumerable<IDevice> Devices(OrderingOption option, String filterType = "no filtering")
        {
            Log.Debug(Constant.tag, "IoTClient >>>  {Devices}");

            if (!CheckInitialized())
            {
                BuildNewPlaceMap();
            }
            Log.Debug(Constant.tag, String.Format("Getdevices Instance hash is : ${0}", Instance.GetHashCode()));
            List<IDevice> devices = new List<IDevice>(Instance.GetDevices(option));

            if (filterType != "no filtering")
            {
                devices.RemoveAll(x => !(x.DeviceType.Contains(filterType)));
            }
            Log.Debug(Constant.tag, "IoTClient >>>  {Devices} End");
            return devices;
        }

        /// <summary>
        /// Unlike Places and Devices, this does not trigger a build and returns whatever Instance
        /// currently holds.
        /// </summary>
        public IEnumerable<IMode> Modes(OrderingOption option)
        {
            return Instance.GetModes(option);
        }

        /// <summary>
        /// Only the duration of the service call is measured and logged; the status comes from the
        /// out parameter.
        /// </summary>
        public ClientStatus GetClientStatus()
        {
            Stopwatch t1 = Stopwatch.StartNew();
            ClientStatus status = ClientStatus.NetworkDisable;
            ClientService.GetClientStatus(out status);
            Log.Info(Constant.tag, "1. GetClientStatus() : " + t1.ElapsedMilliseconds.ToString());
            t1.Stop();
            return status;
        }

        public bool GetConnectionStatus()
        {
            bool status = false;
            ClientService.GetConnectionStatus(out status);
            return status;
        }

        /// <summary>
        /// Each Find method follows one rule: an object that fails IsValidObject is never returned
        /// and becomes a ClientException carrying the id, so callers must catch rather than test
        /// for null.
        /// </summary>
        public IPlace FindPlace(String placeId)
        {
            Place place = Instance.FindPlace(placeId);
            if (place.IsValidObject())
            {
                return place;
            }

            throw new ClientException("Place ID[" + placeId + "] is Invalid.");
        }

        public IGroup FindGroup(String groupId)
        {
            Group group = Instance.FindGroup(groupId);
            if (group.IsValidObject())
            {
                return group;
            }
            throw new ClientException("Group ID[" + groupId + "] is Invalid.");
        }

        public IDevice FindDevice(String deviceId)
        {
            Device device = Instance.FindDevice(deviceId);
            if (device.IsValidObject())
            {
                return device;
            }
            throw new ClientException("Device ID[" + deviceId + "] is Invalid.");
        }

        public IMode FindMode(String modeId)
        {
            Mode mode = Instance.FindMode(modeId);
            if (mode.IsValidObject())
            {
                return mode;
            }
            throw new ClientException("Mode ID[" + modeId + "] is Invalid.");
        }

        /// <summary>
        /// Read from Instance on each access; no build is triggered.
        /// </summary>
        public IEnumerable<String> ConnectedDeviceTypes
        {
            get
            {
                return Instance.GetConnectedDeviceTypes();
            }
        }

        /// <summary>
        /// Logs the duration of the service lookup keyed by mnmn and vid and returns the metadata
        /// string it wrote.
        /// </summary>
        public String GetUIMetadata(String mnmn, String vid)
        {
            Stopwatch t1 = Stopwatch.StartNew(); 
            string uiMeta = String.Empty;
            var result = ClientService.GetUiMeta(mnmn, vid, out uiMeta);
            Log.Info(Constant.tag, "1. GetUIMetadata() : " + t1.ElapsedMilliseconds.ToString());
            t1.Stop();
            return uiMeta;
        }

        public void RequestAccessoryList()
        {
            int ret = 0;
            ret = ClientService.RequestAccessoryList();
        }

        /// <summary>
        /// Fetches the SSO UID, builds a fresh InstanceManager for it with PlaceBuilder and passes
        /// it to ManageInstance unless Error() reports failure. When SESClient is not connected it
        /// returns at once, leaving Instance and IsInitialized unchanged, which is why Places and
        /// Devices retry on later calls.
        /// </summary>
        public void BuildNewPlaceMap()
        {
            try
            {
                if (!SESClient.ClientIsConnect)
                {
                    Log.Error(Constant.tag, "Client is not connect to server , please wait .... ");
                    return;
                }

                Stopwatch watch = Stopwatch.StartNew();
                Log.Debug(Constant.tag, "BuildNewPlaceMap!! >>>>>>>>>>>>>>>>>> ");

                InstanceManager newInstance = null;
                string ssoUid;

                ClientService.GetClientInfo(out ssoUid);
                Log.Debug(Constant.tag, "1. GetClientInfo() : " + watch.ElapsedMilliseconds.ToString());

                // Step times are differences on one running stopwatch: if GetClientInfo finished
                // at 40 ms and the builder was ready at 42 ms, step 2 logs 2.
                long temporary = watch.ElapsedMilliseconds;
                PlaceBuilder builder = new PlaceBuilder();
                Log.Debug(Constant.tag, "2. new PlaceBuilder() : " + (watch.ElapsedMilliseconds - temporary).ToString());

                temporary = watch.ElapsedMilliseconds;
                newInstance = builder.Build(ssoUid);
                Log.Debug(Constant.tag, "3. builder.Build() : " + (watch.ElapsedMilliseconds - temporary).ToString());

                // A failed build is discarded; Instance keeps its previous contents and
                // IsInitialized stays as it was.
                if (!newInstance.Error())
                {
                    Log.Debug(Constant.tag, "BuildNewPlaceMap :: ManageInstance =============");
                    ManageInstance(newInstance);
                }

                newInstance = null;
                builder = null;

                watch.Stop();

                Log.Debug(Constant.tag, "BuildNewPlaceMap=================END");
                Log.Debug(Constant.tag, String.Format("current instance hash is : ${0}", Instance.GetHashCode()));
            }
            catch (Exception e)
            {
                // Any exception is logged and an empty InstanceManager is merged into the current
                // Instance; this path does not take Sync and does not touch IsInitialized.
                Log.Error(Constant.tag, e.StackTrace);

                {
                    InstanceManager newInstance = new InstanceManager();
                    Instance.ApplyChanges(newInstance);
                }
            }
        }

        /// <summary>
        /// The first successful build installs newInstance outright; every later one is merged with
        /// ApplyChanges, so the Instance object callers already reached stays the same reference. A
        /// ClientException from the merge is logged, and IsInitialized is then left unchanged.
        /// </summary>
        private void ManageInstance(InstanceManager newInstance)
        {
            try
            {
                lock (Sync)
                {
                    if (IsInitialized)
                    {
                        Log.Debug(Constant.tag, "ManageInstance :: ApplyChanges ================");
                        Instance.ApplyChanges(newInstance);
                    }
                    else
                    {
                        Instance = newInstance;
                    }

                    IsInitialized = true;
                }
            }
            catch (ClientException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }
        }

        /// <summary>
        /// Callback subscribed in Init. The payload must be one JSON object whose key names the
        /// event, e.g. {"DeviceStateEvent":{...}} sends the inner object to
        /// OnDeviceStatusEventHandler. ClientException, JsonException and NullReferenceException,
        /// including ones thrown by handlers or SendClientEvent, are logged here and do not
        /// propagate.
        /// </summary>
        private void OnEvent(String eventDetails, IntPtr userData)
        {
            try
            {
                using (JsonTextReader reader = new JsonTextReader(new global::System.IO.StringReader(eventDetails)))
                {
                    JObject o = (JObject)JObject.ReadFrom(reader);
                    EventType type = WhichType(o);
                    
                    Log.Debug(Constant.tag, "================== OnEvent ==============  type :" + type);
                    switch (type)
                    {
                        case EventType.ClientEvent:
                            {
                                // The inner value is serialised and parsed again as a JObject, so
                                // a value that is not an object raises a JsonException, which is
                                // caught below.
                                OnClientEventHandler(JObject.Parse(o[type.ToString()].ToString()));
                                break;
                            }
                        case EventType.DeviceStateEvent:
                            {
                                OnDeviceStatusEventHandler(JObject.Parse(o[type.ToString()].ToString()));
                                break;
                            }               
                        case EventType.PropertyUpdateEvent:
                            {
                                OnPropertyUpdateEventHandler(JObject.Parse(o[type.ToString()].ToString()));
                                break;
                            }                    

                        case EventType.ModeExecutionResult:
                            {
                                OnModeExecutionResultHandler(JObject.Parse(o[type.ToString()].ToString()));
                                break;
                            }

                        case EventType.ProfileUpdateEvent:
                            {
                                OnProfileUpdateEventHandler(JObject.Parse(o[type.ToString()].ToString()));
                                break;
                            }

                        case EventType.ResourceUpdate:
                            {
                                OnResourceUpdateHandler(JObject.Parse(o[type.ToString()].ToString()));
                                break;
                            }    
                        default:
                            Log.Error(Constant.tag, "Unknown Event Type");
                            break;
                    }
                }
                Log.Debug(Constant.tag, "================== OnEvent ==============  END");
            }
            catch (ClientException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }
            catch (JsonException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }
            catch (NullReferenceException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }
        }

        /// <summary>
        /// Keys are tested in enum declaration order and the first present wins, so an object
        /// carrying both ClientEvent and DeviceStateEvent is handled only as ClientEvent; Unknown
        /// is skipped in the loop and returned when no key matches.
        /// </summary>
        private EventType WhichType(JObject jsonObject)
        {
            try
            {
                foreach (EventType eType in Enum.GetValues(typeof(EventType)))
                {
                    if (eType == EventType.Unknown)
                        continue;
                    if (jsonObject[eType.ToString()] != null)
                        return eType;
                }
            }
            catch (JsonException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }

            return EventType.Unknown;
        }

        /// <summary>
        /// The event is copied to a local before the null check so an unsubscribe between check and
        /// call cannot null it; with no subscriber a ClientException is thrown, which OnEvent logs.
        /// </summary>
        private void SendClientEvent(ClientEventArgs args)
        {
            EventHandler<ClientEventArgs> handler = ClientEvent;
            if (handler == null)
            {
                throw new ClientException("There is no registered handler for client event");
            }
            Log.Info(Constant.tag, "Send Client Event....type : " + args.Type);
            handler(this, args); // Invokde actual delegates
        }

        /// <summary>
        /// List-changed and connection events rebuild the model before subscribers are told, so
        /// handlers see the new data when the build succeeds. BuildNewPlaceMap catches its own
        /// exceptions, so the finally block forwards every successfully parsed type other than
        /// MaxEvent.
        /// </summary>
        public void OnClientEventHandler(JObject eventDetails)
        {
            Tizen.TV.Service.IoT.Client.ClientEventType type = ClientEventType.MaxEvent;
            try
            {
                // A Type string that is not a ClientEventType name makes Enum.Parse throw
                // ArgumentException, which is logged below; type stays MaxEvent and no client
                // event is sent.
                type = (ClientEventType)Enum.Parse(typeof(ClientEventType), eventDetails["Type"].ToString());
                Log.Info(Constant.tag, "Event type : " + type);
                switch (type)
                {
                    case ClientEventType.ModeListChanged:
                    case ClientEventType.DeviceListChanged:
                    case ClientEventType.PlaceListChanged:
                        BuildNewPlaceMap();
                        break;
                    case ClientEventType.ConnectionStatusChanged:
                        BuildNewPlaceMap();
                        break;
                    case ClientEventType.AccessaryListResult:
                        
                        break;
                    case ClientEventType.ConnectionFailEvent:

                        break;
                    case ClientEventType.MaxEvent:
                        break;
                }
                
            }
            catch (ClientException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }
            catch (ArgumentException e)
            {
                Log.Error(Constant.tag, e.Message);
            }
            finally
            {
                // Exceptions raised here, a missing subscriber or a missing Description, leave
                // this method from the finally block and are caught in OnEvent.
                if (type != ClientEventType.MaxEvent)
                {
                    SendClientEvent(new ClientEventArgs(type, eventDetails["Description"].ToString()));
                }
                else
                {
                    Log.Debug(Constant.tag, "there is no register client event callback >>>>> ");
                }
            }
        }

        /// <summary>
        /// Acts only for a known device whose parsed State differs from the cached one, so repeated
        /// identical events notify nobody. An unknown State name raises ArgumentException, which is
        /// logged. If Notify returns false, the new Status has already been stored before the
        /// exception is logged.
        /// </summary>
        private void OnDeviceStatusEventHandler(JObject eventDetails)
        {
            try
            {
                Device device = Instance.FindDevice(eventDetails["DeviceId"].ToString());
                if (device.IsValidObject())
                {
                    DeviceStatus state = (DeviceStatus)Enum.Parse(typeof(DeviceStatus), eventDetails["State"].ToString());
                    if (device.Status != state )
                    {
                        device.Status = state;

                        if (!device.Notify(state))
                        {
                            throw new ClientException("There is no device to notify");
                        }

                    }
                }
            }
            catch (ClientException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }
            catch (ArgumentException e)
            {
                Log.Error(Constant.tag, e.Message);
            }
        }


        /// <summary>
        /// Finds the resource by the URI inside the event's Resource object, refreshes it from that
        /// object and notifies the device with the same URI.
        /// </summary>
        private void OnPropertyUpdateEventHandler(JObject eventDetails)
        {
            try
            {
                Device device = Instance.FindDevice(eventDetails["DeviceId"].ToString());
                JObject resourceObject = JObject.Parse(eventDetails["Resource"].ToString());
                String url = resourceObject["URI"].ToString();
                Log.Debug(Constant.tag, "device $" + device.Nickname + " property change , url : $" + url);
                // Newlines are replaced so the JSON is logged on one line.
                Log.Debug(Constant.tag, "resourceObject is $" + resourceObject.ToString().Replace("\n", " "));
                Resource resource = device.FindResource(url, false);
                resource.BuildDetailInfo(resourceObject);
                device.Notify(url);
            }
            catch (ClientException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }
            catch (JsonException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }
        }

        /// <summary>
        /// Maps the type name to a lookup; an unrecognised name leaves baseObject null, and both
        /// null and invalid results become a ClientException that the caller logs.
        /// </summary>
        private Base GetBaseObject(String type, String id)
        {
            Base baseObject = null;
            switch (type)
            {
                case "Device":
                    baseObject = Instance.FindDevice(id);
                    break;
                case "Mode":
                    baseObject = Instance.FindMode(id);
                    break;
                case "Place":
                    baseObject = Instance.FindPlace(id);
                    break;
                case "Group":
                    baseObject = Instance.FindGroup(id);
                    break;
            }
            if (baseObject == null || !baseObject.IsValidObject())
            {
                throw new ClientException("failed to find a proper object: " + type + " & " + id);
            }
            return baseObject;
        }

        /// <summary>
        /// Every field present in Properties is applied, but eventType reports only the last one in
        /// the order Name, Nickname, Icon, Color; e.g. Name and Icon together notify "Icon". With
        /// none present, ProfileNotify receives an empty string.
        /// </summary>
        private void OnProfileUpdateEventHandler(JObject eventDetails)
        {
            try
            {
                String eventType = String.Empty;
                Base baseObject = GetBaseObject(eventDetails["Type"].ToString(), eventDetails["Id"].ToString());
                JObject properties = JObject.Parse(eventDetails["Properties"].ToString());

                if (properties["Name"] != null)
                {
                    baseObject.Name = properties["Name"].ToString();
                    eventType = "Name";
                }
                if (properties["Nickname"] != null)
                {
                    baseObject.Nickname = properties["Nickname"].ToString();
                    eventType = "Nickname";
                }
                if (properties["Icon"] != null)
                {
                    baseObject.Icon = properties["Icon"].ToString();
                    eventType = "Icon";
                }
                if (properties["Color"] != null)
                {
                    String color = properties["Color"].ToString();
                    var device = baseObject as Device;
                    if (device != null)
                    {
                        // Only a Device stores the colour; empty text gives 0, and non-numeric
                        // text throws FormatException, logged at Info level, so ProfileNotify is
                        // skipped although earlier fields of the same event were already applied.
                        device.CardColor = !String.IsNullOrEmpty(color) ? int.Parse(color) : 0;
                    }
                    eventType = "Color";
                }
                baseObject.ProfileNotify(eventDetails["Type"].ToString(), eventType);
            }
            catch (ClientException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }
            catch (JsonException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }
            catch (FormatException e)
            {
                Log.Info(Constant.tag, e.Message);
            }
        }

        /// <summary>
        /// Empty Result text counts as false. Failed device ids are resolved within the mode, and
        /// ids it does not hold, or entries without Id, are left out of the list passed to Notify.
        /// </summary>
        public void OnModeExecutionResultHandler(JObject eventDetails)
        {
            try
            {
                Mode mode = Instance.FindMode(eventDetails["ModeId"].ToString());
                String resultText = eventDetails["Result"].ToString();
                bool result = !String.IsNullOrEmpty(resultText) ? bool.Parse(resultText) : false;
                List<IDevice> failedDevices = new List<IDevice>();
                if (eventDetails["FailedDevices"] != null)
                {
                    JArray array = JArray.Parse(eventDetails["FailedDevices"].ToString());
                    foreach (JObject obj in array)
                    {
                        if (obj["Id"] != null)
                        {
                            Device device = mode.FindDevice(obj["Id"].ToString());
                            if (device.IsValidObject())
                            {
                                failedDevices.Add(device);
                            }
                        }
                    }
                }
                mode.Notify(result, failedDevices);
            }
            catch (ClientException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }
            catch (JsonException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }
        }

        /// <summary>
        /// The device must already be in Instance. A temporary Device with the event's resources is
        /// built and merged into the existing one with ApplyChanges, and the existing object is
        /// then notified with the State text.
        /// </summary>
        private void OnResourceUpdateHandler(JObject eventDetails)
        {
            try
            {
                Device originalDevice = Instance.FindDevice(eventDetails["Id"].ToString());
                if (!originalDevice.IsValidObject())
                {
                    // Masks the last dash-separated segment for the message: "ab-cd-ef12" gives
                    // the parts ab, cd and ef12, and becomes "ab-cd-****"; an id without a dash
                    // becomes only asterisks.
                    string[] ids = eventDetails["Id"].ToString().Split('-');
                    string securedId = string.Empty;
                    for (int i = 0; i < ids.Length - 1; i++)
                    {
                        securedId += ids[i] + "-";
                    }
                    securedId += new string('*', ids[ids.Length - 1].Length);
                    throw new ClientException("Unkonwn device : " + securedId);
                }

                Device updatedDevice = new Device();
                updatedDevice.BuildDetailInfo(eventDetails, false);
                JArray resources = JArray.Parse(eventDetails["Resources"].ToString());
                foreach (JObject resourceObj in resources)
                {
                    Resource resource = new Resource();
                    resource.BuildDetailInfo(resourceObj);
                    updatedDevice.AddResource(resource);
                }
                Log.Info(Constant.tag, updatedDevice.SecuredId + " will be updated by ResourceUpdate Event");
                originalDevice.ApplyChanges(updatedDevice);
                originalDevice.Notify(eventDetails["State"].ToString());
            }
            catch (ClientException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }
            catch (JsonException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }
            catch (ArgumentException e)
            {
                Log.Error(Constant.tag, e.Message);
            }
        }

        /// <summary>
        /// Private backing event; subscribers attach through the explicit IClient.OnClientUpdate
        /// accessors, which log each add and remove and forward to it.
        /// </summary>
        private event EventHandler<ClientEventArgs> ClientEvent;
        event EventHandler<ClientEventArgs> IClient.OnClientUpdate
        {
            add
            {
                Log.Info(Constant.tag, "+IClient.OnClientUpdate");
                ClientEvent += value;
            }
            remove
            {
                Log.Info(Constant.tag, "-IClient.OnClientUpdate");
                ClientEvent -= value;
            }
        }
        /// <summary>
        /// Removes each delegate of the invocation list under Sync; with no subscriber ClientEvent
        /// is null, GetInvocationList throws NullReferenceException, and that case is logged as
        /// having no handler.
        /// </summary>
        public void RemoveAllClientEventHandler()
        {
            try
            {
                lock(Sync)
                {
                    Delegate[] dCollection = ClientEvent.GetInvocationList();
                    foreach (EventHandler<ClientEventArgs> a in dCollection)
                    {
                        ClientEvent -= a;
                    }
                }
            }
            catch (NullReferenceException e)
            {
                Log.Info(Constant.tag, "No handler in ClientEvent " + e.Message);
            }            
        }

        /// <summary>
        /// Reads the flag under the same lock ManageInstance uses to set it.
        /// </summary>
        private bool CheckInitialized()
        {
            lock(Sync)
            {
                return IsInitialized;
            }
        }
    }
}
