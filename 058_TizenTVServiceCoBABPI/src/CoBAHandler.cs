using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.BPI
{
    /**
	@brief Overridable interface
	*/
    public interface CoBAHandler : BPIMain // for custom action
    {
        /**
		@brief Callback function when CoBA is showed.
		@return Wait object
		*/
        WaitRelease OnShowDelay(); // just for sequential animation to synchronize with nui thread. BPIMain will wait until OnShowDelay() returns or 200ms elapsed. after time expired, keyinput will unlocked
                                   // CoBA must be called wait.Release() after show animation

        /**
		@brief Callback function when CoBA is hidden.
		@return Wait object
		*/
        WaitRelease OnHideDelay(); // just for sequential animation to synchronize with nui thread. BPIMain will wait until OnHideDelay() returns or 200ms elapsed.
    }                              // CoBA must be called wait.Release() after hide animation

    /// <summary>
    /// Handle passed back from the show and hide delays. The CoBA side calls Release when its
    /// animation ends.
    /// </summary>
    public class WaitRelease
    {
        private ReleaseListener listener = null;
        private object userdata = null;

        /// <summary>
        /// A later call replaces the earlier listener. Only one listener is kept at a time.
        /// </summary>
        public void SetListener(ReleaseListener listener, object userdata)
        {
            this.listener = listener;
            this.userdata = userdata;
        }

        /// <summary>
        /// Posts the callback through the event manager rather than calling it directly. If no
        /// listener is set, the posted action does nothing.
        /// </summary>
        public void Release()
        {
            FSEventManager.Send<FSEventManager.Object>(o =>
            {
                listener?.OnRelease(userdata);
            });
        }
    }
}
