/*
 * Writes and reads the fixed field order of IPC parcels, for function calls (method ID, function
 * ID, bundle) and for callbacks (method ID, delegate ID, once flag, listener ID). The ParseParcel
 * overloads start after the method ID, so the caller must read that int first.
 */
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Common.CustomIPC
{
    internal sealed class ParcelUtil
    {
        internal static void MakeParcel(Tizen.Applications.RPCPort.Parcel parcel, int methodID, string functionID, Bundle bundle)
        {
            parcel.WriteInt(methodID);
            parcel.WriteString(functionID);

            // A bundle is always written, so a null argument is swapped for a marker bundle and
            // ParseParcel turns it back into null.
            if (bundle == null)
            {
                bundle = new Bundle();
                bundle.AddItem(CommonKey.KEY_NO_PARAM, "no_param");
            }
            parcel.WriteBundle(bundle);
        }

        internal static void MakeParcel(int methodID, Tizen.Applications.RPCPort.Parcel parcel, CallbackBase param)
        {
            parcel.WriteInt(methodID);
            parcel.WriteInt(param.delegateId);
            parcel.WriteBool(param.once);
            parcel.WriteString(param.ListenerId);
        }

        internal static void ParseParcel(Tizen.Applications.RPCPort.Parcel parcel, out string functionID, out Bundle bundle)
        {
            functionID = parcel.ReadString();
            bundle = parcel.ReadBundle();
            string value;
            // The marker value is "no_param", which is non-empty, so a marker bundle yields null
            // here and a bundle without the key is returned unchanged.
            bundle.TryGetItem(CommonKey.KEY_NO_PARAM, out value);
            if (!string.IsNullOrEmpty(value))
            {
                FSLogger.Debug("No param");
                bundle = null;
            }
        }

        internal static void ParseParcel(Tizen.Applications.RPCPort.Parcel parcel, CallbackBase param)
        {
            // Reads delegate ID, once flag and listener ID in the same order the callback
            // MakeParcel writes them after the method ID.
            param.delegateId = parcel.ReadInt();
            param.once = parcel.ReadBool();
            param.ListenerId = parcel.ReadString();
        }
    }
}
