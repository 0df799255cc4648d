using System;
using System.IO;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Xunit;

namespace FrontEnd.Tests
{
    public class CoBABPITests : IDisposable
    {
        public void Dispose() => CoBAHost.Stop();

        /// <summary>Installs a presentation package with the given files in its shared/res.</summary>
        private static string InstallPresentation(string packageId, params (string name, string source)[] files)
        {
            string root = AppHost.PackageRoot(packageId);
            Directory.CreateDirectory(Path.Combine(root, "shared", "res"));
            File.WriteAllText(Path.Combine(root, "tizen-manifest.xml"),
                "<manifest package=\"" + packageId + "\"><ui-application appid=\"" + packageId + "\"/></manifest>");
            foreach (var (name, source) in files)
                File.Copy(source, Path.Combine(root, "shared", "res", name), true);
            return root;
        }

        [Fact]
        public void AllocInstanceFailsWithItsOwnMessageWhenThePackageLacksThePresentation()
        {
            CoBAHost.Start();
            // (A presentation that the process loaded before stays the factory's instance.)
            BPIBase before = BPIFactory.GetInstance();

            // No presentation DLL in the package: loading it by path fails, naming the file looked for.
            string root = InstallPresentation("org.tizen.frontend.tests.nopresentation");
            BPIFactory.SetPackageName("org.tizen.frontend.tests.nopresentation");
            var missing = Assert.Throws<FileNotFoundException>(() => BPIFactory.AllocInstance());
            Assert.Contains(root + "/shared/res/ImplNUI.dll", missing.Message);
            Assert.Same(before, BPIFactory.GetInstance());

            // A DLL by that name that holds no BPIBase with Alloc: the factory's own message.
            string common = typeof(Tizen.TV.Service.CoBA.Common.FSLogger).Assembly.Location;
            InstallPresentation("org.tizen.frontend.tests.wrongpresentation", ("ImplAodNUI.dll", common));
            BPIFactory.SetPackageName("org.tizen.frontend.tests.wrongpresentation");
            var wrong = Assert.Throws<Exception>(() => BPIFactory.AllocInstance("ImplAodNUI.dll"));
            Assert.Equal("Could not load type Tizen.TV.Service.CoBA.BPI.BPIBase from assembly ImplAodNUI.dll", wrong.Message);
            Assert.Same(before, BPIFactory.GetInstance());
        }

        [Fact]
        public void AllocInstanceFailsAtOnceWhenThePresentationPackageIsNotInstalled()
        {
            CoBAHost.Start();
            BPIBase before = BPIFactory.GetInstance();

            // No package by this id: its lookup fails, and AllocInstance fails too rather than wait for it.
            BPIFactory.SetPackageName("org.tizen.frontend.tests.notinstalled");
            Task<Exception> alloc = Task.Run(() => Record.Exception(() => BPIFactory.AllocInstance()));
            Assert.True(alloc.Wait(10000), "AllocInstance still waits for the presentation package");
            Assert.NotNull(alloc.Result);
            Assert.Same(before, BPIFactory.GetInstance());
        }
    }
}
