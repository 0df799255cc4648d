using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.System.Mbr
{
    /// <summary>
    /// The slots of the MBR activity list.
    /// </summary>
    public enum MbrActivityIndex
    {
        ACTIVITY_0 = 0,
        ACTIVITY_1 = 1,
        ACTIVITY_2 = 2,
        ACTIVITY_3 = 3,
        ACTIVITY_4 = 4,
    }

    /// <summary>
    /// How many devices an activity controls; a single activity controls its first device only.
    /// </summary>
    public enum MbrActivityMode
    {
        ACTIVITY_MODE_SINGLE = 0,
    }

    /// <summary>
    /// The kind of a device an activity controls.
    /// </summary>
    public enum MbrDeviceType
    {
        DEVICE = 0,
        STB = 1,
        STB2 = 2,
    }

    /// <summary>
    /// The remote keys MBR sends; each value is the key's index in an activity's supported key maps.
    /// KEY_HOME, KEY_GUIDE and KEY_RECORD name the keys by the set-top box function a card gives them:
    /// the box's home is sent with NETFLIX, its guide with VIDEO and its recordings with MEDIA.
    /// </summary>
    public enum MbrKeyIndex
    {
        POWER = 0,
        KEY_MUTE = 1,
        KEY_RETURN = 2,
        KEY_EXIT = 3,
        KEY_LIVETV_CHANNEL_UP = 4,
        KEY_LIVETV_CHANNEL_DOWN = 5,
        KEY_LIVETV_SIMPLE_GUIDE = 6,
        KEY_LIVETV_TV_RADIO = 7,
        NETFLIX = 8,
        VIDEO = 9,
        MEDIA = 10,
        STOP = 11,
        RECORD = 12,
        INFO = 13,
        PREVIOUS_CHANNEL = 14,
        TELETEXT = 15,
        OPTION = 16,
        KEY_HOME = NETFLIX,
        KEY_GUIDE = VIDEO,
        KEY_RECORD = MEDIA,
    }

    /// <summary>
    /// The thread an event callback is called on.
    /// </summary>
    public enum ReceiveType
    {
        RECEIVE_TYPE_THREAD = 0,
    }

    /// <summary>
    /// The "EventType" of an MBR event.
    /// </summary>
    public enum MbrEventMessage
    {
        EVENT_MESSAGE_MBR_ACTIVITY_CHANGED = 0x1001,
        EVENT_MESSAGE_CEC_SET_PP_ERROR = 0x1003,
        EVENT_MESSAGE_MBR_ACTIVITY_INFO = 0x1004,
        EVENT_MESSAGE_MBR_DB_BRAND = 0x1008,
        EVENT_MESSAGE_ACTIVITY_SELECTION_FAIL = 0x1009,
    }

    /// <summary>
    /// The "ModifyType" of an activity-changed event.
    /// </summary>
    public enum ActivityModifyType
    {
        MBR_ACTIVITY_ADDED = 0,
        MBR_ACTIVITY_DELETED = 1,
        MBR_ACTIVITY_MODIFIED = 2,
        MBR_OPTICAL_ACTIVITY_ADDED = 3,
        MBR_OPTICAL_ACTIVITY_DELETED = 4,
    }

    /// <summary>
    /// Receives an MBR event: the user data given at registration and the event as JSON text
    /// ("EventType", "ModifyType", "SourceType", "OldSourceType").
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void MBREventCallBack(IntPtr pThis, string eventData);
}
