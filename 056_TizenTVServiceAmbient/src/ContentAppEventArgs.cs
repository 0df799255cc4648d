/*
 * Event data that carries an EContentAppEvent type and an optional string value.
 */
using System;

namespace Tizen.TV.Service.Ambient
{
    public class ContentAppEventArgs : EventArgs
    {
        public EContentAppEvent eventType;
        public string value;
    }
}
