/*
 * Shows a single store-demo setting element only while the retail-mode integer config is nonzero,
 * and launches the menu app with type "tools" when that element is selected. The constructor
 * builds the element and sets Visible from the config. It then registers the instance as a
 * listener for the retail-mode and all-parental-control keys. Config changes arrive through
 * OnChange, which recomputes Visible and refreshes the item, and OnExit removes both listeners.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingStoreDemo : CompSettingAcceleratorBase, IConfigIntListener
    {
        public static readonly string CLASS_ID = "s/setting.layer.storedemo";

        public CompSettingStoreDemo(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            // The component holds exactly one element, which is made current right below, so
            // Elements[0] must exist before CurrentElement is assigned.
            Elements = new Element[]
            {
                new StoreDemoElement(this)
            };

            CurrentElement = Elements[0];

            // Visibility is read once here, before the listeners are registered; later changes
            // reach it only through OnChange.
            Visible =  IsStoreMode();
            RegisterUpdateHandler();
        }

        ~CompSettingStoreDemo()
        {
        }

        public override void OnExit()
        {
            base.OnExit();
            // Removes the two registrations made in RegisterUpdateHandler, in reverse order, so
            // this instance is no longer subscribed to either key after exit.
            UnregisterUpdateHandler();
        }

        /// <summary>
        /// Alloc the memory.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingStoreDemo(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "TV_SID_OOBE_RETAIL_MODE";
        }

        public override bool WantToMaintainLastFocus()
        {
            return CheckMenuReturnType("tools");
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            KPIManager.SendSelect(this);

            // The menu app gets a single argument, type=tools, the same string passed to
            // CheckMenuReturnType above.
            Dictionary<string, string> args = new Dictionary<string, string>();
            args.Add("type", "tools");
            AppLauncher.LaunchApp("org.tizen.menu", args, false);
        }

        public override string AcceleratorInfo()
        {
            return "SD";
        }

        private void RegisterUpdateHandler()
        {
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.CONFIG_INT_RETAIL_MODE, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.CONFIG_INT_ALL_PARENTAL_CONTROL, this);
        }

        private void UnregisterUpdateHandler()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.CONFIG_INT_ALL_PARENTAL_CONTROL, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.CONFIG_INT_RETAIL_MODE, this);
        }

        public void OnChange(FSConfigAdapter.IntKey key,int changedValue)
        {
            FSLogger.Debug("key: " + key.ToString() + " /changedValue: " + changedValue);
            // Whichever key changed, visibility is recomputed from the retail-mode value alone; a
            // parental-control change only triggers the refresh.
            Visible = IsStoreMode();
            UpdateItem();
        }

        private bool IsStoreMode()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CONFIG_INT_RETAIL_MODE, out var storeMode);
            FSLogger.Debug("storeMode: " + storeMode);
            // Any nonzero value counts as store mode, e.g. 0 hides the component and 1 shows it.
            return storeMode != 0;
        }
    }

    /// <summary> Class for elements of store demo component</summary>
    internal sealed class StoreDemoElement : SettingAcceleratorElementBase
    {
        public StoreDemoElement(Entity parent) : base(parent)
        {
        }

        public override void Update()
        {
            // Each update replaces UIJson with fresh data from ResourceStoreDemo.
            UIJson = ResourceStoreDemo.Data();
        }
    }
}
