/*
 * Registers the nineteen quick settings components through one helper, each with an agent that
 * holds its Alloc method and the value 1. It then loads the setting resource assemblies once and
 * prepares ResourceSettingHelper. The assembly path is built from the package's installed path.
 * GetComponents returns true whatever the outcome, and each failure is only logged.
 */
using System.Runtime.Loader;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Tv.App.CoBA.Components.Setting;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// Registers the quick settings components with the version manager and loads the resource
    /// assemblies they depend on from the package's shared/res.
    /// </summary>
    public sealed class Factory : IComponentFactory
    {
        /// <summary>
        /// The package whose installed path roots the resource assemblies.
        /// </summary>
        private const string PACKAGE_ID = "com.quavilor.tv.coba.setting";
        private const string RESOURCE_LOGIC_DLL = "ResourceSetting.dll";
        private const string TEXT_RESOURCE_DLL = "TextResourceSetting.dll";

        /// <summary>
        /// Becomes true only after both assemblies load, so a failed load is tried again on the
        /// next GetComponents call, while a failing Prepare is not.
        /// </summary>
        private bool flagLoadResource = false;

        public Factory() { }

        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            Add(cvm, CompSetting.CLASS_ID, CompSetting.Alloc);
            Add(cvm, CompSettingLayer.CLASS_ID, CompSettingLayer.Alloc);
            Add(cvm, CompSettingPictureMode.CLASS_ID, CompSettingPictureMode.Alloc);
            Add(cvm, CompSettingSoundMode.CLASS_ID, CompSettingSoundMode.Alloc);
            Add(cvm, CompSettingSoundOutput.CLASS_ID, CompSettingSoundOutput.Alloc);
            Add(cvm, CompSettingSpeakerList.CLASS_ID, CompSettingSpeakerList.Alloc);
            Add(cvm, CompSettingGameMode.CLASS_ID, CompSettingGameMode.Alloc);
            Add(cvm, CompSettingPictureSize.CLASS_ID, CompSettingPictureSize.Alloc);
            Add(cvm, CompSettingAutoMotion.CLASS_ID, CompSettingAutoMotion.Alloc);
            Add(cvm, CompSettingColorSpace.CLASS_ID, CompSettingColorSpace.Alloc);
            Add(cvm, CompSettingAudioLang.CLASS_ID, CompSettingAudioLang.Alloc);
            Add(cvm, CompSettingSubtitle.CLASS_ID, CompSettingSubtitle.Alloc);
            Add(cvm, CompSettingCaption.CLASS_ID, CompSettingCaption.Alloc);
            Add(cvm, CompSettingPip.CLASS_ID, CompSettingPip.Alloc);
            Add(cvm, CompSettingSleepTimer.CLASS_ID, CompSettingSleepTimer.Alloc);
            Add(cvm, CompSettingNetwork.CLASS_ID, CompSettingNetwork.Alloc);
            Add(cvm, CompSettingProjector.CLASS_ID, CompSettingProjector.Alloc);
            Add(cvm, CompSettingStoreDemo.CLASS_ID, CompSettingStoreDemo.Alloc);
            Add(cvm, CompSettingMore.CLASS_ID, CompSettingMore.Alloc);

            LoadResources();

            return true;
        }

        /// <summary>
        /// Each component gets its own check, so one failed Add does not stop the others.
        /// </summary>
        private static void Add(ComponentVersionManager cvm, string classId, DelegateFork alloc)
        {
            // A failed Add is only logged, so the other components are still registered.
            if (!cvm.Add(classId, new ComponentAgent(alloc, 1)))
            {
                FSLogger.Error("Add " + classId + " failed");
            }
        }

        private void LoadResources()
        {
            if (flagLoadResource)
            {
                FSLogger.Debug("Already loaded");
                return;
            }

            try
            {
                // The trailing slash matters, because the DLL names are appended directly.
                string path = PackageManagerAgent.GetInstance().Path(PACKAGE_ID) + "/shared/res/";
                FSLogger.Debug("Load dll path : " + path);
                // The resource logic assembly loads first; if it throws, the text assembly is not
                // loaded and the flag stays false.
                AssemblyLoadContext.Default.LoadFromAssemblyPath(path + RESOURCE_LOGIC_DLL);
                AssemblyLoadContext.Default.LoadFromAssemblyPath(path + TEXT_RESOURCE_DLL);
                flagLoadResource = true;
                FSLogger.Debug("resource load done");

                // Prepare needs the types of the assemblies just loaded.
                LoadResource();
            }
            catch (global::System.Exception ex)
            {
                // Only the message is logged, not the stack trace.
                FSLogger.Error("Exception: " + ex.Message);
            }
        }

        private void LoadResource()
        {
            try
            {
                // Failures here are logged separately and do not clear the loaded flag.
                ResourceSettingHelper.Prepare();
            }
            catch (global::System.Exception ex)
            {
                FSLogger.Error("Exception: " + ex.Message);
            }
        }
    }
}
