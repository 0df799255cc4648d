using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Multimedia
{
    /// <summary>
    /// Provides audio spectrum related data.
    /// </summary>
    /// <since_tizen> 5 </since_tizen>
    public class AudioSpectrumEventArgs : EventArgs
    {
        internal const string LogTag = "Tizen.Multimedia.Player";

        /// <summary>
        /// Gets the current position.
        /// </summary>
        /// <value>The current position in milliseconds.</value>
        /// <since_tizen> 5 </since_tizen>
        public ulong Position { get; private set; }

        /// <summary>
        /// Gets the duration of the audio stream under processing.
        /// </summary>
        /// <value>The audio stream duration in milliseconds.</value>
        /// <since_tizen> 5 </since_tizen>
        public ulong Duration { get; private set; }

        /// <summary>
        /// Gets the magnitudes for each band.
        /// </summary>
        /// <value>The array of calculated magnitude values in dB.</value>
        /// <since_tizen> 5 </since_tizen>
        public float[] Magnitudes { get; private set; }

        /// <summary>
        /// Gets the start frequency of the audio spectrum.
        /// </summary>
        /// <value>The start frequency in Hz.</value>
        /// <since_tizen> 5 </since_tizen>
        public double StartFrequency { get; private set; }

        /// <summary>
        /// Gets the frequency interval at which the spectrum data is provided.
        /// </summary>
        /// <value>The frequency interval in Hz.</value>
        /// <since_tizen> 5 </since_tizen>
        public double FrequencyStep { get; private set; }

        readonly int[] _bands = null;

        /// <summary>
        /// magnitudes must point to at least bandSize floats; they are copied so that the native
        /// buffer need not outlive the event.
        /// </summary>
        internal AudioSpectrumEventArgs(ulong position, ulong duration, double startFrequency, uint bandSize, double frequencyStep, IntPtr magnitudes, IntPtr userData = default)
        {
            Position = position;
            Duration = duration;
            // One float per band; for example, bandSize 31 gives 31 dB values starting at
            // StartFrequency, spaced FrequencyStep apart.
            Magnitudes = new float[(int)bandSize];
            Marshal.Copy(magnitudes, Magnitudes, 0, (int)bandSize);
            StartFrequency = startFrequency;
            FrequencyStep = frequencyStep;
        }

        /// <summary>
        /// Gets the number of bands obtained in single processum.
        /// </summary>
        /// <returns>An array of calculated magnitude values in dB for each frequency band.</returns>
        /// <since_tizen> 5 </since_tizen>
        [Obsolete("please use Magnitudes")]
        public int[] GetBands()
        {
            Log.Warn(LogTag, "AudioSpectrumEventArgs.GetBands() is deprecated api. Please use AudioSpectrumEventArgs.Magnitudes.");
            return _bands;
        }
    }
}
