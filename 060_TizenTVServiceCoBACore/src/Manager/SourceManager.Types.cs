/*
 * Holds the shared static state and nested types of SourceManager: delay constants, a table from
 * each SourceServiceType value to its lowercase service name, locks and flags for current-source
 * and source-change events, and listener lists. The listener lists keep weak references, so
 * registering a handler does not by itself keep its owner alive. The single instance is built
 * eagerly during type initialization, and ReadyForUse orders the initialization stages from Init
 * to Done.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class SourceManager : IConfigStrListener,
                                         FSPowerManager.IListener
    {
        /// <summary>
        /// Units are mixed: the first member is in milliseconds and the rest are in seconds.
        /// Derived members use integer arithmetic, so Delay120Sec is 60 * 2 = 120 and Delay90Sec is
        /// 60 + 60 / 2 = 60 + 30 = 90.
        /// </summary>
        private enum Delay
        {
            Delay1SecInMsec = 1000,
            Delay60Sec = 60,
            Delay5Sec = 5,
            Delay120Sec = Delay60Sec * 2,
            Delay90Sec = Delay60Sec + Delay60Sec / 2,
        }

        /// <summary>
        /// The field has the same name as the enum, so the initializer qualifies the enum with its
        /// namespace to make it resolve to the type and not to this field. Looking up a value that
        /// is absent from the table with the indexer throws KeyNotFoundException.
        /// </summary>
        internal static readonly Dictionary<SourceServiceType, string> SourceServiceType
            = new Dictionary<Manager.SourceServiceType, string>() {
                {Core.Manager.SourceServiceType.Unknown, "unknown"},
                {Core.Manager.SourceServiceType.TvService, "tv-service"},
                {Core.Manager.SourceServiceType.VcService, "vc-service"},
                {Core.Manager.SourceServiceType.Rvu, "rvu"},
                {Core.Manager.SourceServiceType.Dlna, "dlna"},
                {Core.Manager.SourceServiceType.Ptp, "ptp"},
                {Core.Manager.SourceServiceType.Usb, "usb"},
                {Core.Manager.SourceServiceType.Widi, "widi"},
                {Core.Manager.SourceServiceType.AppSource, "app-source"},
                {Core.Manager.SourceServiceType.RemoteWorkspace, "remoteworkspace"},
                {Core.Manager.SourceServiceType.UsbCam, "usbcam"},
            };

        /// <summary>
        /// A Queue is not thread-safe on its own, so access to it is paired with its lock below.
        /// </summary>
        private static Queue<Int64> retryOnCurrentSourceEventQueue = new Queue<long>();
        private static object lockForOnCurrentSourceEvent = new object();
        private static object lockForGetCurrentSourceID = new object();
        /// <summary>
        /// Volatile, so a write from one thread is seen by readers on other threads without taking
        /// a lock.
        /// </summary>
        private static volatile bool retryOnCurrentSourceEvent = false;
        private static String lastSentCurrentSourceID = null;
        private static String lastSentCurrentSourceServiceType = null;

        /// <summary>
        /// The defaults are false and null, so an instance whose setters are never called reads as
        /// a failed result with no source.
        /// </summary>
        private class CurrentSourceInfoResult
        {
            public bool Result { get; set; } = false;
            public String SourceID { get; set; } = null;
            public String SystemSourceType { get; set; } = null;
        }

        private static readonly object lockForSourceListChagnedEvent = new object();
        private static readonly object lockForCurrentSourceEvent = new object();

        /// <summary>
        /// Each entry can outlive its target once the delegate's owner is collected, which leaves a
        /// dead WeakReference in the list. Synchronous handlers are kept separate from the
        /// asynchronous list below.
        /// </summary>
        private static readonly List<WeakReference<SourceListChangedEvent>> sourceListChangedSyncEventHandler = new List<WeakReference<SourceListChangedEvent>>();
        private static readonly List<WeakReference<SourceListChangedEvent>> sourceListChangedAsyncEventHandler = new List<WeakReference<SourceListChangedEvent>>();
        public delegate void SourceListChangedEvent(object sender, SourceListChangedEventArgs e);

        private static readonly List<WeakReference<CurrentSourceEvent>> currentSourceEventHandler = new List<WeakReference<CurrentSourceEvent>>();
        public delegate void CurrentSourceEvent (object sender, CurrentSourceEventArgs e);

        /// <summary>
        /// The file and line arguments of the log calls that pass them explicitly: C# has no such
        /// macros, so they name the class and no line.
        /// </summary>
        private const string __FILENAME = nameof(SourceManager);
        private const int __LINE__ = 0;

        private static readonly object lockForInit = new object();
        private static readonly object lockForFlagSetting = new object();
        /// <summary>
        /// Eagerly created by the static initializer, so every access shares this one object.
        /// </summary>
        private static readonly SourceManager instance = new SourceManager();

        private static object lockForOnSourceChangeEvent = new object();
        private static volatile bool retryOnSourceChangeEvent = false;

        /// <summary>
        /// The underlying values follow declaration order (Init 0, Phase1 1, Phase2 2, Done 3), so
        /// stages can be compared by value.
        /// </summary>
        private enum ReadyForUse
        {
            Init,
            Phase1,
            Phase2,
            Done,
            // Names the readers use for the stage after which the device types and MBR activity
            // modes are known: nothing marks one before the whole initialization is done.
            Phase3 = Done,
            DeviceType_MbrActivityMode_OK = Done,
        }

        private enum CurrentSourceEventType
        {
            Init,
            Vconf,
            User,
            SourceService,
            BooleanCheck,
        }

        private enum SourceChangeEventType
        {
            Cache,
            SourceList,
            USBTest,
        }
    }
}
