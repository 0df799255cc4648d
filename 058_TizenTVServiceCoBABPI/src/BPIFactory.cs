/*
 * Loads the presentation assembly from a Tizen package and creates the shared BPIBase from it.
 * SetPackageName picks the package ID and starts a background lookup of the package, which
 * releases a semaphore when it ends. AllocInstance then waits on that semaphore and looks the
 * package up again if its ID changed. It loads the named DLL from the package's shared/res folder
 * and calls the static Alloc of the first exported type implementing the requested interface.
 * GetInstance returns the stored result, and MessageBox and ToastPopup use it, so SetPackageName
 * and AllocInstance must run first.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.BPI
{
    public class BPIFactory
    {
        /// <summary>
        /// Overwritten by SetPackageName and AllocInstance whenever they receive a non-empty ID.
        /// </summary>
        private static string PRESENTATION_PACKAGE_ID = "com.quavilor.tv.coba.edenview";

        public static void SetPackageName(string packageName)
        {
            if (!string.IsNullOrEmpty(packageName))
            {
                PRESENTATION_PACKAGE_ID = packageName;
            }

            // Assembly load is postponed to AllocInstance
            sem = new Semaphore(0, 5);
            // The lookup runs off the caller's thread, and its one Release in finally lets one
            // wait in CreateByIface pass, also when the lookup fails and package stays null.
            Task.Run(() =>
            {
                try
                {
                    package = PackageManager.GetPackage(PRESENTATION_PACKAGE_ID);
                }
                catch (Exception e)
                {
                    FSLogger.Error("GetPackage failed : " + e.Message);
                    package = null;
                }
                finally
                {
                    sem.Release();
                }
            });
        }

        public static BPIBase AllocInstance(string bpiBaseDllName = null, string packageName = null)
        {
            if (!string.IsNullOrEmpty(packageName))
            {
                // A changed ID sets retry, so CreateByIface looks the package up again instead of
                // using the background result.
                if (PRESENTATION_PACKAGE_ID != packageName)
                {
                    // CoBA can be registered later than PackageManager event, So package value is replaced only
                    // when packageName value is changed.
                    PRESENTATION_PACKAGE_ID = packageName;
                    retry = true;
                }
            }

            if (string.IsNullOrEmpty(bpiBaseDllName))
            {
                // Default DLL name when the caller gives none.
                bpiBaseDllName = "ImplNUI.dll";
            }

            // Alloc function can be only created dll file
            m_bpi = AssemblyLoader.CreateByIface<BPIBase>(bpiBaseDllName);
            return m_bpi;
        }

        public static BPIBase GetInstance()
        {
            return m_bpi;
        }

        static private BPIBase m_bpi = null;
        static private Tizen.Applications.Package package = null;
        static private Boolean retry = false;
        static private Semaphore sem = null;

        private class AssemblyLoader
        {
            public static T CreateByIface<T>(string dllName)
                where T : class
            {
                var ti_target = typeof(T).GetTypeInfo();
                // Null-conditional: if SetPackageName was never called, there is no semaphore and
                // no wait.
                sem?.WaitOne();

                if (retry)
                {
                    package = PackageManager.GetPackage(PRESENTATION_PACKAGE_ID);
                }

                // For example, a root path /opt/usr/pkg with the default name gives
                // /opt/usr/pkg/shared/res/ImplNUI.dll.
                string filePath = package.RootPath + "/shared/res/" + dllName;
                FSLogger.Debug("Path:" + filePath);

                Assembly asm = null;
                using (new CheckTime("Assembly Load : " + filePath))
                {
                    try
                    {
                        FSLogger.Debug("Assembly.Load");
                        // Reads the assembly identity from the file and loads it by full name; on
                        // failure the catch loads straight from the path with LoadFile.
                        AssemblyName dllToLoad = AssemblyName.GetAssemblyName(filePath);
                        asm = Assembly.Load(dllToLoad.FullName);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Assembly.Load failed : " + e.Message);
                        FSLogger.Debug("Assembly.LoadFile: " + filePath);

                        asm = Assembly.LoadFile(filePath);
                    }
                }

                if (asm != null)
                {
                    foreach (var type in asm.ExportedTypes)
                    {
                        var ti = type.GetTypeInfo();
                        FSLogger.Debug(". " + ti.Name);

                        if (ti_target.IsAssignableFrom(ti))
                        {
                            // GetMethod finds only public methods, and Invoke with a null target
                            // and no arguments needs Alloc to be static and parameterless.
                            var m = ti.GetMethod("Alloc");
                            if (m != null)
                            {
                                return (T)m.Invoke(null, null);
                            }
                        }
                    }
                }

                // Reached when no exported type is assignable to T with an Alloc method.
                throw new Exception("Could not load type " + typeof(T).FullName + " from assembly " + dllName);
            }
        }
    }
}
