/*
 * Plain field holders that group one source's identifiers, fixed display strings and a device
 * list; DeviceListItemData wraps a single DeviceData with a Selected flag that starts false.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.Widget.Source
{
    internal class EditSourceUserData
    {
        public EditSourceInfo editSourceInfo;
        public FixedInfo fixedInfo;
        /// <summary>
        /// Fields have no initializers, so this list and the other references stay null until a
        /// caller assigns them.
        /// </summary>
        public List<DeviceData> deviceDataList;
    }

    internal class EditSourceInfo
    {
        public string sourceId;
        public string sourceNumber;
        public string mbrIndex;
        public string deviceType;
        public string sourceName;
        public DeviceData sourceData;
    }

    internal class FixedInfo
    {
        public string popupTitle;
        public string deviceIcon;
        public string editName;
        public string ok;
        public string mixItems;
    }

    internal class DeviceData
    {
        public string enumType;
        public string name;
        public string iconPath;
        public int index;
    }

    internal class DeviceListItemData
    {
        /// <summary>
        /// The constructor stores the given reference as is, with no copy and no null check, so
        /// GetDeviceData returns that same instance.
        /// </summary>
        private DeviceData data;
        public DeviceListItemData(DeviceData data)
        {
            this.data = data;
            Selected = false;
        }

        public DeviceData GetDeviceData()
        {
            return data;
        }
        
        public bool Selected { get; set; }
    }
}
