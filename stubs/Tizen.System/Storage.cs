// Stand-in for Tizen.System's storages (StorageManager, Storage): the device's internal storage, whose root
// is the owner's content folder under the device's folder (made when it is first asked for). No external
// storage is mounted here. Its sizes are those of the file system that holds it.
using System.Collections.Generic;
using System.IO;

namespace Tizen.System
{
    public class Storage
    {
        internal Storage(string rootDirectory)
        {
            RootDirectory = rootDirectory;
        }

        public string RootDirectory { get; }
    }

    public static class StorageManager
    {
        public static IEnumerable<Storage> Storages
        {
            get
            {
                string root = Path.Combine(PlatformConfig.GetEnv("TZ_SYS_HOME"), "owner", "content");
                Directory.CreateDirectory(root);
                return new[] { new Storage(root) };
            }
        }
    }
}
