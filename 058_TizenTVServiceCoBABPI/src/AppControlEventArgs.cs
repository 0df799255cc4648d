/*
 * Carries a received app control, its caller's app ID and an optional string key-value map to
 * CoBA.
 */
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.BPI
{
    /**
	@brief Receivd event app control information
	*/
    public class AppControlEventArgs
    {
        public ReceivedAppControl receivedApp;
        public string CallerAppId { get; set; }
        public Dictionary<string, string> control = null;
    }
}
