using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.SourceList;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// A connected USB storage (a media source of the source list) and where it is mounted.
    /// </summary>
    public sealed class USBInfo
    {
        static bool sourceServiceReady = false;
        public string Name { get; private set; } = null;
        public string MountPath { get; private set; } = null;

        private USBInfo()
        {
        }

        /// <summary>
        /// The media sources of the source list; empty (logged) while the source service is not ready.
        /// </summary>
        public static List<USBInfo> GetUSBs()
        {
            using (CheckTime ct = new CheckTime("USBInfo.GetUSBs"))
            {
                List<USBInfo> USBs = new List<USBInfo>();
                try
                {
                    if (!IsSourceServiceReady())
                    {
                        throw new Exception("Source Serivce is not ready yet!!!");
                    }

                    List<SourceItem> sourceItems;
                    SourceList.SourceList.GetSourceList(out sourceItems);
                    if (sourceItems == null)
                    {
                        throw new InvalidOperationException("GetSourceList returns NULL");
                    }
                    foreach (SourceItem sourceItem in sourceItems)
                    {
                        if (sourceItem.sourceType != Convert.ToInt32(SourceType.USB))
                            continue;

                        USBData usbData;
                        SourceList.SourceList.GetUsbData(sourceItem.uniqueKey, out usbData);
                        if (usbData == null)
                            continue;

                        USBs.Add(new USBInfo
                        {
                            Name = sourceItem.detectedName,
                            MountPath = usbData.devicePath,
                        });
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(string.Format("Exception: {0}", e));
                }
                return USBs;
            }
        }

        /// <summary>
        /// Whether the path is where a connected USB storage is mounted.
        /// </summary>
        public static bool IsValidMountPath(string mountPath)
        {
            return !string.IsNullOrEmpty(mountPath) && GetUSBs().Exists(usb => usb.MountPath == mountPath);
        }

        static bool IsSourceServiceReady()
        {
            if (sourceServiceReady)
            {
                return true;
            }

            // A return of 0 means the readiness event has been signalled.
            int ret = Tizen.TV.System.Framework.Lwipc.Lwipc.WaitEvent("/tmp/source_service_ready", 0);
            if (ret == 0)
            {
                sourceServiceReady = true;
                return true;
            }
            return false;
        }
    }
}
