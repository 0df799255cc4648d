using System;

namespace Tizen.TV.Network.TVConnection
{
    /// <summary>
    /// Represents network profile api apis
    /// </summary>
    public static class NetworkProfileAPIs
    {
        /// <summary>
        /// Occurs when check gateway state changes
        /// </summary>
        public static event EventHandler<ConnProfileCheckGatewayStateChangedEventArgs> ConnProfileCheckGatewayStateEventArgs
        {
            add
            {
                // Forwards to the shared singleton, so all subscribers across the process share
                // one native registration.
                NetworkProfileAPIsImpl.Instance.ConnProfileCheckGatewayStateEventArgs += value;
            }

            remove
            {
                NetworkProfileAPIsImpl.Instance.ConnProfileCheckGatewayStateEventArgs -= value;
            }
        }

        /// <summary>
        /// Occurs when check ipv6 gateway state changes
        /// </summary>
        public static event EventHandler<ConnProfileCheckGateway6StateChangedEventArgs> ConnProfileCheckGateway6StateEventArgs
        {
            add
            {
                // Same forwarding as the IPv4 gateway event; registration rules are those of
                // NetworkProfileAPIsImpl.
                NetworkProfileAPIsImpl.Instance.ConnProfileCheckGateway6StateEventArgs += value;
            }

            remove
            {
                NetworkProfileAPIsImpl.Instance.ConnProfileCheckGateway6StateEventArgs -= value;
            }
        }

        /// <summary>
        /// Check if default DNS is valid or not
        /// </summary>
        /// <param name="flag">default DNS is valid or not
        /// flag true: default DNS is valid
        /// flag false: default DNS is not valid</param>
        public static void ConnProfileCheckDefaultDns(ref bool flag)
        {
            var priviledgeChecker = new PriviledgeChecker(false);
            var callTracker = new CallTracker(System.Reflection.MethodBase.GetCurrentMethod().Name);
            // flag is written by the native check; on failure an exception is thrown, so callers
            // never see a flag from a failed call.
            int ret = NetworkProfileAPIsImpl.Instance.ConnProfileCheckDefaultDns(ref flag);

            // Any code other than None is turned into a connection exception instead of being
            // returned.
            if (ret != (int)Tizen.Network.Connection.ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to check if default DNS is valid or not, Error - " + (Tizen.Network.Connection.ConnectionError)ret);
                TVConnectionErrorFactory.ThrowConnectionException(ret);
            }
            else
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Success to check if default DNS is valid or not,  Value = " + flag);
            }
        }

        /// <summary>
        /// Check if default Gateway is valid or not
        /// </summary>
        /// <param name="flag">default Gateway is valid or not
        /// flag true: default Gateway is valid
        /// flag false: default Gateway is not valid</param>
        public static void ConnProfileCheckDefaultGateway(ref bool flag)
        {
            var priviledgeChecker = new PriviledgeChecker(false);
            var callTracker = new CallTracker(System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Same contract as the DNS check: flag is valid only when no exception is thrown.
            int ret = NetworkProfileAPIsImpl.Instance.ConnProfileCheckDefaultGateway(ref flag);

            if (ret != (int)Tizen.Network.Connection.ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to check if default Gateway is valid or not, Error - " + (Tizen.Network.Connection.ConnectionError)ret);
                TVConnectionErrorFactory.ThrowConnectionException(ret);
            }
            else
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Success to check if default Gateway is valid or not,  Value = " + flag);
            }
        }
    }
}
