/*
 * Asks a remote "LaunchHelper" module to launch an application and routes its later reply to a
 * caller-supplied delegate. LaunchApp registers the "LaunchHelperCallback" handler once, stores
 * the delegate under the single key "launchApp", and sends the command with SendAsync. When a
 * reply arrives, LaunchHelperCallback passes its "rsp" part to whichever delegate is stored at
 * that moment.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Tizen.TV.Service.Seal
{

    // ******************************************************************************
    //                  S E A L  L A U N C H  H E L P E R
    // ******************************************************************************
    public class SealLaunchHelper
    {
        public delegate void CallbackDelegate(JsonData InValue);

        private static bool bRegistered = false;
        private static Dictionary<string, CallbackDelegate> LaunchHelperCBList = new Dictionary<string, CallbackDelegate>();

        private static void init()
        {
            if (bRegistered == false)
            {
                SealLogger.D("SealLaunchHelper - register callback!\n");
                WebsocketConnection.SetCallback("LaunchHelperCallback", LaunchHelperCallback);
                // Unlike SealDmr, the flag is set without checking any reply, and nothing here
                // clears it, so registration happens at most once.
                bRegistered = true;
            }
        }
        private static string LaunchHelperCallback(JsonData RetValue)
        {
			try
			{
			SealLogger.E("SealLaunchHelper - Callback RetValue = " + RetValue.ToString());

            // Every reply is routed to the "launchApp" entry regardless of its content. The null
            // check covers LaunchApp calls made without a callback, because the default null is
            // stored too.
            if (LaunchHelperCBList.ContainsKey("launchApp") && LaunchHelperCBList["launchApp"] != null)
            {
                JsonData data = RetValue["rsp"];
                LaunchHelperCBList["launchApp"](data);
            }
			}
			catch(Exception ex)
			{
			 // Exceptions thrown by the stored delegate or by reading "rsp" are logged here and
			 // not rethrown, so the handler returns the empty string either way.
			 SealLogger.E("LaunchHelperCallback Exception" + ex.Message);
			}

            return "";
        }

        private static void AddEventListener(string eventType, CallbackDelegate cb)
        {
            SealLogger.D("SealLaunchHelper - AddEventListener eventType = " + eventType);

            // if already in the list, remove and add it again.
            if (LaunchHelperCBList.ContainsKey(eventType))
            {
                LaunchHelperCBList.Remove(eventType);
            }
            LaunchHelperCBList[eventType] = cb;
        }

        public static void LaunchApp(string launchType, string appId, string callerId, string contentId, string amazonType, string payload, JsonData bundle, CallbackDelegate cb = null)
        {
            init();
            // Each call overwrites the stored delegate, so only the most recently supplied
            // delegate receives any reply.
            AddEventListener("launchApp", cb);
            SealLogger.E("SealLaunchHelper LaunchApp Id =" + appId);

            CommandObject commandObject = new CommandObject();

            commandObject.SetModule("LaunchHelper");
            // launchType becomes the remote function name, so it selects the launch operation
            // rather than being sent as a parameter.
            commandObject.SetFunction(launchType);
            commandObject.AddParameters("appId", appId);
            commandObject.AddParameters("callerId", callerId);
            commandObject.AddParameters("contentId", contentId);
            commandObject.AddParameters("amazonType", amazonType);
            commandObject.AddParameters("payload", payload);
            // The bundle goes in as a JsonData tree, while the other fields are added as strings.
            commandObject.AddParameters("bundle", bundle);
            WebsocketConnection.SendAsync(commandObject.GetCommand(), null);

        }
    }
}
