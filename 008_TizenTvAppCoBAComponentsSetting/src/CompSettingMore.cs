/*
 * Defines a settings-layer component with a single element whose UI JSON comes from ResourceMore.
 * Selecting it reports the selection through KPIManager and opens the settings app with no target
 * page, and whether it keeps the last focus depends on which app called it.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingMore : CompSettingAcceleratorBase
    {
        public static readonly string CLASS_ID = "s/setting.layer.more";

        public CompSettingMore(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug($"CompSettingMore");
            // The only element is created and made current here, so Elements must be filled before
            // CurrentElement reads index 0.
            Elements = new Element[] { new MoreElement(this) };
            CurrentElement = Elements[0];
        }

        ~CompSettingMore()
        {
        }

        /// <summary>
        /// Component Lancher API
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.Debug($"CompSettingMore Alloc");
            return new CompSettingMore(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "TV_SID_QUICK_ALL_SETTINGS";
        }

        public override void OnSelected(Element element)
        {
            FSLogger.Debug($"CompSettingMore OnSelected");
            // Base handling runs first, then the selection is reported, then the settings app is
            // launched.
            base.OnSelected(element);
            KPIManager.SendSelect(this);
            CompSettingCommon.LaunchSettingApp();
        }

        public override string AcceleratorInfo()
        {
            return "MO";
        }

        public override bool WantToMaintainLastFocus()
        {
            // Returns true only when the caller id equals that exact string; null or any other
            // value gives false.
            string callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);
            FSLogger.Debug("CallerAppId: " + callerAppId);
            if (callerAppId == "org.tizen.menu")
            {
                return true;
            }
            return false;
        }
    }

    internal sealed class MoreElement : SettingAcceleratorElementBase
    {
        public MoreElement(Entity parent) : base(parent)
        {
        }

        public override void Update()
        {
            // UIJson is rebuilt from ResourceMore on every Update.
            UIJson = ResourceMore.Data();
        }
    }
}
