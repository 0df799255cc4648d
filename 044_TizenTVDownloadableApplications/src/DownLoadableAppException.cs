using System;

namespace Tizen.TV.DownloadableApplications
{
    ///<summary>
    /// Exception class for DownloadableApplications. 
    ///</summary>
    public class DownLoadableAppException : Exception
    {
        /// <summary>
        /// The descriptive message for this exception.
        /// </summary>
        public string ErrorMessage { get; }

        ///<summary>
        /// Constructor for DownLoadableAppException. 
        ///</summary>
        public DownLoadableAppException(string message) : base(message)
        {
            // Kept alongside Message so callers can read the same text through a property of its
            // own; both always hold the constructor argument.
            ErrorMessage = message;
        }
    }
}
