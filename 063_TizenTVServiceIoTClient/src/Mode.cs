/*
 * Models a mode of a place: it is built from a JSON description, keeps the devices related to it,
 * and can run itself. BuildDetailInfo fills the fields from JSON and resolves device ids against a
 * device list that was already built, so devices must exist first. ApplyChanges later copies
 * another snapshot with the same Id onto this instance. Execute sends an ExecuteMode request
 * through ClientService.SetValue. Notify passes the outcome to handlers registered through the
 * explicit IMode.OnExecutionUpdate event. The inherited Sync lock guards the Place reference, the
 * finalizer and the removal of handlers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.IoT.Client
{
    internal class Mode : Base, IMode, IBase
    {
        public IPlace Place
        {
            get
            {
                lock (Sync)
                {
                    return _Place;
                }
            }
            set
            {
                lock (Sync)
                {
                    _Place = value;
                }
            }
        }

        /// <summary>
        /// Holds the Device instances found in the list given to BuildDetailInfo, or taken from
        /// another Mode by ApplyChanges.
        /// </summary>
        private ThreadSafeList<Device> RelatedDevices;
        private IPlace _Place;

        internal Mode()
        {
            RelatedDevices = new ThreadSafeList<Device>();
        }

        /// <summary>
        /// The finalizer clears the related devices and drops both references while holding the
        /// lock.
        /// </summary>
        ~Mode()
        {
            lock (Sync)
            {
                Log.Debug(Constant.tag, "delete Mode");

                RelatedDevices.Clear();
                RelatedDevices = null;
                _Place = null;
            }
        }

        public void ApplyChanges(Mode other)
        {
            // A Mode with a different Id is logged and ignored rather than thrown on, and this
            // instance stays unchanged.
            if (Id != other.Id)
            {
                Log.Error(Constant.tag, "different mode:" + SecuredId + ", " + other.SecuredId);
                return;
            }

            base.ApplyChanges(other);

            // The device list is replaced wholesale with other's entries, so devices that other
            // lacks disappear here.
            RelatedDevices.Clear();
            RelatedDevices.AddRange(other.RelatedDevices);
        }

        public Device FindDevice(string deviceId)
        {
            Device device = null;

            device = RelatedDevices.Find(x => x.Id == deviceId);
            // A miss returns a new default Device instead of null. Callers therefore need no null
            // check, but they must tell this placeholder apart from a real match.
            return device == null ? new Device() : device;
        }

        public IEnumerable<IDevice> Devices(OrderingOption option, string filterType = "no filtering")
        {
            return RelatedDevices;
        }

        public void Execute()
        {
            // Sends JSON shaped as {"ExecuteMode":{"ModeId":<Id>}}. A failure comes back as a
            // ClientException thrown by SetValue.
            ClientService.SetValue(CreateModeExecutionRequestForm(Id).ToString());
        }

        private JObject CreateModeExecutionRequestForm(string id)
        {
            JObject jsonObject = null;

            try
            {
                JObject modeObject = new JObject();
                modeObject.Add("ModeId", id);

                jsonObject = new JObject();
                jsonObject.Add("ExecuteMode", modeObject);
            }
            catch (JsonException e)
            {
                throw new ClientException("Fail to make mode execution request form", e);
            }

            return jsonObject;
        }

        public void BuildDetailInfo(JObject jsonObject, List<Device> devices)
        {
            try
            {
                // Each field is set only when its key is present, so a missing key keeps the
                // earlier value.
                if (jsonObject["Name"] != null)
                {
                    Name = jsonObject["Name"].ToString();
                }

                if (jsonObject["Nickname"] != null)
                {
                    Nickname = jsonObject["Nickname"].ToString();
                }

                if (jsonObject["Id"] != null)
                {
                    Id = jsonObject["Id"].ToString();
                }

                if (jsonObject["Icon"] != null)
                {
                    Icon = jsonObject["Icon"].ToString();
                }

                if (jsonObject["Score"] != null)
                {
                    // Score and Index are parsed from their string form. uint.Parse throws on a
                    // non-numeric value, and the JsonException handler below does not catch that.
                    Score = uint.Parse(jsonObject["Score"].ToString());
                }

                if (jsonObject["Index"] != null)
                {
                    Index = uint.Parse(jsonObject["Index"].ToString());

                    Log.Debug(Constant.tag, " - Mode [" + Name + "/" + Index + "]");
                }

                // The list is cleared unconditionally, so JSON without Relate_Devices leaves the
                // mode with no devices.
                RelatedDevices.Clear();

                if (jsonObject["Relate_Devices"] != null)
                {
                    JArray deviceObjects = JArray.Parse(jsonObject["Relate_Devices"].ToString());
                    foreach (JObject deviceObject in deviceObjects)
                    {
                        if (deviceObject["Id"] != null)
                        {
                            Device device;

                            // Ids with no match in the given list are skipped silently. For
                            // example, related ids A and C checked against devices A and B yield
                            // only A.
                            if ((device = devices.Find(x => x.Id == deviceObject["Id"].ToString())) != null)
                            {
                                RelatedDevices.Add(device);
                            }
                        }
                    }
                }
            }
            catch (JsonException E)
            {
                Log.Info(Constant.tag, E.Message);
            }
        }

        public void Notify(bool isSuccess, IEnumerable<IDevice> failedDevices)
        {
            // The handler is copied to a local so that a handler removed on another thread between
            // the check and the call cannot turn it null.
            EventHandler<ModeExecutionEventArgs> handler = ExecutionUpdateEvent;

            // Raising the event with no subscriber throws ClientException instead of quietly doing
            // nothing.
            if (handler == null)
            {
                throw new ClientException("No handler to notify for mode");
            }

            handler(this, new ModeExecutionEventArgs(isSuccess, failedDevices));
        }

        event EventHandler<ModeExecutionEventArgs> ExecutionUpdateEvent;
        /// <summary>
        /// This is an explicit interface implementation, so subscribers reach the private
        /// ExecutionUpdateEvent only through IMode. Each add and remove is logged with the secured
        /// id.
        /// </summary>
        event EventHandler<ModeExecutionEventArgs> IMode.OnExecutionUpdate
        {
            add
            {
                Log.Info(Constant.tag, "+IMode.OnExecutionUpdate: " + SecuredId);
                ExecutionUpdateEvent += value;
            }
            remove
            {
                Log.Info(Constant.tag, "-IMode.OnExecutionUpdate: " + SecuredId);
                ExecutionUpdateEvent -= value;
            }
        }

        public void RemoveAllExecutionUpdateEventHandler()
        {
            try
            {
                lock (Sync)
                {
                    // With no handler attached, ExecutionUpdateEvent is null and GetInvocationList
                    // throws NullReferenceException; the catch below logs that case. Looping over
                    // the invocation list snapshot lets each handler be removed without disturbing
                    // the loop.
                    var invocationList = ExecutionUpdateEvent.GetInvocationList();
                    foreach (EventHandler<ModeExecutionEventArgs> func in invocationList)
                    {
                        ExecutionUpdateEvent -= func;
                    }
                }
            }
            catch (NullReferenceException e)
            {
                Log.Info(Constant.tag, "No handler in ExecutionUpdateEvent " + e.Message);
            }
        }
    }
}
