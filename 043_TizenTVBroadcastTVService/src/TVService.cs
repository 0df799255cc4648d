/*
 * Declares the IPC message kinds and the delegate shapes for IPC and signal callbacks.
 */
using Tizen.TV.Broadcast.TVService.Types;


namespace Tizen.TV.Broadcast.TVService
{
    public enum EIPCMessageType
    {
        IPC_MESSAGE_SIGNAL,
        IPC_MESSAGE_PIPELINE_EVENT,
        IPC_MESSAGE_DATA,
        IPC_MESSAGE_PROGRAM,
        IPC_MESSAGE_SECTION,
        IPC_MESSAGE_TEXTDATA,
        IPC_MESSAGE_DSM,
        IPC_MESSAGE_COPY_PROTECTION,
        IPC_MESSAGE_PESDATA,
        IPC_MESSAGE_EXPESDATA,
        IPC_MESSAGE_HT,
        IPC_MESSAGE_ATSC3SIGNALLING,
        IPC_MESSAGE_ATSC3MPD,
        IPC_MESSAGE_ATSC3LINKAGE,
        /// <summary>
        /// It is listed last, so its value, 14, equals the number of kinds before it.
        /// </summary>
        IPC_MESSAGE_MAX
    }


    internal delegate void IPCCallbackFunction(int messageid, global::System.IntPtr data);

    public delegate int SignalCallbackObject(SignalType type,  Profile  profile,  ushort screenid, SignalData signaldata, object userdata);
}
