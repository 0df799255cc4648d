/*
 * Classifies a media URI once, at construction, into one of seven integer kinds, which the query
 * methods then test. Only http and https URIs count as streaming. For those, the kind is chosen
 * from the path's extension after any query string is cut off, and anything unrecognised becomes
 * NormalStreaming.
 */
using System;

namespace Tizen.TV.Multimedia
{
    internal class PlayerUriType
    {
        /// <summary>
        /// Indexed by the type constants below for the log message, so its order must match their
        /// values.
        /// </summary>
        private string[] _streamingType = {"Undefined", "Normal", "Dash", "HLS", "SS", "WV", "Vob" };
        private int _type = -1;

        internal const int NotStreaming = 0;
        internal const int NormalStreaming = 1;
        internal const int DashStreaming = 2;
        internal const int HlsStreaming = 3;
        internal const int SsStreaming = 4;
        internal const int WvStreaming = 5;
        internal const int VobStreaming =6;

        internal PlayerUriType(string uri)
        {
            string lowerUri = uri.ToLower();
            if (lowerUri.StartsWith("http://") || lowerUri.StartsWith("https://"))
            {
                int queryIndex = lowerUri.IndexOf('?');
                string path = queryIndex < 0 ? lowerUri : lowerUri.Substring(0, queryIndex);
                int dotIndex = path.LastIndexOf('.');
                string extension = dotIndex < 0 ? string.Empty : path.Substring(dotIndex).TrimEnd();
                if (extension.Equals(".mpd") || extension.Equals(".xml"))
                {
                    _type = DashStreaming;
                }
                else if (extension.Equals(".m3u8"))
                {
                    _type = HlsStreaming;
                }
                else if (extension.Equals(".vob"))
                {
                    _type = VobStreaming;
                }
                else if (extension.Equals(".wvm"))
                {
                    _type = WvStreaming;
                }
                else if (extension.Equals(".ism/manifest") || extension.Equals(".isml/manifest"))
                {
                    // Reached for paths like ".../v.ism/Manifest", because the extension runs from
                    // the last dot to the end and so keeps "/manifest".
                    _type = SsStreaming;
                }
                else
                {
                    _type = NormalStreaming;
                }

                Log.Info(Player.LogTag, "Type " + _streamingType[_type] + " Streming");
            }
            else
            {
                _type = NotStreaming;
            }
        }

        /// <summary>
        /// Normal and non-streaming URIs give false.
        /// </summary>
        internal bool isAdaptiveStream()
        {
            if (_type == DashStreaming ||
                _type == HlsStreaming ||
                _type == VobStreaming ||
                _type == WvStreaming ||
                _type == SsStreaming)
            {
                return true;
            }

            return false;
        }

        internal bool isDashStreaming()
        {
            if (_type == DashStreaming)
            {
                return true;
            }

            return false;
        }
    }

}
