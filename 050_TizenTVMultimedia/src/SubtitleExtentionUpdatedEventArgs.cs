using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Multimedia
{
    /// <summary>
    /// Provides subtitle data of type extention.
    /// </summary>
    /// <since_tizen> 5 </since_tizen>
    public abstract class SubtitleExtentionUpdatedEventArgs : EventArgs
    {
        internal Interop.NativePlayer.SubtitleAttribute[] _attributes;
        /// <summary>
        /// attributes points to an array of attributeCount pointers, each to one native
        /// SubtitleAttribute. Types this class does not handle are logged and skipped, not
        /// rethrown.
        /// </summary>
        internal SubtitleExtentionUpdatedEventArgs(ulong duration, uint attributeCount, IntPtr attributes)
        {
            Duration = duration;
            Log.Info(LogTag, "Duration " + Duration.ToString() + "Attribute count " + attributeCount.ToString()
                     + ", unsupported type would be skipped.");

            _attributes = new Interop.NativePlayer.SubtitleAttribute[attributeCount];

            for (int i = 0; i < attributeCount; ++i)
            {
                try
                {
                    // Element i is read at offset i times the pointer size; for example, i = 2 on
                    // a 64-bit process reads offset 16.
                    _attributes[i] = Marshal.PtrToStructure<Interop.NativePlayer.SubtitleAttribute>(Marshal.ReadIntPtr(attributes, Marshal.SizeOf<IntPtr>() * i));
                    Log.Info(LogTag, "Attribute type " + _attributes[i].Type.ToString());

                    switch (_attributes[i].Type)
                    {
                        case PlayerSubtitleAttributeType.EXSUB_INDEX:
                            ExternalSubtitleIndex = (int)_attributes[i].ExternalSubtitleIndex;
                            break;
                        case PlayerSubtitleAttributeType.TIMESTAMP:
                            Start = new SubtileTimestamp(_attributes[i].StartPosition, _attributes[i].StartTime);
                            Stop = new SubtileTimestamp(_attributes[i].StopPosition, _attributes[i].EndTime);
                            break;
                        case PlayerSubtitleAttributeType.RAW_SUBTITLE:
                            RawSubtitle = Marshal.PtrToStringAnsi(_attributes[i].UnionData._str);

                            break;
                        default:
                            // Derived classes read their own types from _attributes afterwards.
                            // The throw only routes the type to the log in the catch below, and
                            // the entry stays stored.
                            throw new Exception(string.Format("Undefined type: {0}", _attributes[i].Type));
                    }
                }
                catch (Exception e)
                {
                    // One bad attribute does not stop the others from being read; properties it
                    // would set keep their defaults.
                    Log.Error(LogTag, "exception " + e);
                }
            }
        }

        internal static string LogTag = "Tizen.Multimedia.Player";

        /// <summary>
        /// Represents Timestamps for a Subtitle.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public class SubtileTimestamp
        {
            internal string _time;
            /// <summary>
            /// Gets time
            /// </summary>
            /// <value> Time in milliseconds </value>
            /// <since_tizen> 5 </since_tizen>
            public uint Time { get; }

            /// <summary>
            /// Keeps the numeric time along with the native string form that ToString returns.
            /// </summary>
            internal SubtileTimestamp(uint time, string stringTime)
            {
                Time = time;
                _time = stringTime;
            }

            /// <summary>
            /// Returns a human-readable moment data.
            /// </summary>
            /// <returns> A human-readable moment data</returns>
            /// <since_tizen> 5 </since_tizen>
            public override string ToString()
            {
                return _time;
            }
        }

        /// <summary>
        /// Gets Moment at which the subtitle has to be displayed.
        /// </summary>
        /// <value> Moment at which the subtitle has to be displayed </value>
        /// <since_tizen> 5 </since_tizen>
        public SubtileTimestamp Start { get; }

        /// <summary>
        /// Gets Moment at which the subtitle has to be hidden.
        /// </summary>
        /// <value> Moment at which the subtitle has to be Hide </value>
        /// <since_tizen> 5 </since_tizen>
        public SubtileTimestamp Stop { get; }

        /// <summary>
        /// Gets the duration of the stream in milliseconds. 
        /// </summary>
        /// <value>The duration in milliseconds</value>
        /// <since_tizen> 5 </since_tizen>
        public ulong Duration { get; }

        /// <summary>
        /// Gets the index of an external subtitle. 
        /// </summary>
        /// <value>It starts from the value of 1. If it is 0, it is not the external subtitle. </value>
        /// <since_tizen> 5 </since_tizen>
        public int ExternalSubtitleIndex { get; }
        /// <summary>
        /// Gets raw data for subtitle
        /// </summary>
        /// <value> raw data for subtitle </value>
        /// <since_tizen> 5 </since_tizen>
        public string RawSubtitle { get; }
    }
}
