/*
 * Wraps one SmartThingsClient in static methods that turn its connection state, places, devices
 * and scenes into JSON strings and pass them to a single registered callback. It also takes JSON
 * requests from callers to read, set and subscribe to device properties, run modes and register
 * app-launch conditions. InitClient creates the client, hooks ConnectionChanged and starts an
 * async connect. The connected handler hooks the sign-in and client events, and a disconnect arms
 * a timer that calls InitClient again after 10 seconds. Library events are handled on new threads
 * that build JSON and end in SendEventCallback. All shared static state is guarded by the Sync
 * lock, and Constant supplies the JSON keys and event names.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

using Tizen.TV.System;
using Quavilor.Tizen.SmartThings.Client;


namespace Tizen.TV.Service.IoT.Client
{
    /// <summary>
    /// Every member is static, so the process has one client, one connection state and one event
    /// subscriber. Public calls other than InitClient, DeinitClient, the property, the stubs and
    /// the subscriber calls first check AgentClientEnable under Sync and return false or nothing
    /// while the agent link is not CONNECTED.
    /// </summary>
    internal class SESClient
    {
        /// <summary>
        /// Tracks cloud sign-in rather than the agent link. It is set true when the agent connects,
        /// false on disconnect, and then true only while HandleSignInStatusChanged sees
        /// ClientState.CloudConnected. It is read through ClientIsConnect under Sync.
        /// </summary>
        private static bool isConnect = false;

        /// <summary>
        /// DISCONNECT is 0 and the default. InitClient sets CONNECTING before awaiting
        /// ConnectAsync, so a second InitClient during that wait returns early. CONNECTED is set
        /// only by HandleAgentConnected when the library reports a connected status.
        /// </summary>
        public enum ConnectionType
        {
            DISCONNECT = 0,
            CONNECTED,
            CONNECTING,
        }

        /// <summary>
        /// Holds the agent link state that AgentClientEnable tests. It is written by the connection
        /// handlers, by InitClient on start and failure, and by DeinitClient.
        /// </summary>
        private static ConnectionType agentConnectType = ConnectionType.DISCONNECT;
        /// <summary>
        /// Created in InitClient with no due time, so it never fires until HandleAgentDisconnection
        /// arms it. DeinitClient disposes it and sets it to null, which stops further reconnect
        /// attempts until InitClient creates a new one.
        /// </summary>
        private static Timer ConnectionCbTimer = null;
        /// <summary>
        /// Receives the JSON text of each outgoing event. SendEventCallback always passes
        /// IntPtr.Zero as userData.
        /// </summary>
        public delegate void EventCallback(string eventDetails, IntPtr userData);
        /// <summary>
        /// Holds at most one subscriber, because SubscribeClientEvent ignores any callback offered
        /// while one is already set.
        /// </summary>
        private static EventCallback eventHandler = null;
        /// <summary>
        /// Guards the state fields, the handler map and the client calls made from public methods.
        /// Monitor locks are reentrant, so a thread already holding Sync can call
        /// SendEventCallback, which takes it again.
        /// </summary>
        private static readonly object Sync = new object();


        /// <summary>
        /// All callers already hold Sync. CONNECTING counts as not ready, so requests made during a
        /// connect attempt fail with false. Each refusal writes an error log.
        /// </summary>
        private static bool AgentClientEnable()
        {
            if (agentConnectType != ConnectionType.CONNECTED)
            {
                Log.Error(Constant.tag, "Agent >> Not Connected State, waiting reconnect!");
                return false;
            }
            return true;
        }



        /// <summary>
        /// Used as the AppId of every notification launch condition built by the single-argument
        /// buildCondition, so register, unregister and the registered check all compare against the
        /// same app.
        /// </summary>
        private static string SERVICE_NOTIFICATION_ID = "com.quavilor.tv.iot-service-notification";

        /// <summary>
        /// JProperties, JResource, JDevice, JGroup, JMode, JPlace and JClient only shape the output
        /// of GetClientInfo. JObject.FromObject turns their public fields into JSON keys of the
        /// same names, so renaming a field changes the JSON that callers receive. Type holds an int
        /// cast of SESPropertyType.
        /// </summary>
        private class JProperties
        {
            public string Name;
            public string Value;
            public int Type;
            public string Attributes;
        }
        /// <summary>
        /// BuildDevice gives Notification the value "NONE" unless the URI contains one of the four
        /// capability paths that map to MOTION, SOUND, BELL or HUMAN.
        /// </summary>
        private class JResource
        {
            public string URI;
            public string Notification;
            public List<JProperties> Properties;
        }
        /// <summary>
        /// State is the int value of CloudDeviceState, and Score is always 0 when built here. Index
        /// is the device's position within its group. Mode entries built by BuildMode fill only Id.
        /// </summary>
        private class JDevice
        {
            public string Name;
            public string Nickname;
            public string DeviceType;
            public string Id;
            public int Score;
            public int State;
            public string Color;
            public int Index;
            public List<JResource> Resources;
        }

        /// <summary>
        /// The synthetic group of unassigned devices gets the Id place.Id + "_0" and the Name
        /// "DefaultGroup". Other groups copy their Id from the library subgroup.
        /// </summary>
        private class JGroup
        {
            public string Name;
            public string Nickname;
            public string Id;
            public string Icon;
            public int Index;
            public List<JDevice> Devices;
        }

        /// <summary>
        /// Relate_Devices holds stubs that carry only the device id taken from each action's "did".
        /// Name and Nickname are always equal.
        /// </summary>
        private class JMode
        {
            public string Name;
            public string Nickname;
            public string Id;
            public string Icon;
            public int Score;
            public int Index;
            public List<JDevice> Relate_Devices;

        }


        /// <summary>
        /// Modes stays null for a place that no mode points to, so the place is serialized with a
        /// null Modes value rather than an empty array.
        /// </summary>
        private class JPlace
        {
            public string Name;
            public string Nickname;
            public string Id;
            public string Icon;
            public string Owner;
            public int Index;
            public List<JGroup> Groups;
            public List<JMode> Modes;
        }

        /// <summary>
        /// IsCachedData is never assigned in this class, so it always serializes as false.
        /// </summary>
        private class JClient
        {
            public bool IsCachedData;
            public List<JPlace> Places;
        }

        /// <summary>
        /// Created once by InitClient and never replaced, not even by DeinitClient. Most members
        /// dereference it, some without a null check.
        /// </summary>
        private static SmartThingsClient smartThingsClient;

        /// <summary>
        /// Runs on whatever thread the library raises the event on, and holds Sync while the state
        /// changes. Any status other than Connected goes down the disconnection path.
        /// </summary>
        private static void SmartThingsClient_ConnectionChanged(object sender, ConnectionStatusEventArgs e)
        {
            Log.Debug(Constant.tag, ">>>>>>>>>>>>>>>> SmartThingsClient_ConnectionChanged  " + e.Status);
            lock (Sync)
            {
                if (e.Status != ConnectionStatus.Connected)
                {
                    HandleAgentDisconnection();
                }
                else
                {
                    HandleAgentConnected(e);
                }
            }
        }

        /// <summary>
        /// Runs under the caller's Sync lock. It resets both flags and arms the reconnect timer.
        /// When the timer fires, DisconnectionHandler calls InitClient, which sees DISCONNECT and
        /// starts a new ConnectAsync.
        /// </summary>
        private static void HandleAgentDisconnection()
        {
            try
            {
                Log.Error(Constant.tag, "SmartThings Client Agent Disconnected");
                agentConnectType = ConnectionType.DISCONNECT;
                isConnect = false;

                // The period of Timeout.Infinite makes the timer fire once. A further disconnect
                // within the 10 seconds re-arms it and restarts the wait. The ?. makes this a
                // no-op after DeinitClient has cleared the timer, so no reconnect is scheduled
                // then.
                ConnectionCbTimer?.Change(10000, Timeout.Infinite);
                Log.Info(Constant.tag, "10 sec delayed, will start Reinit");
            }
            catch (Exception e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }
        }

        /// <summary>
        /// Removing each handler before adding it keeps exactly one subscription across repeated
        /// connects. Without the removal, every reconnect would add another copy, and each library
        /// event would be delivered to the callback once per connect.
        /// </summary>
        private static void HandleAgentConnected(ConnectionStatusEventArgs e)
        {
            try
            {
                isConnect = true;
                agentConnectType = ConnectionType.CONNECTED;
                smartThingsClient.SignInStatusChanged -= SmartThingsClient_SignInStatusChanged;
                smartThingsClient.SignInStatusChanged += SmartThingsClient_SignInStatusChanged;
                smartThingsClient.SmartThingsClientEvent -= SmartThingsClient_SmartThingsClientEvent;
                smartThingsClient.SmartThingsClientEvent += SmartThingsClient_SmartThingsClientEvent;

                Log.Info(Constant.tag, "HandleAgentConnected  SmartThingsClientEvent Register >>");

                // The event is built on its own thread, so the ConnectionChanged handler can
                // release Sync and return without waiting for the client state read or the outside
                // callback.
                new Thread(() => SendConnectionChangedEvent(e)).Start();
            }
            catch (Exception exc)
            {
                Log.Error(Constant.tag, exc.StackTrace);
            }
        }

        /// <summary>
        /// Produces {"ClientEvent":{"Type":...,"Description":...}}. For InvalidToken the type is
        /// "ConnectionFailEvent" with an empty description. Otherwise it is
        /// "ConnectionStatusChanged" with the state name, for example
        /// {"ClientEvent":{"Type":"ConnectionStatusChanged","Description":"CloudConnected"}}.
        /// Constant.Description and Constant.EventDescription are both "Description", so both
        /// branches use the same key.
        /// </summary>
        private static void SendConnectionChangedEvent(ConnectionStatusEventArgs e)
        {
            Log.Info(Constant.tag, "SendConnectionChangedEvent");
            try
            {
                JObject clientState = new JObject();
                JObject jEvent = new JObject();
                if (e.Status == ConnectionStatus.InvalidToken)
                {
                    jEvent.Add(Constant.EventType, "ConnectionFailEvent");
                    jEvent.Add(Constant.Description, "");
                    clientState.Add(Constant.ClientEvent, jEvent);
                }
                else
                {
                    jEvent.Add(Constant.EventType, "ConnectionStatusChanged");
                    var eventdescription = GetCurrentState(smartThingsClient.ClientState);
                    jEvent.Add(Constant.EventDescription, eventdescription);
                    clientState.Add(Constant.ClientEvent, jEvent);
                }

                SendEventCallback(Constant.ConnectionChangedCallback, clientState.ToString());
            }
            catch (Exception exc)
            {
                Log.Error(Constant.tag, exc.StackTrace);
            }
        }

        /// <summary>
        /// Timer callback, run on a thread-pool thread. The state argument is not used.
        /// </summary>
        static void DisconnectionHandler(object state)
        {
            Log.Info(Constant.tag, "DisconnectionHandler Executed");
            ConnectClient();
        }

        /// <summary>
        /// Every library event starts its own thread. Several events can therefore be handled at
        /// once, and their callbacks may reach the subscriber in a different order from the one the
        /// library raised them in.
        /// </summary>
        private static void SmartThingsClient_SmartThingsClientEvent(object sender, SmartThingsClientEventArgs e)
        {
            Log.Debug(Constant.tag, "SmartThingsClient_SmartThingsClientEvent >>>>  " + e.EventType + "  " + e.NotificationType + "  " + e.Id);

            try
            {
                new Thread(() => HandleClientEvent(e)).Start();
            }
            catch (Exception exc)
            {
                Log.Error(Constant.tag, exc.StackTrace);
            }
        }

        /// <summary>
        /// A Refresh on PlaceUpdated or SubgroupUpdated is dropped before any routing. Among the
        /// remaining events, one with a non-empty Id is treated as a change to one item and one
        /// without an Id as a change to a list.
        /// </summary>
        private static void HandleClientEvent(SmartThingsClientEventArgs e)
        {
            Log.Info(Constant.tag, "Called HandleClientEvent");
            if (e.NotificationType == NotificationType.Refresh && (e.EventType == EventType.PlaceUpdated || e.EventType == EventType.SubgroupUpdated))
            {
                Log.Debug(Constant.tag, "ingnore the default of others >>>> notitype : " + e.NotificationType + " eventtype : " + e.EventType);
                return;
            }

            if (!string.IsNullOrEmpty(e.Id))
            {
                // update profile event
                SendProfileUpdateEvent(e);
            }
            else
            {
                // update client list event
                SendListChangedEvent(e);
            }
        }

        /// <summary>
        /// Scene add and remove change the set of modes, so they become ModeListChanged, while
        /// other scene notifications send the scene's new profile. Place and subgroup events with
        /// an Id become PlaceListChanged. Any other event type sends nothing. Exceptions from the
        /// handlers below, including failed lookups or JSON parsing, are logged here and no event
        /// is sent.
        /// </summary>
        private static void SendProfileUpdateEvent(SmartThingsClientEventArgs e)
        {
            Log.Info(Constant.tag, "Called SendProfileUpdateEvent " + e.EventType + " " + e.NotificationType + " " + e.Id);
            try
            {
                if (e.EventType == EventType.DeviceUpdated)
                {
                    SendDeviceProfileUpdateEvent(e);
                }
                else if (e.EventType == EventType.SceneUpdated)
                {
                    if (e.NotificationType == NotificationType.Add || e.NotificationType == NotificationType.Remove)
                    {
                        SendModeListChangedEvent(e);
                    }
                    else
                    {
                        SendSceneProfileUpdateEvent(e);
                    }
                }
                else if (e.EventType == EventType.PlaceUpdated || e.EventType == EventType.SubgroupUpdated)
                {
                    SendPlaceListChangedEvent(e);
                }
            }
            catch (Exception exc)
            {
                Log.Error(Constant.tag, exc.StackTrace);
            }
        }

        /// <summary>
        /// Unlisted enum values map to "UNKNOWN". For example, CloudDeviceState.INACTIVE gives
        /// "INACTIVE".
        /// </summary>
        private static string GetDeviceStatus(CloudDeviceState state)
        {
            string enumName;
            switch (state)
            {
                case CloudDeviceState.Connected:
                    enumName = "CONNECTED";
                    break;
                case CloudDeviceState.DisConnected:
                    enumName = "DISCONNECTED";
                    break;
                case CloudDeviceState.INACTIVE:
                    enumName = "INACTIVE";
                    break;
                default:
                    enumName = "UNKNOWN";
                    break;
            }
            return enumName;
        }

        /// <summary>
        /// Sends two events for one device: first
        /// {"DeviceStateEvent":{"DeviceId":id,"State":"CONNECTED"}} and then a ProfileUpdateEvent
        /// carrying Name, Nickname and Color with Type "Device". If the client no longer knows the
        /// id, neither event is sent. Exceptions reach the try in SendProfileUpdateEvent.
        /// </summary>
        private static void SendDeviceProfileUpdateEvent(SmartThingsClientEventArgs e)
        {
            JObject deviceState = new JObject();
            JObject eventDetails = new JObject();

            Log.Debug(Constant.tag, "id is : " + e.Id);

            eventDetails.Add(Constant.Comm_Id, e.Id);

            Device device = smartThingsClient.GetDevice(e.Id);
            if (device == null)
            {
                Log.Error(Constant.tag, "device [" + e.Id + "] do not exist now!");
                return;
            }

            //Add DeviceStateEvent
            JObject deviceStateEvent = new JObject();
            deviceStateEvent.Add(Constant.DE_DeviceId, e.Id);
            deviceStateEvent.Add(Constant.DE_State, GetDeviceStatus(device.CloudDeviceState));
            deviceState.Add(Constant.DE_EventType, deviceStateEvent);
            // The state event is sent before the profile is built, so the subscriber still gets
            // the state even if reading the profile fields later throws.
            SendEventCallback(Constant.DeviceEventCallback, deviceState.ToString());

            //Add profileupdateEvent
            JObject deviceProfile = new JObject();
            JObject deviceProperty = new JObject();

            deviceProperty.Add(Constant.Prop_Name, device.Name);
            deviceProperty.Add(Constant.Prop_Nickname, device.Nick);
            deviceProperty.Add(Constant.Prop_Color, device.Color);
            eventDetails.Add(Constant.Comm_Properties, deviceProperty);
            eventDetails.Add(Constant.Comm_Type, "Device");

            deviceProfile.Add(Constant.PE_EventType, eventDetails);

            SendEventCallback(Constant.ProfileUpdateCallback, deviceProfile.ToString());
        }

        /// <summary>
        /// Reads the icon and the "n" name from the scene's Value JSON and uses that name as both
        /// Name and Nickname, with Type "Mode". A scene that cannot be found or a Value that lacks
        /// these keys throws, and SendProfileUpdateEvent catches and logs it, so no event is sent.
        /// </summary>
        private static void SendSceneProfileUpdateEvent(SmartThingsClientEventArgs e)
        {
            JObject deviceProfile = new JObject();
            JObject eventDetails = new JObject();

            Log.Debug(Constant.tag, "id is : " + e.Id);

            eventDetails.Add(Constant.Comm_Id, e.Id);

            Scene mode = smartThingsClient.GetScene(e.Id);
            JObject deviceProperty = new JObject();
            var deviceValue = JObject.Parse(mode.Value);
            deviceProperty.Add(Constant.Mode_Icon, deviceValue["icon"].ToString());
            deviceProperty.Add(Constant.Prop_Name, deviceValue[Constant.Mode_Name].ToString());
            deviceProperty.Add(Constant.Prop_Nickname, deviceValue[Constant.Mode_Name].ToString());
            eventDetails.Add(Constant.Comm_Properties, deviceProperty);
            eventDetails.Add(Constant.Comm_Type, "Mode");

            deviceProfile.Add(Constant.PE_EventType, eventDetails);
            SendEventCallback(Constant.ProfileUpdateCallback, deviceProfile.ToString());
        }

        /// <summary>
        /// Routes events that carry no Id. Event types other than the four listed produce no
        /// callback.
        /// </summary>
        private static void SendListChangedEvent(SmartThingsClientEventArgs e)
        {
            Log.Info(Constant.tag, "Called SendDeviceListChangedEvent");
            try
            {
                if (e.EventType == EventType.PlaceUpdated || e.EventType == EventType.SubgroupUpdated)
                {
                    SendPlaceListChangedEvent(e);
                }
                else if (e.EventType == EventType.SceneUpdated)
                {
                    SendModeListChangedEvent(e);
                }
                else if (e.EventType == EventType.DeviceUpdated)
                {
                    SendDeviceListChangedEvent(e);
                }
            }
            catch (Exception exc)
            {
                Log.Error(Constant.tag, exc.StackTrace);
            }

        }
        /// <summary>
        /// The description is the NotificationType name, for example "Add", so the subscriber
        /// learns what kind of change happened and has to fetch the new list itself, for instance
        /// through GetClientInfo.
        /// </summary>
        private static void SendPlaceListChangedEvent(SmartThingsClientEventArgs e)
        {
            JObject clientState = new JObject();
            JObject jEvent = new JObject();
            jEvent.Add(Constant.EventType, "PlaceListChanged");
            jEvent.Add(Constant.EventDescription, e.NotificationType.ToString());
            clientState.Add(Constant.ClientEvent, jEvent);
            SendEventCallback(Constant.ClientEventCallback, clientState.ToString());
        }

        private static void SendModeListChangedEvent(SmartThingsClientEventArgs e)
        {
            JObject clientState = new JObject();
            JObject jEvent = new JObject();
            jEvent.Add(Constant.EventType, "ModeListChanged");
            jEvent.Add(Constant.EventDescription, e.NotificationType.ToString());
            clientState.Add(Constant.ClientEvent, jEvent);
            SendEventCallback(Constant.ClientEventCallback, clientState.ToString());
        }

        /// <summary>
        /// On Refresh it first sends one DeviceStateEvent for each device whose state is not
        /// DisConnected, and then, for every notification type, sends a single DeviceListChanged
        /// event. If listing devices throws, SendListChangedEvent catches it and neither the state
        /// events nor the list event are sent.
        /// </summary>
        private static void SendDeviceListChangedEvent(SmartThingsClientEventArgs e)
        {
            JObject clientState = new JObject();
            JObject clientEvent = new JObject();

            if (e.NotificationType == NotificationType.Refresh)
            {
                Log.Debug(Constant.tag, "device state update ENTER >>>>>>>>>>>>> ");

                var devices = smartThingsClient.GetDevices();
                foreach (var device in devices)
                {
                    if (device.CloudDeviceState == CloudDeviceState.DisConnected)
                    {
                        continue;
                    }

                    JObject deviceStateEvent = new JObject();
                    deviceStateEvent.Add(Constant.DE_DeviceId, device.Id);
                    deviceStateEvent.Add(Constant.DE_State, GetDeviceStatus(device.CloudDeviceState));
                    // The same clientState object is reused for each device. JObject.Add throws
                    // when a key already exists, so the RemoveAll after each send is needed for
                    // the next device and also leaves the object empty before ClientEvent is
                    // added.
                    clientState.Add(Constant.DE_EventType, deviceStateEvent);
                    SendEventCallback(Constant.DeviceEventCallback, clientState.ToString());
                    Log.Debug(Constant.tag, "send device state event >>>>> ");
                    clientState.RemoveAll();
                }

                Log.Debug(Constant.tag, "device state update END >>>>>>>>>>>>> ");
            }

            clientEvent.Add(Constant.EventType, "DeviceListChanged");
            clientEvent.Add(Constant.EventDescription, e.NotificationType.ToString());
            clientState.Add(Constant.ClientEvent, clientEvent);
            SendEventCallback(Constant.ClientEventCallback, clientState.ToString());
        }

        /// <summary>
        /// InitClient is async void, so this returns as soon as ConnectAsync has been started, not
        /// once the connection is made.
        /// </summary>
        private static void ConnectClient()
        {
            InitClient();
            Log.Debug(Constant.tag, "*************** SmartThingsClient ConnectAsync");
        }

        /// <summary>
        /// Hands each sign-in change to its own thread, so the library's event thread does not wait
        /// for the state read or the callback.
        /// </summary>
        private static void SmartThingsClient_SignInStatusChanged(object sender, SignInStatusEventArgs e)
        {
            Log.Debug(Constant.tag, "SmartThingsClient_SignInStatusChanged >>>>  " + e.IsSignedIn);
            try
            {
                new Thread(() => HandleSignInStatusChanged(e)).Start();
            }
            catch (Exception exc)
            {
                Log.Error(Constant.tag, exc.StackTrace);
            }
        }
        /// <summary>
        /// If reading ClientState throws, the state is treated as NetworkDisabled so that the event
        /// is still sent. isConnect becomes true only for CloudConnected. The event type is
        /// Constant.ConnectionStateChanged, which has the same text as the type used in
        /// SendConnectionChangedEvent, so the subscriber receives both kinds of event under one
        /// type name.
        /// </summary>
        private static void HandleSignInStatusChanged(SignInStatusEventArgs e)
        {
            JObject connectState = new JObject();
            JObject jEvent = new JObject();

            jEvent.Add(Constant.EventType, Constant.ConnectionStateChanged);

            ClientState currentState;
            try
            {
                Log.Debug(Constant.tag, "HandleSignInStatusChanged ============= START  connectstate : " + smartThingsClient.ClientState);
                currentState = smartThingsClient.ClientState;
            }
            catch (Exception exception)
            {
                Log.Debug(Constant.tag, $"HandleSignInStatusChanged Error  : {exception}");
                currentState = ClientState.NetworkDisabled;
            }

            // Only the flag write takes the lock. The callback is sent afterwards, and
            // SendEventCallback takes Sync on its own.
            lock (Sync)
            {
                if (currentState == ClientState.CloudConnected)
                {
                    isConnect = true;
                }
                else
                {
                    isConnect = false;
                }
            }

            jEvent.Add(Constant.EventDescription, GetCurrentState(currentState));

            connectState.Add(Constant.ClientEvent, jEvent);

            SendEventCallback(Constant.HandleSignInStatusChangedCallback, connectState.ToString());
            Log.Debug(Constant.tag, "HandleSignInStatusChanged ============= END");
        }

        /// <summary>
        /// Any state other than the four listed, including values added to the enum later, reports
        /// "NetworkDisabled".
        /// </summary>
        private static string GetCurrentState(ClientState currentState)
        {
            string result = "NetworkDisabled";
            switch (currentState)
            {
                case ClientState.CloudConnected:
                    result = "CloudConnected";
                    break;
                case ClientState.NetworkDisabled:
                    result = "NetworkDisabled";
                    break;
                case ClientState.SSOSignIn:
                    result = "SSOSignIn";
                    break;
                case ClientState.SSOSignOut:
                    result = "SSOSignOut";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns the first type that is not Constant.ignoreDeviceType. For example,
        /// ["Tizen.Service.TV.IoT","oic.d.light"] gives "oic.d.light". An empty collection, or one
        /// holding only the ignored type, gives the fixed fallback string.
        /// </summary>
        private static string GetDeviceType(IReadOnlyCollection<string> types)
        {
            foreach (string type in types)
            {
                if (type == Constant.ignoreDeviceType)
                {
                    continue;
                }
                return type;
            }
            return "unkown";
        }

        /// <summary>
        /// GetPlacesFromClient and the three fetch methods below turn any exception from the
        /// library into an empty list and an error log, so GetClientInfo carries on with less data
        /// instead of failing.
        /// </summary>
        private static IEnumerable<Group> GetPlacesFromClient()
        {
            IEnumerable<Group> places;
            try
            {
                places = smartThingsClient.GetGroups();
            }
            catch (Exception)
            {
                places = new List<Group>();
                Log.Error(Constant.tag, "From client do not get any groups(places)!");
            }
            return places;
        }

        private static IEnumerable<Device> GetDevicesFromClient()
        {
            IEnumerable<Device> devices;
            try
            {
                devices = smartThingsClient.GetDevices();
            }
            catch (Exception)
            {
                devices = new List<Device>();
                Log.Error(Constant.tag, "From client do not get any devices!");
            }
            return devices;
        }

        private static IEnumerable<Scene> GetScenesFromClient()
        {
            IEnumerable<Scene> scenes;
            try
            {
                scenes = smartThingsClient.GetScenes();
            }
            catch (Exception)
            {
                scenes = new List<Scene>();
                Log.Error(Constant.tag, "From client do not get any scenes!");
            }
            return scenes;
        }

        /// <summary>
        /// Returns the subgroups of one place, identified by placeId.
        /// </summary>
        private static IEnumerable<Subgroup> GetSubgroupFromClient(string placeId)
        {
            IEnumerable<Subgroup> subgroups;
            try
            {
                subgroups = smartThingsClient.GetSubgroups(placeId);
            }
            catch (Exception)
            {
                subgroups = new List<Subgroup>();
                Log.Error(Constant.tag, "From client do not get any subgroups!");
            }
            return subgroups;
        }

        /// <summary>
        /// Looks the device up in the map first. The Dictionary indexer throws KeyNotFoundException
        /// for an id not in the map, which is logged before falling back to a live GetDevice call.
        /// The method returns null when neither finds the device, and the caller then leaves it
        /// out. Callers increment the index before the call, so a skipped device leaves a gap: with
        /// ids a, b and c where b is missing, the results carry indices 0 and 2.
        /// </summary>
        private static JDevice BuildDevice(Dictionary<string, Device> deviceMap, string deviceId, int deviceIndex)
        {
            Device device = null;
            //find from deviceMap
            try
            {
                device = deviceMap[deviceId];
            }
            catch (Exception e)
            {
                Log.Error(Constant.tag, e.Message);
            }

            //find it again from client
            if (device == null)
            {
                try
                {
                    device = smartThingsClient.GetDevice(deviceId);
                }
                catch (Exception e)
                {
                    Log.Error(Constant.tag, e.Message);
                }
                if (device == null)
                {
                    Log.Debug(Constant.tag, "device id : " + deviceId + " is null");
                    return null;
                }
            }

            Log.Debug(Constant.tag, device.Nick + " state : " + device.CloudDeviceState);
            var jDevice = ConvertDeviceToJdevice(device, deviceIndex);
            jDevice.Resources = new List<JResource>();
            // Resources with a null Uri are skipped. Only the exact URI "/oic/p" gets the vid and
            // mnmn string properties. The capability checks are substring matches tested in order,
            // so the first path found in the URI decides the notification type. GetUriByType
            // performs the same mapping in reverse.
            foreach (var resource in device.Resources)
            {
                if (resource.Uri == null)
                {
                    Log.Error(Constant.tag, "Resource URL is not avaliable!");
                    continue;
                }

                JResource jResource = new JResource
                {
                    URI = resource.Uri,
                    Properties = new List<JProperties>(),
                    Notification = "NONE"
                };

                if (resource.Uri.Equals(Constant.Oic_p))
                {
                    JProperties vid_property = new JProperties();
                    vid_property.Name = "vid";
                    vid_property.Value = device.VendorId;
                    vid_property.Type = (int)SESPropertyType.STRING;
                    jResource.Properties.Add(vid_property);

                    JProperties mnmn_property = new JProperties();
                    mnmn_property.Name = "mnmn";
                    mnmn_property.Value = device.ManufactureName;
                    mnmn_property.Type = (int)SESPropertyType.STRING;
                    jResource.Properties.Add(mnmn_property);
                }
                else if (resource.Uri.Contains("/capability/motionSensor"))
                {
                    //Notification type of motion
                    jResource.Notification = "MOTION";
                }
                else if (resource.Uri.Contains("/capability/soundSensor"))
                {
                    //Notification type of sound
                    jResource.Notification = "SOUND";
                }
                else if (resource.Uri.Contains("/capability/button"))
                {
                    //Notification type of button
                    jResource.Notification = "BELL";
                }
                else if (resource.Uri.Contains("/capability/objectDetection"))
                {
                    //Notification type of human
                    jResource.Notification = "HUMAN";
                }

                jDevice.Resources.Add(jResource);
            }

            return jDevice;
        }

        /// <summary>
        /// Parses the scene's Value JSON and accepts only entries whose "type" is "Mode". Other
        /// entries return null and leave placeId as "". The method reads the keys "icon", "idx",
        /// "n", "actions" and "gid". A missing key throws, and the exception reaches the catch in
        /// GetClientInfo, which makes the whole build return false.
        /// </summary>
        private static JMode BuildMode(Scene mode, out string placeId)
        {
            var modeObject = JObject.Parse(mode.Value);
            placeId = "";

            if (modeObject["type"].ToString().Equals("Mode"))
            {
                JMode jMode = new JMode();
                jMode.Id = mode.Id;
                jMode.Icon = modeObject["icon"].ToString();
                // Convert.ToInt32 on the token's text: "idx":3 and "idx":"3" both give 3, while a
                // value that is not a number throws FormatException.
                jMode.Index = Convert.ToInt32(modeObject["idx"].ToString());
                jMode.Name = modeObject["n"].ToString();
                jMode.Nickname = jMode.Name;
                jMode.Score = 0;
                jMode.Relate_Devices = new List<JDevice>();

                JArray jsonArr = JArray.Parse(modeObject["actions"].ToString());
                // Each action must be a JSON object, or the cast in foreach throws. Only actions
                // that have a "did" add a device stub. Actions without one, such as non-device
                // actions, are left out of Relate_Devices.
                foreach (JObject jsonObj in jsonArr)
                {
                    if (jsonObj["did"] != null)
                    {
                        JDevice jDevice = new JDevice();
                        jDevice.Id = jsonObj["did"].ToString();
                        jMode.Relate_Devices.Add(jDevice);
                    }
                }

                placeId = modeObject["gid"].ToString();

                return jMode;
            }

            return null;
        }


        /// <summary>
        /// Reports cloud sign-in state, not agent state, so it can be false while the agent is
        /// CONNECTED and the other public calls are working.
        /// </summary>
        public static bool ClientIsConnect
        {
            get
            {
                lock (Sync)
                {
                    return isConnect;
                }
            }
        }

        /// <summary>
        /// Safe to call repeatedly: the client and the timer are created only once, and a call made
        /// while CONNECTED or CONNECTING returns early. It sets CONNECTING and awaits ConnectAsync,
        /// and the move to CONNECTED comes later from the ConnectionChanged event, not from the
        /// await. Because the method is async void, callers cannot await it, and failures are
        /// handled only in the catch below.
        /// </summary>
        public static async void InitClient()
        {
            Log.Debug(Constant.tag, "*************** SmartThingsClient InitClient");

            lock (Sync)
            {
                if (smartThingsClient == null)
                {
                    Log.Info(Constant.tag, "Create SESClient");
                    smartThingsClient = new SmartThingsClient();
                    smartThingsClient.ConnectionChanged += SmartThingsClient_ConnectionChanged;
                }

                if (ConnectionCbTimer == null)
                {
                    // No due time is given, so the timer stays idle until HandleAgentDisconnection
                    // calls Change on it.
                    ConnectionCbTimer = new Timer(DisconnectionHandler);
                }
            }

            try
            {
                Log.Debug(Constant.tag, "*************** SmartThingsClient InitClient");
                lock (Sync)
                {
                    if (agentConnectType == ConnectionType.CONNECTED
                        || agentConnectType == ConnectionType.CONNECTING)
                    {
                        Log.Info(Constant.tag, "SESClient is already connected or connecting!");
                        return;
                    }
                }

                agentConnectType = ConnectionType.CONNECTING;
                await smartThingsClient?.ConnectAsync();
            }
            catch (Exception e)
            {
                lock (Sync)
                {
                    Log.Error(Constant.tag, e.StackTrace);
                    Log.Error(Constant.tag, "*************** SmartThingsClient Connect FAILED!");
                    // A state still CONNECTING goes back to DISCONNECT, so a later InitClient can
                    // connect again. Disconnect is tried only when the state already became
                    // CONNECTED, which can happen when ConnectionChanged ran before ConnectAsync
                    // failed.
                    if (agentConnectType == ConnectionType.CONNECTING)
                    {
                        agentConnectType = ConnectionType.DISCONNECT;
                    }
                    else if (agentConnectType == ConnectionType.CONNECTED)
                    {
                        try
                        {
                            smartThingsClient.Disconnect();
                            agentConnectType = ConnectionType.DISCONNECT;
                        }
                        catch (Exception ex)
                        {
                            Log.Error(Constant.tag, ex.StackTrace);
                            Log.Error(Constant.tag, "*************** SmartThingsClient Disconnect FAILED!");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unhooks the events and disconnects only while CONNECTED. In any other state the client
        /// is left as it is. The ConnectionChanged handler stays attached and smartThingsClient is
        /// kept, so a later InitClient reuses the same client. The timer is always disposed and
        /// cleared, which stops any pending reconnect.
        /// </summary>
        public static void DeinitClient()
        {
            Log.Info(Constant.tag, "DeinitClient()");
            lock (Sync)
            {
                try
                {
                    if (smartThingsClient != null)
                    {
                        if (agentConnectType == ConnectionType.CONNECTED)
                        {
                            smartThingsClient.SignInStatusChanged -= SmartThingsClient_SignInStatusChanged;
                            smartThingsClient.SmartThingsClientEvent -= SmartThingsClient_SmartThingsClientEvent;

                            smartThingsClient.Disconnect();
                            agentConnectType = ConnectionType.DISCONNECT;
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Error(Constant.tag, e.StackTrace);
                    Log.Error(Constant.tag, "*************** SmartThingsClient Disconnect FAILED!");
                }

                ConnectionCbTimer?.Dispose();
                ConnectionCbTimer = null;
            }
        }

        /// <summary>
        /// Builds the whole place → group → device tree, plus the modes, while holding Sync. It
        /// returns false and leaves client_info as "" when the agent is not connected, when there
        /// is no client, when there are no devices, or when any step throws. On success client_info
        /// holds the serialized JClient.
        /// </summary>
        public static bool GetClientInfo(out string client_info)
        {
            client_info = "";

            lock (Sync)
            {
                if (!AgentClientEnable()) return false;

                if (smartThingsClient == null)
                {
                    return false;
                }

                //SmartThing get All devices meta data
                try
                {
                    JClient jClient = new JClient();

                    IEnumerable<Device> devices = null;
                    IEnumerable<Group> places = null;

                    places = GetPlacesFromClient();
                    devices = GetDevicesFromClient();

                    // Zero devices ends the call with false even when places exist. A failed
                    // device fetch also lands here, because it yields an empty list.
                    if (devices.Count() == 0)
                    {
                        Log.Error(Constant.tag, "Device count is 0!  Ignore this event!");
                        return false;
                    }



                    //generate a device map
                    Dictionary<string, Device> deviceMap = new Dictionary<string, Device>(devices.Count());
                    Log.Debug(Constant.tag, "total device count : " + devices.Count());

                    foreach (var device in devices)
                    {
                        // Dictionary.Add throws on a duplicate device id. The catch below then
                        // fails the whole call.
                        deviceMap.Add(device.Id, device);
                    }

                    IEnumerable<Scene> scenes = null;
                    scenes = GetScenesFromClient();

                    //generate a place list
                    List<JPlace> jPlaces = new List<JPlace>(places.Count());
                    int placeIndex = 0;
                    foreach (var place in places)
                    {
                        Log.Debug(Constant.tag, "Place  name : " + place.Name);

                        // convert place and get place id
                        JPlace jPlace = ConvertGroupToJplace(place, placeIndex++);

                        // convert devices(UnassignedDevice) and get its resource
                        jPlace.Groups = new List<JGroup>();

                        int groupIndex = 0;

                        //get all device not assigned to a group
                        if (place.DeviceList != null && place.DeviceList.Count > 0)
                        {
                            JGroup jGroup = new JGroup
                            {
                                Index = groupIndex++,
                                Id = place.Id + "_0",
                                Name = "DefaultGroup",
                                Devices = new List<JDevice>()
                            };
                            int deviceIndex = 0;

                            Log.Debug(Constant.tag, string.Format("place {0} unassigned device count : {1}", place.Name, place.DeviceList.Count));

                            foreach (string deviceId in place.DeviceList)
                            {
                                JDevice jDevice = BuildDevice(deviceMap, deviceId, deviceIndex++);
                                if (jDevice != null)
                                {
                                    jGroup.Devices.Add(jDevice);
                                }
                            }

                            jPlace.Groups.Add(jGroup);
                        }


                        //get all subgroups and its devices
                        IEnumerable<Subgroup> subgroups = GetSubgroupFromClient(place.Id);
                        if (subgroups != null)
                        {
                            foreach (Subgroup subgroup in subgroups)
                            {
                                JGroup jGroup = ConvertSubgroupToJgroup(subgroup, groupIndex++);

                                // convert devices and get its resource
                                jGroup.Devices = new List<JDevice>();

                                int deviceIndex = 0;
                                // A subgroup whose DeviceList is null throws here, and the catch
                                // below fails the whole call.
                                foreach (string deviceId in subgroup.DeviceList)
                                {
                                    JDevice jDevice = BuildDevice(deviceMap, deviceId, deviceIndex++);
                                    if (jDevice != null)
                                    {
                                        jGroup.Devices.Add(jDevice);
                                    }
                                }
                                jPlace.Groups.Add(jGroup);
                            }
                        }
                        jPlaces.Add(jPlace);
                    }

                    //get all modes
                    if (scenes != null)
                    {
                        foreach (Scene mode in scenes)
                        {
                            string groupId = "";
                            JMode jMode = BuildMode(mode, out groupId);
                            if (jMode == null)
                            {
                                continue;
                            }
                            // add it to a place
                            foreach (JPlace jPlace in jPlaces)
                            {
                                if (jPlace.Id.Equals(groupId))
                                {
                                    if (jPlace.Modes == null)
                                    {
                                        jPlace.Modes = new List<JMode>();
                                    }
                                    jPlace.Modes.Add(jMode);
                                    break;
                                }
                            }
                        }
                    }

                    jClient.Places = jPlaces;
                    // Newtonsoft serializes the public fields of these private classes, so the
                    // JSON keys are the field names, such as "Places", "Groups" and
                    // "Relate_Devices".
                    client_info = JObject.FromObject(jClient).ToString();
                    return true;
                }
                catch (Exception exc)
                {
                    Log.Error(Constant.tag, exc.StackTrace);
                    return false;
                }
            }
        }

        /// <summary>
        /// SetValue attaches this handler to a scene before running it. It only logs the result and
        /// moves the work to a new thread.
        /// </summary>
        static void Mode_SceneResultChanged(object sender, SceneResultEventArgs e)
        {
            try
            {
                Log.Debug(Constant.tag, "Mode_SceneResultChanged ===================== START");

                Log.Debug(Constant.tag, "e.ResourceRepresentation : " + e.ResourceRepresentation.Replace("\n", " "));
                if (sender != null)
                {
                    Log.Debug(Constant.tag, "sender : " + sender?.ToString());
                }
                else
                {
                    Log.Debug(Constant.tag, "sender is null");
                }

                new Thread(() => HandleModeResultChanged(e)).Start();
            }
            catch (Exception exc)
            {
                Log.Error(Constant.tag, exc.StackTrace);
            }
        }

        /// <summary>
        /// Result is true only when the top-level "result" is "Success". Each detail whose
        /// "resultcode" is not "0" is matched by "id" against the scene's actions, and the action's
        /// "did" is added to it as "Id". All details are then sent under FailedDevices, including
        /// the successful ones. For example, details
        /// [{"id":"1","resultcode":"0"},{"id":"2","resultcode":"5"}] with the action
        /// {"id":"2","did":"d9"} give the second item "Id":"d9".
        /// </summary>
        private static void HandleModeResultChanged(SceneResultEventArgs e)
        {
            try
            {
                Log.Debug(Constant.tag, "HandleModeResultChanged ===================== START");

                var mode = smartThingsClient.GetScene(e.SceneId);

                JObject receive_failed_event = new JObject();
                JObject receive_failed_detail = new JObject();

                var resultObj = JObject.Parse(e.ResourceRepresentation);
                var actionObject = JObject.Parse(mode.Value);

                receive_failed_detail.Add(Constant.ET_ModeId, e.SceneId);
                if ("Success".Equals(resultObj["result"].ToString()))
                {
                    receive_failed_detail.Add(Constant.ET_Result, true);
                }
                else
                {
                    receive_failed_detail.Add(Constant.ET_Result, false);
                }

                var resultItems = resultObj["details"] as JArray;
                var actionItems = actionObject["actions"] as JArray;

                // A result without a "details" array, or a scene without an "actions" array, sends
                // nothing.
                if (resultItems == null || actionItems == null)
                {
                    Log.Error(Constant.tag, "Result obj is not found or actionObject is null!");
                    return;
                }

                foreach (JObject resultItemObj in resultItems)
                {
                    if (resultItemObj["resultcode"].ToString().Equals("0"))
                    {
                        // succeed  , so do not need to do anything
                        continue;
                    }

                    //failed!
                    foreach (JObject actionItemObj in actionItems)
                    {
                        if (actionItemObj["id"].ToString().Equals(resultItemObj["id"].ToString()))
                        {
                            // JObject.Add throws if the result item already has an "Id" key. The
                            // outer catch then logs it and no event is sent.
                            resultItemObj.Add(Constant.Comm_Id, actionItemObj["did"]);
                            break;
                        }
                    }
                }

                receive_failed_detail.Add(Constant.ET_FailedDevices, resultItems);
                // The same Constant.ModeExecutionCallback text is used as the JSON root key and as
                // the event name that SendEventCallback logs.
                receive_failed_event.Add(Constant.ModeExecutionCallback, receive_failed_detail);
                SendEventCallback(Constant.ModeExecutionCallback, receive_failed_event.ToString());
            }
            catch (Exception exc)
            {
                Log.Error(Constant.tag, exc.StackTrace);
            }
        }

        /// <summary>
        /// The return value says whether the query could be made. is_connected is true only when
        /// ClientState is CloudConnected. The log after the lock reads ClientState a second time,
        /// and if that read throws, the method returns false even though is_connected was already
        /// set.
        /// </summary>
        public static bool GetConnectionStatus(out bool is_connected)
        {
            Log.Debug(Constant.tag, "SESClient GetConnectionStatus =================");
            is_connected = false;
            try
            {
                lock (Sync)
                {
                    if (!AgentClientEnable()) return false;

                    if (smartThingsClient == null)
                    {
                        return false;
                    }

                    is_connected = smartThingsClient.ClientState == ClientState.CloudConnected;
                }

                Log.Debug(Constant.tag, "GetConnectionStatus ========== ClientState" + smartThingsClient.ClientState.ToString());
            }
            catch (Exception exc)
            {
                Log.Error(Constant.tag, exc.StackTrace);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Expects a JSON object whose SESMainProperties.GetPropertyValue entry holds a device id
        /// and a resource. Both nested values are turned back into text and parsed again, so the
        /// entry and the resource may each be a JSON object or a string that contains JSON. The
        /// value is the cached Representation of the resource whose Uri matches, and the last match
        /// wins. An unknown URI still returns true with value "".
        /// </summary>
        public static bool GetValue(string properties, out string value)
        {
            Log.Debug(Constant.tag, "SESClient GetValue =================");

            lock (Sync)
            {
                value = "";

                if (!AgentClientEnable()) return false;
                try
                {
                    if (smartThingsClient == null)
                    {
                        return false;
                    }

                    JObject properties_json = JObject.Parse(properties);
                    JObject getpropertyvalue = JObject.Parse(properties_json.GetValue(SESMainProperties.GetPropertyValue).ToString());
                    string deviceId = getpropertyvalue.GetValue(SESGetPropertyValue.DeviceId).ToString();
                    string resource = getpropertyvalue.GetValue(SESGetPropertyValue.Resource).ToString();
                    Resource res_json = JObject.Parse(resource).ToObject<Resource>();

                    Device device = smartThingsClient.GetDevice(deviceId);
                    if (device == null)
                    {
                        Log.Error(Constant.tag, "device [" + deviceId + "] do not exist now!");
                        return false;
                    }
                    foreach (Resource dResource in device.Resources)
                    {
                        if (dResource.Uri != null && dResource.Uri.Equals(res_json.Uri))
                        {
                            value = dResource.Representation;
                        }
                    }
                    return true;
                }
                catch (Exception exc)
                {
                    Log.Error(Constant.tag, exc.StackTrace);
                    return false;
                }
            }
        }

        /// <summary>
        /// Starts a remote read and returns true once the request has been issued. The data arrives
        /// later through HandleRemoteRepresentationChanged as a Device_RemoteRepresentationChanged
        /// callback. An unknown device returns false, and malformed input ends in the catch with
        /// false.
        /// </summary>
        public static bool RequestValue(string properties)
        {
            lock (Sync)
            {
                if (!AgentClientEnable()) return false;
                try
                {
                    Log.Debug(Constant.tag, "SESClient RequestValue ================== START");
                    Log.Debug(Constant.tag, "properties : " + properties.Replace("\n", " "));

                    if (smartThingsClient == null)
                    {
                        return false;
                    }

                    JObject properties_json = JObject.Parse(properties);
                    JObject getpropertyvalue = JObject.Parse(properties_json.GetValue(SESMainProperties.RequestPropertyValue).ToString());
                    string deviceId = getpropertyvalue.GetValue(SESGetPropertyValue.DeviceId).ToString();
                    string strResource = getpropertyvalue.GetValue(SESGetPropertyValue.Resource).ToString();
                    var resObj = JObject.Parse(strResource);
                    string resourceType = resObj.GetValue(SESResource.URI).ToString();
                    Device device = smartThingsClient.GetDevice(deviceId);
                    if (device != null)
                    {
                        // The handler for each device id is stored in RemoteHandlers, so -=
                        // receives the same delegate instance and removes an earlier subscription
                        // before += adds it back. A freshly created lambda would be a different
                        // delegate, and -= would leave the old one attached, causing duplicate
                        // callbacks.
                        if (RemoteHandlers.ContainsKey(device.Id))
                        {
                            Log.Debug(Constant.tag, "RemoteHandlers.ContainsKey(device.Id) true");
                            device.RemoteRepresentationChanged -= RemoteHandlers[device.Id];
                            device.RemoteRepresentationChanged += RemoteHandlers[device.Id];
                        }
                        else
                        {
                            Log.Debug(Constant.tag, "RemoteHandlers.ContainsKey(device.Id) false");
                            // The lambda captures the deviceId of the first request made for this
                            // device. That id, not the sender, is what the event reports.
                            EventHandler<RemoteRepresentationEventArgs> handler = (sender, e) =>
                            {
                                HandleRemoteRepresentationChanged(deviceId, sender, e);
                            };
                            RemoteHandlers.Add(device.Id, handler);
                            device.RemoteRepresentationChanged -= RemoteHandlers[device.Id];
                            device.RemoteRepresentationChanged += RemoteHandlers[device.Id];
                        }

                        device.GetRemoteRepresentation(resourceType);
                        Log.Debug(Constant.tag, "SESClient RequestValue ================== END");
                        return true;
                    }
                    Log.Error(Constant.tag, "device is NULL !!!");
                    return false;

                }
                catch (Exception exc)
                {
                    Log.Error(Constant.tag, exc.StackTrace);
                    return false;
                }
            }
        }

        /// <summary>
        /// Keyed by device id. Entries are added in RequestValue and never removed, so each device
        /// keeps one handler for the life of the process.
        /// </summary>
        private static Dictionary<string, EventHandler<RemoteRepresentationEventArgs>> RemoteHandlers = new Dictionary<string, EventHandler<RemoteRepresentationEventArgs>>();

        /// <summary>
        /// For each property named in the data-type JSON, it expects an array of objects in the
        /// representation. Each object is flattened into an array of {"Name","Value"} pairs with
        /// string values. For example, "x":[{"a":1,"b":"y"}] gives Value
        /// [[{"Name":"a","Value":"1"},{"Name":"b","Value":"y"}]]. A property that is missing, or
        /// whose value is not an array, drops the whole event.
        /// </summary>
        private static void HandleRemoteRepresentationChanged(string deviceId, object sender, RemoteRepresentationEventArgs e)
        {
            Log.Debug(Constant.tag, "Device_RemoteRepresentationChanged---------------START-----------------");
            Log.Debug(Constant.tag, JObject.FromObject(e).ToString().Replace("\n", " "));
            try
            {
                JArray properties = new JArray();

                JObject data_types = JObject.Parse(e.ResourceDataType);
                JObject representation = JObject.Parse(e.ResourceRepresentation);
                foreach (JProperty data_type in data_types.Properties())
                {
                    Log.Debug(Constant.tag, "remote property name : " + data_type.Name + " value : " + representation[data_type.Name]?.ToString());
                    JObject tempPro = new JObject();
                    tempPro.Add(Constant.Prop_Name, data_type.Name);

                    var representationArray = representation[data_type.Name] as JArray;
                    if (representationArray == null)
                    {
                        Log.Error(Constant.tag, data_type.Name + " do not found!");
                        // Returning here, instead of skipping the property, means that one
                        // unexpected property stops the event for all the others.
                        return;
                    }

                    JArray valueArray = new JArray();
                    foreach (JObject representationObject in representationArray)
                    {
                        JArray valuePosition = new JArray();
                        foreach (JProperty valueProperty in representationObject.Properties())
                        {
                            JObject nameValue = new JObject();
                            string name = valueProperty.Name;
                            string value = valueProperty.Value.ToString();
                            nameValue.Add(Constant.Prop_Name, name);
                            nameValue.Add(Constant.Prop_Value, value);
                            valuePosition.Add(nameValue);
                        }
                        valueArray.Add(valuePosition);
                    }
                    tempPro.Add(Constant.Prop_Value, valueArray);
                    tempPro.Add(Constant.Comm_Type, data_type.Value);
                    tempPro.Add(Constant.Comm_Attributes, null);
                    properties.Add(tempPro);
                }

                // describe resource structure
                Log.Debug(Constant.tag, "remote before resourceInfo object");
                JObject resourceInfo = new JObject();
                resourceInfo.Add(Constant.Comm_URI, e.ResourceUri);
                resourceInfo.Add(Constant.EE_Notification, "");
                resourceInfo.Add(Constant.Comm_Properties, properties);

                // describe property change basic structure
                Log.Debug(Constant.tag, "remote before propertyUpdate object");
                JObject propertyUpdate = new JObject();
                propertyUpdate.Add(Constant.PropertyEvent_DeviceId, deviceId);
                propertyUpdate.Add(Constant.EE_Resource, resourceInfo);

                // describe event detail detail content
                Log.Debug(Constant.tag, "remote before eventdetail object");
                JObject eventDetail = new JObject();
                eventDetail.Add(SESMainProperties.PropertyUpdateEvent, propertyUpdate);

                SendEventCallback(Constant.Device_RemoteRepresentationChangedCallback, eventDetail.ToString());
                Log.Debug(Constant.tag, "Device_RemoteRepresentationChanged---------------END-----------------");
            }
            catch (Exception exc)
            {
                Log.Error(Constant.tag, exc.StackTrace);
            }
        }

        private static void Device_RemoteRepresentationChanged(object sender, RemoteRepresentationEventArgs e)
        {
            Log.Debug(Constant.tag, "Device_RemoteRepresentationChanged---------------START-----------------");
            Log.Debug(Constant.tag, JObject.FromObject(e).ToString().Replace("\n", " "));
            try
            {
                Device device = sender as Device;
                if (sender == null)
                {
                    Log.Debug(Constant.tag, "sender is null;");
                }
                JArray properties = new JArray();

                JObject data_types = JObject.Parse(e.ResourceDataType);
                JObject representation = JObject.Parse(e.ResourceRepresentation);
                foreach (JProperty data_type in data_types.Properties())
                {
                    Log.Debug(Constant.tag, "remote property name : " + data_type.Name + " value : " + representation[data_type.Name]?.ToString());
                    JObject tempPro = new JObject();
                    tempPro.Add(Constant.Prop_Name, data_type.Name);
                    tempPro.Add(Constant.Prop_Value, representation[data_type.Name]);
                    tempPro.Add(Constant.Comm_Type, data_type.Value);
                    tempPro.Add(Constant.Comm_Attributes, null);
                    properties.Add(tempPro);
                }

                // describe resource structure
                Log.Debug(Constant.tag, "remote before resourceInfo object");
                JObject resourceInfo = new JObject();
                resourceInfo.Add(Constant.Comm_URI, e.ResourceUri);
                resourceInfo.Add(Constant.EE_Notification, "");
                resourceInfo.Add(Constant.Comm_Properties, properties);

                // describe property change basic structure
                Log.Debug(Constant.tag, "remote before propertyUpdate object");
                JObject propertyUpdate = new JObject();
                propertyUpdate.Add(Constant.PropertyEvent_DeviceId, device.Id);
                propertyUpdate.Add(Constant.EE_Resource, resourceInfo);

                // describe event detail detail content
                Log.Debug(Constant.tag, "remote before eventdetail object");
                JObject eventDetail = new JObject();
                eventDetail.Add(SESMainProperties.PropertyUpdateEvent, propertyUpdate);

                SendEventCallback(Constant.Device_RemoteRepresentationChangedCallback, eventDetail.ToString());
                Log.Debug(Constant.tag, "Device_RemoteRepresentationChanged---------------END-----------------");
            }
            catch (Exception exc)
            {
                Log.Error(Constant.tag, exc.StackTrace);
            }
        }

        /// <summary>
        /// Accepts two request forms. With an "ExecuteMode" entry it runs the scene whose id sits
        /// under "ModeId", returns true without waiting, and reports the outcome later through
        /// Mode_SceneResultChanged. Otherwise it reads a SetPropertyValue entry holding a device id
        /// and a resource with "URI" and a "Properties" array.
        /// </summary>
        public static bool SetValue(string properties)
        {
            lock (Sync)
            {
                try
                {
                    if (smartThingsClient == null)
                    {
                        return false;
                    }

                    if (!AgentClientEnable()) return false;

                    JObject properties_json = JObject.Parse(properties);

                    if (properties_json["ExecuteMode"] != null)
                    {
                        Log.Debug(Constant.tag, "ExecuteMode ： " + properties_json.ToString());
                        string modeId = properties_json["ExecuteMode"][Constant.ModeId].ToString();
                        var mode = smartThingsClient.GetScene(modeId);

                        // Removing the handler before adding it keeps at most one subscription of
                        // this handler on the scene object that GetScene returned, so a repeated
                        // run does not deliver the result twice through it.
                        mode.SceneResultChanged -= Mode_SceneResultChanged;
                        mode.SceneResultChanged += Mode_SceneResultChanged;
                        mode.DoScene();
                        return true;
                    }

                    JObject setpropertyvalue = JObject.Parse(properties_json.GetValue(SESMainProperties.SetPropertyValue).ToString());
                    string deviceId = setpropertyvalue[SESGetPropertyValue.DeviceId].ToString();
                    JObject setpropsertyvalue = JObject.Parse(setpropertyvalue[SESGetPropertyValue.Resource].ToString());
                    // Only the first property is applied. An empty array makes the index throw,
                    // and the catch then returns false.
                    JArray setproperty = JArray.Parse(setpropsertyvalue[Constant.Comm_Properties].ToString());

                    if (setproperty[0] == null)
                    {
                        return false;
                    }
                    JObject prop = JObject.Parse(setproperty[0].ToString());
                    Device setdevice = smartThingsClient.GetDevice(deviceId);
                    if (setdevice == null)
                    {
                        Log.Error(Constant.tag, "device [" + deviceId + "] do not exist now!");
                        return false;
                    }

                    JObject set_value = new JObject();
                    // Builds a one-key JSON body from the property's name and raw value. For
                    // example, {"Name":"power","Value":"on"} gives {"power":"on"}, which is sent
                    // to the resource URI.
                    set_value.Add(prop[Constant.Prop_Name].ToString(), prop[Constant.Prop_Value]);

                    string par = set_value.ToString();
                    Log.Debug(Constant.tag, "SetValue  : " + par.ToString() + "  Url : " + setpropsertyvalue[Constant.Comm_URI]?.ToString());
                    setdevice.SetRemoteRepresentation(par, setpropsertyvalue[Constant.Comm_URI].ToString());

                    return true;
                }
                catch (Exception exc)
                {
                    Log.Error(Constant.tag, exc.StackTrace);
                    return false;
                }
            }
        }

        /// <summary>
        /// Looks up the metadata by vid alone. When the returned JSON has a "data" object, only
        /// that object is returned. Otherwise the raw text from the library is returned unchanged.
        /// If that text does not parse as JSON, the method returns false, but ui_meta already holds
        /// the raw text.
        /// </summary>
        public static bool GetUiMeta(string mnmn, string vid, out string ui_meta)
        {
            Log.Debug(Constant.tag, "SESClient GetUiMeta =================");
            ui_meta = "";

            lock (Sync)
            {
                if (!AgentClientEnable()) return false;

                try
                {
                    if (smartThingsClient == null)
                    {
                        return false;
                    }

                    Log.Debug(Constant.tag, "meta data vid is : " + vid);
                    ui_meta = smartThingsClient.GetUIMetadata(vid);
                    JObject metaData = JObject.Parse(ui_meta)["data"] as JObject;
                    if (metaData == null)
                    {
                        return true;
                    }

                    ui_meta = metaData.ToString();
                    return true;
                }
                catch (Exception exc)
                {
                    Log.Error(Constant.tag, exc.StackTrace);
                    return false;
                }
            }
        }

        private static void Device_RemoteAttributesChanged(object sender, RemoteAttributesEventArgs e)
        {
            Log.Debug(Constant.tag, "Device_RemoteAttributesChanged---------------START-----------------");
            Log.Debug(Constant.tag, "" + JObject.FromObject(e));
            Log.Debug(Constant.tag, "Device_RemoteAttributesChanged---------------END-----------------");
        }

        /// <summary>
        /// Builds a PropertyUpdateEvent from the device's cached resource for the URI that changed,
        /// using the first resource with that URI. If no resource matches, the event is still sent
        /// with an empty Properties array. A resource with a null Uri throws here, and the error is
        /// only logged.
        /// </summary>
        private static void Device_SubscribeChanged(object sender, SubscribeEventArgs e)
        {
            try
            {
                Log.Debug(Constant.tag, "SESClient Device_SubscribeChanged================== " + e.ResourceUri);

                Device device;
                // Only the lookup holds Sync. The JSON is built and the callback sent without the
                // lock, so other callers are not blocked meanwhile.
                lock (Sync)
                {
                    device = smartThingsClient.GetDevice(e.DeviceId);
                    if (device == null)
                    {
                        Log.Error(Constant.tag, "device [" + e.DeviceId + "] do not exist now!");
                        return;
                    }
                }

                JArray properties = new JArray();
                foreach (Resource resource in device.Resources)
                {
                    if (resource.Uri.Equals(e.ResourceUri))
                    {
                        Log.Debug(Constant.tag, "resource uri : " + e.ResourceUri);
                        JObject dataType = JObject.Parse(resource.DataType);
                        JObject resourceRepresentation = JObject.Parse(resource.Representation);
                        foreach (JProperty data_type in dataType.Properties())
                        {
                            JObject tempPro = new JObject();
                            tempPro.Add(Constant.Prop_Name, data_type.Name);
                            // The value is the raw token from the cached representation, which can
                            // be any JSON type and is null when the property is absent. The remote
                            // path, by contrast, turns values into strings.
                            tempPro.Add(Constant.Prop_Value, resourceRepresentation[data_type.Name]);
                            tempPro.Add(Constant.Comm_Type, data_type.Value);
                            tempPro.Add(Constant.Comm_Attributes, null);
                            properties.Add(tempPro);
                        }
                        break;
                    }
                }

                JObject result = new JObject();
                JObject mainpropertyvalue = new JObject();
                mainpropertyvalue.Add(SESGetPropertyValue.DeviceId, e.DeviceId);

                JObject property = new JObject();
                property.Add(Constant.Comm_URI, e.ResourceUri);
                property.Add(Constant.EE_Notification, null);
                property.Add(Constant.Comm_Properties, properties);

                mainpropertyvalue.Add(SESGetPropertyValue.Resource, property);
                result.Add(SESMainProperties.PropertyUpdateEvent, mainpropertyvalue);
                Log.Debug(Constant.tag, "PropertyUpdateEvent ============= " + device.Nick + " : " + device.Name);

                SendEventCallback(Constant.PropertyUpdateCallback, result.ToString());
            }
            catch (Exception exc)
            {
                Log.Error(Constant.tag, exc.StackTrace);
            }
        }

        /// <summary>
        /// Expects a Subscribe entry holding a device id and a URI list. The URI list's text is
        /// passed to the library unchanged, first to Unsubscribe and then to Subscribe, so
        /// repeating a subscription replaces the earlier one instead of stacking it. Returns false
        /// for an unknown device or malformed input.
        /// </summary>
        public static bool Subscribe(string subscribe_info)
        {

            lock (Sync)
            {
                if (!AgentClientEnable()) return false;

                try
                {
                    if (smartThingsClient == null)
                    {
                        return false;
                    }

                    JObject subscribe_json = JObject.Parse(subscribe_info);
                    JObject subscribePropertyValue = JObject.Parse(subscribe_json.GetValue(SESMainProperties.Subscribe).ToString());
                    string deviceId = subscribePropertyValue.GetValue(SESSubscribe.DeviceId).ToString();
                    string urls = subscribePropertyValue.GetValue(SESSubscribe.URI).ToString();

                    Device device = smartThingsClient.GetDevice(deviceId);
                    if (device == null)
                    {
                        Log.Error(Constant.tag, "device [" + deviceId + "] do not exist now!");
                        return false;
                    }

                    // Removing the handler before adding it keeps a single Device_SubscribeChanged
                    // handler on the device across repeated Subscribe calls.
                    device.SubscribeChanged -= Device_SubscribeChanged;
                    device.SubscribeChanged += Device_SubscribeChanged;

                    device.Unsubscribe(urls);
                    Log.Debug(Constant.tag, "device " + device.Id + " ========== subscribe ============");
                    Log.Debug(Constant.tag, "subscribe urls " + urls.Replace("\n", " "));
                    device.Subscribe(urls, "");

                    return true;
                }
                catch (Exception exc)
                {
                    Log.Error(Constant.tag, exc.StackTrace);
                    return false;
                }
            }
        }

        /// <summary>
        /// Takes the same input shape under the Unsubscribe key. It returns nothing, so a
        /// disconnected agent, an unknown device or a parse error is only logged. The
        /// SubscribeChanged handler stays attached to the device.
        /// </summary>
        public static void Unsubscribe(string subscribe_info)
        {
            lock (Sync)
            {
                if (!AgentClientEnable()) return;

                try
                {
                    if (smartThingsClient == null)
                    {
                        return;
                    }

                    JObject subscribe_json = JObject.Parse(subscribe_info);
                    Log.Debug(Constant.tag, "Unsubscribe : subscribe_info " + subscribe_info.Replace("\n", " ") + " ===================");

                    JObject unsubscribe = JObject.Parse(subscribe_json.GetValue(SESMainProperties.Unsubscribe).ToString());
                    string deviceId = unsubscribe.GetValue(SESSubscribe.DeviceId).ToString();
                    string urls = unsubscribe.GetValue(SESSubscribe.URI).ToString();
                    Device device = smartThingsClient.GetDevice(deviceId);
                    if (device == null)
                    {
                        Log.Error(Constant.tag, "device [" + deviceId + "] do not exist now!");
                        return;
                    }

                    Log.Debug(Constant.tag, "SESCLIENT :: Unsubscribe device id : " + device.Id + " =========== START");
                    device.Unsubscribe(urls);
                    Log.Debug(Constant.tag, "SESCLIENT :: Unsubscribe device id : " + device.Id + " =========== END");
                }
                catch (Exception exc)
                {
                    Log.Error(Constant.tag, exc.StackTrace);
                }
            }
        }

        public static void GetUsedCount(string id, out int count)
        {
            Log.Debug(Constant.tag, "SESClient GetUsedCount =================");
            count = 0;
        }

        public static void RequestRebuildClientInfo()
        {
            Log.Debug(Constant.tag, "SESClient RequestRebuildClientInfo =================");
        }

        /// <summary>
        /// Reads {rootKey:{"AppId", "Bundle",
        /// "Condition":{"DeviceId","Resource":{"URI","Properties":[{Name,Type,Value}]}}}} and uses
        /// only the first property. Bundle is read only for SetAppLaunchCondition, so unset and
        /// check conditions carry none. A JSON boolean's text is "True" or "False", which is
        /// lowered to "true" or "false". Any missing key returns null.
        /// </summary>
        static AppLaunchCondition buildCondition(string condition_info, string rootKey)
        {
            try
            {
                JObject json_info = JObject.Parse(condition_info);
                AppLaunchCondition condition = new AppLaunchCondition();
                condition.AppId = json_info[rootKey][Constant.AppId].ToString();
                condition.DeviceId = json_info[rootKey][Constant.Condition][Constant.DeviceId].ToString();
                if (rootKey == Constant.SetAppLaunchCondition)
                {
                    condition.Bundle = json_info[rootKey][Constant.Bundle].ToString();
                }
                condition.ResourceUri = json_info[rootKey][Constant.Condition][Constant.Comm_Resource][Constant.Comm_URI].ToString();
                condition.PropertyName = json_info[rootKey][Constant.Condition][Constant.Comm_Resource][Constant.Comm_Properties][0][Constant.Prop_Name].ToString();
                condition.PropertyType = json_info[rootKey][Constant.Condition][Constant.Comm_Resource][Constant.Comm_Properties][0][Constant.Comm_Type].ToString();
                var value = json_info[rootKey][Constant.Condition][Constant.Comm_Resource][Constant.Comm_Properties][0][Constant.Prop_Value];
                condition.PropertyValue = value.Type == JTokenType.Boolean ? value.ToString().ToLower() : value.ToString();
                return condition;
            }
            catch (Exception exc)
            {
                Log.Error(Constant.tag, exc.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// The caller's JSON is turned into a condition under the SetAppLaunchCondition root key
        /// and added to the client. It returns false when the agent is not connected, when the
        /// condition cannot be built, or when the library call throws.
        /// </summary>
        public static bool SetAppLaunchCondition(string set_info)
        {
            Log.Debug(Constant.tag, "SESClient SetAppLaunchCondition =================");
            lock (Sync)
            {
                if (!AgentClientEnable()) return false;

                try
                {
                    AppLaunchCondition condition = buildCondition(set_info, Constant.SetAppLaunchCondition);
                    if (condition == null)
                    {
                        return false;
                    }
                    smartThingsClient.AddAppLaunchCondition(condition);
                    return true;
                }
                catch (Exception exc)
                {
                    Log.Error(Constant.tag, exc.StackTrace);
                    return false;
                }
            }
        }

        /// <summary>
        /// Builds the condition under the UnsetAppLaunchCondition root key, with no Bundle, and
        /// removes it from the client.
        /// </summary>
        public static bool UnsetAppLaunchCondition(string unset_info)
        {
            Log.Debug(Constant.tag, "SESClient UnsetAppLaunchCondition =================");
            lock (Sync)
            {
                if (!AgentClientEnable()) return false;

                try
                {
                    AppLaunchCondition condition = buildCondition(unset_info, Constant.UnsetAppLaunchCondition);
                    if (condition == null)
                    {
                        return false;
                    }
                    smartThingsClient.RemoveAppLaunchCondition(condition);
                    return true;
                }
                catch (Exception exc)
                {
                    Log.Error(Constant.tag, exc.StackTrace);
                    return false;
                }
            }
        }

        /// <summary>
        /// The return value says whether the check could be made, and isRegistered carries the
        /// answer. The condition is built under the IsConditionRegistered root key, with no Bundle.
        /// </summary>
        public static bool IsConditionRegistered(string condition_info, out bool isRegistered)
        {
            lock (Sync)
            {
                isRegistered = false;
                if (!AgentClientEnable()) return false;

                try
                {
                    AppLaunchCondition condition = buildCondition(condition_info, Constant.IsConditionRegistered);
                    if (condition == null)
                    {
                        return false;
                    }

                    isRegistered = smartThingsClient.IsAppLaunchConditionAdded(condition);
                    return true;
                }
                catch (Exception exc)
                {
                    Log.Error(Constant.tag, exc.StackTrace);
                    return false;
                }
            }
        }
        /// <summary>
        /// Only starts the asynchronous accessory request and does not wait for it. true means the
        /// request was started; the list is not returned by this method.
        /// </summary>
        public static bool RequestAccessoryList()
        {
            lock (Sync)
            {
                if (!AgentClientEnable()) return false;

                try
                {
                    if (smartThingsClient == null)
                    {
                        return false;
                    }
                    smartThingsClient.GetAccessoryListAsync();
                    return true;
                }
                catch (Exception exc)
                {
                    Log.Error(Constant.tag, exc.StackTrace);
                    return false;
                }
            }
        }

        /// <summary>
        /// Builds the bundle as key/data pairs. For example, ("MOTION","d1") gives
        /// [{"key":"ServiceId","data":"VideoNotification"},{"key":"Type","data":"MOTION"},{"key":"Id","data":"d1"}].
        /// </summary>
        private static JArray MakeBundle(string noti_type, string device_Id)
        {
            JArray jArray = new JArray();

            JObject serviceObject = new JObject();
            serviceObject["key"] = "ServiceId";
            serviceObject["data"] = "VideoNotification";
            jArray.Add(serviceObject);
            JObject methodObject = new JObject();
            methodObject["key"] = "Type";
            methodObject["data"] = noti_type;
            jArray.Add(methodObject);

            JObject deviceIdObject = new JObject();
            deviceIdObject["key"] = "Id";
            deviceIdObject["data"] = device_Id;
            jArray.Add(deviceIdObject);

            return jArray;
        }

        /// <summary>
        /// Reverses the notification mapping used in BuildDevice and returns the first resource URI
        /// that contains the capability path for the type. For example, "SOUND" matches a URI
        /// containing "/capability/soundSensor". It returns null for an unknown type, an unknown
        /// device, or a device with no matching resource. Callers hold Sync.
        /// </summary>
        private static string GetUriByType(string deviceId, string type)
        {
            Device device = smartThingsClient.GetDevice(deviceId);
            if (device == null)
            {
                Log.Error(Constant.tag, "device [" + deviceId + "] do not exist now!");
                return null;
            }

            string uriType = "";

            switch (type)
            {
                case "MOTION":
                    uriType = "/capability/motionSensor";
                    break;
                case "SOUND":
                    uriType = "/capability/soundSensor";
                    break;
                case "BELL":
                    uriType = "/capability/button";
                    break;
                case "HUMAN":
                    uriType = "/capability/objectDetection";
                    break;
                default:
                    return null;
            }

            foreach (Resource resource in device.Resources)
            {
                if (resource.Uri == null)
                {
                    Log.Error(Constant.tag, "Resource URL is not avalible!");
                    continue;
                }
                if (resource.Uri.Contains(uriType))
                {
                    return resource.Uri;
                }
            }

            return null;
        }

        /// <summary>
        /// The same condition is built for register, unregister and the registered check, so all
        /// three compare equal values: always the notification service app, property "value" of
        /// type Boolean equal to "true", with a bundle built from the type and device id.
        /// </summary>
        private static AppLaunchCondition buildCondition(string noti_param)
        {
            try
            {
                Log.Debug(Constant.tag, "buildCondtion START================");

                var noti_json = JObject.Parse(noti_param);

                string appId = SERVICE_NOTIFICATION_ID;

                Log.Debug(Constant.tag, "appId is " + appId);

                // The input must be {"NotificationParam":{"DeviceId":...,"Type":...}}, where Type
                // is MOTION, SOUND, BELL or HUMAN. Any other type leads to a null resource URI and
                // a null condition.
                string deviceId = noti_json["NotificationParam"]["DeviceId"].ToString();
                string type = noti_json["NotificationParam"]["Type"].ToString();
                var resourceUri = GetUriByType(deviceId, type);
                Log.Debug(Constant.tag, "RegisterAppForNotification  resourceUrl is " + resourceUri);

                if (resourceUri == null)
                {
                    Log.Error(Constant.tag, "The Resource type is not exist !!!!");
                    return null;
                }

                AppLaunchCondition condition = new AppLaunchCondition();

                condition.AppId = SERVICE_NOTIFICATION_ID;
                condition.DeviceId = deviceId;
                condition.ResourceUri = resourceUri;
                condition.PropertyName = "value";
                condition.PropertyType = "Boolean";
                condition.PropertyValue = "true";
                // The bundle depends only on the type and the device id, so the same input always
                // yields the same bundle text.
                condition.Bundle = MakeBundle(type, deviceId).ToString();
                return condition;
            }
            catch (Exception exc)
            {
                Log.Error(Constant.tag, "Build Condtion Error!!!!!!!");
                Log.Error(Constant.tag, exc.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Adds a launch condition that starts the notification service app when the device's
        /// matching capability resource reports "value" true. It returns false when the agent is
        /// not connected, when the device or type cannot be resolved, or when the library call
        /// throws.
        /// </summary>
        public static bool RegisterAppForNotification(string noti_param)
        {
            lock (Sync)
            {
                if (!AgentClientEnable()) return false;

                try
                {

                    AppLaunchCondition condition = buildCondition(noti_param);
                    if (condition == null)
                    {
                        return false;
                    }

                    smartThingsClient.AddAppLaunchCondition(condition);

                    return true;
                }
                catch (Exception exc)
                {
                    Log.Error(Constant.tag, exc.StackTrace);
                    return false;
                }
            }
        }

        /// <summary>
        /// Builds the condition exactly as registration does, so the removal targets the same
        /// condition that RegisterAppForNotification added.
        /// </summary>
        public static bool UnregisterAppForNotification(string noti_param)
        {
            lock (Sync)
            {
                if (!AgentClientEnable()) return false;

                try
                {
                    AppLaunchCondition condition = buildCondition(noti_param);
                    if (condition == null)
                    {
                        return false;
                    }
                    smartThingsClient.RemoveAppLaunchCondition(condition);

                    return true;
                }
                catch (Exception exc)
                {
                    Log.Error(Constant.tag, exc.StackTrace);
                    return false;
                }
            }
        }

        /// <summary>
        /// The return value says whether the check could be made, and isRegistered carries the
        /// answer, based on the same condition that registration builds.
        /// </summary>
        public static bool IsNotificationRegistered(string noti_param, out bool isRegistered)
        {
            lock (Sync)
            {
                isRegistered = false;
                if (!AgentClientEnable()) return false;

                try
                {
                    AppLaunchCondition condition = buildCondition(noti_param);
                    if (condition == null)
                    {
                        return false;
                    }

                    Log.Debug(Constant.tag, "Condition is : " + JObject.FromObject(condition).ToString().Replace("\n", " "));
                    isRegistered = smartThingsClient.IsAppLaunchConditionAdded(condition);
                    return true;
                }
                catch (Exception exc)
                {
                    Log.Error(Constant.tag, exc.StackTrace);
                    return false;
                }
            }
        }


        /// <summary>
        /// Copies the library group's name, nick, owner and id. placeIndex is the position of the
        /// place in the library's list, starting at 0.
        /// </summary>
        private static JPlace ConvertGroupToJplace(Group group, int placeIndex)
        {
            JPlace JPlace = new JPlace();
            JPlace.Name = group.Name;
            JPlace.Nickname = group.Nick;
            JPlace.Owner = group.Owner;
            JPlace.Index = placeIndex;
            JPlace.Id = group.Id;
            JPlace.Icon = "1";                  // meaningless

            return JPlace;
        }

        /// <summary>
        /// groupIndex continues the count started by the default group in GetClientInfo, so
        /// subgroup indices begin at 1 when that group exists.
        /// </summary>
        private static JGroup ConvertSubgroupToJgroup(Subgroup subgroup, int groupIndex)
        {
            JGroup JGroup = new JGroup();
            JGroup.Name = subgroup.Name;
            JGroup.Nickname = subgroup.Nick;
            JGroup.Index = groupIndex;
            JGroup.Id = subgroup.Id;
            JGroup.Icon = "1";                      // meaningless

            return JGroup;
        }

        /// <summary>
        /// Copies the device fields, with State as the enum's int value and the device type picked
        /// by GetDeviceType. BuildDevice fills Resources afterwards.
        /// </summary>
        private static JDevice ConvertDeviceToJdevice(Device device, int deviceIndex)
        {
            JDevice jdevice = new JDevice();
            jdevice.Name = device.Name;
            jdevice.Nickname = device.Nick;
            jdevice.State = (int)device.CloudDeviceState;
            jdevice.Score = 0;
            jdevice.Index = deviceIndex;
            jdevice.Id = device.Id;

            jdevice.Color = device.Color;
            jdevice.DeviceType = GetDeviceType(device.DeviceTypes);

            return jdevice;
        }

        /// <summary>
        /// Copies the delegate under Sync and calls it after releasing the lock, so a slow
        /// subscriber does not block other threads waiting for Sync. Without a subscriber the event
        /// is dropped with a log. eventName is used only in the log line and is not passed to the
        /// callback. An exception thrown by the callback reaches the caller.
        /// </summary>
        private static void SendEventCallback(string eventName, string eventDetails)
        {
            Log.Error(Constant.tag, "private static void SendEventCallback(string eventDetails)");
            EventCallback callback;
            lock (Sync)
            {
                if (eventHandler == null)
                {
                    Log.Error(Constant.tag, "event Handler is Null");
                    return;
                }

                callback = eventHandler;
            }

            Log.Debug(Constant.tag, eventName + " :: event-detail : " + eventDetails.ToString().Replace("\n", " "));
            callback(eventDetails, IntPtr.Zero);

        }

        /// <summary>
        /// status is the int value of smartThingsClient.ClientState. It is left at 0 whenever false
        /// is returned.
        /// </summary>
        static public bool GetClientStatus(out int status)
        {
            lock (Sync)
            {
                status = 0;
                if (!AgentClientEnable()) return false;

                try
                {
                    if (smartThingsClient == null)
                    {
                        return false;
                    }

                    status = (int)smartThingsClient.ClientState;

                    return true;
                }
                catch (Exception exc)
                {
                    Log.Error(Constant.tag, exc.StackTrace);
                    return false;
                }
            }
        }

        /// <summary>
        /// Keeps the first callback only. A later call returns true without replacing it, so a new
        /// subscriber has to call UnsubscribeClientEvent with the current callback first.
        /// </summary>
        static public bool SubscribeClientEvent(EventCallback cb, IntPtr user_data)
        {
            Log.Debug(Constant.tag, "SESClient SubscribeClientEvent =================");

            lock (Sync)
            {
                if (eventHandler != null)
                {
                    return true;
                }
                eventHandler += cb;
            }

            return true;
        }
        /// <summary>
        /// Removes the callback only if it is the stored delegate. After removal eventHandler is
        /// null, so the next SubscribeClientEvent takes effect.
        /// </summary>
        static public void UnsubscribeClientEvent(EventCallback cb)
        {
            Log.Debug(Constant.tag, "SESClient UnsubscribeClientEvent =================");
            lock (Sync)
            {
                eventHandler -= cb;
            }

        }

        /// <summary>
        /// uid stays null whenever false is returned.
        /// </summary>
        static public bool GetConnectedSsoUid(out string uid)
        {
            uid = null;
            lock (Sync)
            {
                if (!AgentClientEnable()) return false;

                try
                {
                    if (smartThingsClient == null)
                    {
                        return false;
                    }
                    uid = smartThingsClient.ConnectedUserId;
                    Log.Debug(Constant.tag, "USER ID : ===== " + uid);
                    return true;
                }
                catch (Exception exc)
                {
                    Log.Error(Constant.tag, exc.StackTrace);
                    return false;
                }
            }
        }
    }

    /// <summary>
    /// Several constants share the same text and so produce the same JSON key: EventType and
    /// Comm_Type are both "Type", Description and EventDescription are both "Description",
    /// Comm_Resource and EE_Resource are both "Resource", and DeviceId, DE_DeviceId and
    /// PropertyEvent_DeviceId are all "DeviceId". Changing one does not change the others.
    /// </summary>
    static class Constant
    {
        /// <summary>
        /// Log tag passed to every Log call in SESClient.
        /// </summary>
        public const string tag = "CSAPI_TIV";

        /// <summary>
        /// SendEventCallback only logs these names. The exception is ModeExecutionCallback, which
        /// HandleModeResultChanged also uses as a JSON root key.
        /// </summary>
        public const string ConnectionChangedCallback = "ConnectionChanged";
        public const string HandleSignInStatusChangedCallback = "HandleSignInStatusChanged";
        public const string ProfileUpdateCallback = "ProfileUpdateEvent";
        public const string DeviceEventCallback = "DeviceStateEvent";
        public const string ClientEventCallback = "SmartThingsClientEvent";
        public const string ModeExecutionCallback = "ModeExecutionResult";
        public const string PropertyUpdateCallback = "PropertyUpdateEvent";
        public const string Device_RemoteRepresentationChangedCallback = "Device_RemoteRepresentationChanged";

        /// <summary>
        /// GetDeviceType skips this type when choosing a device's reported type.
        /// </summary>
        public const string ignoreDeviceType = "Tizen.Service.TV.IoT";

        public const string Comm_Id = "Id";
        public const string Comm_Type = "Type";
        public const string Comm_URI = "URI";
        public const string Comm_Attributes = "Attributes";
        public const string Comm_Properties = "Properties";
        public const string Comm_Resource = "Resource";

        public const string Prop_Name = "Name";
        public const string Prop_Nickname = "Nickname";
        public const string Prop_Value = "Value";
        public const string Prop_Color = "Color";

        public const string Mode_Icon = "Icon";

        public const string EventType = "Type";
        public const string Description = "Description";

        public const string ET_ModeId = "ModeId";
        public const string ET_Result = "Result";
        public const string ET_FailedDevices = "FailedDevices";
        /// <summary>
        /// Has the same text as the type sent by SendConnectionChangedEvent, so sign-in changes and
        /// agent connection changes reach the subscriber under one type name.
        /// </summary>
        public const string ConnectionStateChanged = "ConnectionStatusChanged";
        public const string EventDescription = "Description";
        public const string ClientEvent = "ClientEvent";

        public const string DE_EventType = "DeviceStateEvent";
        public const string DE_DeviceId = "DeviceId";
        public const string DE_State = "State";

        public const string PE_EventType = "ProfileUpdateEvent";

        public const string EE_Resource = "Resource";
        public const string EE_Notification = "Notification";

        /// <summary>
        /// Compared with Equals rather than Contains, so only a resource whose URI is exactly this
        /// gets the vid and mnmn properties.
        /// </summary>
        public const string Oic_p = "/oic/p";

        /// <summary>
        /// These three values serve as both the root key of the request JSON and the switch in
        /// buildCondition that decides whether Bundle is read.
        /// </summary>
        public const string SetAppLaunchCondition = "SetAppLaunchCondition";
        public const string UnsetAppLaunchCondition = "UnsetAppLaunchCondition";
        public const string IsConditionRegistered = "IsConditionRegistered";
        public const string AppId = "AppId";
        public const string DeviceId = "DeviceId";
        public const string Condition = "Condition";
        public const string Bundle = "Bundle";
        public const string PropertyEvent_DeviceId = "DeviceId";
        public const string ModeId = "ModeId";

        /// <summary>
        /// The key of the name inside a scene's Value JSON. BuildMode reads the same key as the
        /// literal "n", so the two must stay equal.
        /// </summary>
        public const string Mode_Name = "n";
    }
}
