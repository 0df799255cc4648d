/*
 * Event data that holds a type string, a URL and a byte array. Each is exposed through a plain
 * get/set property that does no checks, so any of them may be null.
 */
using System;

namespace Tizen.TV.System.PAM
{
    internal class TransitionEventArgs : EventArgs
    {
        private string type;
        private string url;
        private byte[] buffers;

        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        public string Url
        {
            get
            {
                return url;
            }
            set
            {
                url = value;
            }
        }

        public byte[] Buffers
        {
            get
            {
                return buffers;
            }
            set
            {
                buffers = value;
            }
        }
    }
}
