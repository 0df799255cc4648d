using System.Runtime.InteropServices;
using Tizen.TV.System.Manager;

namespace Tizen.TV.System.Manager
{
    /// <summary>
    /// Represents USB class types.
    /// </summary>
    /// <seealso cref="UsbDevice.Class"/>
    public enum UsbClassE : uint
    {
        /// <summary>
        /// Reference to interface
        /// </summary>
        USB_REF_INTERFACE = 0x00,

        /// <summary>
        /// USB audio class
        /// </summary>
        USB_AUDIO = 0x01,

        /// <summary>
        /// USB communications device class
        /// </summary>
        USB_CDC = 0x02,

        /// <summary>
        /// USB human interface device class
        /// </summary>
        USB_HID = 0x03,

        /// <summary>
        /// USB still image capture device class
        /// </summary>
        USB_CAMERA = 0x06,

        /// <summary>
        /// USB printer class
        /// </summary>
        USB_PRINTER = 0x07,

        /// <summary>
        /// USB mass storage class
        /// </summary>
        USB_MASS_STORAGE = 0x08,

        /// <summary>
        /// USB hub class
        /// </summary>
        USB_HUB = 0x09,

        /// <summary>
        /// USB video class
        /// </summary>
        USB_VIDEO = 0x0E,

        /// <summary>
        /// USB miscellaneous class
        /// </summary>
        USB_MISCELLANEOUS = 0xEF,

        /// <summary>
        /// USB vendor specific class
        /// </summary>
        USB_VENDOR_SPECIFIC = 0xFF,

        /// <summary>
        /// All class - available only for USB client
        /// </summary>
        USB_ALL = 0xFFFFFFFF
    }

    /// <summary>
    /// Describes USB error type.
    /// </summary>
    public enum UsbErrorE
    {
        /// <summary>
        /// The negative members are errno-style failure codes. The positive members further down
        /// are fsck bit flags, so one result can combine several of them. For example, 0x0002 |
        /// 0x0004 = 6 is not a named member, so test individual bits rather than comparing for
        /// equality.
        /// </summary>
        USB_ERROR_NO_ERROR = 0,                 ///< Successful
        /// <summary>
        /// The value -5 has the same number as the null-pointer error in the ports error set, so
        /// the two can be compared by value.
        /// </summary>
        USB_ERROR_NULL_POINTER = -5 ,			//Overlapped with <see cref="UsbPortsError.USB_ERROR_NULL_POINTER"/> 
        /// <summary>
        /// USB_ERROR_DBUS has the same value, -1, as a generic failure, so -1 alone does not
        /// identify the cause.
        /// </summary>
        USB_ERROR_DBUS = -1,
        /// <summary>
        /// The value -22 matches the ports error set's parameter error.
        /// </summary>
        USB_ERROR_PARAMETER = -22,				//Overlapped with <see cref="UsbPortsError.USB_ERROR_PARAMETER"/> 
        /// <summary>
        /// The value -2 sits among the errno-style codes, but it carries the list-failure meaning
        /// in this set.
        /// </summary>
        USB_ERROR_LIST_FAILED_TO_GET = -2,      /**< Failed to get list */
        /// <summary>
        /// The success value 0 cannot be confused with any fsck flag, because every flag is
        /// nonzero.
        /// </summary>
        USB_ERROR_OPERATION_NOT_SUPPORTED = -38, ///< Invalid operation
        USB_ERROR_OUT_OF_MEMORY = -12,          ///< Out of memory
        USB_ERROR_INIT_ALREADY_CALLED = -13,    ///< Initialize is called already
        USB_ERROR_DEVICE_BUSY = -16,            ///< Device Busy

        // fsck return values copy from e2fsprogs-1.42.x/misc/fsck.h
        USB_ERROR_FS_FAILURE = 0x0001,           ///< Managed filesystem(fsck) internal failure
        /// <summary>
        /// The positive values below are single bits and do not overlap the negative codes, so the
        /// sign of a result tells which family it comes from.
        /// </summary>
        USB_ERROR_FSCK_SHOULD_BE_REBOOTED = 0x0002,           ///< Filesystem error corrected, system should be rebooted
        USB_ERROR_FSCK_LEFT_UNCORRECTED = 0x0004,           ///< Filesystem error left uncorrected
        USB_ERROR_FSCK_OPERATIONAL = 0x0008,           ///< Operational error
        USB_ERROR_FSCK_SYNTAX = 0x0010,           ///< Usage or syntax error
        USB_ERROR_FSCK_CANCELED = 0x0020,           ///< Fsck( check started ) canceled by user request
        USB_ERROR_FSCK_SHARED_LIBRARY = 0x0080,           ///< Shared library error

    }

    /// <summary>
    /// Describes mass storage state for an external-storage.
    /// </summary>
    /// <seealso cref="UsbDevice.MassStorageState"/>
    public enum UsbMassStorageStateE : uint
    {
        /// <summary>
        /// Normal
        /// </summary>
        MASS_STORAGE_NORMAL = 0x00,

        /// <summary>
        /// Broken
        /// </summary>
        MASS_STORAGE_BROKEN = 0x01,

        /// <summary>
        /// No filesystem
        /// </summary>
        MASS_STORAGE_NO_FILESYSTEM = 0x02,

        /// <summary>
        /// Not supported
        /// </summary>
        MASS_STORAGE_NOT_SUPPORTED = 0x03,
    }
}
