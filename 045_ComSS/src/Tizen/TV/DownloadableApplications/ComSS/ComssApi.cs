using System;
using Tizen.TV.Application.Utility;

namespace Tizen.TV.DownloadableApplications.ComSS
{
    /// <summary>
    /// The class of communication with server (ComSS: Communication Server)
    /// Platform Privilege is necessary to access ComSSAPI
    /// </summary>
    public class ComSSAPI
    {
        private const string Tag = "ComSSAPI";

        private bool AllowUse = false;
        /// <summary>
        /// Constructor of ComSSAPI
        /// Throws MethodAccessException on not allowed privilege
        /// </summary>
        public ComSSAPI()
        {
            // The privilege check runs once, in the constructor, so an app without the platform
            // privilege can never hold an instance, and no method repeats the check.
            AllowUse = PrivilegeUtil.IsAllowedStatic("http://tizen.org/privilege/internal/default/platform");
            if (!AllowUse)
            {
                // Throwing here means the object is never built, so no native call can be reached
                // by a refused app.
                throw new MethodAccessException("Only allowed for platform level privileged app");
            }
        }

        /// <summary>
        /// Sets GPM CountryCode.
        /// </summary>
        /// <param name="countryCode">country code</param>
        public void SetGPMCountryCode(string countryCode)
        {
            Log.Info(Tag, "ComssSetGpmCountryCode in");

            int res = Interop.COMSSAPI.ComssSetGPMCountryCode(countryCode);
            // The native call reports failure as zero, so any nonzero return, negative included,
            // is taken as success; a zero return is logged and then thrown.
            if(res == 0)
            {
                Log.Info(Tag, String.Format("set countryCode {0} fail, res {1}", countryCode, res));
                throw new ComSSAPIException(countryCode + " set failed, ret is " + res);
            }
            else
            {
                Log.Info(Tag, String.Format("set countryCode {0} ", countryCode));
            }
        }

        /// <summary>
        /// Gets Countrylist.
        /// </summary>
        /// <param name="countryList">countryList</param>
        public void GetCountryList(out string countryList)
        {
            Log.Info(Tag, "ComssGetCountryList in");
            // On failure the out value may still be null or partial; callers only see it when no
            // exception is thrown.
            int res = Interop.COMSSAPI.ComssGetCountryList(out countryList);
            if(res == 0)
            {
                Log.Info(Tag, String.Format("Comss Get Country List fail, res {0}", res));
                throw new ComSSAPIException("Comss Get Country List fail, ret is " + res);
            }
            else
            {
                Log.Info(Tag, String.Format("Comss Get Country List： {0}", countryList));
            }
        }

        /// <summary>
        /// Gets term error.
        /// </summary>
        /// <param name="errorNum">error Number</param>
        public void GetTermError(out string errorNum)
        {
            Log.Info(Tag, "ComssGetTermError in");

            int res = Interop.COMSSAPI.ComssGetTermError(out errorNum);
            if(res == 0)
            {
                Log.Info(Tag, String.Format("Comss Get Term Error fail, res {0}", res));
                throw new ComSSAPIException("Comss Get Term Error fail, ret is " + res);
            }
            else
            {
                Log.Info(Tag, String.Format("Comss Get Term Error： {0}", errorNum));
            }
        }

        /// <summary>
        /// Gets GPM URL.
        /// </summary>
        /// <param name="serviceKey">Service key</param>
        /// <param name="urlValue"> url value from GPM</param>
        public void GetGPMUrl(string serviceKey, out string urlValue)
        {
            Log.Info(Tag, "ComssGetGpmUrl in");

            // The serviceKey is passed through as given, with no check for null or empty, so the
            // native library decides how such keys are handled.
            int res = Interop.COMSSAPI.ComssGetGPMUrl(serviceKey, out urlValue);
            if(res == 0)
            {
                Log.Info(Tag, String.Format("Comss Get Gpm Url serviceKey {0}fail, res {1}", serviceKey, res));
                // The key is joined to the text with no separator, so the message reads as one
                // word, for example "abcGet Gpm Url fail, ret is 0".
                throw new ComSSAPIException(serviceKey + "Get Gpm Url fail, ret is " + res);
            }
            else
            {
                Log.Info(Tag, String.Format("serviceKey = {0}, urlValue= {1}", serviceKey, urlValue));
            }
        }

        /// <summary>
        /// Gets target group tag all.
        /// </summary>
       /// <param name="targetGroupTagAll">target group tag all</param>
        public void GetTargetGroupTagAll(out string targetGroupTagAll)
        {
            Log.Info(Tag, "ComssGetTargetGroupTagAll in");

            int res = Interop.COMSSAPI.ComssGetTargetGroupTagAll(out targetGroupTagAll);
            if(res == 0)
            {
                Log.Info(Tag, String.Format("Comss Get Target Group Tag All fail, res {0}", res));
                throw new ComSSAPIException("Comss Get Target Group Tag All fail, ret is " + res);
            }
            else
            {
                Log.Info(Tag, String.Format("Comss Get Target Group Tag All： {0}", targetGroupTagAll));
            }
        }

        /// <summary>
        /// Gets target group tag by service.
        /// </summary>
        /// <param name="serviceKey">service key</param>
        /// <param name="tagValue">tagValue</param>
        public void GetTargetGroupTagbyService(string serviceKey,out string tagValue)
        {
            Log.Info(Tag, "ComssGetTargetGroupTagbyService in");

            int res = Interop.COMSSAPI.ComssGetTargetGroupTagbyService(serviceKey, out tagValue);
            if(res == 0)
            {
                Log.Info(Tag, String.Format("Comss Get Target Group Tag by Service fail, res {0}", res));
                throw new ComSSAPIException(serviceKey + " Get Target Group Tag by Service fail, ret is " + res);
            }
            else
            {
                Log.Info(Tag, String.Format("serviceKey = {0}, tagValue= {1}", serviceKey, tagValue));
            }
        }

    }

    /// <summary>
    /// The Exception class defines Error Messages and Return Values
    /// <para>
    /// Error Messages are defined
    /// Returns the ReturnCode or Error Message
    /// </para>
    /// </summary>
    public class ComSSAPIException : Exception
    {
        /// <summary>
        /// The Constructor for the ComSSAPIException class.
        /// <para>
        /// Error Messages are defined.
        /// </para>
        /// </summary>
        /// <param name="message"> Error Message Template
        /// </param>
        public ComSSAPIException(string message) : base(message)
        {
            // The message is copied into its own property so callers can read it apart from
            // Exception.Message, though both hold the same text.
            ErrorMessage = message;
        }

        /// <summary>
        /// The Error Message defined for each error code
        /// </summary>
        public string ErrorMessage
        {
            get;
        }
    }
}
