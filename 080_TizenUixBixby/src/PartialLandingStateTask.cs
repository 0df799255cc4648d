/*
 * Copies the "isLanded" entry into IsPartiallyLanded. The entry must exist and hold a boxed bool,
 * or the lookup or cast throws. The task reports true whether or not anything was set.
 */
namespace Tizen.Uix.Bixby
{
    internal class PartialLandingStateTask : TaskBase
    {
        public PartialLandingStateTask(ObjectDictionary dict) : base(dict) { }

        protected override bool RunInternal()
        {
            ObjectDictionary partialLandingState = GetData() as ObjectDictionary;
            if (partialLandingState != null)
            {
                PathRuleClientImpl.Instance.IsPartiallyLanded = (bool)partialLandingState["isLanded"];
                Log.Info(Configuration.LogTag, "Set IsPartiallyLanded : " + ((bool)partialLandingState["isLanded"]));
            }

            return true;
        }
    }
}
