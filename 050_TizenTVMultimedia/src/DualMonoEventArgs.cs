using System;
using Tizen.Multimedia;

namespace Tizen.TV.Multimedia
{
    /// <summary>
    /// Provides dual mono detection related data.
    /// </summary>
    /// <since_tizen> 5 </since_tizen>
    public class DualMonoEventArgs : EventArgs
    {
        /// <summary>
        /// Carries the flag exactly as reported by the native callback.
        /// </summary>
        internal DualMonoEventArgs(bool dualMono)
        {
            IsDualMono = dualMono;
        }

        /// <summary>
        /// Gets the flag for dual mono detection.
        /// </summary>
        /// <value> If the Dual Mono contents is detected, it will return true.
        /// Otherwise it will return false.</value>
        /// <since_tizen> 5 </since_tizen>
        public bool IsDualMono { get; }
    }
}
