using System;

namespace Tizen.TV.System.RscMgr
{
    /// <summary>A resource conflict: the native conflict handle (valid while the event runs) and the user data.</summary>
    public class RscManConflictEventArgs : EventArgs
    {
        public IntPtr rm_conflict_resource_h { get; internal set; }

        public IntPtr UserData { get; internal set; }
    }
}
