/*
 * Turns a places JSON document into an InstanceManager that holds places, groups, devices,
 * resources and modes. Build parses the root and handles each place in turn. For each one it
 * builds the Place, walks its groups and builds the resources of every device that NeedFilterOut
 * keeps. It then builds the place's modes against the devices it collected for that place. When a
 * place has no groups, Build makes one default group for it. Each private Build* helper creates an
 * empty object and lets that object's own BuildDetailInfo read the JSON. Build reads the TV's own
 * device identifier from a platform configuration key before the walk starts.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using Tizen.TV.System;

namespace Tizen.TV.Service.IoT.Client
{
    internal class PlaceBuilder
    {
        private Place BuildPlaceInfo(JObject placeObject, string uid)
        {
            Place newPlace = new Place();
            newPlace.BuildDetailInfo(placeObject, uid);
            return newPlace;
        }

        private Group BuildGroupInfo(JObject placeObject)
        {
            Group newGroup = new Group();
            newGroup.BuildDetailInfo(placeObject);
            return newGroup;
        }

        /// <summary>
        /// The IsCachedData flag comes unchanged from the root document, so every device built in
        /// one Build call gets the same value.
        /// </summary>
        private Device BuildDeviceInfo(JObject deviceObject, bool IsCachedData)
        {
            Device newDevice = new Device();
            newDevice.BuildDetailInfo(deviceObject, IsCachedData);
            return newDevice;
        }

        /// <summary>
        /// Build calls this only after all groups of a place are done, so the device list already
        /// holds every device of that place that was not filtered out.
        /// </summary>
        private Mode BuildModeInfo(JObject modeObject, global::System.Collections.Generic.List<Device> devices)
        {
            Mode newMode = new Mode();
            newMode.BuildDetailInfo(modeObject, devices);
            return newMode;
        }

        private Resource BuildResourceInfo(JObject resourceObject)
        {
            Resource newResource = new Resource();
            newResource.BuildDetailInfo(resourceObject);
            return newResource;
        }

        private Property BuildPropertyInfo(JObject propertyObject)
        {
            Property newProperty = new Property();
            newProperty.BuildDetailInfo(propertyObject);
            return newProperty;
        }

        /// <summary>
        /// Reads the value under key as a JSON array. A missing key or unparsable text is logged
        /// with the key appended to the message, giving for example "There is no key: Groups", and
        /// returns an empty array instead of throwing.
        /// </summary>
        private JArray ParseObject(string key, JObject jsonObject)
        {
            try
            {
                if (jsonObject[key] == null)
                {
                    throw new JsonException("There is no key: ");
                }
                return JArray.Parse(jsonObject[key].ToString());
            }
            catch (JsonException e)
            {
                Log.Info(Constant.tag, e.Message + key);
                return new JArray();
            }          
        }

        /// <summary>
        /// Returns true for a device to drop: either its DeviceType exactly equals one of the four
        /// listed type strings, or its Id equals selfDI. The type test runs first, so a listed type
        /// is dropped even when selfDI is empty.
        /// </summary>
        private bool NeedFilterOut(JObject jsonObject, string selfDI)
        {
            // filter out HUB, WiFi, Mobile device and TV itself
            if (jsonObject["DeviceType"] != null)
            {
                string deviceType = jsonObject["DeviceType"].ToString();
                if (deviceType == "x.com.st.d.hub"
                    || deviceType == "x.com.st.d.bridge"
                    || deviceType == "oic.d.wirelessrouter"
                    || deviceType == "x.com.st.d.mobile.presence"
                    )
                {
                    Log.Info(Constant.tag, jsonObject["Name"].ToString() + "is filtered out");
                    return true;
                }
            }

            //Do not display ThisTVThing in the Device  
            if (selfDI == string.Empty)
            {
                // selfDI is empty when GetThisTVThingDI found no identifier; the Id comparison is
                // then skipped and the device is kept.
                return false;
            }

            if (jsonObject["Id"] != null)
            {
                string jsonObjectId = jsonObject["Id"].ToString();
                if (jsonObjectId == selfDI)
                {
                    Log.Info(Constant.tag, jsonObject["Name"].ToString() + "is filtered out [TV itself]");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the JSON stored under the configuration key and returns its "di" member as text. A
        /// parse error, a root that is not a JSON object, or a missing "di" each give string.Empty,
        /// which NeedFilterOut treats as having no identifier of its own.
        /// </summary>
        private string GetThisTVThingDI()
        {
            string cached_thinq_signup_status = Vconf.GetString("db/iot/thing/signup_info");
            JObject root = null;

            try
            {
                using (JsonTextReader reader = new JsonTextReader(new StringReader(cached_thinq_signup_status)))
                {
                    root = (JObject)JToken.ReadFrom(reader);
                    if (root["di"] != null)
                    {
                        return root["di"].ToString();
                    }
                }
            }
            catch (JsonException e)
            {
                Log.Info(Constant.tag, e.Message);
            }
            catch (InvalidCastException e)
            {
                Log.Info(Constant.tag, "Invalid Cast Exception : " + e.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds the whole object graph from placesJson. Exceptions are caught at this level, so a
        /// failure partway stops the walk but still returns the manager with everything added
        /// before it. Only an InvalidCastException also raises the manager's error count.
        /// </summary>
        public InstanceManager Build(string placesJson)
        {
            InstanceManager placesManager = new InstanceManager();

            try
            {
                // Read once, so every device check in this call compares against the same
                // identifier.
                string selfDI = GetThisTVThingDI();
                JObject rootObject = JObject.Parse(placesJson);
                bool isCachedData = (bool)rootObject["IsCachedData"];
                JArray places;

                // A Places value that is present but not an array counts as no places; for example
                // "Places": null gives an empty manager.
                if (rootObject["Places"].Type != JTokenType.Array)
                {
                    places = new JArray();
                }
                else
                {
                    places = (JArray)rootObject["Places"];
                }

                string uid;
                // The connected account uid is fetched once and shared by every Place built in
                // this call.
                ClientService.GetConnectedSsoUid(out uid);
                foreach (JObject placeObject in places)
                {
                    Place place = BuildPlaceInfo(placeObject, uid);
                    // Collects the kept devices from all groups of this place for the mode step
                    // that follows the group loop.
                    global::System.Collections.Generic.List<Device> deviceList = new global::System.Collections.Generic.List<Device>();

                    JArray groups = (JArray)placeObject["Groups"];
                    if (placeObject["Groups"].Type != JTokenType.Array)
                    {
                        groups = new JArray();
                    }
                    else
                    {
                        groups = (JArray)placeObject["Groups"];
                    }
                    // Add default group
                    if (groups.Count == 0)
                    {
                        // A place with no groups gets one made-up group. Its Id is the place Id
                        // plus "_0", so place Id "p1" gives "p1_0", and its Devices are the
                        // place's own top-level Devices array. This way ungrouped devices still
                        // pass through the group loop below.
                        JObject defaultGroupJson = new JObject();
                        defaultGroupJson.Add("Name", "DefaultGroup");
                        defaultGroupJson.Add("Id", place.Id + "_0");
                        defaultGroupJson.Add("Icon", "url");
                        defaultGroupJson.Add("Devices", (JArray)placeObject["Devices"]);
                        defaultGroupJson.Add("Index", 1);
                        groups.Add(defaultGroupJson);
                    }

                    foreach (JObject groupObject in groups)
                    {
                        Group group = BuildGroupInfo(groupObject);

                        JArray devices;
                        // A Devices value that is not an array leaves the group empty, but the
                        // group is still added to the place.
                        if (groupObject["Devices"].Type != JTokenType.Array)
                        {
                            devices = new JArray();
                        }
                        else
                        {
                            devices = (JArray)groupObject["Devices"];
                        }
                        foreach (JObject deviceObject in devices)
                        {
                            // filter out HUB
                            if (NeedFilterOut(deviceObject, selfDI))
                            {
                                continue;
                            }

                            Device device = BuildDeviceInfo(deviceObject, isCachedData);
                            // Place and Group are set before resources are attached and before the
                            // device is registered anywhere.
                            device.Place = place;
                            device.Group = group;

                            JArray resources;
                            if (deviceObject["Resources"].Type != JTokenType.Array)
                            {
                                resources = new JArray();
                            }
                            else
                            {
                                resources = (JArray)deviceObject["Resources"];
                            }
                            foreach (JObject resourceObject in resources)
                            {
                                Resource resource = BuildResourceInfo(resourceObject);
                                device.AddResource(resource);
                            }
                            // The same Device instance goes to three holders: its group, the
                            // manager's flat device collection, and the list later passed to this
                            // place's modes.
                            group.AddDevice(device);
                            placesManager.AddDevice(device);
                            deviceList.Add(device);
                        }
                        // The group is added even when every one of its devices was filtered out.
                        place.AddGroup(group);
                    }

                    JArray modes;
                    if (placeObject["Modes"].Type != JTokenType.Array)
                    {
                        modes = new JArray();
                    }
                    else
                    {
                        modes = (JArray)placeObject["Modes"];
                    }
                    foreach (JObject modeObject in modes)
                    {
                        // Each mode receives only the devices of its own place.
                        Mode mode = BuildModeInfo(modeObject, deviceList);
                        mode.Place = place;
                        place.AddMode(mode);
                        placesManager.AddMode(mode);
                    }

                    // The place reaches the manager only after its groups and modes are finished.
                    // If an exception stops this place midway, the devices already added to the
                    // manager stay there while the place itself is not added.
                    placesManager.AddPlace(place);
                }
            }
            catch (ClientException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }
            catch (JsonException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }
            catch (InvalidCastException e)
            {
                Log.Error(Constant.tag, e.StackTrace);
                placesManager.IncreaseErrorCount();
            }
            catch (Exception e)
            {
                Log.Error(Constant.tag, e.StackTrace);
            }

            return placesManager;
        }

        /// <summary>
        /// Opens the file at the given path and parses its content as a JSON object. Parse errors
        /// and a missing file are rethrown as ClientException with the path in the message.
        /// </summary>
        private JObject OpenBuildScript(string placeJson)
        {
            JObject root = null;
            try
            {
                using (StreamReader reader = File.OpenText(placeJson))
                {
                    {
                        using (JsonTextReader builderReader = new JsonTextReader(reader))
                        {
                            root = (JObject)JToken.ReadFrom(builderReader);
                        }
                    }
                }
            }
            catch (JsonException e)
            {
                throw new ClientException("open error: " + placeJson, e);
            }
            catch (FileNotFoundException e)
            {
                throw new ClientException("open error: " + placeJson, e);
            }

            return root;
        }

        /// <summary>
        /// Parses JSON text into a JObject and rethrows JSON errors as ClientException, whose
        /// message carries the full text.
        /// </summary>
        private JObject OpenBuildString(string placeJson)
        {
            JObject root = null;
            try
            {
                using (JsonTextReader reader = new JsonTextReader(new StringReader(placeJson)))
                {
                    root = (JObject)JToken.ReadFrom(reader);
                }
            }
            catch (JsonException e)
            {
                throw new ClientException("open error: " + placeJson, e);
            }
            return root;
        }
    }
}
