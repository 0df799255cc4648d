/*
 * Keeps the strings of an app launch condition in managed fields and owns a native condition
 * handle that the constructor creates. The property setters only change the managed fields;
 * nothing reaches the native object until SetCondition copies each field into the handle by a
 * numeric slot, 0 to 6. Other code in the assembly reads the handle through Handle, and the
 * finalizer releases it.
 */
using System;
using Tizen;
using SmartThingsError = Quavilor.Tizen.SmartThings.Client.SmartThingsClientError.SmartThingsClientErrorCode;

namespace Quavilor.Tizen.SmartThings.Client
{
    public class AppLaunchCondition
    {
        /// <summary>
        /// All seven fields start as string.Empty, and SetCondition treats an empty value as not
        /// set: that is an error for every field except _Bundle.
        /// </summary>
        private string _AppId;
        private string _DeviceId;
        private string _ResourceUri;
        private string _PropertyName;
        private string _PropertyType;
        private string _PropertyValue;
        private string _Bundle;

        /// <summary>
        /// Owned by this object and passed to the native destroy call only in the finalizer.
        /// </summary>
        internal IntPtr _handle = IntPtr.Zero;

        /* Create Condition */
        public AppLaunchCondition()
        {
            Log.Debug("SC_CSAPI", "AppLaunchCondition Constructor ");

            /* Char * Var Initial */
            _AppId = string.Empty;
            _DeviceId = string.Empty;
            _ResourceUri = string.Empty;
            _PropertyName = string.Empty;
            _PropertyType = string.Empty;
            _PropertyValue = string.Empty;
            _Bundle = string.Empty;

            /* AppLaunchConditionCreate */
            int ret = Interop.SmartThingsClient.AppLaunchConditionCreate(out _handle);
            // On failure SmartThingsClientError.GetException maps the native code to an exception,
            // so the caller gets no instance.
            if(ret != (int)SmartThingsError.None)
            {
                Log.Error("SC_CSAPI", "Failed to AppLaunchConditionCreate");
                throw SmartThingsClientError.GetException(ret);
            }
        }
        /* Destroy Condition */
        ~AppLaunchCondition()
        {
            Log.Debug("SC_CSAPI", "AppLaunchCondition Destructor ");

            // Runs on the finalizer thread, where no caller can catch an exception, so a failure
            // is only logged.
            if (_handle == IntPtr.Zero)
            {
                return;
            }
            int ret = Interop.SmartThingsClient.AppLaunchConditionDestroy(_handle);
            if (ret != (int)SmartThingsError.None)
            {
                Log.Error("SC_CSAPI", "Failed to AppLaunchConditionDestroy");
            }
        }
        /// <summary>
        /// Callers must run SetCondition first if the native object should reflect the current
        /// property values.
        /// </summary>
        internal IntPtr Handle
        {
            get { return _handle; }
        }
        /// <summary>
        /// Setting a property does not touch the native handle. A null value does not equal
        /// string.Empty, so SetCondition's empty check does not catch it.
        /// </summary>
        public string AppId
        {
            get { return _AppId; }
            set { _AppId = value; }
        }
        public string DeviceId
        {
            get { return _DeviceId; }
            set { _DeviceId = value; }
        }
        public string ResourceUri
        {
            get { return _ResourceUri; }
            set { _ResourceUri = value; }
        }
        public string PropertyName
        {
            get { return _PropertyName; }
            set { _PropertyName = value; }
        }
        public string PropertyType
        {
            get { return _PropertyType; }
            set { _PropertyType = value; }
        }
        public string PropertyValue
        {
            get { return _PropertyValue; }
            set { _PropertyValue = value; }
        }
        public string Bundle
        {
            get { return _Bundle; }
            set { _Bundle = value; }
        }
        /// <summary>
        /// Reports failure as an int code rather than throwing: InvalidParameter for a missing
        /// required field, otherwise None or the first failing native code. Slots are written in
        /// order, so a failure at slot 3 returns with slots 0 to 2 already written to the handle.
        /// </summary>
        internal int SetCondition()
        {
            Log.Info("SC_CSAPI", "AppLaunchCondition SetCondition ");
            int ret = (int)SmartThingsError.None;

            /* Essential info is mandatory except Bundle */
            if (_AppId == string.Empty || _DeviceId == string.Empty || _ResourceUri == string.Empty || 
                _PropertyName == string.Empty || _PropertyType == string.Empty || _PropertyValue == string.Empty )
            {
                Log.Error("SC_CSAPI", "Invald Param");
                return (int)SmartThingsError.InvalidParameter;
            }
            /* 0 : AppID */
            ret = Interop.SmartThingsClient.AppLaunchConditionSetString(_handle, 0, _AppId);
            if (ret != (int)SmartThingsError.None)
            {
                Log.Error("SC_CSAPI", "Failed to AppLaunchConditionSetString[AppID]");
                return ret;
            }
            /* 1 : DeviceID */
            ret = Interop.SmartThingsClient.AppLaunchConditionSetString(_handle, 1, _DeviceId);
            if (ret != (int)SmartThingsError.None)
            {
                Log.Error("SC_CSAPI", "Failed to AppLaunchConditionSetString[DeviceId]");
                return ret;
            }
            /* 2 : ResourceURI */
            ret = Interop.SmartThingsClient.AppLaunchConditionSetString(_handle, 2, _ResourceUri);
            if (ret != (int)SmartThingsError.None)
            {
                Log.Error("SC_CSAPI", "Failed to AppLaunchConditionSetString[ResourceUri]");
                return ret;
            }
            /* 3 : PropertyName */
            ret = Interop.SmartThingsClient.AppLaunchConditionSetString(_handle, 3, _PropertyName);
            if (ret != (int)SmartThingsError.None)
            {
                Log.Error("SC_CSAPI", "Failed to AppLaunchConditionSetString[PropertyName]");
                return ret;
            }
            /* 4 : PropertyType */
            ret = Interop.SmartThingsClient.AppLaunchConditionSetString(_handle, 4, _PropertyType);
            if (ret != (int)SmartThingsError.None)
            {
                Log.Error("SC_CSAPI", "Failed to AppLaunchConditionSetString[PropertyType]");
                return ret;
            }
            /* 5 : PropertyValue */
            ret = Interop.SmartThingsClient.AppLaunchConditionSetString(_handle, 5, _PropertyValue);
            if (ret != (int)SmartThingsError.None)
            {
                Log.Error("SC_CSAPI", "Failed to AppLaunchConditionSetString[PropertyValue]");
                return ret;
            }
            /* 6 : Bundle */
            if( _Bundle != string.Empty )
            {
                ret = Interop.SmartThingsClient.AppLaunchConditionSetString(_handle, 6, _Bundle);
                if (ret != (int)SmartThingsError.None)
                {
                    Log.Error("SC_CSAPI", "Failed to AppLaunchConditionSetString[Bundle]");
                    return ret;
                }
            }
            // Reached only after every required slot succeeded, so the value is None or the result
            // of the Bundle write, which also succeeded here.
            return ret;
        }
    }
}
