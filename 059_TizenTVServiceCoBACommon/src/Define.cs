/*
 * Shared definitions for the library: result and log-level enums, delegates for queued jobs, and
 * callback interfaces for downloads, mobile connection events, watchdog deadlocks and
 * configuration changes. IConfigTarget is the contract for reading, writing and watching bool, int
 * and string configuration values. Each kind is reachable through either an FSConfigAdapter enum
 * key or a plain string key, and the two have separate listener interfaces.
 */
using System;

namespace Tizen.TV.Service.CoBA.Common
{
    public enum FSDLResult
    {
        Unknown,
        Success,
        Fail,
        Equal,
        Cancel,
        /// <summary>
        /// OK is an alias of Success, both equal to 1 (Unknown 0, Success 1), so the two compare
        /// equal and cannot be separate case labels in one switch.
        /// </summary>
        OK = Success
    }

    public enum MobileConnectionType
    {
        OCF,
        MSF
    }

    public interface IMobileConnectionListner
    {
        void OnMobileConnectionEvent(MobileConnectionType connectionType, String channelName, String data);
    }

    /// <summary>
    /// Values run from DBG at 0 to EXCEPTION at 5. Error reuses ERR's value 1, so Enum.ToString on
    /// that value may give either name.
    /// </summary>
    public enum LogLevel
    {
        DBG,
        ERR,
        WRN,
        INF,
        CKT,
        EXCEPTION,
        /// <summary>The name the log printers use for errors.</summary>
        Error = ERR,
    }

    /// <summary>
    /// DelegateJob consumes its object and returns nothing, while WorkerTask returns an object as
    /// its result.
    /// </summary>
    public delegate void DelegateJob(object obj);
    public delegate object WorkerTask(object obj);

    /// <summary>
    /// A job whose Update runs with the object it was queued with (FSLogger's lazy init job).
    /// </summary>
    public abstract class UpdatableJob
    {
        public abstract void Update(object obj);
    }

    public interface IFSGlobalHandler
    {
        /// <summary>
        /// The download outcome arrives as an FSDLResult, not a bool, even though the parameter is
        /// named success.
        /// </summary>
        void OnDownloadComponet(FSDownloadManager.FSUrl url, FSDLResult success);
        void OnRemove(string url);
    }

    public interface IFSDownloadManagerListener
    {
        void OnDownloadComplete(bool success, FSDownloadManager.FSUrl url);
    }

    public interface IWatchdogHandler
    {
        void OnDeadlock();
    }

    public interface IConfigBoolListener
    {
        void OnChange(FSConfigAdapter.BoolKey key, bool changedValue);
    }

    public interface IConfigIntListener
    {
        void OnChange(FSConfigAdapter.IntKey key, int changedValue);
    }

    public interface IConfigStrListener
    {
        void OnChange(FSConfigAdapter.StrKey key, string changedValue);
    }
    public interface IAdditionalConfigBoolListener
    {
        void OnChange(string key, bool changedValue);
    }

    public interface IAdditionalConfigIntListener
    {
        void OnChange(string key, int changedValue);
    }
    public interface IAdditionalConfigStrListener
    {
        void OnChange(string key, string changedValue);
    }

    /// <summary>
    /// Each value type has four operations, Get, Set, Register and Unregister, and each returns
    /// bool; Get hands the value back through out. Overloads are told apart by key type, so
    /// GetConfigBool(FSConfigAdapter.BoolKey, out bool) and GetConfigBool(string, out bool) are
    /// separate members.
    /// </summary>
    interface IConfigTarget
    {
        bool GetConfigBool(FSConfigAdapter.BoolKey key, out bool value);
        bool SetConfigBool(FSConfigAdapter.BoolKey key, bool value);
        bool RegisterConfigBoolChanged(FSConfigAdapter.BoolKey key, IConfigBoolListener handler);
        bool UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey key, IConfigBoolListener handler);

        bool GetConfigInt(FSConfigAdapter.IntKey key, out int value);
        bool SetConfigInt(FSConfigAdapter.IntKey key, int value);
        bool RegisterConfigIntChanged(FSConfigAdapter.IntKey key, IConfigIntListener handler);
        bool UnregisterConfigIntChanged(FSConfigAdapter.IntKey key, IConfigIntListener handler);

        bool GetConfigStr(FSConfigAdapter.StrKey key, out string value);
        bool SetConfigStr(FSConfigAdapter.StrKey key, string value);
        bool RegisterConfigStrChanged(FSConfigAdapter.StrKey key, IConfigStrListener handler);
        bool UnregisterConfigStrChanged(FSConfigAdapter.StrKey key, IConfigStrListener handler);


        /// <summary>
        /// The string-keyed set takes the IAdditional listener interfaces, whose OnChange receives
        /// the key as a string instead of an enum.
        /// </summary>
        bool GetConfigBool(string key, out bool value);
        bool SetConfigBool(string key, bool value);
        bool RegisterConfigBoolChanged(string key, IAdditionalConfigBoolListener handler);
        bool UnregisterConfigBoolChanged(string key, IAdditionalConfigBoolListener handler);

        bool GetConfigInt(string key, out int value);
        bool SetConfigInt(string key, int value);
        bool RegisterConfigIntChanged(string key, IAdditionalConfigIntListener handler);
        bool UnregisterConfigIntChanged(string key, IAdditionalConfigIntListener handler);

        bool GetConfigStr(string key, out string value);
        bool SetConfigStr(string key, string value);
        bool RegisterConfigStrChanged(string key, IAdditionalConfigStrListener handler);
        bool UnregisterConfigStrChanged(string key, IAdditionalConfigStrListener handler);
    }

    interface ISave
    {
        void SaveIndexOnWorkerThread();
        void SaveListOnWorkerThread();
    }
}
