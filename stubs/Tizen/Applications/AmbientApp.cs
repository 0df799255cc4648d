// Stand-in for the TV's ambient app (org.tizen.ambientapp): the host that launches the ambient content
// apps and talks with each over its message port "AmbientMessage". It is not rebuilt: a device peer hosted
// in this process (as the content tiles provider is), running from its first use, it prints each message
// that a content app sends it as one line ("ambient app: <key>=<value> ..."). Its messages to a content
// app are the app host's "message AmbientMessage <key>=<value> ..." command.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Tizen.Applications.Messages;

namespace Tizen.Applications
{
    internal static class AmbientApp
    {
        internal const string AppId = "org.tizen.ambientapp";
        internal const string PortName = "AmbientMessage";
        private static MessagePort port;

        internal static bool Running => port != null;

        internal static void EnsureStarted()
        {
            lock (typeof(AmbientApp))
            {
                if (port != null)
                    return;
                port = new MessagePort(AppId, PortName, false);
                port.MessageReceived += (s, e) =>
                    Console.WriteLine("ambient app: " + string.Join(" ", e.Message.Keys.Select(k => k + "=" + e.Message.GetItem(k))));
                port.Listen();
            }
        }
    }

    public static partial class ApplicationManager
    {
        /// <summary>The running applications: this process's own and the device's ambient app.</summary>
        public static Task<IEnumerable<ApplicationRunningContext>> GetRunningApplicationsAsync()
        {
            AmbientApp.EnsureStarted();
            var running = new List<ApplicationRunningContext> { new ApplicationRunningContext(AmbientApp.AppId) };
            if (OwnAppId != null)
                running.Insert(0, new ApplicationRunningContext(OwnAppId));
            return Task.FromResult<IEnumerable<ApplicationRunningContext>>(running);
        }
    }
}
