/*
 * Settings layer component that owns one layer element and a child list supplied by
 * CompSettingLayerList, and shows or hides a fixed set of child settings when the channel update
 * string changes. Run subscribes the layer as listener for CHANNEL_CH_UPDATE_INFO and OnExit
 * unsubscribes it, so OnChange can only fire between those two calls. On each change, every child
 * whose ID is in multiViewDisableList gets its Visible flag from CompSettingCommon.IsQuickSetting
 * and is refreshed; other children are left as they are.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingLayer : Component, IConfigStrListener
    {
        public static readonly string CLASS_ID = "s/setting.layer";

        /// <summary>
        /// Child IDs whose visibility follows the quick-setting flag. The string literals here must
        /// equal the ones the LayerListCreator classes add, or OnChange will not match those
        /// children.
        /// </summary>
        private List<string> multiViewDisableList = new List<string>();

        public CompSettingLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("Constructor");

            // A single element is made current at once, so the layer has a UI item before any
            // child exists.
            Elements = new Element[] { new SettingLayerElement(this) };
            CurrentElement = Elements[0];

            // The ComponentControl takes its child IDs from CompSettingLayerList.GetItems.
            m_control = new ComponentControl(this, new CompSettingLayerList());

            SetMultiViewDisableList();
        }

        /// <summary>
        /// Filled once per instance from the constructor. IDs not listed here, such as network,
        /// sleep timer, device manager, more, store demo, e-manual and projector, keep their
        /// visibility on channel changes.
        /// </summary>
        private void SetMultiViewDisableList()
        {
            multiViewDisableList.Add("s/setting.layer.aitech");
            multiViewDisableList.Add(CompSettingAudioLang.CLASS_ID);
            multiViewDisableList.Add(CompSettingCaption.CLASS_ID);
            multiViewDisableList.Add(CompSettingSubtitle.CLASS_ID);
            multiViewDisableList.Add(CompSettingGameMode.CLASS_ID);
            multiViewDisableList.Add(CompSettingPictureMode.CLASS_ID);
            multiViewDisableList.Add(CompSettingPip.CLASS_ID);
            multiViewDisableList.Add(CompSettingSoundMode.CLASS_ID);
            multiViewDisableList.Add(CompSettingSoundOutput.CLASS_ID);
            multiViewDisableList.Add("s/setting.layer.colortone");
            multiViewDisableList.Add("s/setting.layer.audioformat");
            multiViewDisableList.Add(CompSettingAutoMotion.CLASS_ID);
            multiViewDisableList.Add(CompSettingColorSpace.CLASS_ID);
            multiViewDisableList.Add("s/setting.layer.contrastenhancer");
            multiViewDisableList.Add(CompSettingPictureSize.CLASS_ID);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // Registered after base.Run; OnExit removes the same key and listener pair, so a layer
            // that is run again registers again.
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.CHANNEL_CH_UPDATE_INFO, this);
        }

        public override void OnExit()
        {
            base.OnExit();
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.CHANNEL_CH_UPDATE_INFO, this);
        }

        /// <summary>
        /// Factory with the (parent, instanceId) shape, returning a new layer on each call.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingLayer(parent, instanceId);
        }

        /// <summary>
        /// key and changedValue are not read, so any change on the registered key re-evaluates all
        /// listed children. Visible is assigned both ways, so a later change can show children
        /// hidden earlier.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            bool visible = CompSettingCommon.IsQuickSetting();
            FSLogger.Info(string.Format("visible: {0}", visible));

            var childItemList = ChildAll();
            // No children yet, null or empty, means nothing to update; the method logs and
            // returns.
            if (childItemList == null || childItemList.Count == 0)
            {
                FSLogger.Info("Child does not exist");
                return;
            }

            foreach (var comp in childItemList)
            {
                FSLogger.Debug("comp ID: " + comp.ID);
                if (multiViewDisableList.Contains(comp.ID))
                {
                    FSLogger.Debug("Disable comp ID: " + comp.ID);
                    // The flag is set first, then the child's elements and item are refreshed, one
                    // child at a time.
                    comp.Visible = visible;
                    comp.UpdateElements();
                    comp.UpdateItem();
                }
            }
        }

        /// <summary>
        /// The finalizer only logs; nothing is released here.
        /// </summary>
        ~CompSettingLayer()
        {
            FSLogger.Debug("Destructor", "Finalize");
        }
    }
}
