/*
 * Copies fields between the marshaled native structs and the public speaker classes, turning the
 * speaker type between an integer and the SpeakerType enum.
 */
namespace Tizen.TV.Network.BluetoothDevice
{
    internal class StructConvertUtil
    {
        internal BluetoothSpeaker ConverStructToBluetoothSpeaker(BluetoothSpeakerStruct speakerStruct)
        {
            BluetoothSpeaker resultSpeaker = new BluetoothSpeaker();
            resultSpeaker.Info = new SpeakerInfo()
            {
                Address = speakerStruct.speakerInfo.Address,
                Name = speakerStruct.speakerInfo.Name,
                SpeakerType = (SpeakerType)speakerStruct.speakerInfo.SpeakerType,
                IconType = speakerStruct.speakerInfo.IconType
            };
            resultSpeaker.VsId = speakerStruct.VsId;
            return resultSpeaker;
        }
        internal SpeakerInfoStruct ConvertSpeakerInfoToStruct(SpeakerInfo Info)
        {
            SpeakerInfoStruct speakerInfo;
            // The enum is stored back as its integer value, for example BluetoothSpeaker becomes
            // 1.
            speakerInfo.SpeakerType = (int)Info.SpeakerType;
            speakerInfo.IconType = Info.IconType;
            speakerInfo.Address = Info.Address;
            speakerInfo.Name = Info.Name;
            return speakerInfo;
        }
    }
}
