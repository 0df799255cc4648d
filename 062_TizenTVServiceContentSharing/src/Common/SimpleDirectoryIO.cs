/*
 * Wraps DirectoryInfo operations so they report success as a bool or just log, instead of
 * throwing. Create and TryToDelete return true when the directory ends up in the requested state,
 * including when it already was. TryToDeleteAllFiles empties a directory while leaving the
 * directory itself in place.
 */
using System;
using System.IO;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.Common {
    internal static class SimpleDirectoryIO {
        /// <summary>
        /// A flags enum, so All combines File and Directory; None makes TryToDeleteAllFiles delete
        /// nothing.
        /// </summary>
        [Flags]
        public enum FileType {
            None = 0,
            File = 1,
            Directory = 2,
            All = File | Directory
        }

        public static bool Create(string path)
        {
            bool ret = false;

            using (var ct = new CheckTime("[CoSS] SimpleDirectoryIO.Create(" + path + ")")) {
                try {
                    DirectoryInfo di = new DirectoryInfo(path);
                    if (!di.Exists) {
                        // DirectoryInfo.Create also makes any missing parent directories.
                        di.Create();
                    }
                    ret = true;
                }
                catch (Exception e) {
                    FSLogger.Exception(e);
                }
            }

            return ret;
        }

        public static bool TryToDelete(string path, bool recursive = false)
        {
            bool ret = false;

            using (var ct = new CheckTime("[CoSS] SimpleDirectoryIO.TryToDelete(" + path + ")")) {
                try {
                    DirectoryInfo di = new DirectoryInfo(path);
                    if (di.Exists) {
                        // Without recursive, a directory that still has contents throws
                        // IOException, which is logged and yields false.
                        di.Delete(recursive);
                    }
                    ret = true;
                }
                catch (Exception e) {
                    FSLogger.Exception(e);
                }
            }

            return ret;
        }

        public static void TryToDeleteAllFiles(string path, FileType type = FileType.All)
        {
            using (var ct = new CheckTime("[CoSS] SimpleDirectoryIO.TryToDeleteAllFiles(" + path + ")")) {
                try {
                    DirectoryInfo di = new DirectoryInfo(path);

                    if (type.HasFlag(FileType.File)) {
                        // Only files directly in path are removed; a file that fails to delete is
                        // logged and the loop moves on.
                        foreach (var fileInfo in di.GetFiles()) {
                            try {
                                FSLogger.Info("[CoSS] Delete " + fileInfo.FullName);
                                fileInfo.Delete();
                            }
                            catch (Exception e) // Ignore any exception.
                            {
                                FSLogger.Error("[CoSS] Exception: " + e.Message);
                            }
                        }
                    }

                    if (type.HasFlag(FileType.Directory)) {
                        foreach (var directory in di.GetDirectories()) {
                            try {
                                FSLogger.Info("[CoSS] Delete " + directory.FullName);
                                // Subdirectories are removed recursively, each in its own try so
                                // one failure does not stop the rest.
                                directory.Delete(true);
                            }
                            catch (Exception e) {
                                FSLogger.Error("[CoSS] Exception: " + e.Message);
                            }
                        }
                    }
                }
                catch (Exception e) {
                    // Reached when path itself cannot be listed, for example when it does not
                    // exist; nothing has been deleted in that case.
                    FSLogger.Error("[CoSS] Can't delete file or directory. " + e.Message);
                }
            }
        }
    }
}
