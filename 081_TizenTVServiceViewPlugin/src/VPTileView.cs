/*
 * Base tile plugin for the other view plugins. It logs each lifecycle call and forwards most of
 * them to ViewPluginBase, and it fetches the shared resource manager once per instance. It also
 * offers static helpers that pass views and animations by reference to EraseUtil for disposal.
 */
using Newtonsoft.Json.Linq;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Constants;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin;

using BaseView = Tizen.NUI.BaseComponents.View;
using Animation = Tizen.NUI.Animation;
using FrameAnimation = Tizen.NUI.FrameAnimation;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPTileView : ViewPluginBase
    {
        public static readonly string CLASS_ID = "VPTileView";
        public static readonly string DOXYGEN = "Base";

        /// <summary>
        /// Set in the constructor, so subclasses can use it from Create onward.
        /// </summary>
        protected Common.ResourceManager rmInstance = null;

        public VPTileView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug("");
            rmInstance = Common.ResourceManager.GetInstance();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /// <summary>
        /// Static factory that hides the inherited Alloc. Each subclass declares its own so that it
        /// returns an instance of itself.
        /// </summary>
        new public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);

            return new VPTileView(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Debug("Create: " + ClassID + " - " + InstanceID);

            base.Create(myView, entity);
        }

        public override void Destroy()
        {
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);

            base.Destroy();
        }

        /// <summary>
        /// Hide and Show only write a log line and do not call the base implementation.
        /// </summary>
        public override void Hide()
        {
            FSLogger.Debug("Hide " + ClassID + " - " + InstanceID + " ");
        }

        public override void Show()
        {
            FSLogger.Debug("Show " + ClassID + " - " + InstanceID);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);

            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused " + ClassID + " - " + InstanceID + " ");

            base.OnUnfocused(selected, notifyEvent);
        }

        /// <summary>
        /// Unlike the other handlers here, this one runs the base call before logging.
        /// </summary>
        public override void OnSelected()
        {
            base.OnSelected();
            FSLogger.Debug("OnSelected " + ClassID + " - " + InstanceID + " ");
        }

        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + ClassID + " - " + InstanceID);
            base.Update(entity);
        }

        /// <summary>
        /// Returns a 0 by 0 size when no view has been attached yet.
        /// </summary>
        public override UnitSize FluxUnfocusedSize()
        {
            return MyFluxView?.UnitSize ?? new UnitSize(0, 0);
        }

        /// <summary>
        /// Separate TextLabel overload next to the generic view helper. Both take the caller's
        /// variable by reference and hand it to EraseUtil.
        /// </summary>
        protected static void DisposeAndErase(ref TextLabel label)
        {
            EraseUtil.DisposeAndErase(ref label);
        }

        protected static void DisposeAndErase<T>(ref T view) where T : BaseView
        {
            EraseUtil.DisposeAndErase(ref view);
        }

        /// <summary>
        /// Animation counterparts of the view helpers, with a FrameAnimation overload beside the
        /// generic one.
        /// </summary>
        protected static void DisposeAndEraseAni<T>(ref T animation) where T : Animation
        {
            EraseUtil.DisposeAndEraseAni(ref animation);
        }

        protected static void DisposeAndEraseAni(ref FrameAnimation animation)
        {
            EraseUtil.DisposeAndEraseAni(ref animation);
        }
    };
}
