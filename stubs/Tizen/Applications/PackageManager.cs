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
            return Task.FromResult<IEnumerable<ApplicationInfo>>(All().Where(a =>
                filter.Filter.All(f => a.Metadata.TryGetValue(f.Key, out var v) && v == f.Value)).ToList());
        }
    }
}
