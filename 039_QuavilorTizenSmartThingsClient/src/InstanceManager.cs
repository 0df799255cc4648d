/*
 * Keeps in-memory caches of devices, groups, subgroups and scenes that come from a native client
 * handle, and returns copies of them. Each getter reads its cache first and calls the native list
 * or single-item function only when the cache is empty or the id is missing. The native handle
 * arrays go to the AddUpdate merge methods, which read attributes one at a time and merge them
 * into cached objects. The native update callbacks, set through the three event accessors, feed
 * those same merge methods and then raise managed events. A timeout or unavailable service gives
 * null, and every other non-None code throws.
 */
using System;
using System.Collections.Generic;
using Tizen;
using System.Runtime.InteropServices;

namespace Quavilor.Tizen.SmartThings.Client
{
    /// <summary>
    /// Each instance wraps one native client handle; groups and scenes are per instance, while the
    /// device cache is a static list shared by every instance.
    /// </summary>
    internal class InstanceManager
    {
        /// <summary>
        /// Native client handle passed as the first argument of every Interop call in this class;
        /// Clear sets it to IntPtr.Zero.
        /// </summary>
        private IntPtr _handle;
        /// <summary>
        /// Singleton wrapper that the constructor gives the same handle; this class does not read
        /// it again after the constructor.
        /// </summary>
        private SmartThingsClientHandle ClientHandle;
        /// <summary>
        /// Static, so the static FindDevice and SubscribeChanged can reach it without an instance;
        /// every constructor replaces it with a new empty list, and every Clear or finalizer
        /// empties it for all instances.
        /// </summary>
        private static List<Device> Devices;
        /// <summary>
        /// Top-level groups only; subgroups are kept apart in Subgroups and are also attached to
        /// their parent through AddSubgroup.
        /// </summary>
        private List<Group> Groups;
        /// <summary>
        /// Filled only by AddSubgroupList; GetSubgroups filters it by ParentId.
        /// </summary>
        private List<Subgroup> Subgroups;
        private List<Scene> Scenes;
        /// <summary>
        /// One lock guards both Groups and Subgroups, so RemoveAllGroups can clear the two lists
        /// together without another thread seeing one cleared and not the other.
        /// </summary>
        private object groupLockObject = new object();
        /// <summary>
        /// Guards Devices; every caller of AddUpdateDeviceDetail in this class holds it during the
        /// merge.
        /// </summary>
        private object deviceLockObject = new object();
        private object sceneLockObject = new object();
        /// <summary>
        /// Gives the handle to the shared client handle singleton and starts all four caches empty;
        /// this resets the static device list even if another instance has already filled it.
        /// </summary>
        internal InstanceManager(IntPtr handle)
        {
            Log.Debug(SmartThingsClient.TAG, "SmartThingsClient InstanceManager");
            _handle = handle;
            ClientHandle = SmartThingsClientHandle.GetInstance();
            ClientHandle.SetHandle(handle);
            Devices = new List<Device>();
            Groups = new List<Group>();
            Subgroups = new List<Subgroup>();
            Scenes = new List<Scene>();
        }
        /// <summary>
        /// Clear runs from the finalizer as well, so collecting any instance empties the static
        /// device list that other live instances still read.
        /// </summary>
        ~InstanceManager()
        {
            Clear();
        }
        /// <summary>
        /// Each collection is emptied under its own lock, and the handle is zeroed last; native
        /// callbacks set through the events are not unset here.
        /// </summary>
        internal void Clear()
        {
            RemoveAllGroups();
            RemoveAllDevices();
            RemoveAllScenes();
            _handle = IntPtr.Zero;
        }

        /// <summary>
        /// Lazy fill: the native list is fetched only while the cache is empty, so once one device
        /// is cached, later calls return the cache without asking the native side again.
        /// </summary>
        internal IEnumerable<Device> GetDevices()
        {
            Log.Debug(SmartThingsClient.TAG, "Get devices [" + Devices.Count + "]");
            try
            {
                // A cache emptied by RemoveAllDevices or Clear makes the next call fetch again.
                if (Devices.Count <= 0)
                {
                    int result = (int)SmartThingsClientError.None;
                    IntPtr returnDeviceHandlePtr = IntPtr.Zero;
                    int returnDeviceListSize = 0;

                    // On success the native side returns a pointer to an array of detail handles
                    // and the number of handles in it.
                    result = Interop.SmartThingsClient.GetDeviceDetailList(_handle, out returnDeviceHandlePtr, out returnDeviceListSize);
                    // These two codes give null rather than an exception, so callers must tell
                    // null (service not reachable now) apart from an empty sequence (nothing
                    // cached).
                    if (result == (int)SmartThingsClientError.HandleTimeout ||
                        result == (int)SmartThingsClientError.ServiceNotAvailable)
                    {
                        Log.Debug(SmartThingsClient.TAG, "Fail to get device list : " + result);
                        return null;
                    }
                    if (result != (int)SmartThingsClientError.None)
                    {
                        Log.Debug(SmartThingsClient.TAG, "Fail to get device list : " + result);
                        throw SmartThingsClientError.GetException(result);
                    }

                    // A count of zero leaves the cache empty, so the next call repeats the native
                    // fetch.
                    if (returnDeviceListSize > 0)
                    {
                        string deviceId = string.Empty;
                        lock (deviceLockObject)
                        {
                            // The out id is not used here, because AddUpdateDeviceDetail sets it
                            // only when exactly one handle is merged.
                            AddUpdateDeviceDetail(returnDeviceHandlePtr, returnDeviceListSize, out deviceId, IntPtr.Zero);
                        }
                    }
                }
                lock (deviceLockObject)
                {
                    // Returns a copy taken under the lock, so callers can enumerate it while
                    // update callbacks add to or remove from Devices.
                    return new List<Device>(Devices);
                }
            }
            catch (Exception e)
            {
                Log.Debug(SmartThingsClient.TAG, e.Message);
                // Any exception, including ones already converted by the code above, is logged and
                // passed through GetException before it leaves the method.
                throw SmartThingsClientError.GetException(e);
            }
        }

        /// <summary>
        /// Looks the id up in the cache, fetches just that device from the native side when it is
        /// missing, merges it as a list of size 1, and then looks it up again.
        /// </summary>
        internal Device GetDevice(string deviceId)
        {
            Log.Debug(SmartThingsClient.TAG, "Get Device :  " + deviceId);

            try
            {
                // This check runs without deviceLockObject, unlike the merge below it.
                if (!Devices.Exists(x => x.Id == deviceId))
                {
                    int result = (int)SmartThingsClientError.None;
                    IntPtr returnDeviceHandlePtr = IntPtr.Zero;
                    result = Interop.SmartThingsClient.GetDeviceDetail(_handle, deviceId, out returnDeviceHandlePtr);
                    if (result == (int)SmartThingsClientError.HandleTimeout ||
                        result == (int)SmartThingsClientError.ServiceNotAvailable)
                    {
                        Log.Debug(SmartThingsClient.TAG, "Fail to get device detail Invalid param");
                        return null;

                    }
                    if (result != (int)SmartThingsClientError.None)
                    {
                        Log.Debug(SmartThingsClient.TAG, "Fail to get device detail");
                        throw SmartThingsClientError.GetException(result);
                    }

                    string deviceIdTemp = string.Empty;
                    lock (deviceLockObject)
                    {
                        // Size 1 makes the merge read one pointer from the returned handle.
                        AddUpdateDeviceDetail(returnDeviceHandlePtr, 1, out deviceIdTemp, IntPtr.Zero);
                    }
                }
                // When the merge did nothing (zero handle or empty native id), this returns a
                // blank Device that is not in the cache, so the result is never null outside the
                // timeout path.
                return FindDevice(deviceId);
            }
            catch (Exception e)
            {
                Log.Debug(SmartThingsClient.TAG, e.Message);
                throw SmartThingsClientError.GetException(e);
            }
        }
        /// <summary>
        /// Static and without a lock; a miss gives a new Device that is not added to Devices, and
        /// AddUpdateDeviceDetail tells it apart from a cached one by comparing its Id with
        /// String.Empty.
        /// </summary>
        internal static Device FindDevice(string deviceId)
        {
            Log.Debug(SmartThingsClient.TAG, "Find Device :  " + deviceId);
            Device device = Devices.Find(x => x.Id == deviceId);
            if (device != null)
                return device;
            return new Device();
        }
        /// <summary>
        /// Handler for a device's InstanceSubscribeChanged: turns the event fields into a Resource
        /// and stores it on the cached device under the event's resource URI.
        /// </summary>
        static private void SubscribeChanged(object sender, InternalSubscribeEventArgs e)
        {
            Log.Info(SmartThingsClient.TAG, "SubscribeChanged");

            // If the id is not cached, the resource is added to a detached Device that no list
            // holds.
            Device device = FindDevice(e.DeviceId);
            Resource res = new Resource();
            // Only non-empty fields are copied, so any resource property missing from the event
            // keeps whatever default Resource gives it.
            if (!string.IsNullOrEmpty(e.ResUri))
            {
                res.Uri = e.ResUri;
            }
            if (!string.IsNullOrEmpty(e.RcsRep))
            {
                res.Representation = e.RcsRep;
            }
            if (!string.IsNullOrEmpty(e.RcsDataType))
            {
                res.DataType = e.RcsDataType;
            }
            if (!string.IsNullOrEmpty(e.OcfErrorCode))
            {
                res.OCFErrorCode = e.OcfErrorCode;
            }
            if (!string.IsNullOrEmpty(e.CallbackName))
            {
                res.PluginCallbackName = e.CallbackName;
            }
            // Passes true here, while the detail merge passes false when it adds resources that
            // hold only a URI.
            device.AddResource(res, e.ResUri, true);
        }
        /// <summary>
        /// Appends without first removing an entry with the same id; AddUpdateDeviceDetail calls it
        /// only for devices it found missing, and deviceId is used only for the log line.
        /// </summary>
        internal void AddDeviceList(Device device, string deviceId)
        {
            Log.Debug(SmartThingsClient.TAG, "Add Device list :  " + deviceId);
 
            // Callers already hold this lock; C# lock lets the same thread take the same monitor
            // again, so this does not deadlock.
            lock (deviceLockObject)
            {
                Devices.Add(device);
            }
        }

        /// <summary>
        /// Merges deviceDetailSize native detail handles into Devices; it updates existing devices
        /// in place and appends new ones; userData is not read.
        /// </summary>
        internal void AddUpdateDeviceDetail(IntPtr deviceDetailHandle, int deviceDetailSize, out string deviceId, IntPtr userData)
        {
            Log.Debug(SmartThingsClient.TAG, "Add or Update device detail");
            // Stays empty unless exactly one handle is merged and it has a non-empty id.
            deviceId = "";

            try
            {
                int result = (int)SmartThingsClientError.None;
                // A zero pointer returns with no change and no error, leaving deviceId empty.
                if (deviceDetailHandle == IntPtr.Zero)
                {
                    Log.Debug(SmartThingsClient.TAG, "Device detail handle is Null");
                    return;
                }
                // Copies deviceDetailSize pointer-sized entries from native memory; a size of 0
                // gives an empty array and the loop below does not run.
                IntPtr[] deviceDetailHandleArr = new IntPtr[deviceDetailSize];
                Marshal.Copy(deviceDetailHandle, deviceDetailHandleArr, 0, deviceDetailSize);
                if (deviceDetailHandleArr == null)
                 {
                    Log.Debug(SmartThingsClient.TAG, "Device detail handle is Null");
                    throw SmartThingsClientError.GetException((int)SmartThingsClientError.NullPointer);
                }
                for (int i = 0; i < deviceDetailSize; i++)
                {
                    String deviceIdTemp;
                    // The id is read first because it picks the cached object; a failed read
                    // throws and stops the loop, but handles earlier in the array stay merged.
                    result = Interop.SmartThingsClient.DeviceDetailGetString(deviceDetailHandleArr[i], (int)DeviceDetailAttributes.DeviceId, out deviceIdTemp);
                    if (result != (int)SmartThingsClientError.None)
                    {
                        Log.Debug(SmartThingsClient.TAG, "Fail to get device id");
                        throw SmartThingsClientError.GetException(result);
                    }
                    // A handle with an empty or null id is skipped entirely and adds nothing to
                    // the cache.
                    if (!String.IsNullOrEmpty(deviceIdTemp))
                    {
                        // Example: one handle with id "d1" sets deviceId to "d1"; three handles
                        // leave it empty even when all three merge.
                        if (deviceDetailSize == 1)
                            deviceId = deviceIdTemp;
                        bool alreadyExist = false;
                        // A cached device is updated in place; a miss gives a blank Device whose
                        // Id is String.Empty, which marks it as new.
                        Device device = FindDevice(deviceIdTemp);
                        if (device.Id != String.Empty)
                            alreadyExist = true;

                        device.Id = deviceIdTemp;
                        Log.Debug(SmartThingsClient.TAG, "[AddUpdateDeviceDetail] device id : " + deviceIdTemp);

                        // Removing the handler before adding it keeps one subscription per device
                        // across repeated merges; without the removal each update would add
                        // another handler, and SubscribeChanged would run once per past merge.
                        device.InstanceSubscribeChanged -= SubscribeChanged;
                        device.InstanceSubscribeChanged += SubscribeChanged;

                        int cloudDeviceState = (int)CloudDeviceState.Online;
                        // The out argument overwrites the Online starting value, and the int is
                        // cast to CloudDeviceState without a range check.
                        result = Interop.SmartThingsClient.DeviceDetailGetInt(deviceDetailHandleArr[i], (int)DeviceDetailAttributes.CloudDeviceState, out cloudDeviceState);
                        if (result != (int)SmartThingsClientError.None)
                        {
                            Log.Debug(SmartThingsClient.TAG, "Fail to get cloud device state");
                            throw SmartThingsClientError.GetException(result);
                        }
                        device.CloudDeviceState = (CloudDeviceState)cloudDeviceState;

                        int cloudDeviceResourceCount = 0;
                        // The count attribute is stored as read and is not checked against the
                        // length of the URI array read later.
                        result = Interop.SmartThingsClient.DeviceDetailGetInt(deviceDetailHandleArr[i], (int)DeviceDetailAttributes.ResourceUriCount, out cloudDeviceResourceCount);
                        if (result != (int)SmartThingsClientError.None)
                        {
                            Log.Debug(SmartThingsClient.TAG, "Fail to get cloud device resource count");
                            throw SmartThingsClientError.GetException(result);
                        }
                        device.ResourceCount = cloudDeviceResourceCount;

                        // All string attributes follow the same rule: a non-None code throws, and
                        // a null or empty value leaves the field as it was, so a cached device
                        // keeps its old name when an update leaves the name out.
                        string name;
                        result = Interop.SmartThingsClient.DeviceDetailGetString(deviceDetailHandleArr[i], (int)DeviceDetailAttributes.Name, out name);
                        if (result != (int)SmartThingsClientError.None)
                        {
                            Log.Debug(SmartThingsClient.TAG, "Fail to get device name");
                            throw SmartThingsClientError.GetException(result);
                        }
                        else if(!string.IsNullOrEmpty(name))
                        {
                            device.Name = name;
                        }

                        string deviceNick;
                        result = Interop.SmartThingsClient.DeviceDetailGetString(deviceDetailHandleArr[i], (int)DeviceDetailAttributes.Nick, out deviceNick);
                        if (result != (int)SmartThingsClientError.None)
                        {
                            Log.Debug(SmartThingsClient.TAG, "Fail to get device nick");
                            throw SmartThingsClientError.GetException(result);
                        }
                        else if (!string.IsNullOrEmpty(deviceNick))
                        {
                            device.Nick = deviceNick;
                        }

                        string devicePrefix;
                        result = Interop.SmartThingsClient.DeviceDetailGetString(deviceDetailHandleArr[i], (int)DeviceDetailAttributes.Prefix, out devicePrefix);
                        if (result != (int)SmartThingsClientError.None)
                        {
                            Log.Debug(SmartThingsClient.TAG, "Fail to get device prefix");
                            throw SmartThingsClientError.GetException(result);
                        }
                        else if (!string.IsNullOrEmpty(devicePrefix))
                        {
                            device.Prefix = devicePrefix;
                        }

                        string color;
                        result = Interop.SmartThingsClient.DeviceDetailGetString(deviceDetailHandleArr[i], (int)DeviceDetailAttributes.Color, out color);
                        if (result != (int)SmartThingsClientError.None)
                        {
                            Log.Debug(SmartThingsClient.TAG, "Fail to get color");
                            throw SmartThingsClientError.GetException(result);
                        }
                        else if (!string.IsNullOrEmpty(color))
                        {
                            device.Color = color;
                        }

                        string locale;
                        result = Interop.SmartThingsClient.DeviceDetailGetString(deviceDetailHandleArr[i], (int)DeviceDetailAttributes.Locale, out locale);
                        if (result != (int)SmartThingsClientError.None)
                        {
                            Log.Debug(SmartThingsClient.TAG, "Fail to get locale");
                            throw SmartThingsClientError.GetException(result);
                        }
                        else if (!string.IsNullOrEmpty(locale))
                        {
                            device.Locale = locale;
                        }

                        string groupId;
                        result = Interop.SmartThingsClient.DeviceDetailGetString(deviceDetailHandleArr[i], (int)DeviceDetailAttributes.GroupId, out groupId);
                        if (result != (int)SmartThingsClientError.None)
                        {
                            Log.Debug(SmartThingsClient.TAG, "Fail to get device group id");
                            throw SmartThingsClientError.GetException(result);
                        }
                        else if (!string.IsNullOrEmpty(groupId))
                        {
                            device.GroupId = groupId;
                        }

                        string firmwareVersion;
                        result = Interop.SmartThingsClient.DeviceDetailGetString(deviceDetailHandleArr[i], (int)DeviceDetailAttributes.FirmwareVersion, out firmwareVersion);
                        if (result != (int)SmartThingsClientError.None)
                        {
                            Log.Debug(SmartThingsClient.TAG, "Fail to get device firmware version");
                            throw SmartThingsClientError.GetException(result);
                        }
                        else if (!string.IsNullOrEmpty(firmwareVersion))
                        {
                            device.FirmwareVersion = firmwareVersion;
                        }

                        string manufactureName;
                        result = Interop.SmartThingsClient.DeviceDetailGetString(deviceDetailHandleArr[i], (int)DeviceDetailAttributes.ManufactureName, out manufactureName);
                        if (result != (int)SmartThingsClientError.None)
                        {
                            Log.Debug(SmartThingsClient.TAG, "Fail to get device manufacture name");
                            throw SmartThingsClientError.GetException(result);
                        }
                        else if (!string.IsNullOrEmpty(manufactureName))
                        {
                            device.ManufactureName = manufactureName;
                        }

                        string vendorId;
                        result = Interop.SmartThingsClient.DeviceDetailGetString(deviceDetailHandleArr[i], (int)DeviceDetailAttributes.VendorResourceClientId, out vendorId);
                        if (result != (int)SmartThingsClientError.None)
                        {
                            Log.Debug(SmartThingsClient.TAG, "Fail to get device vendor id");
                            throw SmartThingsClientError.GetException(result);
                        }
                        else if (!string.IsNullOrEmpty(vendorId))
                        {
                            device.VendorId = vendorId;
                        }

                        string uiMetadataVersion;
                        result = Interop.SmartThingsClient.DeviceDetailGetString(deviceDetailHandleArr[i], (int)DeviceDetailAttributes.UIMetadataResourceVersion, out uiMetadataVersion);
                        if (result != (int)SmartThingsClientError.None)
                        {
                            Log.Debug(SmartThingsClient.TAG, "Fail to get device ui metadata version");
                            throw SmartThingsClientError.GetException(result);
                        }
                        else if (!string.IsNullOrEmpty(uiMetadataVersion))
                        {
                            device.UIMetadataVersion = uiMetadataVersion;
                        }

                        string[] deviceType;
                        uint deviceTypeSize = 0;
                        IntPtr deviceTypePointer = IntPtr.Zero;
                        // Array attributes come back as a pointer to an array of char pointers
                        // plus a count; the pointers are copied out and each is converted with
                        // PtrToStringAnsi.
                        result = Interop.SmartThingsClient.DeviceDetailGetStringArray(deviceDetailHandleArr[i], (int)DeviceDetailAttributes.DeviceTypeArray, out deviceTypePointer, out deviceTypeSize);
                        if (result != (int)SmartThingsClientError.None)
                        {
                            Log.Debug(SmartThingsClient.TAG, "Fail to get device type array");
                            throw SmartThingsClientError.GetException(result);
                        }
                        else if (deviceTypeSize != 0)
                        {
                            IntPtr[] deviceTypeArr = new IntPtr[deviceTypeSize];
                            Marshal.Copy(deviceTypePointer, deviceTypeArr, 0, (int)deviceTypeSize);

                            deviceType = new string[deviceTypeSize];
                            for (int j = 0; j < deviceTypeSize; j++)
                            {
                                deviceType[j] = Marshal.PtrToStringAnsi(deviceTypeArr[j]);
                            }
                            device.AddDeviceTypes(deviceType, (int)deviceTypeSize);
                        }

                        string[] resourceUriArr;
                        uint resourceUriCount = 0;
                        IntPtr resourceUriArrPointer = IntPtr.Zero;
                        // Each URI becomes a Resource with only Uri set, stored on the device
                        // under that URI and added with the flag false.
                        result = Interop.SmartThingsClient.DeviceDetailGetStringArray(deviceDetailHandleArr[i], (int)DeviceDetailAttributes.ResourceUriArray, out resourceUriArrPointer, out resourceUriCount);
                        if (result != (int)SmartThingsClientError.None)
                        {
                            Log.Debug(SmartThingsClient.TAG, "Fail to get resource uris array");
                            throw SmartThingsClientError.GetException(result);
                        }
                        else if (resourceUriCount != 0)
                        {
                            IntPtr[] resourceUriHandleArr = new IntPtr[resourceUriCount];
                            Marshal.Copy(resourceUriArrPointer, resourceUriHandleArr, 0, (int)resourceUriCount);

                            resourceUriArr = new string[resourceUriCount];
                            for (int j = 0; j < resourceUriCount; j++)
                            {
                                resourceUriArr[j] = Marshal.PtrToStringAnsi(resourceUriHandleArr[j]);

                                Resource resource = new Resource();
                                resource.Uri = resourceUriArr[j];
                                device.AddResource(resource, resourceUriArr[j], false);
                            }
                        }

                        string[] observableResourceUriArr;
                        uint observableResourceUriCount = 0;
                        IntPtr observableResourceUriArrPointer = IntPtr.Zero;
                        // Observable URIs are stored as plain strings through
                        // AddObservableResourceUris, not as Resource objects.
                        result = Interop.SmartThingsClient.DeviceDetailGetStringArray(deviceDetailHandleArr[i], (int)DeviceDetailAttributes.ObservableResourceUriArray, out observableResourceUriArrPointer, out observableResourceUriCount);
                        if (result != (int)SmartThingsClientError.None)
                        {
                            Log.Debug(SmartThingsClient.TAG, "Fail to get device observable resource uris array");
                            throw SmartThingsClientError.GetException(result);
                        }
                        else if (observableResourceUriCount != 0)
                        {
                            IntPtr[] observableResourceUriArrHandleArr = new IntPtr[observableResourceUriCount];
                            Marshal.Copy(observableResourceUriArrPointer, observableResourceUriArrHandleArr, 0, (int)observableResourceUriCount);

                            observableResourceUriArr = new string[observableResourceUriCount];
                            for (int j = 0; j < observableResourceUriCount; j++)
                            {
                                observableResourceUriArr[j] = Marshal.PtrToStringAnsi(observableResourceUriArrHandleArr[j]);
                            }
                            device.AddObservableResourceUris(observableResourceUriArr, (int)observableResourceUriCount);
                        }
                        // A new device joins Devices only after every attribute read succeeds;
                        // when a read throws, a new device is dropped, while a cached one keeps
                        // the fields already written to it.
                        if (!alreadyExist)
                            AddDeviceList(device, deviceIdTemp);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Debug(SmartThingsClient.TAG, e.Message);
                throw SmartThingsClientError.GetException(e);
            }
        }

        /// <summary>
        /// Removes every entry with this id; an unknown id changes nothing. AddUpdateGroups also
        /// calls it for devices that leave a group.
        /// </summary>
        internal void RemoveDevice(string deviceId)
        {
            Log.Debug(SmartThingsClient.TAG, "Remove Device");

            lock (deviceLockObject)
            {
                Devices.RemoveAll(x => x.Id == deviceId);
            }
        }
        /// <summary>
        /// Empties the static list, so the next GetDevices fetches from the native side again.
        /// </summary>
        internal void RemoveAllDevices()
        {
            Log.Debug(SmartThingsClient.TAG, "Remove All Devices");
            lock (deviceLockObject)
            {
                Devices.Clear();
            }
        }

        /// <summary>
        /// Same lazy pattern as GetDevices, asking the native side only for ParentGroup entries;
        /// subgroups are fetched as a side effect when a parent lists subgroup ids.
        /// </summary>
        internal IEnumerable<Group> GetGroups()
        {
            Log.Debug(SmartThingsClient.TAG, "Get Groups");
 
            try
            {
                if (Groups.Count <= 0)
                {
                    int result = (int)SmartThingsClientError.None;
                    IntPtr returnGroupHandlePtr = IntPtr.Zero;
                    int returnGroupListSize = 0;

                    result = Interop.SmartThingsClient.GetGroupList(_handle, (int)GroupType.ParentGroup, out returnGroupHandlePtr, out returnGroupListSize);
                    if (result == (int)SmartThingsClientError.HandleTimeout ||
                        result == (int)SmartThingsClientError.ServiceNotAvailable)
                    {
                        Log.Debug(SmartThingsClient.TAG, "Fail to get group list : " + result);
                        return null;

                    }
                    if (result != (int)SmartThingsClientError.None)
                    {
                        Log.Debug(SmartThingsClient.TAG, "Fail to get group list : " + result);
                        throw SmartThingsClientError.GetException(result);
                    }

                    if (returnGroupListSize > 0)
                    {
                        // No lock is held here; the group and subgroup helpers that
                        // AddUpdateGroups calls take groupLockObject on their own.
                        AddUpdateGroups((int)GroupType.ParentGroup, returnGroupHandlePtr, returnGroupListSize, IntPtr.Zero);
                    }
                }
                lock (groupLockObject)
                {
                    // A copy made under the lock, so later callback updates do not change the
                    // caller's sequence.
                    return new List<Group>(Groups);
                }
            }
            catch (Exception e)
            {
                Log.Debug(SmartThingsClient.TAG, e.Message);
                throw SmartThingsClientError.GetException(e);
            }
        }

        /// <summary>
        /// A missing id is fetched with the native GetGroup and always merged as a ParentGroup,
        /// even if the native entry is a subgroup.
        /// </summary>
        internal Group GetGroup(string groupId)
        {
            Log.Debug(SmartThingsClient.TAG, "Get Group :  " + groupId);

            try
            {
                if (!Groups.Exists(x => x.Id == groupId))
                {
                    int result = (int)SmartThingsClientError.None;
                    IntPtr returnGroupHandlePtr = IntPtr.Zero;
                    result = Interop.SmartThingsClient.GetGroup(_handle, groupId, out returnGroupHandlePtr);
                    if (result == (int)SmartThingsClientError.HandleTimeout ||
                        result == (int)SmartThingsClientError.ServiceNotAvailable)
                    {
                        Log.Debug(SmartThingsClient.TAG, "Fail to get group : " + result);
                        return null;

                    }
                    if (result != (int)SmartThingsClientError.None)
                    {
                        Log.Debug(SmartThingsClient.TAG, "Fail to get group : " + result);
                        throw SmartThingsClientError.GetException(result);
                    }

                    AddUpdateGroups((int)GroupType.ParentGroup, returnGroupHandlePtr, 1, IntPtr.Zero);
                }
                // Returns a blank Group that is not cached when the merge skipped the entry.
                return FindGroup(groupId);
            }
            catch (Exception e)
            {
                Log.Debug(SmartThingsClient.TAG, e.Message);
                throw SmartThingsClientError.GetException(e);
            }
        }
        /// <summary>
        /// A miss gives a new Group that is not added to Groups, which AddUpdateGroups then fills
        /// and stores through AddGroupList.
        /// </summary>
        internal Group FindGroup(string groupId)
        {
            Log.Debug(SmartThingsClient.TAG, "Find Group :  " + groupId);
            lock (groupLockObject)
            {
                Group groups = Groups.Find(x => x.Id == groupId);
                if (groups != null)
                    return groups;
                return new Group();
            }
        }
        /// <summary>
        /// Removes any entry with the same id and appends the new one. Example: Groups [A, B]
        /// updated with A ends as [B, A], so updates move a group to the end.
        /// </summary>
        private void AddGroupList(Group group, string groupId)
        {
            Log.Debug(SmartThingsClient.TAG, "Add group list :  " + groupId);

            lock (groupLockObject)
            {
                Groups.RemoveAll(x => x.Id == groupId);
                Groups.Add(group);
            }
        }
        /// <summary>
        /// Removes only the top-level entry; subgroups whose ParentId matches stay in Subgroups.
        /// </summary>
        internal void RemoveGroup(string groupId)
        {
            Log.Debug(SmartThingsClient.TAG, "Remove Groups");

            lock (groupLockObject)
            {
                Groups.RemoveAll(x => x.Id == groupId);
            }
        }
        /// <summary>
        /// Lazy fill of the whole subgroup list, which works only when Subgroups is empty, so
        /// subgroups already fetched for a parent stop this call from fetching the full list.
        /// </summary>
        internal IEnumerable<Subgroup> GetAllSubgroups()
        {
            Log.Debug(SmartThingsClient.TAG, "Get All Subgroups");

            try
            {
                if (Subgroups.Count <= 0)
                {
                    int result = (int)SmartThingsClientError.None;
                    IntPtr returnGroupHandlePtr = IntPtr.Zero;
                    int returnGroupListSize = 0;

                    result = Interop.SmartThingsClient.GetGroupList(_handle, (int)GroupType.Subgroup, out returnGroupHandlePtr, out returnGroupListSize);
                    if (result == (int)SmartThingsClientError.HandleTimeout ||
                        result == (int)SmartThingsClientError.ServiceNotAvailable)
                    {
                        Log.Debug(SmartThingsClient.TAG, "Fail to get subgroup list : " + result);
                        return null;

                    }
                    if (result != (int)SmartThingsClientError.None)
                    {
                        Log.Debug(SmartThingsClient.TAG, "Fail to get subgroup list : " + result);
                        throw SmartThingsClientError.GetException(result);
                    }

                    if (returnGroupListSize > 0)
                    {
                        AddUpdateGroups((int)GroupType.Subgroup, returnGroupHandlePtr, returnGroupListSize, IntPtr.Zero);
                    }
                }
                lock (groupLockObject)
                {
                    return new List<Subgroup>(Subgroups);
                }
            }
            catch (Exception e)
            {
                Log.Debug(SmartThingsClient.TAG, e.Message);
                throw SmartThingsClientError.GetException(e);
            }
        }
        /// <summary>
        /// Same fetch as GetAllSubgroups, then filtered by parent. Example: s1 under g1 and s2
        /// under g2, so GetSubgroups("g1") returns [s1].
        /// </summary>
        internal IEnumerable<Subgroup> GetSubgroups(string groupId)
        {
            Log.Debug(SmartThingsClient.TAG, "Get Subgroups with Group ID");
            try
            {
                if (Subgroups.Count <= 0)
                {
                    int result = (int)SmartThingsClientError.None;
                    IntPtr returnGroupHandlePtr = IntPtr.Zero;
                    int returnGroupListSize = 0;

                    result = Interop.SmartThingsClient.GetGroupList(_handle, (int)GroupType.Subgroup, out returnGroupHandlePtr, out returnGroupListSize);
                    if (result == (int)SmartThingsClientError.HandleTimeout ||
                        result == (int)SmartThingsClientError.ServiceNotAvailable)
                    {
                        Log.Debug(SmartThingsClient.TAG, "Fail to get subgroup list : " + result);
                        return null;

                    }
                    if (result != (int)SmartThingsClientError.None)
                    {
                        Log.Debug(SmartThingsClient.TAG, "Fail to get subgroup list : " + result);
                        throw SmartThingsClientError.GetException(result);
                    }

                    if (returnGroupListSize > 0)
                    {
                        AddUpdateGroups((int)GroupType.Subgroup, returnGroupHandlePtr, returnGroupListSize, IntPtr.Zero);
                    }
                }
                lock (groupLockObject)
                {
                    List<Subgroup> groupSubgroups = new List<Subgroup>();
                    // FindAll gives a new list, empty when no subgroup matches, so the caller gets
                    // a snapshot and not the cache.
                    groupSubgroups = Subgroups.FindAll(x => x.ParentId == groupId);
                    return groupSubgroups;
                }
            }
            catch (Exception e)
            {
                Log.Debug(SmartThingsClient.TAG, e.Message);
                throw SmartThingsClientError.GetException(e);
            }
        }
        /// <summary>
        /// AddUpdateGroups also calls this for each subgroup id of a parent, so a missing subgroup
        /// starts a native fetch and a nested AddUpdateGroups call in the middle of a parent merge.
        /// </summary>
        internal Subgroup GetSubgroup(string groupId)
        {
            Log.Debug(SmartThingsClient.TAG, "Get Subgroup :  " + groupId);

            try
            {
                if (!Subgroups.Exists(x => x.Id == groupId))
                {
                    int result = (int)SmartThingsClientError.None;
                    IntPtr returnGroupHandlePtr = IntPtr.Zero;
                    result = Interop.SmartThingsClient.GetGroup(_handle, groupId, out returnGroupHandlePtr);
                    if (result == (int)SmartThingsClientError.HandleTimeout ||
                        result == (int)SmartThingsClientError.ServiceNotAvailable)
                    {
                        Log.Debug(SmartThingsClient.TAG, "Fail to get group : " + result);
                        return null;

                    }
                    if (result != (int)SmartThingsClientError.None)
                    {
                        Log.Debug(SmartThingsClient.TAG, "Fail to get group : " + result);
                        throw SmartThingsClientError.GetException(result);
                    }

                    // Merged as a Subgroup, which replaces any cached entry with a new object.
                    AddUpdateGroups((int)GroupType.Subgroup, returnGroupHandlePtr, 1, IntPtr.Zero);
                }
                return FindSubgroup(groupId);
            }
            catch (Exception e)
            {
                Log.Debug(SmartThingsClient.TAG, e.Message);
                throw SmartThingsClientError.GetException(e);
            }
        }
        /// <summary>
        /// Same replace-then-append step as AddGroupList, done on the Subgroups list under the
        /// shared group lock.
        /// </summary>
        private void AddSubgroupList(Subgroup group, string groupId)
        {
            Log.Debug(SmartThingsClient.TAG, "Add subgroup list :  " + groupId);

            lock (groupLockObject)
            {
                Subgroups.RemoveAll(x => x.Id == groupId);
                Subgroups.Add(group);
            }
        }
        internal void RemoveSubgroup(string groupId)
        {
            Log.Debug(SmartThingsClient.TAG, "Remove Subgroups");

            lock (groupLockObject)
            {
                Subgroups.RemoveAll(x => x.Id == groupId);
            }
        }
        /// <summary>
        /// Dispatches on groupType: ParentGroup merges into the existing Group, Subgroup builds a
        /// new Subgroup, and for any other value each id is read but nothing is stored; userData is
        /// not read.
        /// </summary>
        internal void AddUpdateGroups(int groupType, IntPtr groupHandle, int groupSize, IntPtr userData)
        {
            Log.Debug(SmartThingsClient.TAG, "Add or update Groups(Subgroups) : " + groupType);

            try
            {
                int result = (int)SmartThingsClientError.None;
                // The array is allocated before the zero check, so a negative groupSize throws
                // OverflowException, which the catch below converts.
                IntPtr[] groupHandleArr = new IntPtr[groupSize];

                if (groupHandle == IntPtr.Zero)
                {
                    Log.Debug(SmartThingsClient.TAG, "Group handle is Null");
                    return;
                }
                // Copies groupSize pointer-sized entries, so the size must match the native array
                // length.
                Marshal.Copy(groupHandle, groupHandleArr, 0, groupSize);
                if (groupHandleArr == null)
                {
                    Log.Debug(SmartThingsClient.TAG, "Group handle is Null");
                    throw SmartThingsClientError.GetException((int)SmartThingsClientError.NullPointer);
                }
                for (int i = 0; i < groupSize; i++)
                {
                    String groupId;
                    result = Interop.SmartThingsClient.GroupGetString(groupHandleArr[i], (int)GroupAttributes.Id, out groupId);
                    if (result != (int)SmartThingsClientError.None)
                    {
                        Log.Debug(SmartThingsClient.TAG, "Fail to get group id");
                        throw SmartThingsClientError.GetException(result);
                    }
                    // Entries with an empty id are skipped for both group kinds.
                    if (!String.IsNullOrEmpty(groupId))
                    {
                        if(groupType == (int)GroupType.ParentGroup)
                        {
                            Log.Debug(SmartThingsClient.TAG, "Add or update Groups");
                            // Merges into the cached object, or into a blank one on a miss, so
                            // string fields left out by this update keep their earlier values.
                            Group detailGroupId = FindGroup(groupId);
                            detailGroupId.Id = groupId;

                            string groupName;
                            result = Interop.SmartThingsClient.GroupGetString(groupHandleArr[i], (int)GroupAttributes.Name, out groupName);
                            if (result != (int)SmartThingsClientError.None)
                            {
                                Log.Debug(SmartThingsClient.TAG, "Fail to get group name");
                                throw SmartThingsClientError.GetException(result);
                            }
                            else if (!String.IsNullOrEmpty(groupName))
                            {
                                detailGroupId.Name = groupName;
                            }

                            string groupNick;
                            result = Interop.SmartThingsClient.GroupGetString(groupHandleArr[i], (int)GroupAttributes.Nick, out groupNick);
                            if (result != (int)SmartThingsClientError.None)
                            {
                                Log.Debug(SmartThingsClient.TAG, "Fail to get group nick");
                                throw SmartThingsClientError.GetException(result);
                            }
                            else if (!String.IsNullOrEmpty(groupNick))
                            {
                                detailGroupId.Nick = groupNick;
                            }

                            string groupOwner;
                            result = Interop.SmartThingsClient.GroupGetString(groupHandleArr[i], (int)GroupAttributes.Owner, out groupOwner);
                            if (result != (int)SmartThingsClientError.None)
                            {
                                Log.Debug(SmartThingsClient.TAG, "Fail to get group owner");
                                throw SmartThingsClientError.GetException(result);
                            }
                            else if (!String.IsNullOrEmpty(groupOwner))
                            {
                                detailGroupId.Owner = groupOwner;
                            }

                            string groupType1;
                            result = Interop.SmartThingsClient.GroupGetString(groupHandleArr[i], (int)GroupAttributes.Type, out groupType1);
                            if (result != (int)SmartThingsClientError.None)
                            {
                                Log.Debug(SmartThingsClient.TAG, "Fail to get group type");
                                throw SmartThingsClientError.GetException(result);
                            }
                            else if (!String.IsNullOrEmpty(groupType1))
                            {
                                detailGroupId.Type = groupType1;
                            }

                            string[] deviceUriArr;
                            uint deviceListSize = 0;
                            IntPtr deviceHandleArrPointer = IntPtr.Zero;
                            // Device ids of this group; a count of 0 skips the device list update
                            // and the removal of devices entirely.
                            result = Interop.SmartThingsClient.GroupGetStringArray(groupHandleArr[i], (int)GroupAttributes.DeviceIdArray, out deviceHandleArrPointer, out deviceListSize);
                            if (result != (int)SmartThingsClientError.None)
                            {
                                Log.Debug(SmartThingsClient.TAG, "Fail to get device id array");
                                throw SmartThingsClientError.GetException(result);
                            }
                            else if (deviceListSize != 0)
                            {
                                IntPtr[] deviceUriArrHandleArr = new IntPtr[deviceListSize];
                                Marshal.Copy(deviceHandleArrPointer, deviceUriArrHandleArr, 0, (int)deviceListSize);

                                deviceUriArr = new string[deviceListSize];
                                for (int j = 0; j < deviceListSize; j++)
                                {
                                    deviceUriArr[j] = Marshal.PtrToStringAnsi(deviceUriArrHandleArr[j]);
                                }
                                List<string> removeDevices;
                                // AddUpdateDeviceList reports every missing device id through
                                // removeDevices, and those devices are then dropped from the
                                // shared device cache.
                                detailGroupId.AddUpdateDeviceList(deviceUriArr, (int)deviceListSize, out removeDevices);
                                foreach (string removeDevice in removeDevices)
                                {
                                    RemoveDevice(removeDevice);
                                }
                            }

                            string[] subgroupUriArr;
                            uint subgroupListSize = 0;
                            IntPtr subgroupHandleArrPointer = IntPtr.Zero;
                            // Subgroup ids are resolved through GetSubgroup, which may call the
                            // native side and merge the subgroup before it is attached to this
                            // parent.
                            result = Interop.SmartThingsClient.GroupGetStringArray(groupHandleArr[i], (int)GroupAttributes.SubGroupIdArray, out subgroupHandleArrPointer, out subgroupListSize);
                            if (result != (int)SmartThingsClientError.None)
                            {
                                Log.Debug(SmartThingsClient.TAG, "Fail to get subgroup id array");
                                throw SmartThingsClientError.GetException(result);
                            }
                            else if (subgroupListSize != 0)
                            {
                                IntPtr[] subgroupListArr = new IntPtr[subgroupListSize];
                                Marshal.Copy(subgroupHandleArrPointer, subgroupListArr, 0, (int)subgroupListSize);

                                subgroupUriArr = new string[subgroupListSize];
                                for (int j = 0; j < subgroupListSize; j++)
                                {
                                    subgroupUriArr[j] = Marshal.PtrToStringAnsi(subgroupListArr[j]);
                                    Subgroup subgroup = GetSubgroup(subgroupUriArr[j]);
                                    // GetSubgroup returns null on timeout or an unavailable
                                    // service, and such subgroups are not attached; the Id test
                                    // also skips blank objects whose Id is null.
                                    if (subgroup != null && subgroup.Id != null)
                                    {
                                        detailGroupId.AddSubgroup(subgroup, subgroupUriArr[j]);
                                    }
                                }
                            }
                            // Stored only after every read succeeds; a cached group, though, has
                            // already been changed in place when a later read throws.
                            AddGroupList(detailGroupId, groupId);
                        }
                        else if (groupType == (int)GroupType.Subgroup)
                        {
                            Log.Debug(SmartThingsClient.TAG, "Add or update SubGroups");
                            // The old entry is removed before any attribute is read, so a failed
                            // read leaves this subgroup out of the cache, and fields left out by
                            // the update are not carried over from the old object.
                            RemoveSubgroup(groupId);
                            Subgroup detailGroupId = new Subgroup();
                            detailGroupId.Id = groupId;

                            string groupparentId;
                            // The parent id stored here is what GetSubgroups filters on.
                            result = Interop.SmartThingsClient.GroupGetString(groupHandleArr[i], (int)GroupAttributes.ParentGroupId, out groupparentId);
                            if (result != (int)SmartThingsClientError.None)
                            {
                                Log.Debug(SmartThingsClient.TAG, "Fail to get group parent id");
                                throw SmartThingsClientError.GetException(result);
                            }
                            else if (!String.IsNullOrEmpty(groupparentId))
                            {
                                detailGroupId.ParentId = groupparentId;
                            }

                            string groupName;
                            result = Interop.SmartThingsClient.GroupGetString(groupHandleArr[i], (int)GroupAttributes.Name, out groupName);
                            if (result != (int)SmartThingsClientError.None)
                            {
                                Log.Debug(SmartThingsClient.TAG, "Fail to get group name");
                                throw SmartThingsClientError.GetException(result);
                            }
                            else if (!String.IsNullOrEmpty(groupName))
                            {
                                detailGroupId.Name = groupName;
                            }

                            string groupNick;
                            result = Interop.SmartThingsClient.GroupGetString(groupHandleArr[i], (int)GroupAttributes.Nick, out groupNick);
                            if (result != (int)SmartThingsClientError.None)
                            {
                                Log.Debug(SmartThingsClient.TAG, "Fail to get group nick");
                                throw SmartThingsClientError.GetException(result);
                            }
                            else if (!String.IsNullOrEmpty(groupNick))
                            {
                                detailGroupId.Nick = groupNick;
                            }

                            string groupOwner;
                            result = Interop.SmartThingsClient.GroupGetString(groupHandleArr[i], (int)GroupAttributes.Owner, out groupOwner);
                            if (result != (int)SmartThingsClientError.None)
                            {
                                Log.Debug(SmartThingsClient.TAG, "Fail to get group owner");
                                throw SmartThingsClientError.GetException(result);
                            }
                            else if (!String.IsNullOrEmpty(groupOwner))
                            {
                                detailGroupId.Owner = groupOwner;
                            }

                            string groupType1;
                            result = Interop.SmartThingsClient.GroupGetString(groupHandleArr[i], (int)GroupAttributes.Type, out groupType1);
                            if (result != (int)SmartThingsClientError.None)
                            {
                                Log.Debug(SmartThingsClient.TAG, "Fail to get group type");
                                throw SmartThingsClientError.GetException(result);
                            }
                            else if (!String.IsNullOrEmpty(groupType1))
                            {
                                detailGroupId.Type = groupType1;
                            }

                            string[] deviceUriArr;
                            uint deviceListSize = 0;
                            IntPtr deviceHandleArrPointer = IntPtr.Zero;
                            result = Interop.SmartThingsClient.GroupGetStringArray(groupHandleArr[i], (int)GroupAttributes.DeviceIdArray, out deviceHandleArrPointer, out deviceListSize);
                            if (result != (int)SmartThingsClientError.None)
                            {
                                Log.Debug(SmartThingsClient.TAG, "Fail to get device id array");
                                throw SmartThingsClientError.GetException(result);
                            }
                            else if (deviceListSize != 0)
                            {
                                IntPtr[] deviceUriArrHandleArr = new IntPtr[deviceListSize];
                                Marshal.Copy(deviceHandleArrPointer, deviceUriArrHandleArr, 0, (int)deviceListSize);

                                deviceUriArr = new string[deviceListSize];
                                for (int j = 0; j < deviceListSize; j++)
                                {
                                    deviceUriArr[j] = Marshal.PtrToStringAnsi(deviceUriArrHandleArr[j]);
                                }
                                List<string> removeDevices;
                                // Devices reported as no longer in this subgroup are removed from
                                // the device cache, the same as in the parent branch.
                                detailGroupId.AddUpdateDeviceList(deviceUriArr, (int)deviceListSize, out removeDevices);
                                foreach (string removeDevice in removeDevices)
                                {
                                    RemoveDevice(removeDevice);
                                }
                            }
                            // The new subgroup is stored only after every read succeeds.
                            AddSubgroupList(detailGroupId, groupId);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Debug(SmartThingsClient.TAG, e.Message);
                throw SmartThingsClientError.GetException(e);
            }
        }
        /// <summary>
        /// Both lists are cleared under one lock, so no reader sees subgroups without their groups.
        /// </summary>
        internal void RemoveAllGroups()
        {
            Log.Debug(SmartThingsClient.TAG, "Remove All Groups");

            lock (groupLockObject)
            {
                Groups.Clear();
                Subgroups.Clear();
            }
        }

        /// <summary>
        /// A miss gives a new Subgroup whose Id is left unset, which GetSubgroup then returns.
        /// </summary>
        internal Subgroup FindSubgroup(string groupId)
        {
            Log.Debug(SmartThingsClient.TAG, "Find Subgroup :  " + groupId);
            lock (groupLockObject)
            {
                Subgroup subgroups = Subgroups.Find(x => x.Id == groupId);
                if (subgroups != null)
                    return subgroups;
                return new Subgroup();
            }
        }
        /// <summary>
        /// Same lazy pattern as the other getters; SceneType.Activate is passed, but
        /// AddUpdateScenes does not read its type argument.
        /// </summary>
        internal IEnumerable<Scene> GetScenes()
        {
            Log.Debug(SmartThingsClient.TAG, "Get Scenes");
 
            try
            {
                if (Scenes.Count <= 0)
                {
                    int result = (int)SmartThingsClientError.None;
                    IntPtr returnSceneHandlePtr = IntPtr.Zero;
                    int returnSceneListSize = 0;

                    result = Interop.SmartThingsClient.GetSceneList(_handle, out returnSceneHandlePtr, out returnSceneListSize);
                    if (result == (int)SmartThingsClientError.HandleTimeout ||
                        result == (int)SmartThingsClientError.ServiceNotAvailable)
                    {
                        Log.Debug(SmartThingsClient.TAG, "Fail to get scene list : " + result);
                        // Null here means the native side was not reachable, not that there are no
                        // scenes.
                        return null;

                    }
                    if (result != (int)SmartThingsClientError.None)
                    {
                        Log.Debug(SmartThingsClient.TAG, "Fail to get scene list : " + result);
                        throw SmartThingsClientError.GetException(result);
                    }

                    if (returnSceneListSize > 0)
                    {
                        AddUpdateScenes((int)SceneType.Activate, returnSceneHandlePtr, returnSceneListSize, IntPtr.Zero);
                    }
                }
                lock (sceneLockObject)
                {
                    // A copy taken under sceneLockObject.
                    return new List<Scene>(Scenes);
                }
            }
            catch (Exception e)
            {
                Log.Debug(SmartThingsClient.TAG, e.Message);
                throw SmartThingsClientError.GetException(e);
            }
        }

        /// <summary>
        /// A missing id is fetched and merged as a list of size 1, then looked up again.
        /// </summary>
        internal Scene GetScene(string sceneId)
        {
            Log.Debug(SmartThingsClient.TAG, "Get Scene :  " + sceneId);

            try
            {
                if (!Scenes.Exists(x => x.Id == sceneId))
                {
                    int result = (int)SmartThingsClientError.None;
                    IntPtr returnSceneHandlePtr = IntPtr.Zero;
                    result = Interop.SmartThingsClient.GetScene(_handle, sceneId, out returnSceneHandlePtr);
                    if (result == (int)SmartThingsClientError.HandleTimeout ||
                        result == (int)SmartThingsClientError.ServiceNotAvailable)
                    {
                        Log.Debug(SmartThingsClient.TAG, "Fail to get scene : " + result);
                        return null;

                    }
                    if (result != (int)SmartThingsClientError.None)
                    {
                        Log.Debug(SmartThingsClient.TAG, "Fail to get scene : " + result);
                        throw SmartThingsClientError.GetException(result);
                    }

                    AddUpdateScenes((int)SceneType.Activate, returnSceneHandlePtr, 1, IntPtr.Zero);
                }
                // Gives a blank Scene, not in the cache, when the merge skipped the entry.
                return FindScene(sceneId);
            }
            catch (Exception e)
            {
                Log.Debug(SmartThingsClient.TAG, e.Message);
                throw SmartThingsClientError.GetException(e);
            }
        }
        /// <summary>
        /// Same miss behaviour as FindGroup: a new Scene that is not added to Scenes.
        /// </summary>
        internal Scene FindScene(string sceneId)
        {
            Log.Debug(SmartThingsClient.TAG, "Find Scene :  " + sceneId);
            lock (sceneLockObject)
            {
                Scene scenes = Scenes.Find(x => x.Id == sceneId);
                if (scenes != null)
                    return scenes;
                return new Scene();
            }
        }
        /// <summary>
        /// Replace-then-append under sceneLockObject, so an updated scene moves to the end of the
        /// list.
        /// </summary>
        private void AddSceneList(Scene scene, string sceneId)
        {
            Log.Debug(SmartThingsClient.TAG, "Add scene list :  " + sceneId);

            lock (sceneLockObject)
            {
                Scenes.RemoveAll(x => x.Id == sceneId);
                Scenes.Add(scene);
            }
        }
        internal void RemoveScene(string sceneId)
        {
            Log.Debug(SmartThingsClient.TAG, "Remove Scene");

            lock (sceneLockObject)
            {
                Scenes.RemoveAll(x => x.Id == sceneId);
            }
        }

        internal void RemoveAllScenes()
        {
            Log.Debug(SmartThingsClient.TAG, "Remove All Scenes");
            lock (sceneLockObject)
            {
                Scenes.Clear();
            }
        }

        /// <summary>
        /// Merges sceneSize native scene handles; neither sceneType nor userData is read, and each
        /// scene keeps only an id and a JSON value.
        /// </summary>
        internal void AddUpdateScenes(int sceneType, IntPtr sceneHandle, int sceneSize, IntPtr userData)
        {
            Log.Debug(SmartThingsClient.TAG, "Add or update Scenes");

            try
            {
                int result = (int)SmartThingsClientError.None;

                if (sceneHandle == IntPtr.Zero)
                {
                    Log.Debug(SmartThingsClient.TAG, "Scene handle is Null");
                    return;
                }
                IntPtr[] sceneHandleArr = new IntPtr[sceneSize];
                // Copies sceneSize pointer-sized entries; a size of 0 leaves the loop empty.
                Marshal.Copy(sceneHandle, sceneHandleArr, 0, sceneSize);
                if (sceneHandleArr == null)
                {
                    Log.Debug(SmartThingsClient.TAG, "Scene handle is Null");
                    throw SmartThingsClientError.GetException((int)SmartThingsClientError.NullPointer);
                }
                for (int i = 0; i < sceneSize; i++)
                {
                    String sceneId;
                    result = Interop.SmartThingsClient.SceneGetString(sceneHandleArr[i], (int)SceneAttributes.Id, out sceneId);
                    if (result != (int)SmartThingsClientError.None)
                    {
                        Log.Debug(SmartThingsClient.TAG, "Fail to get scene id");
                        throw SmartThingsClientError.GetException(result);
                    }
                    if (!String.IsNullOrEmpty(sceneId))
                    {
                        // Merges into the cached scene, or into a blank one on a miss, so an empty
                        // JSON value keeps the earlier Value.
                        Scene detailSceneId = FindScene(sceneId);
                        detailSceneId.Id = sceneId;

                        string sceneJsonValue;
                        result = Interop.SmartThingsClient.SceneGetString(sceneHandleArr[i], (int)SceneAttributes.JsonValue, out sceneJsonValue);
                        if (result != (int)SmartThingsClientError.None)
                        {
                            Log.Debug(SmartThingsClient.TAG, "Fail to get scene json value");
                            throw SmartThingsClientError.GetException(result);
                        }
                        else if (!String.IsNullOrEmpty(sceneJsonValue))
                        {
                            detailSceneId.Value = sceneJsonValue;
                        }
                        // Stored after the JSON read; a failed read throws before this line,
                        // leaving a new scene out of the cache.
                        AddSceneList(detailSceneId, sceneId);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Debug(SmartThingsClient.TAG, e.Message);
                throw SmartThingsClientError.GetException(e);
            }
        }

        /// <summary>
        /// Holds the delegate given to native code so it stays reachable while registered; it is
        /// static, so the instance that subscribed last decides which instance's method the native
        /// side calls.
        /// </summary>
        private static Interop.SmartThingsClient.DeviceDetailListUpdatedCallback _DeviceDetailUpdatedCallback = null;
        /// <summary>
        /// Native device update entry point: merges under the device lock, then raises the managed
        /// event; a merge failure is logged and the event is not raised.
        /// </summary>
        private void _DeviceDetailUpdatedCallbackImpl(IntPtr deviceDetailHandle, int deviceDetailSize, IntPtr userData)
        {
            string deviceId = string.Empty;
            try
            {
                lock (deviceLockObject)
                {
                    AddUpdateDeviceDetail(deviceDetailHandle, deviceDetailSize, out deviceId, userData);
                }
            }
            catch (Exception e)
            {
                Log.Debug(SmartThingsClient.TAG, e.Message);
                return;
            }
            // DeviceId is empty when the native side sent more than one handle, because the merge
            // sets it only for size 1.
            DeviceInfoEventArgs temp = new DeviceInfoEventArgs()
            {
                NotificationType = NotificationType.Default,
                DeviceId = deviceId
            };
            // Handlers get a null sender and must rely only on the event arguments.
            _DeviceDetailUpdated?.Invoke(null, temp);

        }
        /// <summary>
        /// Backing event for managed handlers; the public accessors below link it to the native
        /// callback.
        /// </summary>
        private event EventHandler<DeviceInfoEventArgs> _DeviceDetailUpdated;

        /// <summary>
        /// Each add registers the native callback again before it attaches the handler; if
        /// registration fails, the exception is thrown and the handler is not attached.
        /// </summary>
        internal unsafe event EventHandler<DeviceInfoEventArgs> DeviceDetailUpdated
        {
            add
            {
                _DeviceDetailUpdatedCallback = _DeviceDetailUpdatedCallbackImpl;
                int result = (int)SmartThingsClientError.None;
                // The void pointer cast gives a zero user-data pointer, which is why the accessor
                // is unsafe.
                result = Interop.SmartThingsClient.SetDeviceDetailListUpdatedCB(_handle, _DeviceDetailUpdatedCallback, (IntPtr)(void*)0);
                if (result != (int)SmartThingsClientError.None)
                {
                    Log.Debug(SmartThingsClient.TAG, "Fail to set device detail update callback");
                    throw SmartThingsClientError.GetException(result);
                }
                _DeviceDetailUpdated += value;
            }
            remove
            {
                // The managed handler is removed first. The native callback is then unset and the
                // delegate field cleared once no other handlers are attached.
                _DeviceDetailUpdated -= value;
                if (_DeviceDetailUpdated != null)
                    return;
                // Reached only when the last handler has been removed.
                _DeviceDetailUpdatedCallback = null;
                int result = (int)SmartThingsClientError.None;
                result = Interop.SmartThingsClient.UnsetDeviceDetailListUpdatedCB(_handle);
                if (result != (int)SmartThingsClientError.None)
                {
                    Log.Debug(SmartThingsClient.TAG, "Fail to unset device detail update callback");
                    throw SmartThingsClientError.GetException(result);
                }
            }
        }





        /// <summary>
        /// Same role as the device callback field, for group and subgroup notifications.
        /// </summary>
        private static Interop.SmartThingsClient.GroupListUpdatedCallback _GroupListUpdatedCallback = null;
        /// <summary>
        /// Native group entry point; the event arguments are built first, so the id and types
        /// raised come from the notification even when the handle array is empty.
        /// </summary>
        private void _GroupListUpdatedCallbackImpl(int notificationType, int groupType, IntPtr groupHandle, int groupSize, string groupId, IntPtr userData)
        {
            GroupInfoEventArgs temp = new GroupInfoEventArgs()
            {
                GroupType = (GroupType)groupType,
                NotificationType = (NotificationType)notificationType,
                GroupId = groupId
            };
            Log.Debug(SmartThingsClient.TAG, "Received Group Noti : " + notificationType);

            // Created, Changed and Requested are merged through AddUpdateGroups; a merge failure
            // returns before the event is raised.
            switch (notificationType)
            {
                case (int)NotificationType.Created:
                case (int)NotificationType.Changed:
                case (int)NotificationType.Requested:
                    try
                    {
                        AddUpdateGroups(groupType, groupHandle, groupSize, userData);
                    }
                    catch (Exception e)
                    {
                        Log.Debug(SmartThingsClient.TAG, e.Message);
                        return;
                    }
                    break;
                case (int)NotificationType.Deleted:
                    // Deleted removes by id from the list that matches the group type; deleting a
                    // parent leaves its subgroups in Subgroups.
                    if (groupType == (int)GroupType.ParentGroup)
                    {
                        RemoveGroup(groupId);
                    }
                    else if (groupType == (int)GroupType.Subgroup)
                    {
                        RemoveSubgroup(groupId);
                    }
                    break;
                // An unknown notification type is dropped before the event is raised, so
                // subscribers never see it.
                default:
                    Log.Debug(SmartThingsClient.TAG, "Invalid Group noti type");
                    return;
            }

            Log.Debug(SmartThingsClient.TAG, "Send Group Noti : " + temp.NotificationType);
            // Raised after the cache change, so handlers that call the getters see the merged or
            // removed state.
            _GroupListUpdated?.Invoke(null, temp);

        }
        private event EventHandler<GroupInfoEventArgs> _GroupListUpdated;

        /// <summary>
        /// Same add and remove rules as DeviceDetailUpdated, using the group list callback
        /// functions.
        /// </summary>
        internal unsafe event EventHandler<GroupInfoEventArgs> GroupListUpdated
        {
            add
            {
                // Replaces any earlier delegate, so only the most recent instance's method is
                // held.
                _GroupListUpdatedCallback = _GroupListUpdatedCallbackImpl;
                int result = (int)SmartThingsClientError.None;
                result = Interop.SmartThingsClient.SetGroupListUpdatedCB(_handle, _GroupListUpdatedCallback, (IntPtr)(void*)0);
                if (result != (int)SmartThingsClientError.None)
                {
                    Log.Debug(SmartThingsClient.TAG, "Fail to set group list update callback");
                    throw SmartThingsClientError.GetException(result);
                }
                _GroupListUpdated += value;
            }
            remove
            {
                // The native callback is unset once no handlers remain.
                _GroupListUpdated -= value;
                if (_GroupListUpdated != null)
                    return;
                _GroupListUpdatedCallback = null;
                int result = (int)SmartThingsClientError.None;
                result = Interop.SmartThingsClient.UnsetGroupListUpdatedCB(_handle);
                if (result != (int)SmartThingsClientError.None)
                {
                    Log.Debug(SmartThingsClient.TAG, "Fail to unset group list update callback");
                    throw SmartThingsClientError.GetException(result);
                }
            }
        }




        /// <summary>
        /// Keeps the scene delegate reachable while the native side holds it, with the same
        /// last-subscriber rule as the other two fields.
        /// </summary>
        private static Interop.SmartThingsClient.SceneListUpdatedCallback _SceneListUpdatedCallback = null;
        /// <summary>
        /// Native scene entry point; the arguments hold only the notification type and scene id.
        /// </summary>
        private void _SceneListUpdatedCallbackImpl(int notificationType, IntPtr sceneHandle, int sceneSize, string sceneId, IntPtr userData)
        {
            SceneInfoEventArgs temp = new SceneInfoEventArgs()
            {
                NotificationType = (NotificationType)notificationType,
                SceneId = sceneId
            };
            Log.Debug(SmartThingsClient.TAG, "Received Scene Noti : " + notificationType);

            // Scene notifications follow the same rule as groups. Merge on Created, Changed or
            // Requested, remove by id on Deleted, and drop anything else.
            switch (notificationType)
            {
                case (int)NotificationType.Created:
                case (int)NotificationType.Changed:
                case (int)NotificationType.Requested:
                    try
                    {
                        // The notification type goes into the sceneType slot, which
                        // AddUpdateScenes does not read.
                        AddUpdateScenes(notificationType, sceneHandle, sceneSize, IntPtr.Zero);
                    }
                    catch (Exception e)
                    {
                        Log.Debug(SmartThingsClient.TAG, e.Message);
                        return;
                    }
                    break;
                case (int)NotificationType.Deleted:
                    // Removes by the id from the notification; the handle and size are not read
                    // for deletions.
                    RemoveScene(sceneId);
                    break;
                default:
                    Log.Debug(SmartThingsClient.TAG, "Invalid Scene noti type");
                    return;
            }
            Log.Debug(SmartThingsClient.TAG, "Send Scene Noti : " + temp.NotificationType);
            // Sender is null, as in the other two events.
            _SceneListUpdated?.Invoke(null, temp);

        }
        private event EventHandler<SceneInfoEventArgs> _SceneListUpdated;

        /// <summary>
        /// Same add and remove rules as the group event, using the scene list callback functions.
        /// </summary>
        internal unsafe event EventHandler<SceneInfoEventArgs> SceneListUpdated
        {
            add
            {
                // Overwrites the static delegate on every add, even when a handler is already
                // attached.
                _SceneListUpdatedCallback = _SceneListUpdatedCallbackImpl;
                int result = (int)SmartThingsClientError.None;
                result = Interop.SmartThingsClient.SetSceneListUpdatedCB(_handle, _SceneListUpdatedCallback, (IntPtr)(void*)0);
                if (result != (int)SmartThingsClientError.None)
                {
                    Log.Debug(SmartThingsClient.TAG, "Fail to set scene list update callback");
                    throw SmartThingsClientError.GetException(result);
                }
                _SceneListUpdated += value;
            }
            remove
            {
                // The native callback is unset once no handlers remain.
                _SceneListUpdated -= value;
                if (_SceneListUpdated != null)
                    return;
                _SceneListUpdatedCallback = null;
                int result = (int)SmartThingsClientError.None;
                result = Interop.SmartThingsClient.UnsetSceneListUpdatedCB(_handle);
                if (result != (int)SmartThingsClientError.None)
                {
                    Log.Debug(SmartThingsClient.TAG, "Fail to unset scene list update callback");
                    throw SmartThingsClientError.GetException(result);
                }
            }
        }

    }
}
