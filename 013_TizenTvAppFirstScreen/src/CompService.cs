/*
 * Defines the hidden "s/service" component, whose control is backed by a cache listing the single
 * ID "d/mobilebff". Alloc constructs it.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.FirstScreen
{
	public class CompServiceList : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            items = new[] { "d/mobilebff" };

            return true;
        }
    }

    public class CompService : Component
    {
        public CompService(Component parent, string instanceId) :
            base(parent, CLASS_ID, instanceId)
        {
			FSLogger.Debug("");
            m_control = new ComponentControl(this, new CompServiceList());
            Visible = false;
        }

        public static Component Alloc(Component parent, string instanceId)
        {
			FSLogger.Debug("");
            return new CompService(parent, instanceId);
        }

 		public override void Run(int syncCount = 0)
        {
			// The syncCount argument is ignored; zero is forwarded whatever the caller passes.
			base.Run(0);
		}
       public static readonly string CLASS_ID = "s/service";
    }

}
