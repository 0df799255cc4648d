using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Holds one existence result, for the package id that was last checked.
    /// </summary>
    internal class ComponentInstaller
    {
        /// <summary>
        /// These flags are shared by every call. Once existsCache is set, later calls for the same
        /// packageId return existsPackage. Install and uninstall reset
        /// existsCache only after they succeed.
        /// </summary>
        internal static bool existsCache  = false;
        internal static bool existsPackage  = false;
        private static string existsPackageId = null;

        /// <summary>
        /// Determines whether the component exists or doesn't exist
        /// </summary>
        /// <param name="packageId">The ID of the component's package</param>
        /// <returns>Returns true/false if the component exists or not</returns>
        public static bool ExistComponentByPackageId(string packageId)
        {
            FSLogger.Debug("ExistComponentByPackageId");
            try
            {
                FSLogger.Debug(string.Format("existsCache:{0}", existsCache));

                if (existsCache && existsPackageId == packageId)
                {
                    return existsPackage;
                }

                // GetPackage throws when the package is not found. The catch treats any exception
                // as "not installed", and that result is cached as well.
                Package package = PackageManager.GetPackage(packageId);
                existsPackage = true;
            }
            catch (Exception e)
            {
                FSLogger.Debug(e.Message);
                existsPackage = false;
            }

            existsCache = true;
            existsPackageId = packageId;

            return existsPackage;
        }

        /// <summary>
        /// Installs the component
        /// </summary>
        /// <param name="packageId">The ID of the component's package</param>
        /// <param name="path">The path of the TPK to be installed</param>
        /// <returns>Returns true/false if installation was successful or not</returns>
        public static bool InstallTpkComponent(string packageId, string path)
        {
            try
            {
                FSLogger.Debug("InstallTpkComponent");

                // With a null or empty packageId the existence check is skipped and installation
                // always goes ahead.
                if (!String.IsNullOrEmpty(packageId))
                {
                    var exist = ExistComponentByPackageId(packageId);

                    FSLogger.Debug(string.Format("exist:{0}", exist));
                    
                    if (exist)
                    {
                        // Returns false when the package already counts as existing, so an
                        // existing package is never reinstalled.
                        return false;
                    }
                }

                var state = PackageManager.Install(path, PackageType.Tpk, InstallationMode.Normal);

                FSLogger.Debug(string.Format("path:{0} state:{1}", path, state));

                if (!state)
                {
                    return false;
                }

                // The cache is cleared only after a successful install. A failed install or an
                // exception leaves the cached result as it was.
                existsCache = false;

                return true;
            }
            catch (Exception e)
            {
                FSLogger.Error(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Uninstalls the component
        /// </summary>
        /// <param name="packageId">The ID of the package to be uninstalled</param>
        public static void UninstallTpkComponent(string packageId)
        {
            try
            {
                FSLogger.Debug("UninstallTpkComponent");

                // If the package counts as not existing, the method returns without trying to
                // uninstall.
                var exist = ExistComponentByPackageId(packageId);
                FSLogger.Debug(string.Format("exist:{0}", exist));

                if (!exist)
                {
                    return;
                }

                var state = PackageManager.Uninstall(packageId, UninstallEventCallback);
                FSLogger.Debug(string.Format("packageId:{0} state:{1}", packageId, state));

                if(!state)
                {
                    return;
                }

                // The cache is cleared as soon as the request is accepted, before the asynchronous
                // callback reports completion.
                existsCache = false;

            }
            catch (Exception e)
            {
                FSLogger.Error(e.Message);
            }
        }

        /// <summary>
        /// Called on uninstall events of the component
        /// </summary>
        /// <param name="type"></param>
        /// <param name="packageId"></param>
        /// <param name="eventType"></param>
        /// <param name="eventState"></param>
        /// <param name="progress"></param>
        private static void UninstallEventCallback(string type, string packageId, PackageEventType eventType, PackageEventState eventState, int progress)
        {
            // Only the Completed state is logged. Failure and progress events are ignored.
            if (eventState == PackageEventState.Completed)
            {
                FSLogger.Debug(packageId + " Delete Completed!!!!!!!!!!!!!!!!!!!!!");
            }
        }
    }
}
