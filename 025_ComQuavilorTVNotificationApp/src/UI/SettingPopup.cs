using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Com.Quavilor.TV.NotificationApp.Models;

namespace Com.Quavilor.TV.NotificationApp.UI
{
    /// <summary>
    /// The notification settings popup: an allow-sound tile, a select-all check box, one check box a
    /// service and the close button ("Button1"). Return on a tile switches it and raises its change; a
    /// change of select-all switches every service with it.
    /// </summary>
    public class SettingPopup : Layout
    {
        public class PopupEventArgs : EventArgs
        {
            public enum PopupItem
            {
                AllowSoundButton,
                SelectAllCheckBox,
            }

            public PopupItem Type { get; internal set; }
            public bool Option { get; internal set; }
        }

        public class ServiceOptionChangedEventArgs : EventArgs
        {
            public ServiceInfo Service { get; internal set; }
            public bool IsChangedByUser { get; internal set; }
        }

        public event EventHandler<ServiceOptionChangedEventArgs> ServiceOptionChange;
        public event EventHandler<PopupEventArgs> ConfigChange;

        private readonly Layout content;
        private readonly Dictionary<string, View> elements = new Dictionary<string, View>();
        private readonly List<(ServiceInfo service, TextLabel tile)> services = new List<(ServiceInfo, TextLabel)>();
        private TextLabel allowSoundTile;
        private readonly TextLabel selectAllTile;
        private bool allowSound;
        private bool selectAll;

        public SettingPopup() : base(LayoutTypes.FlexV)
        {
            Name = "SettingPopup";
            content = new Layout(LayoutTypes.FlexV) { Name = "SettingPopupContent" };
            Add(content);
            selectAllTile = CreateTile("SelectAll", () =>
            {
                SelectAllNotifications = !selectAll;
                ConfigChange?.Invoke(this, new PopupEventArgs { Type = PopupEventArgs.PopupItem.SelectAllCheckBox, Option = selectAll });
                foreach (var (service, _) in services.ToList())
                    SetService(service, selectAll, true);
            });
            var close = new TextLabel(NotificationAppTextResources.Resources.COM_SID_CLOSE) { Name = "Button1", Focusable = true };
            elements["Button1"] = close;
            Add(close);
        }

        public View GetElement(string name) => elements.TryGetValue(name, out var view) ? view : null;

        public bool AllowSound
        {
            get => allowSound;
            set
            {
                allowSound = value;
                if (allowSoundTile != null)
                    allowSoundTile.Text = Label("Allow sound", value);
            }
        }

        public bool SelectAllNotifications
        {
            get => selectAll;
            set
            {
                selectAll = value;
                selectAllTile.Text = Label("Select all", value);
            }
        }

        public void CreateAllowSoundTile()
        {
            if (allowSoundTile != null)
                return;
            allowSoundTile = CreateTile("AllowSound", () =>
            {
                AllowSound = !allowSound;
                ConfigChange?.Invoke(this, new PopupEventArgs { Type = PopupEventArgs.PopupItem.AllowSoundButton, Option = allowSound });
            });
            allowSoundTile.LowerToBottom();
            AllowSound = allowSound;
        }

        public void AddServices(List<ServiceInfo> list)
        {
            if (list == null)
                return;
            foreach (var service in list)
            {
                var tile = CreateTile("Service_" + service.service_id, () => SetService(service, !service.service_onoff_option, true));
                services.Add((service, tile));
                tile.Text = Label(service.service_name, service.service_onoff_option);
            }
        }

        /// <summary>Puts the tiles made so far into the popup's content area, in their order.</summary>
        public void AddToCustomAfterAddingContent()
        {
            foreach (var tile in new View[] { allowSoundTile, selectAllTile }.Concat(services.Select(s => (View)s.tile)))
            {
                if (tile != null && tile.GetParent() != content)
                    content.Add(tile);
            }
        }

        public List<ServiceInfo> GetLoadedServiceList() => services.Select(s => s.service).ToList();

        /// <summary>Focuses the named service's tile, else the first tile.</summary>
        public void SetFocusTo(string serviceName)
        {
            View target = services.FirstOrDefault(s => serviceName != null && s.service.service_name == serviceName).tile
                ?? (View)allowSoundTile ?? selectAllTile;
            FocusManager.Instance.SetCurrentFocusView(target);
        }

        private void SetService(ServiceInfo service, bool on, bool byUser)
        {
            if (service.service_onoff_option == on)
                return;
            service.service_onoff_option = on;
            var tile = services.First(s => s.service == service).tile;
            tile.Text = Label(service.service_name, on);
            ServiceOptionChange?.Invoke(this, new ServiceOptionChangedEventArgs { Service = service, IsChangedByUser = byUser });
            if (!on && selectAll)
                SelectAllNotifications = false;
        }

        private TextLabel CreateTile(string name, Action click)
        {
            var tile = new TextLabel { Name = name, Focusable = true };
            tile.KeyEvent += (s, e) =>
            {
                if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return")
                {
                    click();
                    return true;
                }
                return false;
            };
            elements[name] = tile;
            return tile;
        }

        private static string Label(string text, bool on) => text + (on ? " [on]" : " [off]");
    }
}
