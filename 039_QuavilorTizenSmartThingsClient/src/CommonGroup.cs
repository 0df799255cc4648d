using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Tizen;

namespace Quavilor.Tizen.SmartThings.Client
{
    /* Device Grouping Info */
    public abstract class CommonGroup
    {
        private List<string> _deviceList;
        internal CommonGroup()
        {
            _deviceList = new List<string>();
        }
        /* Group ID */
        public string Id { get; internal set; }
        /* Group Name */
        public string Name { get; internal set; }
        /* Nick name */
        public string Nick { get; internal set; }
        /* User ID to own this group */
        public string Owner { get; internal set; }
        /* Group Type */
        public string Type { get; internal set; }
        /* Devcices in this Group */
        public ReadOnlyCollection<string> DeviceList
        {
            // Returns a read-only view over the live list, so later updates show through it.
            get { return _deviceList.AsReadOnly(); }
        }
        /// <summary>
        /// listCnt must not exceed deviceList.Length, or the loop throws IndexOutOfRangeException.
        /// </summary>
        internal void AddDeviceList(string[] deviceList, int listCnt)
        {
            for (var idx = 0; idx < listCnt; idx++)
            {
                _deviceList.Add(deviceList[idx]);
            }
        }
        /// <summary>
        /// removeDevices reports every missing id; the missing ids are removed from _deviceList.
        /// </summary>
        internal void AddUpdateDeviceList(string[] deviceList, int listCnt, out List<string> removeDevices)
        {
            /* delete */
            removeDevices = new List<string>();
            foreach (var dev in _deviceList)
            {
                // Membership is checked against the whole array, not only the first listCnt
                // entries.
                if (!deviceList.Contains(dev))
                {
                    removeDevices.Add(dev);
                    Log.Debug("SC_CSAPI", "Remove Device ID : " + dev);
                }
            }
            _deviceList.RemoveAll(dev => !deviceList.Contains(dev));
            /* add NEW id */
            for (var idx = 0; idx < listCnt; idx++)
            {
                // Ids already present are appended again; the Distinct call below drops these
                // repeats.
                _deviceList.Add(deviceList[idx]);
            }

            /* Check Duplicate */
            _deviceList = _deviceList.Distinct().ToList();
        }
    }
}
