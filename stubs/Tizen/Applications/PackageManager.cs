// Stand-in for Tizen.Applications' PackageManager and ApplicationManager: the installed packages are the
// folders of the apps folder (AppHost.AppsRoot), each described by its tizen-manifest.xml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Tizen.Applications
{
    public class Package
    {
        private readonly PackageManifest manifest;

        internal Package(PackageManifest manifest)
        {
            this.manifest = manifest;
        }

        public string Id => manifest.PackageId;
        public string Version => manifest.Version;
        public string RootPath => AppHost.PackageRoot(manifest.PackageId);
        public IEnumerable<string> Privileges => manifest.Privileges;

        public IEnumerable<ApplicationInfo> GetApplications() =>
            manifest.ApplicationIds.Select(id => new ApplicationInfo(id, manifest.PackageId)).ToList();

        /// <summary>The applications of the type: the manifest's ui-application or service-application entries.</summary>
        public IEnumerable<ApplicationInfo> GetApplications(ApplicationType type)
        {
            if (type == ApplicationType.All)
                return GetApplications();
            string element = type == ApplicationType.Ui ? "ui-application" : "service-application";
            return global::System.Xml.Linq.XDocument.Load(manifest.Path).Root.Descendants()
                .Where(e => e.Name.LocalName == element && e.Attribute("appid") != null)
                .Select(e => new ApplicationInfo((string)e.Attribute("appid"), manifest.PackageId)).ToList();
        }
    }

    public static class PackageManager
    {
        public static Package GetPackage(string packageId)
        {
            var manifest = AppHost.InstalledPackages().FirstOrDefault(m => m.PackageId == packageId);
            if (manifest == null)
                throw new ArgumentException("no installed package " + packageId);
            return new Package(manifest);
        }

        public static event EventHandler<PackageManagerEventArgs> InstallProgressChanged;
        public static event EventHandler<PackageManagerEventArgs> UpdateProgressChanged;
        public static event EventHandler<PackageManagerEventArgs> UninstallProgressChanged;

        public delegate void RequestEventCallback(string type, string packageId, PackageEventType eventType, PackageEventState eventState, int progress);

        /// <summary>
        /// Installs a package file (a zip holding tizen-manifest.xml at its top) into the apps folder: an
        /// installed package id is an update. False when the file is no package.
        /// </summary>
        public static bool Install(string packagePath, PackageType type, InstallationMode mode)
        {
            string packageId;
            try
            {
                using (var zip = global::System.IO.Compression.ZipFile.OpenRead(packagePath))
                {
                    var entry = zip.GetEntry("tizen-manifest.xml");
                    if (entry == null)
                        return false;
                    using (var stream = entry.Open())
                        packageId = (string)global::System.Xml.Linq.XDocument.Load(stream).Root.Attribute("package");
                    if (string.IsNullOrEmpty(packageId))
                        return false;
                    var eventType = global::System.IO.Directory.Exists(AppHost.PackageRoot(packageId)) ? PackageEventType.Update : PackageEventType.Install;
                    Raise(type, eventType, packageId, PackageEventState.Started, 0);
                    global::System.IO.Compression.ZipFileExtensions.ExtractToDirectory(zip, AppHost.PackageRoot(packageId), true);
                    Raise(type, eventType, packageId, PackageEventState.Completed, 100);
                }
            }
            catch (global::System.IO.IOException)
            {
                return false;
            }
            catch (global::System.IO.InvalidDataException)
            {
                return false;
            }
            return true;
        }

        /// <summary>Removes an installed package from the apps folder; the callback and the event follow it.</summary>
        public static bool Uninstall(string packageId, RequestEventCallback eventCallback)
        {
            string root = AppHost.PackageRoot(packageId);
            if (!global::System.IO.Directory.Exists(root))
                return false;
            // The package type is always Tpk here, whatever the package holds. The Started and
            // Completed events, and the callback calls, run on the calling thread before Uninstall
            // returns. Tizen instead sends the request to its package manager service and reports
            // progress later.
            Raise(PackageType.Tpk, PackageEventType.Uninstall, packageId, PackageEventState.Started, 0);
            eventCallback?.Invoke("tpk", packageId, PackageEventType.Uninstall, PackageEventState.Started, 0);
            global::System.IO.Directory.Delete(root, true);
            Raise(PackageType.Tpk, PackageEventType.Uninstall, packageId, PackageEventState.Completed, 100);
            eventCallback?.Invoke("tpk", packageId, PackageEventType.Uninstall, PackageEventState.Completed, 100);
            return true;
        }

        private static void Raise(PackageType type, PackageEventType eventType, string packageId, PackageEventState state, int progress)
        {
            var args = new PackageManagerEventArgs(type, packageId, eventType, state, progress);
            var handler = eventType == PackageEventType.Install ? InstallProgressChanged
                : eventType == PackageEventType.Update ? UpdateProgressChanged : UninstallProgressChanged;
            handler?.Invoke(null, args);
        }
    }

    public enum ApplicationType
    {
        All,
        Ui,
        Service,
    }

    public enum PackageType
    {
        Unknown,
        Tpk,
        Wgt,
    }

    public enum InstallationMode
    {
        Normal,
        Quiet,
    }

    public enum PackageEventType
    {
        Install,
        Uninstall,
        Update,
    }

    public enum PackageEventState
    {
        Started,
        Processing,
        Completed,
        Failed,
    }

    public class PackageManagerEventArgs : EventArgs
    {
        internal PackageManagerEventArgs(PackageType type, string packageId, PackageEventType eventType, PackageEventState state, int progress)
        {
            PackageType = type;
            PackageId = packageId;
            EventType = eventType;
            State = state;
            Progress = progress;
        }

        public PackageType PackageType { get; }
        public string PackageId { get; }
        public PackageEventType EventType { get; }
        public PackageEventState State { get; }
        public int Progress { get; }
    }

    public class ApplicationInfoFilter
    {
        public IDictionary<string, string> Filter { get; } = new Dictionary<string, string>();
    }

    /// <summary>Installed applications whose metadata carry each key of Filter with its value.</summary>
    public class ApplicationInfoMetadataFilter : ApplicationInfoFilter
    {
    }

    public static partial class ApplicationManager
    {
        private static IEnumerable<ApplicationInfo> All() =>
            AppHost.InstalledPackages().SelectMany(m => m.ApplicationIds.Select(id => new ApplicationInfo(id, m.PackageId))).ToList();

        public static ApplicationInfo GetInstalledApplication(string applicationId)
        {
            var info = All().FirstOrDefault(a => a.ApplicationId == applicationId);
            if (info == null)
                throw new ArgumentException("no installed application " + applicationId);
            return info;
        }

        public static Task<IEnumerable<ApplicationInfo>> GetInstalledApplicationsAsync()
        {
            return Task.FromResult(All());
        }

        public static Task<IEnumerable<ApplicationInfo>> GetInstalledApplicationsAsync(ApplicationInfoFilter filter)
        {
            // Each entry of Filter is matched against the application's metadata here, even for a
            // plain ApplicationInfoFilter. Tizen matches the keys of a plain ApplicationInfoFilter
            // against application properties such as the id or the type.
            return Task.FromResult<IEnumerable<ApplicationInfo>>(All().Where(a =>
                filter.Filter.All(f => a.Metadata.TryGetValue(f.Key, out var v) && v == f.Value)).ToList());
        }
    }
}
