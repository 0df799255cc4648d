using System;

namespace Tizen.TV.Network.TVConnection
{
    /// <summary>
    /// TcpSynUserData is container object for tcp syn
    /// </summary>
    public class TcpSynUserData
    {
        /// <summary>
        /// string containing ip address or domain name of the gateway
        /// </summary>
        public string target;
        /// <summary>
        /// timeout in milliseconds.
        /// </summary>
        public int timeout;
        /// <summary>
        /// port number of the host
        /// </summary>
        public int port;
        /// <summary>
        /// The constructor is private and no code shown calls it, so instances can't be created
        /// from outside this class; the defaults are the literal text "null", not a null reference,
        /// and zero for timeout and port.
        /// </summary>
        private TcpSynUserData()
        {
            // This is a four-letter string, so a check for target == null never matches a
            // default-built instance.
            target = "null";
            timeout = 0;
            port = 0;
        }
    }

    /// <summary>
    /// Provides data for ClientRegistrationState event.
    /// </summary>
    public class ClientRegistrationStateChangedEventArgs : EventArgs
    {
        int _result;
        /// <summary>
        /// Kept as a raw pointer with no copy or release here, so whoever reads EventData must know
        /// how long the native side keeps that memory alive.
        /// </summary>
        IntPtr _eventData;

        /// <summary>
        /// Only this assembly can build these arguments; the result code and the pointer are stored
        /// as given, with no check.
        /// </summary>
        internal ClientRegistrationStateChangedEventArgs(int result, IntPtr eventData)
        {
            _result = result;
            _eventData = eventData;
        }

        /// <summary>
        /// Gets error code.
        /// </summary>
        public int Result
        {
            get
            {
                return _result;
            }
        }

        /// <summary>
        /// Gets EventData.
        /// </summary>
        public IntPtr EventData
        {
            get
            {
                return _eventData;
            }
        }
    }

    /// <summary>
    /// Provides data for DNSLookupState event.
    /// </summary>
    public class DNSLookupStateChangedEventArgs : EventArgs
    {
        int _result;
        int _error;

        /// <summary>
        /// The parameters are error first and result second, the reverse of the field order, so
        /// callers must pass them in that order or the two values swap.
        /// </summary>
        internal DNSLookupStateChangedEventArgs(int error, int result)
        {
            _result = result;
            _error = error;
        }

        /// <summary>
        /// Gets result.
        /// </summary>
        public int Result
        {
            get
            {
                return _result;
            }
        }

        /// <summary>
        /// Gets error code.
        /// </summary>
        public int Error
        {
            get
            {
                return _error;
            }
        }
    }

    /// <summary>
    /// Provides data for IsOnlineAsyncState event.
    /// </summary>
    public class IsOnlineAsyncStateChangedEventArgs : EventArgs
    {
        int _result;

        /// <summary>
        /// Each of these single-value event argument classes only stores the int it is given, with
        /// no range or meaning checks; reading it depends on the native code that raises the event.
        /// </summary>
        internal IsOnlineAsyncStateChangedEventArgs(int result)
        {
            _result = result;
        }

        /// <summary>
        /// Gets result.
        /// </summary>
        public int Result
        {
            get
            {
                return _result;
            }
        }
    }

    /// <summary>
    /// Provides data for IsOnlineIPV6AsyncState event.
    /// </summary>
    public class IsOnlineIPV6AsyncStateChangedEventArgs : EventArgs
    {
        int _result;

        internal IsOnlineIPV6AsyncStateChangedEventArgs(int result)
        {
            _result = result;
        }

        /// <summary>
        /// Gets error code.
        /// </summary>
        public int Result
        {
            get
            {
                return _result;
            }
        }
    }

    /// <summary>
    /// Provides data for TcpSynState event.
    /// </summary>
    public class TcpSynStateChangedEventArgs : EventArgs
    {
        int _result;

        internal TcpSynStateChangedEventArgs(int result)
        {
            _result = result;
        }

        /// <summary>
        /// Gets error code.
        /// </summary>
        public int Result
        {
            get
            {
                return _result;
            }
        }
    }

    /// <summary>
    /// Provides data for WifiIsOnlineAsyncState event.
    /// </summary>
    public class WifiIsOnlineAsyncStateChangedEventArgs : EventArgs
    {
        int _result;

        internal WifiIsOnlineAsyncStateChangedEventArgs(int result)
        {
            _result = result;
        }

        /// <summary>
        /// Gets error code.
        /// </summary>
        public int Result
        {
            get
            {
                return _result;
            }
        }
    }

    /// <summary>
    /// Provides data for WifiIsOnlineIPV6AsyncState event.
    /// </summary>
    public class WifiIsOnlineIPV6AsyncStateChangedEventArgs : EventArgs
    {
        int _result;

        internal WifiIsOnlineIPV6AsyncStateChangedEventArgs(int result)
        {
            _result = result;
        }

        /// <summary>
        /// Gets error code.
        /// </summary>
        public int Result
        {
            get
            {
                return _result;
            }
        }
    }

    /// <summary>
    /// Provides data for WifiScanFinishedState event.
    /// </summary>
    public class WifiScanFinishedStateChangedEventArgs : EventArgs
    {
        int _error;

        /// <summary>
        /// WifiScanFinished and the gateway and single-channel scan arguments expose the value as
        /// Error rather than Result, so handlers read a different property name for the same kind
        /// of code.
        /// </summary>
        internal WifiScanFinishedStateChangedEventArgs(int error)
        {
            _error = error;
        }

        /// <summary>
        /// Gets error code.
        /// </summary>
        public int Error
        {
            get
            {
                return _error;
            }
        }
    }

    /// <summary>
    /// Provides data for WifiAPGatewayAsyncState event.
    /// </summary>
    public class WifiAPGatewayAsyncStateChangedEventArgs : EventArgs
    {
        int _error;

        internal WifiAPGatewayAsyncStateChangedEventArgs(int error)
        {
            _error = error;
        }

        /// <summary>
        /// Gets error code.
        /// </summary>
        public int Error
        {
            get
            {
                return _error;
            }
        }
    }

    /// <summary>
    /// Provides data for WifiAPGateway6AsyncState event.
    /// </summary>
    public class WifiAPGateway6AsyncStateChangedEventArgs : EventArgs
    {
        int _error;

        internal WifiAPGateway6AsyncStateChangedEventArgs(int error)
        {
            _error = error;
        }

        /// <summary>
        /// Gets error code.
        /// </summary>
        public int Error
        {
            get
            {
                return _error;
            }
        }
    }

    /// <summary>
    /// Provides data for WifiSingleChannelScanState event.
    /// </summary>
    public class WifiSingleChannelScanStateChangedEventArgs : EventArgs
    {
        int _error;

        internal WifiSingleChannelScanStateChangedEventArgs(int error)
        {
            _error = error;
        }

        /// <summary>
        /// Gets error code.
        /// </summary>
        public int Error
        {
            get
            {
                return _error;
            }
        }
    }

    /// <summary>
    /// Provides data for checkGatewayState event.
    /// </summary>
    public class ConnProfileCheckGatewayStateChangedEventArgs : EventArgs
    {
        int _result;
        IntPtr _eventData;

        /// <summary>
        /// Same layout as the client registration arguments: an int code plus a native pointer
        /// stored without copying or freeing.
        /// </summary>
        internal ConnProfileCheckGatewayStateChangedEventArgs(int result, IntPtr eventData)
        {
            _result = result;
            _eventData = eventData;
        }

        /// <summary>
        /// Gets error code.
        /// </summary>
        public int Result
        {
            get
            {
                return _result;
            }
        }

        /// <summary>
        /// Gets Event Data.
        /// </summary>
        public IntPtr EventData
        {
            get
            {
                return _eventData;
            }
        }
    }

    /// <summary>
    /// Provides data for checkGateway6State event.
    /// </summary>
    public class ConnProfileCheckGateway6StateChangedEventArgs : EventArgs
    {
        int _result;
        IntPtr _eventData;

        internal ConnProfileCheckGateway6StateChangedEventArgs(int result, IntPtr eventData)
        {
            _result = result;
            _eventData = eventData;
        }

        /// <summary>
        /// Gets error code.
        /// </summary>
        public int Result
        {
            get
            {
                return _result;
            }
        }

        /// <summary>
        /// Gets event data.
        /// </summary>
        public IntPtr EventData
        {
            get
            {
                return _eventData;
            }
        }
    }
}
