/*
 * Carries change notifications from the service to handlers as EventArgs subclasses. The public
 * types have internal constructors and internal setters, so only this assembly creates and fills
 * them, and handlers can only read them. Each one is built empty and then has its properties set
 * one by one. The internal types hold the per-kind notifications for devices, groups and scenes.
 * They also hold the raw resource update with its representation, data type, error code and
 * callback name, all as strings.
 */
using System;

namespace Quavilor.Tizen.SmartThings.Client
{
    /// <summary>A device, group, subgroup or scene that the service reports changed.</summary>
    public class SmartThingsClientEventArgs : System.EventArgs
    {
        /// <summary>
        /// A handler receives these arguments but cannot construct one. A new instance has a null
        /// Id and the enum value 0 in both enums until the assembly sets them.
        /// </summary>
        internal SmartThingsClientEventArgs()
        {
        }

        public EventType EventType { get; internal set; }

        public NotificationType NotificationType { get; internal set; }

        public string Id { get; internal set; }
    }

    internal class DeviceInfoEventArgs : System.EventArgs
    {
        public NotificationType NotificationType { get; internal set; }

        public string DeviceId { get; internal set; }
    }

    internal class GroupInfoEventArgs : System.EventArgs
    {
        public GroupType GroupType { get; internal set; }

        public NotificationType NotificationType { get; internal set; }

        public string GroupId { get; internal set; }
    }

    internal class SceneInfoEventArgs : System.EventArgs
    {
        public NotificationType NotificationType { get; internal set; }

        public string SceneId { get; internal set; }
    }

    /// <summary>A resource update of a subscribed device, as the service sends it.</summary>
    internal class InternalSubscribeEventArgs : System.EventArgs
    {
        public string DeviceId { get; internal set; }

        public string ResUri { get; internal set; }

        public string RcsRep { get; internal set; }

        public string RcsDataType { get; internal set; }

        public string OcfErrorCode { get; internal set; }

        public string CallbackName { get; internal set; }
    }

    /// <summary>A subscribed resource of a device changed; its state is in Device.Resources.</summary>
    public class SubscribeEventArgs : System.EventArgs
    {
        internal SubscribeEventArgs()
        {
        }

        public string DeviceId { get; internal set; }

        /// <summary>
        /// Together with DeviceId, this names which resource entry in Device.Resources to read for
        /// the new state.
        /// </summary>
        public string ResourceUri { get; internal set; }
    }

    public class UIMetadataEventArgs : System.EventArgs
    {
        internal UIMetadataEventArgs()
        {
        }

        public string Vid { get; internal set; }

        public string UIMetadata { get; internal set; }
    }

    public class ThirdPartyNotificationEventArgs : System.EventArgs
    {
        internal ThirdPartyNotificationEventArgs()
        {
        }

        /* true : Success	(false : Fail) */
        public bool Result { get; internal set; }
    }
}
