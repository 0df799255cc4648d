/*
 * Holds the settings layer's element and LayerListCreator, the base for every region and device
 * list. SettingLayerElement sets its UI JSON from ResourceSettingLayer on each Update. Subclasses
 * build a new ID list in ComponentList and call the protected Add helpers, which append an ID only
 * when the matching config value, system property or feature flag allows it. Because every helper
 * appends, the order of calls in each subclass is the order of IDs the settings layer receives.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    sealed class SettingLayerElement : Element
    {
        public SettingLayerElement(Entity parent) : base(parent)
        {
        }

        public override void Update()
        {
            UIJson = ResourceSettingLayer.Data();
        }
    }

    public abstract class LayerListCreator
    {
        /// <summary>
        /// IDs kept as string literals; the aitech value is repeated in CompSettingLayer's disable
        /// list, so both must change together.
        /// </summary>
        protected readonly string AITECH_CLASS_ID = "s/setting.layer.aitech";
        protected readonly string DEVICE_MANAGER_CLASS_ID = "s/setting.layer.devicemanager";

        public abstract global::System.Collections.Generic.List<string> ComponentList();

        /// <summary>
        /// TV prefix shared by the Us, Eu, Kr, Cn and Emerging lists, in this order: e-manual if
        /// supported, projector if the device is one, aitech, picture mode if supported, sound
        /// mode, sound output, game mode.
        /// </summary>
        protected void AddTvCommonComponent(global::System.Collections.Generic.List<string> componentList)
        {
            AddEManual(componentList);
            AddProjector(componentList);
            componentList.Add(AITECH_CLASS_ID);
            AddPictureMode(componentList);
            componentList.Add(CompSettingSoundMode.CLASS_ID);
            componentList.Add(CompSettingSoundOutput.CLASS_ID);
            componentList.Add(CompSettingGameMode.CLASS_ID);
        }

        /// <summary>
        /// Wall prefix: the TV prefix without e-manual, projector and aitech.
        /// </summary>
        protected void AddWallCommonComponent(global::System.Collections.Generic.List<string> componentList)
        {
            AddPictureMode(componentList);
            componentList.Add(CompSettingSoundMode.CLASS_ID);
            componentList.Add(CompSettingSoundOutput.CLASS_ID);
            componentList.Add(CompSettingGameMode.CLASS_ID);
        }

        protected void AddEManual(global::System.Collections.Generic.List<string> componentList)
        {
            if (IsSupportEManual)
            {
                componentList.Add("s/setting.layer.emanual");
            }
        }

        protected void AddPictureMode(global::System.Collections.Generic.List<string> componentList)
        {
            if (PictureModeCommon.FlagSupportPictureMode())
            {
                componentList.Add(CompSettingPictureMode.CLASS_ID);
            }
        }

        protected void AddAutoMotion(global::System.Collections.Generic.List<string> componentList)
        {
            bool flag = false;
            // Only a true KEY_AUTO_MOTION_MODE_SUPPORT adds the tile; false leaves the list
            // unchanged.
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.KEY_AUTO_MOTION_MODE_SUPPORT, out flag);
            FSLogger.Debug(string.Format("KEY_AUTO_MOTION_MODE_SUPPORT: {0}", flag));
            if (flag)
            {
                componentList.Add(CompSettingAutoMotion.CLASS_ID);
            }
        }

        /// <summary>
        /// Adds the PIP tile only when PIP_MAX_NUMBER is above 1 and reports whether it was added.
        /// </summary>
        protected bool AddPip(global::System.Collections.Generic.List<string> componentList)
        {
            // Example: a PIP_MAX_NUMBER of 2 adds the PIP tile and returns true; 0 or any negative
            // value is treated the same as 1.
            int numberOfDisplay = 1;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.PIP_MAX_NUMBER, out numberOfDisplay);
            FSLogger.Debug("numberOfDisplay: " + numberOfDisplay);
            if (numberOfDisplay <= 1)
            {
                FSLogger.Debug("PIP func does not supported");
                return false;
            }
            componentList.Add(CompSettingPip.CLASS_ID);
            return true;
        }

        protected void AddProjector(global::System.Collections.Generic.List<string> componentList)
        {
            if (FSSystemProperty.IsProjector)
            {
                FSLogger.Debug("AddProjector");
                componentList.Add(CompSettingProjector.CLASS_ID);
            }
        }

        /// <summary>
        /// Per-instance cache of the e-manual feature flag, where null means not yet read. Since a
        /// new creator is built for each GetItems call, each list build reads the flag again.
        /// </summary>
        private bool? isSupportEManual = null;
        private bool IsSupportEManual
        {
            get
            {
                // If GetCustomBoolean throws, the cache stays null and false is returned, so the
                // next access tries the read again.
                try
                {
                    if (!isSupportEManual.HasValue)
                    {
                        isSupportEManual = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/emanual_supported");
                    }
                    FSLogger.Error(string.Format("isSupportEManual: {0}", isSupportEManual));

                    return isSupportEManual.Value;
                }
                catch (global::System.Exception e)
                {
                    FSLogger.Error(e);
                    return false;
                }
            }
        }
    }
}
