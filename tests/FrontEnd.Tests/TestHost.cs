using System;
using System.IO;
using System.Runtime.CompilerServices;
using Tizen.Applications;
using Xunit;

// The parts share one app host, one process label and one device: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FrontEnd.Tests
{
    /// <summary>What the tests share: the process runs as the test package, as the launcher would start it.</summary>
    internal static class TestHost
    {
        public const string PackageId = "org.tizen.frontend.tests";

        [ModuleInitializer]
        internal static void Launch()
        {
            AppHost.SetProcessLabel(PackageId);
        }

        /// <summary>Runs the body as another package, installed with only the given privileges.</summary>
        public static void AsPackage(string packageId, string[] privileges, Action body)
        {
            string dir = AppHost.PackageRoot(packageId);
            Directory.CreateDirectory(dir);
            string list = string.Concat(Array.ConvertAll(privileges, p => "<privilege>" + p + "</privilege>"));
            File.WriteAllText(Path.Combine(dir, "tizen-manifest.xml"),
                "<manifest package=\"" + packageId + "\"><service-application appid=\"" + packageId + "\"/><privileges>" + list + "</privileges></manifest>");
            AppHost.SetProcessLabel(packageId);
            try
            {
                body();
            }
            finally
            {
                AppHost.SetProcessLabel(PackageId);
            }
        }
    }
}
