/*
 * Managed mirrors of the native speaker structs, read with Marshal.PtrToStructure. Field order and
 * packing must match the native layout, because fields are read in sequence with no padding.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Tizen.TV.Network.BluetoothDevice
{
    [Description("@So:/usr/lib/libbt-settings-api.so@Function:get_size_of_speaker_t")]
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    internal struct BluetoothSpeakerStruct
    {
        [MarshalAs(UnmanagedType.LPStr)]
        internal string VsId;
        /// <summary>
        /// The info struct is embedded by value, not through a pointer.
        /// </summary>
        internal SpeakerInfoStruct speakerInfo;
    }

    [Description("@So:/usr/lib/libbt-settings-api.so@Function:get_size_of_bt_spk_info_t")]
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    internal struct SpeakerInfoStruct
    {
        [MarshalAs(UnmanagedType.LPStr)]
        internal string Address;
        [MarshalAs(UnmanagedType.LPStr)]
        internal string Name;
        [MarshalAs(UnmanagedType.LPStr)]
        internal string IconType;
        /// <summary>
        /// Stored as a raw integer and cast to the SpeakerType enum during conversion.
        /// </summary>
        internal int SpeakerType;
    }
}
