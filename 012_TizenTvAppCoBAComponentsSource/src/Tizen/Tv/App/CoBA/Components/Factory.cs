/*
 * Registers each source component class ID with the version manager, paired with its Alloc
 * delegate and a number. That number is 2 for most entries and 1 for UsbCam, FuncLayer and
 * Function. Once registration is done, two resource assemblies are loaded into the default load
 * context from the shared library path. A flag keeps them from loading more than once per Factory
 * instance. Load errors are logged rather than thrown, so GetComponents reports success either
 * way.
 */
using System;
using Tizen.Tv.App.CoBA.Components.Source;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using System.Runtime.Loader;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// 컴포넌트 생성 인터페이스 구현체
    /// </summary>
    public class Factory : IComponentFactory
    {
        #region private fields

        /// <summary>
        /// 리소스 로드 여부 확인용 플래그
        /// </summary>
        private bool flagLoadResource = false;
        #endregion
        /// <summary>
        /// 컴포넌트 매니저에 컴포넌트들을 추가함.
        /// </summary>
        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            FSLogger.Debug("Ver.2");
            // Each entry maps a class ID to a ComponentAgent wrapping that class's static Alloc
            // through a DelegateFork.
            cvm.Add(CompSource.CLASS_ID, new ComponentAgent(new DelegateFork(CompSource.Alloc), 2));
            cvm.Add(CompSourceLayer.CLASS_ID, new ComponentAgent(new DelegateFork(CompSourceLayer.Alloc), 2));
            cvm.Add(CompSourceTV.CLASS_ID, new ComponentAgent(new DelegateFork(CompSourceTV.Alloc), 2));
            cvm.Add(CompSourceHdmi.CLASS_ID, new ComponentAgent(new DelegateFork(CompSourceHdmi.Alloc), 2));
            cvm.Add(CompSourceAV.CLASS_ID, new ComponentAgent(new DelegateFork(CompSourceAV.Alloc), 2));
            cvm.Add(CompSourceComponent.CLASS_ID, new ComponentAgent(new DelegateFork(CompSourceComponent.Alloc), 2));
            cvm.Add(CompSourceUsbCam.CLASS_ID, new ComponentAgent(new DelegateFork(CompSourceUsbCam.Alloc), 1));
            cvm.Add(CompSourceUsb.CLASS_ID, new ComponentAgent(new DelegateFork(CompSourceUsb.Alloc), 2));
            cvm.Add(CompSourcePtp.CLASS_ID, new ComponentAgent(new DelegateFork(CompSourcePtp.Alloc), 2));
            cvm.Add(CompSourceRvu.CLASS_ID, new ComponentAgent(new DelegateFork(CompSourceRvu.Alloc), 2));
            cvm.Add(CompSourceDlna.CLASS_ID, new ComponentAgent(new DelegateFork(CompSourceDlna.Alloc), 2));
            cvm.Add(CompSourceWIDI.CLASS_ID, new ComponentAgent(new DelegateFork(CompSourceWIDI.Alloc), 2));
            cvm.Add(CompSourceConnectionGuide.CLASS_ID, new ComponentAgent(new DelegateFork(CompSourceConnectionGuide.Alloc), 2));
            cvm.Add(CompSourceUniversalRemote.CLASS_ID, new ComponentAgent(new DelegateFork(CompSourceUniversalRemote.Alloc), 2));
            cvm.Add(CompSourceFuncLayer.CLASS_ID, new ComponentAgent(new DelegateFork(CompSourceFuncLayer.Alloc), 1));
            cvm.Add(CompSourceFunction.CLASS_ID, new ComponentAgent(new DelegateFork(CompSourceFunction.Alloc), 1));

            // Loading runs after every class is registered; because LoadResources catches its own
            // exceptions, this method returns true even when loading fails.
            LoadResources();
            return true;
        }

        /// <summary>
        /// 필요한 리소스를 로드함.
        /// </summary>
        private void LoadResources()
        {
            // Later calls to GetComponents on the same instance skip the assembly loads once they
            // have succeeded.
            if (true == flagLoadResource)
            {
                FSLogger.Debug("Already loaded");
                return;
            }

            try
            {
                FSLogger.Debug("LoadResources");

                string path = Globals.SHARED_LIB_PATH;

                FSLogger.Debug("Load dll path : " + path);
                // The directory and file name are joined by plain concatenation, so
                // SHARED_LIB_PATH must already end with a path separator.
                AssemblyLoadContext.Default.LoadFromAssemblyPath(path + Globals.RESOURCE_LOGIC_DLL);

                FSLogger.Debug("Load dll path : " + path);
                // If either load throws, the flag is never set, so a later call attempts both
                // loads again.
                AssemblyLoadContext.Default.LoadFromAssemblyPath(path + Globals.TEXT_RESOURCE_DLL);

                // 완료
                this.flagLoadResource = true;

                FSLogger.Debug("resource load done");

                // This is reached only after both loads succeed; its own try/catch keeps a failure
                // there from reaching the outer handler.
                LoadResource();
            }
            catch (Exception ex)
            {
                // Failures are only logged, and the flag remains false.
                FSLogger.Error("Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// 컴포넌트 이미지 및 텍스트를 Resource로부터 가져온다.
        /// </summary>
        private void LoadResource()
        {
            try
            {
                // The base path is only logged here; an exception from BasePath is caught and
                // logged instead of propagating.
                FSLogger.Info("ResourceSource BasePath:" + ResourceSource.BasePath());
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception: " + e.Message);
            }
        }
    } // end of class
} // end of namespace
