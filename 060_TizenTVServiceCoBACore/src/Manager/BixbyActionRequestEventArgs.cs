using System;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Core.Manager {
    /// <summary>
    /// Class for bixby action request event args.
    /// </summary>
    /// <since_tizen> 7 </since_tizen>
    public class BixbyActionRequestEventArgs : EventArgs {
        /// <summary>
        /// Gets and sets the bixby action handler key.
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public int ActionHandlerKey { get; set; }

        /// <summary>
        /// Gets and sets the bixby action parameters.
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public Bundle Parameters { get; set; }

        /// <summary>
        /// Gets and sets the bixby action response.
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public string Response { get; set; }
    }

}
