/*
 * Chooses implementations. CreatePathRuleClientImpl reads a boolean system feature: undefined or
 * true gives the real client, and only an explicit false gives the null client.
 * CreateMessageBroker always builds the native IPC broker, whose constructor throws
 * NotSupportedException when IPC cannot start.
 */
using Tizen.System;

namespace Tizen.Uix.Bixby
{
    internal class ObjectFactory
    {
        internal static PathRuleClientImpl CreatePathRuleClientImpl()
        {
            bool isFeatureEnabled = false;
            if (!SystemInfo.TryGetValue("developer.quavilor.com/tizen/feature/bixby", out isFeatureEnabled))
            {
                Log.Warn(Configuration.LogTag, "bixby feature is not defined. return real instance by default !");
                return new PathRuleClientImplReal();
            }
            else
            {
                if (isFeatureEnabled)
                {
                    return new PathRuleClientImplReal();
                }
                else
                {
                    return new PathRuleClientImplNull();
                }
            }
        }

        internal static IMessageBroker CreateMessageBroker()
        {
            return new MessageBrokerBixbyAgent();
        }
    }
}
