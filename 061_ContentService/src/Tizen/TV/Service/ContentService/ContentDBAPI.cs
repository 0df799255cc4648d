using System;
using System.Runtime.InteropServices;
using Tizen.TV.Service.ContentService.Privileage;

namespace Tizen.TV.Service.ContentService
{
    /// <summary>
    /// This allows you to get or send the content for preview from the content feed. Requires &lt;http://tizen.org/privilege/appmanager.launch&gt;.
    /// </summary>
    public class ContentDBAPI
    {
        /// <summary>
        /// Shared by every call. It is created on first use of this class, so a Cynara
        /// initialization failure is thrown from a static initializer as a
        /// TypeInitializationException.
        /// </summary>
        private static PrivileageUtil privTest = new PrivileageUtil();
        public static readonly string LOGTAG = "ContentDBAPI";

        /// <summary>
        /// Gets the metadata of the content for preview from the content feed. Requires &lt;http://tizen.org/privilege/appmanager.launch&gt;.
        /// </summary>
        /// <param name="packageName"> Application package ID </param>
        /// <returns>Preview metadata JSON formated parameters </returns>
        /// <since_tizen> 9 </since_tizen>
        public static string GetPreviewMetadata(string packageName)
        {
            try
            {
                // The privilege check runs before argument validation, so a caller without access
                // gets the access error even for an empty package name.
                privTest.PrivilegeChecker("http://tizen.org/privilege/appmanager.launch");
                Log.Info(LOGTAG, "packageName : " + packageName);
                // An empty string is rejected the same way as null. The MethodAccessException
                // handler does not catch this, so the caller gets the ArgumentNullException
                // itself.
                if (string.IsNullOrEmpty(packageName))
                {
                    throw new ArgumentNullException("packageName is Null");
                }
                IntPtr newptr = IntPtr.Zero;
                newptr = Interop.ContentDBAPI.GetPreviewMetadata(packageName);
                // The native string must be copied into managed memory before the buffer is
                // released on the next line. A zero pointer becomes "".
                string jsonMetadata = ContentDBAPIUtils.PtrToStringUtf8(newptr);
                // This is called even when the native side returned a zero pointer. Its bool
                // result is not checked.
                Interop.ContentDBAPI.FinalizeNativeJson(newptr);
                return jsonMetadata;
            }
            catch (MethodAccessException e)
            {
                // Only a privilege denial is converted here. Callers see a plain Exception, with
                // the MethodAccessException as its inner exception.
                throw new Exception("Access Deneied", e);
            }
        }

        /// <summary>
        /// Sets the metadata of the content for preview to the content feed. Requires &lt;http://tizen.org/privilege/appmanager.launch&gt;.
        /// </summary>
        /// <param name="jsonStr"> Input JSON formated parameters </param>
        /// <param name="packageName"> Application package ID </param>
        /// <returns>result of setting preview metadata.true for success, false for fail</returns>
        /// <since_tizen> 9 </since_tizen>
        public static bool SetPreviewMetadata(string jsonStr, string packageName)
        {
            try
            {
                privTest.PrivilegeChecker("http://tizen.org/privilege/appmanager.launch");
                Log.Info(LOGTAG, "jsonStr : " + jsonStr);
                Log.Info(LOGTAG, "packageName : " + packageName);
                if (string.IsNullOrEmpty(jsonStr))
                {
                    throw new ArgumentNullException("jsonStr is Null");
                }
                if (string.IsNullOrEmpty(packageName))
                {
                    throw new ArgumentNullException("packageName is Null");
                }
                // A native false is returned as is, not thrown.
                bool retValue = Interop.ContentDBAPI.SetPreviewMetadata(jsonStr, packageName);
                Log.Info(LOGTAG, "retValue : " + retValue.ToString());
                return retValue;
            }
            catch (MethodAccessException e)
            {
                throw new Exception("Access Deneied", e);
            }
        }
    }

    /// <summary>
    /// This provides function for listening Mage body update events.
    /// </summary>
    /// <since_tizen> 9 </since_tizen>
    public class ContentDBEvent : IDisposable
    {
        //[Explicit MessagePort Send/Receive Start]
        private ContentDBMessagePort dbPort;
        //[Explicit MessagePort Send/Receive End]
        private EventHandler<ContentDBEventArgs> addedCallback;

        /// <summary>
        /// Occurs when Mage body metadata is updated.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public event EventHandler<ContentDBEventArgs> EventReceived;

        /// <summary>
        /// Initializes a new instance of the ContentDBEvent class.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public ContentDBEvent()
        {
            //[Explicit MessagePort Send/Receive Start]
            dbPort = new ContentDBMessagePort();
            //[Explicit MessagePort Send/Receive End]
        }

        /// <summary>
        /// If Listen was left active, a collected instance still sends the unsubscribe request.
        /// After an explicit Dispose, this finalizer is suppressed.
        /// </summary>
        ~ContentDBEvent()
        {
            try
            {
                Dispose();
            }
            catch (InvalidOperationException e)
            {
                Log.Error(ContentDBAPI.LOGTAG, "Exception was occurred at finalizer : " + e.Message);
            }
        }

        /// <summary>
        /// Starts to listen a event.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public void Listen()
        {
            // Delegates are immutable, so this forwards only the handlers attached at this moment;
            // handlers added afterwards need another Listen. The target handler is static and
            // shared by every port instance. Listening starts even when no handler is attached.
            if (addedCallback != null)
                dbPort.RemoveCallback(addedCallback);
            addedCallback = EventReceived;
            if (EventReceived != null)
                //[Explicit MessagePort Send/Receive Start]
                dbPort.AddCallback(EventReceived);
            //[Explicit MessagePort Send/Receive End]

            try
            {
                //[Explicit MessagePort Send/Receive Start]
                dbPort.Listen();
                //[Explicit MessagePort Send/Receive End]
            }
            catch (Exception e)
            {
                Log.Error(ContentDBAPI.LOGTAG, "Exception was occurred at Listen() : " + e.Message);
                // Only the message is kept; the original exception type and stack trace are not
                // passed on.
                throw new InvalidOperationException(e.Message);
            }
        }

        /// <summary>
        /// Stops to listen a event.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public void StopListening()
        {
            try
            {
                //[Explicit MessagePort Send/Receive Start]
                dbPort.StopListening();
                //[Explicit MessagePort Send/Receive End]
            }
            catch (Exception e)
            {
                Log.Error(ContentDBAPI.LOGTAG, "Exception was occurred at StopListening() : " + e.Message);
                throw new InvalidOperationException(e.Message);
            }
            // This runs only after the port stopped without throwing. The combination removed is
            // EventReceived as it is now, which matches the one added only if it is unchanged
            // since Listen.
            if (EventReceived != null)
                //[Explicit MessagePort Send/Receive Start]
                dbPort.RemoveCallback(EventReceived);
            //[Explicit MessagePort Send/Receive End]
            addedCallback = null;
        }

        //[Explicit MessagePort Send/Receive Start]
        /// <summary>
        /// Get MessagePort name.
        /// </summary>
        /// <returns>MessagePort name</returns>
        /// <since_tizen> 9 </since_tizen>
        public string GetPortName()
        {
            return dbPort.GetPortName();
        }
        //[Explicit MessagePort Send/Receive End]

        protected virtual void Dispose(bool disposing)
        {
            // Runs for both an explicit Dispose and the finalizer.
            StopListening();
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    internal static class ContentDBAPIUtils
    {
        /// <summary>
        /// Reads a NUL-terminated UTF-8 string. A zero pointer and a zero-length string both give
        /// "".
        /// </summary>
        public static string PtrToStringUtf8(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
            {
                return "";
            }
            int len = 0;
            // The scan stops at the first zero byte, so the buffer must be terminated. Example:
            // bytes 61 62 00 give len 2 and "ab".
            while (Marshal.ReadByte(ptr, len) != 0)
            {
                len++;
            }
            if (len == 0)
            {
                return "";
            }
            byte[] array = new byte[len];
            Marshal.Copy(ptr, array, 0, len);
            return System.Text.Encoding.UTF8.GetString(array);
        }
    }
}
