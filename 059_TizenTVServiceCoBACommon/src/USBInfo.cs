/*
 * Lists USB storage reported by the SourceList service, with each entry's mount path and DriveInfo
 * sizes. GetUSBs checks service readiness, fetches all sources, keeps the USB ones, fetches each
 * one's USB data and builds an entry. Any exception is logged, and the entries gathered so far are
 * returned, possibly none. The public constructor runs a fresh GetUSBs and copies the first entry
 * with a matching mount path. IsValidMountPath tests membership in that same listing.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Tizen.TV.Service.SourceList;
using Logger = Tizen.TV.Service.CoBA.Common.FSLogger;

namespace Tizen.TV.Service.CoBA.Common
{
    public sealed class USBInfo
    {
        /// <summary>
        /// Set to true once the service reports ready and never reset. It is shared by all callers.
        /// </summary>
        static bool sourceServiceReady = false;
        public string Name { get; private set; } = null;
        public string MountPath { get; private set; } = null;
        public long TotalSize { get; private set; } = 0;
        public long TotalFreeSize { get; private set; } = 0;

        /// <summary>
        /// Every construction re-queries the service and every USB drive. It throws
        /// ArgumentException when no entry matches, which also happens when GetUSBs returned an
        /// empty list because the service was not ready.
        /// </summary>
        public USBInfo(string mountPath)
        {
            List<USBInfo> USBs = GetUSBs();
            foreach (USBInfo usbInfo in USBs)
            {
                if (usbInfo.MountPath == mountPath)
                {
                    Name = usbInfo.Name;
                    MountPath = usbInfo.MountPath;
                    TotalSize = usbInfo.TotalSize;
                    TotalFreeSize = usbInfo.TotalFreeSize;
                    break;
                }
            }

            if (Name == null || MountPath == null)
            {
                throw new ArgumentException("cannot find " + mountPath);
            }
        }

        /// <summary>
        /// Used only by the object initializer in GetUSBs, because the properties have private
        /// setters.
        /// </summary>
        private USBInfo()
        {
        }

        public static List<USBInfo> GetUSBs()
        {
            using (CheckTime ct = new CheckTime("USBInfo.GetUSBs"))
            {
                List<USBInfo> USBs = new List<USBInfo>();
                try
                {
                    // Not-ready is thrown and caught below, so the caller gets an empty list
                    // rather than a wait.
                    if (! IsSourceServiceReady())
                    {
                        throw new Exception("Source Serivce is not ready yet!!!");
                    }

                    List<SourceItem> sourceItems;
                    using (CheckDeadlock dl = new CheckDeadlock("SourceList.GetSourceList"))
                    {
                        SourceList.SourceList.GetSourceList(out sourceItems);
                        if (sourceItems == null)
                        {
                            throw new InvalidOperationException("GetSourceList returns NULL");
                        }
                    }
                    foreach (SourceItem sourceItem in sourceItems)
                    {
                        // Only sources whose type equals SourceType.USB converted to int are kept.
                        // All others are skipped.
                        if (sourceItem.sourceType != Convert.ToInt32(SourceType.USB))
                            continue;

                        USBData usbData;
                        using (CheckDeadlock dl = new CheckDeadlock("SourceList.GetUsbData"))
                        {
                            SourceList.SourceList.GetUsbData(sourceItem.uniqueKey, out usbData);
                            // A null result skips just this source. The continue still disposes dl
                            // when it leaves the using block.
                            if (usbData == null)
                                continue;
                        }

                        long totalSize = 0;
                        long totalFreeSize = 0;

                        // The try encloses the whole loop, so an exception from any one drive
                        // stops the loop. Entries added before it are still returned.
                        DriveInfo drive = new DriveInfo(usbData.devicePath);
                        totalSize = drive.TotalSize;
                        totalFreeSize = drive.TotalFreeSpace;

                        USBs.Add(new USBInfo
                        {
                            Name = sourceItem.detectedName,
                            MountPath = usbData.devicePath,
                            TotalSize = totalSize,
                            TotalFreeSize = totalFreeSize
                        });
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(string.Format("Exception: {0}", e));
                }
                return USBs;
            }
        }

        /// <summary>
        /// Readiness is cached once seen. A not-ready result is never cached, so each call polls
        /// again with a zero timeout.
        /// </summary>
        /// <summary>
        /// Whether the path is where a connected USB storage is mounted.
        /// </summary>
        public static bool IsValidMountPath(string mountPath)
        {
            // Null or empty paths return false without querying. Otherwise each call builds a
            // fresh listing and compares exact strings.
            return !string.IsNullOrEmpty(mountPath) && GetUSBs().Exists(usb => usb.MountPath == mountPath);
        }

        static bool IsSourceServiceReady()
        {
            if(sourceServiceReady)
            {
                return true;
            }

            int ret = Tizen.TV.System.Framework.Lwipc.Lwipc.WaitEvent("/tmp/source_service_ready", 0);
            if(ret == 0)
            {
                Logger.Debug("Ready to use SourceList");
                // Caching the ready state lets later calls skip WaitEvent entirely.
                sourceServiceReady = true;
                return true;
            }

            Logger.Debug("SourceList is not ready yet!!!");
            return false;
        }
    }
}
