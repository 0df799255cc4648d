using System;

namespace Tizen.TV.Multimedia
{
    /// <summary>
    /// Provides media source bitrate related data.
    /// </summary>
    /// <since_tizen> 5 </since_tizen>
    public class SourceBitrateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The value is passed through unchanged, in bps.
        /// </summary>
        internal SourceBitrateChangedEventArgs(uint data)
        {
            Bitrate = data;
        }

        /// <summary>
        /// Gets the data changed event.
        /// </summary>
        /// <value>Maximum bitrate in bps</value>
        /// <since_tizen> 5 </since_tizen>
        public uint Bitrate { get; private set; }
    }
}
