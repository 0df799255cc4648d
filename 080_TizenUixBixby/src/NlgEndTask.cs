/*
 * Delivers the NLG-end notification to the registered callback once and then clears it, so a later
 * run without a newly set callback logs a warning and returns false.
 */
namespace Tizen.Uix.Bixby
{
    internal class NlgEndTask : TaskBase
    {
        public NlgEndTask() : base(null) { }
        protected override bool RunInternal()
        {
            INlgEndCallback callback = PathRuleClientImpl.Instance.NlgEndCallback;
            if (callback == null)
            {
                Log.Warn(Configuration.LogTag, "No NLG end callback is curretly set !");
                return false;
            }

            callback.OnNlgEnded();
            PathRuleClientImpl.Instance.NlgEndCallback = null;

            return true;
        }
    }
}
