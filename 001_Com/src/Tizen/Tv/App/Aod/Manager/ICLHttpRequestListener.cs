using System.Collections.Generic;

namespace Tizen.Tv.App.Aod.Manager
{
    /// <summary>
    /// Called once a network request finishes, with its result as a string-to-string map.
    /// </summary>
    public interface ICLHttpRequestListener
    {
        /// <summary>
        /// delegate for when network response
        /// </summary>
        /// <param name="result"></param>
        void OnComplete(Dictionary<string, string> result);
    }
}
