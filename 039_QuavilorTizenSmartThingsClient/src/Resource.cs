/*
 * Holds five strings describing one resource: its URI, representation, data type, OCF error code
 * and plugin callback name. Each public property reads and writes its own backing field with no
 * checks. The constructor and every setter are internal, so only code in this assembly can create
 * and fill a Resource, while callers elsewhere can only read it.
 */
using Newtonsoft.Json;
using System;

namespace Quavilor.Tizen.SmartThings.Client
{
    /// <summary>
    /// Resource class
    /// </summary>
    public class Resource
    {
        private string _ResUri;
        private string _RcsRep;
        private string _RcsDataType;
        private string _OCFErrorCode;
        private string _PluginCallbackName;

        /// <summary>
        /// Internal, so code outside this assembly cannot construct a Resource.
        /// </summary>
        internal Resource()
        {
            // Every field starts as an empty string, so a getter read before its setter runs
            // returns an empty string rather than null.
            _ResUri = string.Empty;
            _RcsRep = string.Empty;
            _RcsDataType = string.Empty;
            _OCFErrorCode = string.Empty;
            _PluginCallbackName = string.Empty;
        }

        ~Resource()
        {
        }

        /// <summary>
        /// The Uri of the resource.
        /// </summary>
        public string Uri
        {
            get
            {
                return _ResUri;
            }
            // The setter stores the value as given, null included, with no validation.
            internal set
            {
                _ResUri = value;
            }
        }

        /// <summary>
        /// The Representation of the resource.
        /// </summary>
        public string Representation
        {
            get
            {
                return _RcsRep;
            }
            internal set
            {
                _RcsRep = value;
            }
        }

        /// <summary>
        /// The data type (JSON).
        /// </summary>
        public string DataType
        {
            get
            {
                return _RcsDataType;
            }
            internal set
            {
                _RcsDataType = value;
            }
        }

        /// <summary>
        /// The OCF error code.
        /// </summary>
        public string OCFErrorCode
        {
            get
            {
                return _OCFErrorCode;
            }
            internal set
            {
                _OCFErrorCode = value;
            }
        }

        /// <summary>
        /// The Plugin callback name.
        /// </summary>
        public string PluginCallbackName
        {
            get
            {
                return _PluginCallbackName;
            }
            internal set
            {
                _PluginCallbackName = value;
            }
        }
    }
}
