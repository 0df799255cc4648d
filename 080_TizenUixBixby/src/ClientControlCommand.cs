/*
 * Builds "esem_client_control" commands that ask to change the app's visibility, its touchability
 * or the path rule timeout. Each factory wraps a single key/value pair in a content object.
 * Sending is refused unless a path rule is running at that moment.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Tizen.Uix.Bixby
{
    public class ClientControlCommand : CommandBase
    {
        private ClientControlCommand()
        {
            this.Command = "esem_client_control";
            // The request ID is fixed, so every client control command carries the same ID.
            this.RequestId = "1";
        }

        public static ClientControlCommand SetAppVisible(bool isAppVisible)
        {
            // Booleans are sent as the strings "true" or "false". For example, SetAppVisible(true)
            // produces content {"appVisible":"true"}.
            return new ClientControlCommand()
            {
                Content = new ClientControlCommandContent()
                {
                    ExtensionData = new Dictionary<string, object>()
                    {
                        {"appVisible", isAppVisible ? "true" : "false"}
                    }
                }
            };
        }

        public static ClientControlCommand SetAppTouchable(bool isAppTouchable)
        {
            return new ClientControlCommand()
            {
                Content = new ClientControlCommandContent()
                {
                    ExtensionData = new Dictionary<string, object>()
                    {
                        {"appTouchable", isAppTouchable ? "true" : "false"}
                    }
                }
            };
        }

        /// <summary>
        /// Unlike the boolean setters, the timeout is sent as a JSON number, for example
        /// {"pathRuleTimeout":30}.
        /// </summary>
        public static ClientControlCommand ExtendTimeout(int timeoutSeconds)
        {
            return new ClientControlCommand()
            {
                Content = new ClientControlCommandContent()
                {
                    ExtensionData = new Dictionary<string, object>()
                    {
                        {"pathRuleTimeout", timeoutSeconds}
                    }
                }
            };
        }

        internal override bool OnBeforeSend()
        {
            // The base call starts the timing stopwatch before the running check, so the timer
            // starts even for a command that is then refused.
            base.OnBeforeSend();

            if (PathRuleClientImpl.Instance.IsRuleRunning == false)
            {
                Log.Warn(Configuration.LogTag, "client control commands can only be sent while a pathrule is running !");
                return false;
            }

            return true;
        }

        internal class ClientControlCommandContent
        {
            /// <summary>
            /// JsonExtensionData writes each dictionary entry as a property of the content object
            /// itself, instead of nesting it under an "ExtensionData" key.
            /// </summary>
            [JsonExtensionData]
            public Dictionary<string, object> ExtensionData { get; set; }
        }
    }
}
